/// <summary>
/// Partner icons; the names are the sprite names (only ToString() is used).
/// </summary>
public enum IconKind
{
    unity,
    facebook,
    xsolla,
    odnoklassniki,
    googlewallet,
    vkontakte,
    kongregate,
    inbox,
    miniplay,
    minicoin,
    mailrucoins,
    mailru,
    draugiemcoin,
    draugiem,
    amazon
}
