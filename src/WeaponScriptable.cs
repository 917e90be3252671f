using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Per-weapon tuning asset. WeaponBase reads all stats and upgrade costs from it.
/// </summary>
[CreateAssetMenu]
public class WeaponScriptable : ScriptableObject
{
    /// <summary>
    /// This is multiplied per Rank. Higher value means harder to upgrade.
    /// </summary>
    private const float UPGRADE_SPEED_COEFICIENT = 1.2f;
    /// <summary>
    /// This is multiplied per Rank. Higher value makes upgrades more expensive.
    /// </summary>
    private const float COST_TO_UPGRADE_SPEED_COEFICIENT = 1.4f;


    /// <summary>
    /// Portrait sprite for mini icon display.
    /// </summary>
    public Sprite Portrait;
    /// <summary>
    /// Spawns the impact particle also when adding splash damage to enemy.
    /// </summary>
    public bool ShowImpactEffectOnSplashDamage;
    /// <summary>
    /// Choose impact audio related to the impact particle (if set to show).
    /// </summary>
    public AudioManager.AUDIO_ID ImpactAudio;
    /// <summary>
    /// Weapon Type identificator means model displayed in combat.
    /// </summary>
    public Doom_Namespace.WEAPON_TYPE WeaponType;
    /// <summary>
    /// Ammo type.
    /// </summary>
    public Doom_Namespace.AMMO_TYPE AmmoType;
    /// <summary>
    /// Particles spawned on each enemy hit.
    /// </summary>
    public GameObject WeaponImpact_Particle;
    /// <summary>
    /// The name appearing on tooltips and stats.
    /// </summary>
    public string WeaponName;
    /// <summary>
    /// Pushes the end of the cooldown bar
    /// </summary>
    public float EnemyCD_Pushback;
    /// <summary>
    /// Bonus to initial damage added to each Rank progress. 
    /// </summary>
    public int DamageBase;
    /// <summary>
    /// Damage increment per each Rank progress. where Final damage is = DamageBase + (RankNumber * DamageIncrement).
    /// </summary>
    public int DamageIncrement;
    /// <summary>
    /// In case non zero it deals splash damage to 2 or more adjected enemies. Value 0.5 equals 50%, 1 equals 100%.
    /// </summary>
    public float SplashDamageMultiplier;
    /// <summary>
    /// Ammo capacity provided to first Rank.
    /// </summary>
    public int AmmoBase;
    /// <summary>
    /// Max. Ammo capacity increment per upgrade.
    /// </summary>
    public int AmmoIncrement;
    /// <summary>
    /// Consumes amount of ammo per each shot in combat.
    /// </summary>
    public int AmmoConsumption;
    /// <summary>
    /// Allows the weapon not to consume ammo in battle.
    /// </summary>
    public bool HasUnlimitedAmmo;
    /// <summary>
    /// Added to the price of each upgrade.
    /// </summary>
    public int BonusGoldPrice;



    /// <summary>
    /// Calculates required count of Upgrade ammo to next Rank.
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public int GetUpgradesNeededPerRank(int rank)
    {
        // Rank 1 is fixed at one part. The formula would give round(1.2 + 1) = 2.
        if (rank == 1)
        {
            return 1;
        }
        // Example: rank 3 gives 1.728 + 3 = 4.728, which rounds to 5 parts. Rank 0 gives 1.
        return Mathf.RoundToInt(Mathf.Pow(UPGRADE_SPEED_COEFICIENT, rank) + rank);
    }

    /// <summary>
    /// Calculates the price required to upgrade to next rank.
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public int GetPriceToUpgrade(int rank)
    {
        // Example: rank 2 gives 1.96 + 2 = 3.96, which rounds to 4, so 400 plus BonusGoldPrice.
        // Rank 0 costs 100 plus BonusGoldPrice.
        return Mathf.RoundToInt(Mathf.Pow(COST_TO_UPGRADE_SPEED_COEFICIENT, rank) + rank) * 100 + BonusGoldPrice;
    }


}
