/*
 * Shows the details of one booster chosen with SetSpellKind and casts it through CastBooster, so
 * SetSpellKind must run first.
 */
using UnityEngine;

public class SpellPopup : IngamePopup
{
    public UILabel spellCount;
    public UILabel spellCountSmall;
    public UILabel spellName;
    public UILabel spellDescr;
    public UISprite spellIcon;
    public UILabel spellBuy;

    private SpellKind spellKind;

    public void CastBooster()
    {
        Close();
        Session.GetPlayer().CastBooster(spellKind);
    }

    public void SetSpellKind(SpellKind newSpellKind)
    {
        this.spellKind = newSpellKind;
        // The sprite name and description key are built from the kind name; for example, a kind
        // named X uses sprite BoosterX and key XDescr.
        spellIcon.spriteName = "Booster" + newSpellKind;
        spellName.text = LanguageUtils.GetUnits(1, newSpellKind.ToString(), null);
        UIUtils.Localize(spellDescr, newSpellKind + "Descr");
        int spellOwnCount = Session.Progress.GetBoosterCount(newSpellKind);
        spellCountSmall.text = spellOwnCount.ToString();
        // The owned count is passed both as the shown number and to GetUnits for the unit word.
        spellCount.text = string.Format(Localization.Get("YouHaveSpellCount"), spellOwnCount,
                                        LanguageUtils.GetUnits(spellOwnCount, newSpellKind.ToString(), null));
    }
}
