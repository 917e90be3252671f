/*
 * Base component for perks. Setup picks a level from the table row for PerkType, using the column
 * that matches the perk's rarity. ApplyPerk attaches every virtual handler to events on the
 * player, combat and sector-overview managers, and Dead detaches the same set. Subclasses set
 * PerkType before calling base.Setup, then build their name and tooltip text from the resulting
 * PerkLevel, and override only the handlers they need, since the base handlers are empty. A
 * PerkLevel above zero is what marks a perk as known.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk : MonoBehaviour
{


    public string PerkName;
    public string PerkTooltip_Body;
    public string PerkTooltip_Header;

    public PERK_TYPE PerkType;
    public PERK_RARITY PerkRarity;
    /// <summary>
    /// The ObscuredInt comes from the anti-cheat library. Zero means no level has been assigned
    /// yet, which is the only case in which Setup does anything and the case in which IsPerkKnown
    /// returns false.
    /// </summary>
    public ObscuredInt PerkLevel = 0;
    public ObscuredInt Count = 0;


    /// <summary>
    /// Rarity chooses which column of the table row Setup reads, and it also chooses the per-level
    /// multipliers that subclasses apply.
    /// </summary>
    public enum PERK_RARITY
    {
        NORMAL,
        UNCOMMON,
        RARE
    }

    /// <summary>
    /// The integer value of each member is the key that Setup passes to GetEntryBy_A. VIGOR through
    /// COMMANDO are 0 to 7, NONE is -1, and WEAPON_HEAVY is pinned to 8 so the members after it
    /// continue from 9. Renumbering any member changes which table row that perk reads.
    /// </summary>
    public enum PERK_TYPE
    {

        VIGOR,
        SEE_THROUGH,
        BERSERKER,
        SNIPER,
        SIPHON,
        SPLASH_DMG,
        SCAVANGER,
        COMMANDO,
        NONE = -1,
        WEAPON_HEAVY = 8,
        WEAPON_ENERGETIC,
        WEAPON_ASSAULT,
        IGNORE_DMG,
        REDUCE_DMG,
        MEDIC,
        REDNECK,
        SCIENTIST,
        ROCKETEER,
        CANCER,
        ABOMINATION,
        DEAD_EYE,

    }

    /// <summary>
    /// Does nothing when PerkLevel is already non-zero, so an earlier level is kept. For a row
    /// whose B, C and D values are 5, 3 and 1, a fixed UNCOMMON perk gets level 3, and a random one
    /// gets 1, 2 or 3. A missing row, or a column value of zero or less, leaves the level at 0.
    /// </summary>
    public virtual void Setup(bool setupAsRadomLevel)
    {
        if (PerkLevel == 0)
        {
            if (PlayerManager.instance.Data_Perks.GetEntryBy_A((int)PerkType) != null)
            {
                ObscuredInt common = PlayerManager.instance.Data_Perks.GetEntryBy_A((int)PerkType).Get_B_int();
                ObscuredInt uncommon = PlayerManager.instance.Data_Perks.GetEntryBy_A((int)PerkType).Get_C_int(); ;
                ObscuredInt rare = PlayerManager.instance.Data_Perks.GetEntryBy_A((int)PerkType).Get_D_int(); ;

                if (PerkRarity == PERK_RARITY.NORMAL)
                {
                    if (common > 0)
                    {
                        if (setupAsRadomLevel)
                        {
                            // Unity's integer Random.Range excludes its upper bound, so the +1
                            // lets the level reach the table value itself.
                            PerkLevel = Random.Range(1, common + 1);
                        }

                        else
                        {
                            PerkLevel = common;
                        }
                    }
                    else
                    {
                        PerkLevel = 0;
                    }
                }


                else if (PerkRarity == PERK_RARITY.UNCOMMON)
                {
                    if (uncommon > 0)
                    {
                        if (setupAsRadomLevel)
                        {
                            PerkLevel = Random.Range(1, uncommon + 1);
                        }

                        else
                        {
                            PerkLevel = uncommon;
                        }
                    }
                    else
                    {
                        PerkLevel = 0;
                    }
                }

                else if (PerkRarity == PERK_RARITY.RARE)
                {
                    if (rare > 0)
                    {
                        if (setupAsRadomLevel)
                        {
                            PerkLevel = Random.Range(1, rare + 1);
                        }

                        else
                        {
                            PerkLevel = rare;
                        }
                    }
                    else
                    {
                        PerkLevel = 0;
                    }
                }


            }
            else
            {
                PerkLevel = 0;
            }



        }
    }

    public bool IsPerkKnown()
    {
       if(PerkLevel > 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// C# events keep duplicate subscriptions, so calling this twice without Dead in between makes
    /// every handler run twice per event.
    /// </summary>
    public virtual void ApplyPerk()
    {
        PlayerManager.instance.OnDamageInflictedToDoom += OnDamageInflictedToDoom;
        PlayerManager.instance.HealthAddedToDoom += OnHealthAdded;
        PlayerManager.instance.PerkAdded += PerkAdded;
        PlayerManager.instance.DoomCreated += DoomCloned;
        PlayerManager.instance.ShotFired += WeaponFired;
        PlayerManager.instance.AmmoSubstracted += AmmoSubstracted;
        PlayerManager.instance.BeforeAmmoAdded += OnBeforeAmmoAdded;


        CombatManager.instance.BeforeDamageDealt += BeforeDamageDealt;
        CombatManager.instance.EnemyDied += OnEnemyDied;
        CombatManager.instance.CombatBegin += OnCombatBegin;
        CombatManager.instance.CombatOver += OnCombatOver;


        MenuManager.instance.SectorOverview_Window.OnNextAreaReached += NextAreaReached;
        MenuManager.instance.SectorOverview_Window.OnNextSectorReached += NextSectorReached;

    }


    /// <summary>
    /// Removes exactly the subscriptions that ApplyPerk adds. Subclasses that change player stats
    /// undo those changes before calling this.
    /// </summary>
    public virtual void Dead()
    {
        Debug.Log("Perk Destroyed");
        PlayerManager.instance.OnDamageInflictedToDoom -= OnDamageInflictedToDoom;
        PlayerManager.instance.HealthAddedToDoom -= OnHealthAdded;
        PlayerManager.instance.PerkAdded -= PerkAdded;
        PlayerManager.instance.DoomCreated -= DoomCloned;
        PlayerManager.instance.ShotFired -= WeaponFired;
        PlayerManager.instance.AmmoSubstracted -= AmmoSubstracted;
        PlayerManager.instance.BeforeAmmoAdded -= OnBeforeAmmoAdded;

        CombatManager.instance.BeforeDamageDealt -= BeforeDamageDealt;
        CombatManager.instance.EnemyDied -= OnEnemyDied;
        CombatManager.instance.CombatBegin -= OnCombatBegin;
        CombatManager.instance.CombatOver -= OnCombatOver;


        MenuManager.instance.SectorOverview_Window.OnNextAreaReached -= NextAreaReached;
        MenuManager.instance.SectorOverview_Window.OnNextSectorReached -= NextSectorReached;

    }

    /// <summary>
    /// A subclass receives an event only by overriding the matching handler. Every handler in this
    /// class has an empty body.
    /// </summary>
    protected virtual void OnCombatOver()
    {
       
    }

    protected virtual void OnHealthAdded(int _amount, Doom_Namespace.MEDIKIT_TYPE _medikitType)
    {

    }

    protected virtual void PerkAdded()
    {

    }

    protected virtual void OnCombatBegin()
    {

    }
    /// <summary>
    /// Perk_IgnoreDmg overrides this handler to set the incoming damage Amount to zero.
    /// </summary>
    protected virtual void OnDamageInflictedToDoom(DamageInfo _dmgInfo)
    {

    }

    public virtual void OnBeforeAmmoAdded(AmmoInfo _ammoInfo)
    {


    }

    protected virtual void DoomCloned(Doom _doom)
    {

    }

    protected virtual void AmmoSubstracted(Doom_Namespace.AMMO_TYPE _ammoType, int _amount)
    {

    }

    protected virtual void OnEnemyDied(Enemy.ENEMY_TYPE _enemyType)
    {

    }

    protected virtual void WeaponFired(WeaponBase _weapon)
    {

    }

    /// <summary>
    /// Subclasses change the outgoing DamageInfo here, through Amount, Multiplier or CriticalHit.
    /// </summary>
    protected virtual void BeforeDamageDealt(DamageInfo _dmgInfo)
    {

    }

    protected virtual void NextAreaReached(int _arenaNumber)
    {

    }

    protected virtual void NextSectorReached(int _sectorNumber)
    {

    }
}
