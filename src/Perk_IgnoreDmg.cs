/*
 * Each time the player takes damage, rolls a rarity-scaled chance. On success it sets the damage
 * amount to zero and shows an alert.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_IgnoreDmg : Perk
{
    public const float CHANCE_TO_IGNORE_DAMAGE_INCREMENT = (0.002f);

    private float ChanceToIgnoreDamage = 0;


    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.IGNORE_DMG;
        base.Setup(setupAsRadomLevel);

        // The chance per level is 0.002 for NORMAL, 0.004 for UNCOMMON and 0.008 for RARE. RARE
        // level 5 gives 0.04.
        if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            ChanceToIgnoreDamage = (0.004f) * PerkLevel;


        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            ChanceToIgnoreDamage = (0.008f) * PerkLevel;

        }
        else
        {
            ChanceToIgnoreDamage = (CHANCE_TO_IGNORE_DAMAGE_INCREMENT) * PerkLevel;
        }

        PerkName = "GhostWalker";

        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        // Unlike the other perks' "####" format, this percentage is concatenated without a format
        // string, so the raw float product is printed.
        PerkTooltip_Body = "You have <color=\"red\">" + (ChanceToIgnoreDamage * 100.0f) + "%</color> chance to dodge" + "\n" +
            "enemy attack.";
    }


    protected override void DoomCloned(Doom _doom)
    {
        base.DoomCloned(_doom);
    }

    protected override void WeaponFired(WeaponBase _weapon)
    {
        base.WeaponFired(_weapon);

    }

    protected override void OnDamageInflictedToDoom(DamageInfo _dmgInfo)
    {

        base.OnDamageInflictedToDoom(_dmgInfo);

        if (PrefabManager.instance.RollDice(ChanceToIgnoreDamage)) {
            _dmgInfo.Amount = 0;
            PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
        }

    }

}
