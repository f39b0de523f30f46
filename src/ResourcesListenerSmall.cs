/*
 * Keeps one small on-screen counter in step with a player resource chosen by ListenerResourceType:
 * lives, rubies, the premium-account badge or the gift button. The component registers itself with
 * GuiBase in Awake and unregisters in OnDestroy. UpdateResources() is the entry used from outside,
 * while OnEnable refreshes at once without animation. UpdateResources(bool) reads the integration
 * service, toggles visibility and passes text to one of two SetText overloads, which animate only
 * when the shown text would change. AnimateListener plays a scale bounce, an orb color flash and a
 * fading ghost copy of the icon.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ResourcesListenerSmall : IResourcesListener
{
    private const float ResourceGenerationInfoPeriod = 60f;
    public UILabel labelSmall;
    public Transform labelTimer;
    public CountDown labelCountdown;
    public ResourceType ListenerResourceType;
    public string Format;
    public Collider Button;
    /// <summary>
    /// Invoked each time the lives countdown runs out, after the counter has refreshed and the
    /// timer has been restarted.
    /// </summary>
    internal Action onTimerEnd;

    public UISprite resOrb;
    public UISprite icon;

    /// <summary>
    /// A clone of icon made on the first animation and reused afterwards, so repeated animations
    /// don't pile up extra sprites.
    /// </summary>
    private UISprite iconGhost;

    private void OnDestroy()
    {
        RemoveResourceListener();
    }

    private void Awake()
    {
        // Falls back to a label on the same object; if there is none there either, both SetText
        // overloads return without doing anything.
        if (labelSmall == null)
        {
            labelSmall = GetComponent<UILabel>();
        }

        // The registration made here is undone in OnDestroy, so a destroyed counter is removed
        // from GuiBase.
        AddResourceListener();

        if (Button != null)
        {
            // Each type is tested in its own if, so for any type other than Ruby, Gift or Life a
            // click does nothing.
            UIEventListener.Get(Button.gameObject).onClick = (a) =>
                                                                 {
                                                                     if (ListenerResourceType == ResourceType.Ruby)
                                                                     {
                                                                         GuiBase.OpenPaymentWindow(null);
                                                                     }

                                                                     if (ListenerResourceType == ResourceType.Gift)
                                                                     {
                                                                         GuiBase.SendMassGift(null);
                                                                     }

                                                                     if (ListenerResourceType == ResourceType.Life)
                                                                     {
                                                                         GuiBase.ShowLifeAndVipPopup(null);
                                                                     }
                                                                 };
        }
    }

    private void OnEnable()
    {
        // Refreshes instantly on each enable, so a counter that was hidden shows current values
        // without a bounce or tween.
        UpdateResources(true);
    }

    /// <summary>
    /// Sets a text value, formatted through Format when that is set; for example, Format "{0}/5"
    /// with "3" gives "3/5". When not instant, AnimateListener fires only if the final text differs
    /// from what the label already shows.
    /// </summary>
    private void SetText(string newText, bool instant)
    {
        if (labelSmall == null)
        {
            return;
        }

        if (!instant)
        {
            if (string.IsNullOrEmpty(Format))
            {
                if (labelSmall.text != newText)
                {
                    AnimateListener();
                }
            }
            else
            {
                if (labelSmall.text != string.Format(Format, newText))
                {
                    AnimateListener();
                }
            }
        }

        // Removes any number tween left by the int overload, whatever instant is, before the text
        // is written directly.
        if (labelSmall.GetComponent<TweenLabelText>() != null)
        {
            Destroy(labelSmall.GetComponent<TweenLabelText>());
        }


        if (string.IsNullOrEmpty(Format))
        {
            labelSmall.text = newText;
        }
        else
        {
            labelSmall.text = string.Format(Format, newText);
        }
    }

    /// <summary>
    /// With instant, the text is written at once. Otherwise a 0.5 second TweenLabelText runs toward
    /// newValue, carrying Format when it is set. The comparison with the label only decides whether
    /// AnimateListener runs; the tween starts even when the value is unchanged.
    /// </summary>
    private void SetText(int newValue, bool instant)
    {
        if (labelSmall == null)
        {
            return;
        }

        if (instant)
        {
            // Only the instant path removes an earlier tween before writing.
            if (labelSmall.GetComponent<TweenLabelText>() != null)
            {
                Destroy(labelSmall.GetComponent<TweenLabelText>());
            }
        }

        if (!instant)
        {
            if (string.IsNullOrEmpty(Format))
            {
                if (labelSmall.text != newValue.ToString())
                {
                    AnimateListener();
                }
            }
            else
            {
                if (labelSmall.text != string.Format(Format, newValue))
                {
                    AnimateListener();
                }
            }
        }

        if (!instant)
        {
            if (string.IsNullOrEmpty(Format))
            {
                TweenLabelText.Begin(labelSmall.gameObject, 0.5f, newValue);
            }
            else
            {
                TweenLabelText tween = TweenLabelText.Begin(labelSmall.gameObject, 0.5f, newValue);
                tween.format = Format;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(Format))
            {
                labelSmall.text = newValue.ToString();
            }
            else
            {
                labelSmall.text = string.Format(Format, newValue);
            }
        }
    }

    /// <summary>
    /// Outside play mode in the editor, or with no integration service, the label shows "?". The
    /// return at the end of the inner block is what skips that fallback. Each resource type is
    /// checked in its own if, so only the branch matching ListenerResourceType runs, if any.
    /// </summary>
    public void UpdateResources(bool instant)
    {
        if (IntegrationService.IntegrationServiceExists())
        {
            if (!Application.isEditor || Application.isPlaying)
            {

                if (ListenerResourceType == ResourceType.Life)
                {
                    // Lives are hidden for premium accounts, while the PremiumAccount badge below
                    // uses the opposite test.
                    if (The.IntegrationService.IsPremiumAccount())
                    {
                        NGUITools.SetActive(gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(gameObject, true);
                    }

                    int resourceValue = The.IntegrationService.Get(WealthType.LIVES);

                    // Below the cap, a countdown to the next life is shown; at or above it, the
                    // timer is hidden and only the count is shown. For example, if MaxLives were
                    // 5, 3 lives would show the timer and 5 would hide it.
                    if (resourceValue < RubySetup.MaxLives)
                    {
                        
                        SetText(resourceValue, instant);

                        if (labelTimer != null)
                        {
                            NGUITools.SetActive(labelTimer.gameObject, true);

                            if (labelCountdown != null)
                            {
                                labelCountdown.SetTimer(The.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES), RubySetup.WealthUpdateTimeout, false);

                                // When the countdown ends, the counter refreshes with animation,
                                // the timer restarts from the service's new delay and onTimerEnd
                                // is notified. The action is assigned, not added, so repeated
                                // refreshes don't stack handlers.
                                labelCountdown.action = () =>
                                                            {
                                                                UpdateResources();
                                                                labelCountdown.SetTimer(The.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES), RubySetup.WealthUpdateTimeout, false);
                                                                if (onTimerEnd != null) onTimerEnd();
                                                            };
                            }
                        }
                    }
                    else
                    {

                        if (labelTimer != null)
                        {
                            NGUITools.SetActive(labelTimer.gameObject, false);
                        }

                        SetText(resourceValue, instant);
                    }
                }

                if (ListenerResourceType == ResourceType.PremiumAccount)
                {
                    if (The.IntegrationService.IsPremiumAccount())
                    {
                        NGUITools.SetActive(gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(gameObject, false);
                    }
                    // The badge text is a fixed localized string, so it animates only when the
                    // label held something else.
                    SetText(Localization.Get("HasVipSmall"), instant);
                }

                // The gift entry only toggles visibility and never changes its text.
                if (ListenerResourceType == ResourceType.Gift)
                {
                    if (The.IntegrationService.IsFriendsSupported())
                    {
                        NGUITools.SetActive(gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(gameObject, false);
                    }
                }

                if (ListenerResourceType == ResourceType.Ruby)
                {
                    SetText(The.IntegrationService.Get(WealthType.RUBIES), instant);
                }

                return;
            }
        }

        SetText("?", instant);
    }

    public override void RemoveResourceListener()
    {
        GuiBase.RemoveResourceListener(this);
    }

    public override void AddResourceListener()
    {
        GuiBase.AddResourceListener(this);
    }

    public override void UpdateResources()
    {
        UpdateResources(false);
    }

    /// <summary>
    /// Runs only on a container object that has no UILabel of its own and has an orb or icon set; a
    /// counter whose label sits on the same object never animates.
    /// </summary>
    public override void AnimateListener()
    {
        if (gameObject.GetComponent<UILabel>() == null)
        {
            if (resOrb != null || icon != null)
            {
                // Starts at 1.2 and bounces back to 1 over one second.
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                TweenScale scaleTween = TweenScale.Begin(gameObject, 1, Vector3.one);
                scaleTween.method = UITweener.Method.BounceIn;

                if (resOrb != null)
                {
                    // Flashes from white back to the orb's current color over one second.
                    TweenColor tw = TweenColor.Begin(resOrb.gameObject, 1f, resOrb.color);
                    tw.from = new Color(1f, 1f, 1f);
                }

                if (icon != null)
                {
                    if (iconGhost == null)
                    {
                        // The ghost is made from the icon as a child of the icon's parent, so it
                        // shares the icon's sprite and sits beside it.
                        iconGhost = NGUITools.AddChild(icon.transform.parent.gameObject, icon.gameObject).GetComponent<UISprite>();
                    }

                    if (iconGhost != null)
                    {
                        // On each run the ghost is reset to the icon's place and size, then grows
                        // to twice that size while fading from full to zero alpha over one second.
                        iconGhost.transform.localPosition = icon.transform.localPosition;
                        iconGhost.transform.localScale = icon.transform.localScale;
                        TweenScale.Begin(iconGhost.gameObject, 1f, iconGhost.transform.localScale*2);
                        TweenAlpha tw = TweenAlpha.Begin(iconGhost.gameObject, 1f, 0);
                        tw.from = 1f;
                    }
                }
            }
        }
    }

    public override GameObject GetGameObject()
    {
        return gameObject;
    }

    internal void Activate(GameObject go)
    {
    }
}
