/*
 * Holds static per-partner settings (feature flags, share and currency icon names, and price
 * tables keyed by ItemType) and per-publisher asset bundle server lists, then selects one of each
 * when the type initializes. The publisher comes from the "pub" web argument and the partner from
 * the Partner field. Their configs are cached in CurrentPartnerConfig and CurrentPublisherConfig.
 * GetAssetBundlePath reads only the cached publisher config to turn a pack, a fast or slow choice
 * and a file name into a download path. C# runs these static initializers in textual order, so the
 * cached fields must stay below the tables and selectors they read.
 */
using UnityEngine;

/// <summary>
/// Общий конфиг партнеров.
/// </summary>
public static class PartnerSetup
{
    #region Configs

    /// <summary>
    /// См. <see cref="PartnerConfig"/>
    /// </summary>
    internal static DictionaryFixed<PartnerKind, PartnerConfig> Partners = new DictionaryFixed<PartnerKind, PartnerConfig>
            {
                // нет
                {
                    PartnerKind.None, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,
                        IsFriendsSupported = true,
                    }
                },

                // steam
                {
                    PartnerKind.Steam, new PartnerConfig
                    {
                        // основные флаги
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,
                        IsFriendsSupported = true,
                        CanShare = true,

                        // внешние логины
                        CanLoginWithFb = true,
                        CanLoginWithGoogle = true,

                        // валюта
                        PartnerShareIcon = IconKind.unity.ToString(),
                        PartnerCurrencyIcon = IconKind.unity.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // xsolla
                {
                    PartnerKind.XsollaPay, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        CanLoginWithFb = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.xsolla.ToString(),
                        AuthDisabled = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // xsolla2
                {
                    PartnerKind.XsollaPay2, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.xsolla.ToString(),
                        AuthDisabled = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },


                // payPal
                {
                    PartnerKind.PayPalPay, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.inbox.ToString(),
                        PartnerCurrencyIcon = IconKind.inbox.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(2.83f, 0, 0, 2.83f, 0)},
                                    {ItemType.purchase_30_rubies, new ItemPrice(0.37f, 25, 0, 0.37f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(0.67f, 50, 5, 0.67f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(1.41f, 100, 20, 1.41f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(2.83f, 200, 60, 2.83f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(7.11f, 500, 200, 7.11f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(14.22f, 1000, 500, 14.22f, 0)},
                                }
                    }
                },

                // Facebook
                {
                    PartnerKind.Facebook, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.facebook.ToString()
                    }
                },

                //appStore
                {
                    PartnerKind.AppStore, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,
                        CanLoginWithFb = true,

                        CanShare = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies_appstore, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies_appstore, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies_appstore, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies_appstore, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies_appstore, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies_appstore, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies_appstore, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },


                // Одноклассники
                {
                    PartnerKind.Odnoklassniki, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.odnoklassniki.ToString(),
                        PartnerCurrencyIcon = IconKind.odnoklassniki.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(199f, 0, 0, 6.63f, 0)},
                                    {ItemType.purchase_30_rubies, new ItemPrice(30f, 30, 0, 1f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(50f, 50, 5, 1.66f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(100f, 100, 20, 3.33f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(200f, 200, 60, 6.66f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(500f, 500, 200, 16.66f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(1000f, 1000, 500, 33.33f, 0)}
                                }
                    }
                },

                // VK
                {
                    PartnerKind.VKontakte, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.vkontakte.ToString(),
                        PartnerCurrencyIcon = IconKind.vkontakte.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(19f, 0, 0, 4.43f, 0)},
                                    {ItemType.purchase_30_rubies, new ItemPrice(3f, 30, 0, 0.7f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(5f, 50, 5, 1.16f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(10f, 100, 20, 2.32f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(20f, 200, 60, 4.64f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(50f, 500, 200, 11.6f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(100f, 1000, 500, 23.2f, 0)}
                                }
                    }
                },

                // Draugiem
                {
                    PartnerKind.Draugiem, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.draugiem.ToString(),
                        PartnerCurrencyIcon = IconKind.draugiemcoin.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(2f, 0, 0, 4, 0)},

                                    {ItemType.purchase_25_rubies, new ItemPrice(0.39f, 30, 0, 0.72f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(0.75f, 50, 5, 1.5f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(1.5f, 100, 20, 3f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(3f, 200, 60, 6f, 0)}
                                }
                    }
                },

                // Kongregate
                {
                    PartnerKind.Kongregate, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.kongregate.ToString(),
                        PartnerCurrencyIcon = IconKind.kongregate.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(50, 0, 0, 5, 0)},
                                    {ItemType.purchase_30_rubies, new ItemPrice(30, 30, 0, 3, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(50, 50, 5, 5, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(100, 100, 20, 10, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(200, 200, 60, 20, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(500, 500, 200, 50, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(1000, 1000, 500, 100, 0)}
                                }
                    }
                },

                // Standalone
                {
                    PartnerKind.Standalone, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // без оплаты
                {
                    PartnerKind.Nopay, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        MultiplayerDisabled = true,
                        ChatDisabled = true,
                        RealMoneyPurchaseDisabled = true,
                        AuthDisabled = true,

                        Prices =
                                {
                                    {ItemType.purchase_30_rubies, new ItemPrice(60000f, 25, 0, 0f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(100000f, 50, 5, 0f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(200000f, 100, 20, 0f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(400000f, 200, 60, 0f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(1000000f, 500, 200, 0f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(2000000f, 1000, 500, 0f, 0)}
                                }
                    }
                },

                // WebPlayer
                {
                    PartnerKind.WebPlayer, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // Desktop
                {
                    PartnerKind.Desktop, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // ChinaSocial
                {
                    PartnerKind.ChinaSocial, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(20f, 0, 0, 3.2f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(5f, 25, 0, 0.8f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(10f, 50, 5, 1.6f, 0)},
                                    {ItemType.purchase_350_rubies, new ItemPrice(50f, 250, 100, 8f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(100f, 500, 200, 16f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(200f, 1000, 500, 32f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(500f, 2500, 1500, 80f, 0)}
                                }
                    }
                },

                // Mail.ru
                {
                    PartnerKind.Mailru, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.mailru.ToString(),
                        PartnerCurrencyIcon = IconKind.mailrucoins.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(199f, 0, 0, 6.63f, 0)},
                                    {ItemType.purchase_30_rubies, new ItemPrice(30f, 30, 0, 1f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(50f, 50, 5, 1.66f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(100f, 100, 20, 3.33f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(200f, 200, 60, 6.66f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(500f, 500, 200, 16.66f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(1000f, 1000, 500, 33.33f, 0)}
                                }
                    }
                },

                // Mobile
                {
                    PartnerKind.Mobile, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },


                // Unknown
                {
                    PartnerKind.Unknown, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,
                    }
                },


                // GoogleWallet
                {
                    PartnerKind.GoogleWallet, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        CanLoginWithFb = true,
                        CanLoginWithGoogle = true,

                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.googlewallet.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 1, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies_playstore, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies_playstore, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies_playstore, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies_playstore, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies_playstore, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies_playstore, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies_playstore, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }

                    }
                },

                // GoogleWallet2
                {
                    PartnerKind.GoogleWallet2, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.googlewallet.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 1, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies_playstore, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies_playstore, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies_playstore, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies_playstore, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies_playstore, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies_playstore, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies_playstore, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // GoogleWallet3
                {
                    PartnerKind.GoogleWalletGames, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.googlewallet.ToString(),
                        AutoShare = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies_playstore, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies_playstore, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies_playstore, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies_playstore, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies_playstore, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies_playstore, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies_playstore, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }

                    }
                },

                // Одноклассники (мобильные)
                {
                    PartnerKind.OdnoklassnikiMobile, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        PartnerShareIcon = IconKind.odnoklassniki.ToString(),
                        PartnerCurrencyIcon = IconKind.odnoklassniki.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                },

                // WeChat
                {
                    PartnerKind.WeChat, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,

                        FullMultiplayer = true,

                        CanShare = true
                    }
                },


                // ChinaMoblie
                {
                    PartnerKind.ChinaMobile, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(20, 0, 0, 3.2f, 1)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(5, 25, 0, 0.8f, 2)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(10, 50, 5, 1.6f, 3)},
                                    {ItemType.purchase_350_rubies, new ItemPrice(50, 250, 100, 8f, 4)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(100, 500, 200, 16f, 5)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(200, 1000, 500, 32f, 6)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(500, 2500, 1500, 80f, 7)}
                                }
                    }
                },

                // amazon
                {
                    PartnerKind.Amazon, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        PartnerShareIcon = IconKind.facebook.ToString(),
                        PartnerCurrencyIcon = IconKind.amazon.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }

                    }
                },

                 // UC
                {
                    PartnerKind.UC, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                    }
                },

                // MiniPlay
                {
                    PartnerKind.MiniPlay, new PartnerConfig
                    {
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        IsFriendsSupported = true,

                        CanShare = true,
                        AutoShare = true,
                        PartnerShareIcon = IconKind.miniplay.ToString(),
                        PartnerCurrencyIcon = IconKind.minicoin.ToString(),

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(500, 0, 0, 5, 0)},

                                    {ItemType.purchase_25_rubies, new ItemPrice(125, 25, 0, 1.25f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(250, 50, 5, 2.5f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(500, 100, 20, 5f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(1000, 200, 60, 10, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(2500, 500, 200, 25, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(5000, 1000, 500, 50, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(10000, 2000, 2000, 100, 0)}
                                }

                    }
                },

                // centergame

                {
                    PartnerKind.CenterGame, new PartnerConfig
                    {
                        ProfilesEnabled = true,
                        KeyOptionsEnabled = true,
                        FullMultiplayer = true,

                        Prices =
                                {
                                    {ItemType.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0)},
                                    {ItemType.purchase_25_rubies, new ItemPrice(0.99f, 25, 0, 0.99f, 0)},
                                    {ItemType.purchase_55_rubies, new ItemPrice(1.99f, 50, 5, 1.99f, 0)},
                                    {ItemType.purchase_120_rubies, new ItemPrice(3.99f, 100, 20, 3.99f, 0)},
                                    {ItemType.purchase_260_rubies, new ItemPrice(7.99f, 200, 60, 7.99f, 0)},
                                    {ItemType.purchase_700_rubies, new ItemPrice(19.99f, 500, 200, 19.99f, 0)},
                                    {ItemType.purchase_1500_rubies, new ItemPrice(39.99f, 1000, 500, 39.99f, 0)},
                                    {ItemType.purchase_4000_rubies, new ItemPrice(79.99f, 2000, 2000, 79.99f, 0)}
                                }
                    }
                }
            };


    #endregion Configs

    #region Publishers

    /// <summary>
    /// <see cref="PublisherConfig"/>
    /// </summary>
    public static PublisherKind Publisher = Utils.GetWebArgument("pub") == "eva" ? PublisherKind.Eva :
        (Utils.GetWebArgument("pub") == "evaVk" ? PublisherKind.EvaVk :
        (Utils.GetWebArgument("pub") == "fog" ? PublisherKind.Fog :
        (Utils.GetWebArgument("pub") == "minij" ? PublisherKind.AlsaRia :
        (Utils.GetWebArgument("pub") == "toomk" ? PublisherKind.MelveZa :
        PublisherKind.DaldeRio))));


    /// <summary>
    /// Словарь <see cref="PublisherConfig"/>
    /// </summary>
    internal static DictionaryFixed<PublisherKind, PublisherConfig> Publishers
    {
        // There is no backing field, so every read of this property builds a brand-new dictionary.
        // GlobalSetup.AssetBundleVersion and GetAbsolutePath are evaluated at that moment. A
        // caller that adds or changes an entry in the returned dictionary changes only its own
        // copy, and the next read returns the table exactly as written below. In this class the
        // getter is read once, by the CurrentPublisherConfig initializer, so the cached config
        // reflects the bundle version and page location at type initialization and not later
        // values.
        get
        {
            // Every entry sets only FastAssetBundleServers, and each holds a single server path
            // with the same second value. The paths come in three forms: a fixed absolute host
            // prefix, a bare version folder with no host at all, or the running player's directory
            // taken from GetAbsolutePath. All three end in the bundle version followed by a slash,
            // so each server entry already names the version folder. The selector that sets
            // Publisher has no branch that yields FogAd or Sandbox.
            return new DictionaryFixed<PublisherKind, PublisherConfig>
            {
                {
                    PublisherKind.DaldeRio, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { "http://cdn1.example/content/" + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.Eva, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { "http://cdn2.example/content/" + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.EvaVk, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { "http://cdn2.example/content/" + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.Fog, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.FogAd, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.Sandbox, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { GetAbsolutePath() + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.AlsaRia, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { GetAbsolutePath() + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                },
                {
                    PublisherKind.MelveZa, new PublisherConfig
                    {
                        FastAssetBundleServers = new AssetBundleServers { { GetAbsolutePath() + GlobalSetup.AssetBundleVersion + "/", 1 } }
                    }
                }
            };
        }
    }

    /// <summary>
    /// Returns Application.absoluteURL with the piece after its last '/' removed, keeping a
    /// trailing slash, so that a version folder can be appended beside the loaded file. The
    /// Publishers getter calls it for three entries, so each read of Publishers runs it three
    /// times. The result depends only on absoluteURL at call time. If Utils.Split yields one piece
    /// or none, the loop keeps nothing and the method returns an empty string, which leaves those
    /// publishers with a bare relative version path.
    /// </summary>
    private static string GetAbsolutePath()
    {
        // Application.absoluteURL is the address the player was loaded from. Relative bundle paths
        // for AlsaRia, MelveZa and Sandbox are built on top of it.
        var path = Application.absoluteURL;
        // The pieces are rejoined below with '/' after each one. If Utils.Split keeps empty pieces
        // between adjacent slashes, such as the pair after a URL scheme, each empty piece comes
        // back as a lone '/' and the double slash survives. If it drops empty pieces, those
        // slashes collapse in the result.
        var pieces = Utils.Split(path, '/');
        // Starting from string.Empty rather than null means a URL that yields fewer than two
        // pieces returns an empty string. The Publishers entries concatenate that result directly
        // with the version string, and concatenating an empty string leaves just the version path.
        var url = string.Empty;
        // The bound Length - 1 skips the final piece, which is the text after the last slash.
        // Worked example: pieces "a", "b", "c" run the body for i = 0 and 1 only, so url becomes
        // "a/" and then "a/b/", and "c" is dropped. With one piece the body never runs. With zero
        // pieces the bound is -1 and the body also never runs, so the empty start value is
        // returned.
        for (int i = 0; i < pieces.Length - 1; i++)
        {
            // Indexing by i instead of using foreach is what allows the loop to stop one piece
            // before the end.
            var piece = pieces[i];
            // Each kept piece gets its separator back, because splitting removed the slashes. This
            // also gives the result its trailing slash. The Publishers entries rely on that slash,
            // since they append GlobalSetup.AssetBundleVersion with no separator of their own.
            url = url + piece + "/";
        }

        // When Utils.Split keeps every segment, the result is absoluteURL up to and including its
        // last slash. The AlsaRia, MelveZa and Sandbox entries then point at a version folder in
        // the same directory as the player file.
        return url;
    }

    #endregion Publishers

    #region Override

    /// <summary>
    /// This field is public and mutable, but in this class it is read once, by the
    /// CurrentPartnerConfig initializer just below. Assigning a different PartnerKind later leaves
    /// CurrentPartnerConfig on the Nopay entry. That entry sets MultiplayerDisabled, ChatDisabled,
    /// RealMoneyPurchaseDisabled and AuthDisabled, and its price table has no premium_account key,
    /// unlike most partners with prices.
    /// </summary>
    public static PartnerKind Partner = PartnerKind.Nopay;
    /// <summary>
    /// This line must stay below the Partners field. C# runs a class's static field initializers in
    /// textual order, so moving this line above the table would index a field that is still null
    /// and throw during type initialization. The lookup runs only once. Serving another partner
    /// means updating both Partner and this field, because nothing in this class repeats the
    /// lookup.
    /// </summary>
    internal static PartnerConfig CurrentPartnerConfig = Partners[Partner];
    /// <summary>
    /// This calls the Publishers getter, which builds the whole table, including three
    /// GetAbsolutePath calls, only to take one entry. Publisher is already resolved because its
    /// initializer sits higher in the class. That initializer compares the pub web argument against
    /// five strings, calling Utils.GetWebArgument again for each comparison. Any other value, null
    /// included, falls through to DaldeRio. Like CurrentPartnerConfig, this is fixed at type
    /// initialization. GetAssetBundlePath reads only this cached instance and never reads
    /// Publisher.
    /// </summary>
    internal static PublisherConfig CurrentPublisherConfig = Publishers[Publisher];

    #endregion Override

    /// <summary>
    /// Resolves the download path for one file of a pack from the cached publisher config. The
    /// order is: a per-pack override for the requested speed first, then the general server list
    /// for that speed, with the fast list standing in whenever no slow list is configured. Example:
    /// useFast false, no slow override for the pack and SlowAssetBundleServers null gives
    /// FastAssetBundleServers.GetPath(file). Every branch ends in AssetBundleServers.GetPath, so
    /// that method decides how a server is chosen and joined with file. The pack argument matters
    /// only for the override dictionaries.
    /// </summary>
    internal static string GetAssetBundlePath(Pack pack, bool useFast, string file)
    {
        // One out variable serves both override lookups. It is read only in the branch whose
        // TryGetValue returned true, so it is never used before being assigned.
        AssetBundleServers res;
        // Fast requests check OverrideHostingFast first. None of the Publishers entries assign the
        // override dictionaries, so they hold whatever PublisherConfig gives them by default. The
        // null test comes before TryGetValue, and && short-circuits, so a null dictionary is never
        // dereferenced and the request moves on. A pack found here bypasses FastAssetBundleServers
        // entirely.
        if (useFast && CurrentPublisherConfig.OverrideHostingFast != null && CurrentPublisherConfig.OverrideHostingFast.TryGetValue(pack, out res))
            return res.GetPath(file);
        // This mirrors the check above for slow requests, using OverrideHostingSlow. Because
        // useFast satisfies exactly one of the two conditions, a single call consults at most one
        // override dictionary. A pack listed only under the fast overrides is ignored for a slow
        // request, and the reverse also holds.
        if (!useFast && CurrentPublisherConfig.OverrideHostingSlow != null && CurrentPublisherConfig.OverrideHostingSlow.TryGetValue(pack, out res))
            return res.GetPath(file);
        // Reached only when no override matched. The fast list serves both fast requests and slow
        // requests whose SlowAssetBundleServers is null. No shown publisher entry assigns
        // SlowAssetBundleServers, so unless PublisherConfig supplies a default, slow requests land
        // on the same servers as fast ones. FastAssetBundleServers is not null-checked here; every
        // publisher entry above sets it.
        if (useFast || CurrentPublisherConfig.SlowAssetBundleServers == null)
            return CurrentPublisherConfig.FastAssetBundleServers.GetPath(file);
        // Reached only for a slow request that had no matching slow override and a non-null
        // SlowAssetBundleServers. The slow list is used exactly when it exists and a slow path was
        // asked for.
        return CurrentPublisherConfig.SlowAssetBundleServers.GetPath(file);
    }
}
