/*
 * Adds a flat, rarity-scaled bonus to outgoing damage whose ammo type is BULLETS. Setup fixes the
 * ammo type and the bonus once, and BeforeDamageDealt adds the bonus on each matching damage
 * event.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_Commando : Perk
{

    private const int BONUS_DAMAGE_INCREMENT = 1;


    private Doom_Namespace.AMMO_TYPE AmmoType;
    private int BonusDamageTotal = 0;





    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.COMMANDO;
        base.Setup(setupAsRadomLevel);

        AmmoType = Doom_Namespace.AMMO_TYPE.BULLETS;

        PerkName = "Commando";


        // The bonus is 1, 2 or 4 per level for NORMAL, UNCOMMON and RARE. RARE level 3 gives +12
        // damage.
        if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            BonusDamageTotal = (2) * PerkLevel;
        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            BonusDamageTotal = (4) * PerkLevel;
        }
        else
        {
            BonusDamageTotal = BONUS_DAMAGE_INCREMENT * PerkLevel;
        }




        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        PerkTooltip_Body = "Gives <color=\"red\">" + BonusDamageTotal + "</color> Bonus Damage for your <color=\"red\">" + Doom_Namespace.AMMO_TYPE.BULLETS + "</color>";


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

        // AmmoType is assigned only in Setup, so Setup must run before damage events reach this
        // handler.
        if (_dmgInfo.Ammo_Type == AmmoType)
        {
            _dmgInfo.Amount += BonusDamageTotal;
        }

    }
}
