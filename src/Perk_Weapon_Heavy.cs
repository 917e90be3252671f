/*
 * Gives the player's Doom heavy weapons by chance when a new sector is reached or the Doom is
 * cloned, and the rarity of the perk decides what is given. The chance and the bonus ammo both
 * grow linearly with PerkLevel. A flag stops the weapons from being given twice until a clone
 * clears it. At RARE rarity, later successful rolls can still add rockets.
 */
using UnityEngine;

public class Perk_Weapon_Heavy : Perk
{
    private const int STARTING_AMMO_INCREMENT = 1;
    private const float CHANCE_TO_GET_WEAPON = 0.04f;

    private bool PerkAlreadyTriggered = false;

    private int BonusAmmoTotal
    {
        get
        {
            // Example: level 3 gives 1 * 3 = 3 bonus rockets.
            return STARTING_AMMO_INCREMENT * (int)PerkLevel;
        }
    }

    private float ChanceToGetWeaponTotal
    {
        get
        {
            // Example: level 2 gives 0.04 * 2 = 0.08, which the tooltip shows as 8%.
            return CHANCE_TO_GET_WEAPON * (int)PerkLevel;
        }
    }

    #region METODE

    public override void ApplyPerk()
    {
        base.ApplyPerk();
    }

    public override void Setup(bool setupAsRadomLevel)
    {
        // PerkType is set before the base call. The tooltip is built after it because the tooltip
        // reads PerkLevel and PerkRarity.
        PerkType = PERK_TYPE.WEAPON_HEAVY;

        base.Setup(setupAsRadomLevel);

        PerkName = "Heavy";
        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";

        // Rarities other than these three get no tooltip body.
        if (PerkRarity == PERK_RARITY.NORMAL)
        {
            PerkTooltip_Body = "There is <color=\"red\">" + ChanceToGetWeaponTotal * 100 + "%</color> chance\n" +
                "that <color=\"red\">Rocket Launcher</color> is equiped\n" +
                "when entering new sector.";
        }
        else if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            PerkTooltip_Body = "There is <color=\"red\">" + ChanceToGetWeaponTotal * 100 + "%</color> chance that <color=\"red\">Rocket Launcher</color> & <color=\"red\">Minigun</color>\n" +
                "is equiped when entering new sector.";
        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            PerkTooltip_Body = "There is <color=\"red\">" + ChanceToGetWeaponTotal * 100 + "%</color> chance\n" +
                "that <color=\"red\">Rocket Launcher</color> & <color=\"red\">Minigun</color> is equiped when\n" +
                "entering new sector. Also there is the same\n" +
                "chance to get <color=\"red\">" + BonusAmmoTotal + "</color> bonus Rockets\n" +
                "after entering new sector. ";
        }
    }

    protected override void PerkAdded()
    {
        base.PerkAdded();
    }

    protected override void NextSectorReached(int _sectorNumber)
    {
        base.NextSectorReached(_sectorNumber);

        // Each new sector gets one roll, made after the base handling.
        CheckToActivatePerk();
    }

    private void CheckToActivatePerk()
    {
        if (PerkRarity == PERK_RARITY.NORMAL)
        {
            // The dice is rolled even when the flag is already set. The success counts only if the
            // flag is still clear.
            if (PrefabManager.instance.RollDice(ChanceToGetWeaponTotal) && !PerkAlreadyTriggered)
            {
                PlayerManager.instance.AddWeaponToDoom(Doom_Namespace.WEAPON_TYPE.ROCKET_LAUNCHER);
                PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
                PerkAlreadyTriggered = true;
            }
        }
        else if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            if (PrefabManager.instance.RollDice(ChanceToGetWeaponTotal) && !PerkAlreadyTriggered)
            {
                PlayerManager.instance.AddWeaponToDoom(Doom_Namespace.WEAPON_TYPE.ROCKET_LAUNCHER);
                PlayerManager.instance.AddWeaponToDoom(Doom_Namespace.WEAPON_TYPE.MINIGUN);
                PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
                PerkAlreadyTriggered = true;
            }
        }
        else if (PerkRarity == PERK_RARITY.RARE)
        {
            // RARE skips the flag check for the roll itself, so the flag only blocks the weapon
            // grant.
            if (PrefabManager.instance.RollDice(ChanceToGetWeaponTotal))
            {
                if (!PerkAlreadyTriggered)
                {
                    PlayerManager.instance.AddWeaponToDoom(Doom_Namespace.WEAPON_TYPE.ROCKET_LAUNCHER);
                    PlayerManager.instance.AddWeaponToDoom(Doom_Namespace.WEAPON_TYPE.MINIGUN);
                }

                // This runs on every successful RARE roll, even after the weapons were given, and
                // each time it adds BonusAmmoTotal rockets.
                PlayerManager.instance.AddAmmo(BonusAmmoTotal, Doom_Namespace.AMMO_TYPE.ROCKETS);
                PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
                PerkAlreadyTriggered = true;
            }
        }
    }

    protected override void DoomCloned(Doom _doom)
    {
        Debug.Log("SemTu!!!!!!!");
        // Clearing the flag first lets the cloned Doom receive the weapons again. The roll happens
        // right away instead of waiting for the next sector.
        PerkAlreadyTriggered = false;
        base.DoomCloned(_doom);

        CheckToActivatePerk();
    }

    protected override void WeaponFired(WeaponBase _weapon)
    {
        base.WeaponFired(_weapon);
    }

    protected override void BeforeDamageDealt(DamageInfo _dmgInfo)
    {
        base.BeforeDamageDealt(_dmgInfo);
    }

    public override void Dead()
    {
        base.Dead();
    }

    #endregion
}
