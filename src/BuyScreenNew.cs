/*
 * Shows the ruby-pack shop. On awake it clones one BuyScreenButton per available pack beneath the
 * prefab's parent, sizes the panel to the count and routes each click to BuyRuby. Rows start
 * hidden; when the opening animation finishes, or animButton is clicked, InitButtons hides them
 * again and then slides and fades them in one after another. When the last fade ends, a coroutine
 * is started for each qualifying button on each row. Purchases go through the payment service.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class BuyScreenNew : IngamePopup {
	public BuyScreenButton ButtonPrefab;
	public UISprite MainPanel;

	public List<BuyScreenButton> buyRubyButtonList;
    public GameObject animButton;

    public Action onConvert;

    /// <summary>
    /// Per-row stagger: row ii starts its tweens after delay * ii seconds, so with 0.1 the third
    /// row waits 0.2 s.
    /// </summary>
    private float delay = 0.1f;
    private float animTime = 0.3f;
    private UITweener.Method moveMethod = UITweener.Method.EaseOut;

	protected override void ManualAwake () {
		// Without both services nothing is built, and the list stays as it was set in the
		// inspector.
		if (IntegrationService.IntegrationServiceExists () && IntegrationService.PaymentServiceExists()) {
		} else {
			return;
		}
		
		// Rows are built only when the list is empty, so a list that is already filled is kept as
		// it is.
		if (buyRubyButtonList.Count == 0) {

			ItemType[] rubyPacks = The.paymentService.ListAvailableRubiesPacks();

			int ii = 0;
			// Smallest value-per-price over all packs, passed to every row.
			float lowestRatio = float.MaxValue;
			foreach (var item in rubyPacks) {
				lowestRatio = Math.Min(lowestRatio, IntegrationService.GetItemValue(item) / The.IntegrationService.GetItemPriceFloat(item));
			}

			foreach (var item in rubyPacks) {
				// Each clone goes under the same parent as the prefab; the prefab itself is hidden
				// after the loop.
				BuyScreenButton scriptItem = NGUITools.AddChild(ButtonPrefab.transform.parent.gameObject, ButtonPrefab.gameObject).GetComponent<BuyScreenButton>();
				buyRubyButtonList.Add(scriptItem);
                NGUITools.SetActive(scriptItem.gameObject, true);
                
                scriptItem.Init(item, ii, lowestRatio, rubyPacks.Length);
				scriptItem.SetAction(BuyRuby);
				ii++;
			}
            NGUITools.SetActive(ButtonPrefab.gameObject, false);
			// Panel height grows by 100 per row, e.g. 4 packs give 200 + 400 = 600.
			MainPanel.height = 200 + ii*100;
		}
	}

	protected override void ManualStart () {
		foreach (var button in buyRubyButtonList) {
			NGUITools.SetActive(button.gameObject, false);
		}

        // The click hook is registered only in play mode or outside the editor.
        if (Application.isPlaying || !Application.isEditor)
        {
            UIEventListener.Get(animButton).onClick = delegate
            {
                InitButtons();
            };
        }
	}

	protected override void AfterStartAnimation() {
        InitButtons();
	}

    private void InitButtons()
    {
        // Hides all rows first, so each replay of the animation starts from the hidden state.
        ManualStart();

        if (Application.isPlaying || !Application.isEditor)
        {
            TweenAlpha last = null;

            int ii = 0;
            foreach (var button in buyRubyButtonList)
            {
                NGUITools.SetActive(button.gameObject, true);
                button.GetComponent<UIPanel>().alpha = 0; /* Pay attention to parent alpha! */

                // Moves each row from z = -10 at the origin to the position Init gave it.
                TweenPosition move = TweenPosition.Begin(button.gameObject, animTime, button.transform.localPosition);
                move.from = new Vector3(0, 0, -10);
                move.method = moveMethod;
                move.delay = delay * ii;

                var alpha = TweenAlpha.Begin(button.gameObject, animTime, 1);
                alpha.from = 0;
                alpha.delay = delay * ii;

                last = alpha;
                ii++;
            }

            // last stays null when there are no rows, so no finish handler is set.
            if (last != null)
            {
                // Runs when the last row, which has the longest delay, finishes fading in.
                EventDelegate.Set(last.onFinished, () =>
                {
                    int i = 0;
                    foreach (var button in buyRubyButtonList)
                    {
                        var allButtons = button.GetComponents<UIButton>();

                        foreach (var uiButton in allButtons)
                        {
                            // Skips buttons with no tween target and those whose target is named
                            // ButtonLabel; i counts rows, not buttons.
                            if (uiButton.tweenTarget != null && uiButton.tweenTarget.name != "ButtonLabel")
                            {
                                // Since uiButton is a UIButton, the UIButton overload is chosen.
                                StartCoroutine(HoverAnimation(uiButton, i));
                            }
                        }

                        i++;
                    }

                },true);
            }
        }
    }

    IEnumerator HoverAnimation(UIButton button, int i)
    {
        yield break;
    }

    IEnumerator HoverAnimation(UIButtonScale button, int i)
    {
        yield break;
    }

	/// <summary>
	/// Both branches start the purchase, but the popup closes only when real-money purchases are
	/// not disabled.
	/// </summary>
	void BuyRuby(ItemType type) {
		if (PartnerSetup.CurrentPartnerConfig.RealMoneyPurchaseDisabled) {
			The.IntegrationService.PaymentService.Purchase(type);
		} else {
			The.IntegrationService.PaymentService.Purchase(type);
			Close();
		}
	}
}
