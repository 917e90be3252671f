/*
 * Adds a rarity-scaled fraction of every medikit heal as extra health and shows an alert. The
 * extra heal goes back through AddHealthToDoom.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_Medic: Perk
{

    private const float BONUS_HEALTH_INCREMENT = 0.04f;


    /// <summary>
    /// The bonus fraction per level is 0.04 for NORMAL, 0.08 for UNCOMMON and 0.16 for RARE.
    /// UNCOMMON level 2 gives 0.16.
    /// </summary>
    private float BonusHealthTotal
    {
        get
        {
            if (PerkRarity == PERK_RARITY.UNCOMMON)
            {
                return (0.08f)*PerkLevel;
            }
            else if (PerkRarity == PERK_RARITY.RARE)
            {
                return (0.16f) * PerkLevel;
            }
            else
            {
                return (BONUS_HEALTH_INCREMENT) * PerkLevel;
            }
        }

    }


    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.MEDIC;
        base.Setup(setupAsRadomLevel);
        PerkName = "Medic";

        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        PerkTooltip_Body = "Gives <color=\"red\">" + (BonusHealthTotal * 100.0f).ToString("####") + "%</color> bonus health " + "\n" +
            "from medikits";

    }



    protected override void OnHealthAdded(int _amount, Doom_Namespace.MEDIKIT_TYPE _medikitType)
    {

        base.OnHealthAdded(_amount, _medikitType);

        // The extra heal is added with type NONE, so it does not trigger this handler again. A 20
        // point medikit with a 0.2 bonus adds another 4.
        if (_medikitType != Doom_Namespace.MEDIKIT_TYPE.NONE)
        {
            // The bonus is rounded to an integer, so a 10 point heal at 0.04 adds 0. The alert on
            // the next line still appears in that case.
            PlayerManager.instance.AddHealthToDoom(Mathf.RoundToInt(_amount * BonusHealthTotal), Doom_Namespace.MEDIKIT_TYPE.NONE);
            PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
        }
    }
}
