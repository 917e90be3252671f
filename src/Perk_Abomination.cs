/*
 * Adds max health after each combat up to a cap, and rolls for a critical hit on each outgoing
 * damage event. The health increment, the health cap and the crit chance all scale with rarity.
 * healthGained records what has been added so that Dead can subtract it and clamp current health
 * to the reduced maximum.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_Abomination : Perk
{
    private const int MAX_HEALTH_BONUS = 1;
    private const int BONUS_HEALTH_INCREMENT = 1;
    private const float BONUS_CRIT_CHANCE_INCREMENT = 0.002f;

    private int healthGained;

    /// <summary>
    /// The chance is 0.002 per level, times 1.5 for UNCOMMON or 2 for RARE, with a floor of 0.01.
    /// RARE level 10 gives 0.04. NORMAL level 3 gives 0.006, which is raised to 0.01.
    /// </summary>
    private float BonusCritChanceTotal
    {
        get
        {
            float chance = 0;

            if (PerkRarity == PERK_RARITY.UNCOMMON)
            {
                chance = (BONUS_CRIT_CHANCE_INCREMENT * PerkLevel) * 1.5f;
            }
            else if (PerkRarity == PERK_RARITY.RARE)
            {
                chance = (BONUS_CRIT_CHANCE_INCREMENT * (PerkLevel)) * 2.0f;
            }
            else
            {
                chance = (BONUS_CRIT_CHANCE_INCREMENT) * (PerkLevel);
            }

            if(chance <= 0.01f)
            {
                chance = 0.01f; ;
            }


            return chance;
        }

    }

    /// <summary>
    /// The health added after each combat: 1 for NORMAL, 2 for UNCOMMON and 4 for RARE.
    /// </summary>
    private int BonusHealthIncrementTotal
    {
        get
        {
            if (PerkRarity == PERK_RARITY.UNCOMMON)
            {
                return (2);
            }
            else if (PerkRarity == PERK_RARITY.RARE)
            {
                return (4);
            }
            else
            {
                return BONUS_HEALTH_INCREMENT;
            }
        }

    }

    /// <summary>
    /// The cap equals the increment times the level. The cap is therefore always a multiple of the
    /// increment and the running total lands on it exactly. UNCOMMON level 3 allows three combats
    /// of +2, for 6 in total.
    /// </summary>
    private int MaxHealthBonusTotal
    {
        get
        {
            if (PerkRarity == PERK_RARITY.UNCOMMON)
            {
                return Mathf.RoundToInt((2)*PerkLevel);
            }
            else if (PerkRarity == PERK_RARITY.RARE)
            {
                return Mathf.RoundToInt((4) * PerkLevel);
            }
            else
            {
                return Mathf.RoundToInt(MAX_HEALTH_BONUS * PerkLevel);
            }
        }

    }

    public override void ApplyPerk()
    {
        base.ApplyPerk();
    }


    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.ABOMINATION;
        base.Setup(setupAsRadomLevel);
        PerkName = "Abomination";
        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        PerkTooltip_Body = "Gives <color=\"red\">" + BonusHealthIncrementTotal + "</color> max. health for each enemy\nkilled. Maximum of <color=\"red\">" + MaxHealthBonusTotal + "</color> bonus health.\n" +
            "Also grants <color=\"red\">" + (BonusCritChanceTotal * 100.0f).ToString("####") + "%</color> critical hit chance.";
    }

    protected override void OnCombatOver()
    {
        base.OnCombatOver();

        // The check happens before adding. At level 0 the cap is 0, so nothing is ever added.
        if(healthGained < MaxHealthBonusTotal)
        {
                PlayerManager.instance.Player.Health_Max += BonusHealthIncrementTotal;
                PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
                healthGained += BonusHealthIncrementTotal;
        }
    }


    protected override void PerkAdded()
    {
        base.PerkAdded();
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
        if (PrefabManager.instance.RollDice(BonusCritChanceTotal)) {
            _dmgInfo.CriticalHit = true;
        }
    }

    public override void Dead()
    {
        // Removes only what this perk added, then lowers current health if it now exceeds the
        // reduced maximum.
        PlayerManager.instance.Player.Health_Max -= healthGained;

        if (PlayerManager.instance.Player.Health_Current > PlayerManager.instance.Player.Health_Max)
        {
            PlayerManager.instance.Player.Health_Current = PlayerManager.instance.Player.Health_Max;
        }

        base.Dead();
    }
}
