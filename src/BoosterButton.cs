using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An in-game booster button: shows how many of its spell the player owns; a tap opens the spell
/// popup (cast) when one can be cast now, else the buy popup. Buttons register in Awake, so they
/// must start active for the static Show/Hide/Update to reach them.
/// </summary>
public class BoosterButton : MonoBehaviour
{
    public SpellKind spellKind;
    public UILabel countLabel;

    static readonly List<BoosterButton> buttons = new List<BoosterButton>();

    public static void ShowBoosterButton(SpellKind kind)
    {
        SetActive(kind, true);
    }

    public static void HideBoosterButton(SpellKind kind)
    {
        SetActive(kind, false);
    }

    static void SetActive(SpellKind kind, bool state)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == kind)
            {
                NGUITools.SetActive(button.gameObject, state);
                if (state)
                {
                    button.Sync();
                }
            }
        }
    }

    public static void UpdateBoosterButton(SpellKind kind)
    {
        foreach (BoosterButton button in buttons)
        {
            if (button.spellKind == kind)
            {
                button.Sync();
            }
        }
    }

    void Awake()
    {
        buttons.Add(this);
    }

    void OnDestroy()
    {
        buttons.Remove(this);
    }

    void Start()
    {
        Sync();
    }

    void Sync()
    {
        if (countLabel != null && Session.Progress != null)
        {
            countLabel.text = Session.Progress.GetBoosterCount(spellKind).ToString();
        }
    }

    /// <summary>
    /// As GameLogic.MayLose offers a spell: cast when owned, else buy (then the cast popup follows).
    /// Ignored while the board is locked (popups, game start and end) or before the spell unlocks.
    /// </summary>
    void OnClick()
    {
        Progress player = Session.GetPlayer();
        if (player == null || The.gameLogic == null || !The.gameLogic.IsUnlocked() || !player.IsSpellAvailable(spellKind))
        {
            return;
        }
        if (player.CanCastNow(spellKind))
        {
            GuiBase.ShowSpellPopup(spellKind);
        }
        else
        {
            GuiBase.ShowBuySpellPopup(spellKind);
        }
    }
}
