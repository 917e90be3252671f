/*
 * Raises the outgoing damage multiplier while the player's health fraction is at or below a
 * threshold that depends on rarity. Setup computes the bonus and the threshold once.
 * BeforeDamageDealt checks the ratio on every damage event and spawns an alert each time the bonus
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_Berserker : Perk
{

    private const float BONUS_DAMAGE_INCREMENT = 0.04f;

    private float BonusDamageMultiplierTotal = 0;
    private float HealthLeftToActivateTotal = 0;

    public List<float> BonusDamageMultiplier = new List<float>();
    public List<float> HealthLeftToActivate = new List<float>();

    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.BERSERKER;
        base.Setup(setupAsRadomLevel);

        if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            // UNCOMMON and RARE add a base of 1.0 plus a per-level amount, while NORMAL uses only
            // 0.08 per level. At level 5 the bonus is 0.4 for NORMAL, about 1.5 for UNCOMMON and
            // 1.6 for RARE.
            BonusDamageMultiplierTotal = 1.0f + (0.099999994f * PerkLevel);
        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            BonusDamageMultiplierTotal = 1.0f + ((0.12f) * PerkLevel);
        }
        else
        {
            BonusDamageMultiplierTotal = (0.08f) * PerkLevel;
        }


        // The thresholds are percentages: 15 for NORMAL, 20 for UNCOMMON and 25 for RARE.
        if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            HealthLeftToActivateTotal = 20.0f;
        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            HealthLeftToActivateTotal = 25.0f;
        }
        else
        {
            HealthLeftToActivateTotal = 15.0f;
        }


        PerkName = "Berserker";

        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        PerkTooltip_Body = "Gives <color=\"red\">" + (BonusDamageMultiplierTotal * 100.0f).ToString("####") + "%</color> Bonus damage " + "\n" +
            "when you have less than <color=\"red\">" + (HealthLeftToActivateTotal.ToString("####")) + "%</color>";
    }


    protected override void DoomCloned(Doom _doom)
    {
        base.DoomCloned(_doom);
    }

    protected override void WeaponFired(WeaponBase _weapon)
    {
        base.WeaponFired(_weapon);

    }

    protected override void BeforeDamageDealt(DamageInfo _dmgInfo)
    {

        base.BeforeDamageDealt(_dmgInfo);

        // The float casts avoid integer division. At 20 of 100 health the ratio is 0.2, which
        // meets the UNCOMMON threshold of 20/100.
        if((float)PlayerManager.instance.Player.Health_Current / (float)PlayerManager.instance.Player.Health_Max <= HealthLeftToActivateTotal / 100.0f)
        {
            _dmgInfo.Multiplier += BonusDamageMultiplierTotal;
            PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
        }
    }
}
