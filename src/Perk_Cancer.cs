/*
 * Counts shots fired and calls PlayerManager.instance.Dead(true) once the count exceeds a limit
 * that depends on level. Reaching a new sector resets the count to zero.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_Cancer : Perk
{

    private const int SHOTS_UNTIL_DIE_INCREMENT = 2;
    private const int SHOTS_UNTIL_DIE_STARTING = 20;

    /// <summary>
    /// The limit is 20 plus 2 per level. Level 5 gives 30.
    /// </summary>
    private int ShotsUntilDeath
    {
        get
        {
            return (SHOTS_UNTIL_DIE_STARTING + (SHOTS_UNTIL_DIE_INCREMENT) * PerkLevel);
        }
    }

    private int shotsfired = 0;

    public override void ApplyPerk()
    {
        base.ApplyPerk();
    }


    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.CANCER;
        base.Setup(setupAsRadomLevel);
        PerkName = "Irradiated";

        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";
        PerkTooltip_Body = "You will die when you shot more than" + "\n "
         + "<color=\"red\">" + ShotsUntilDeath.ToString() + "</color> shots in each sector. ";


    }


    protected override void PerkAdded()
    {
        base.PerkAdded();
    }

    protected override void DoomCloned(Doom _doom)
    {
        Debug.Log("SemTu!!!!!!!");
        base.DoomCloned(_doom);
    }

    protected override void WeaponFired(WeaponBase _weapon)
    {
        base.WeaponFired(_weapon);

        shotsfired++;
        // The comparison is strict, so with a limit of 30 the 31st shot triggers the call.
        if(shotsfired > ShotsUntilDeath)
        {
            PlayerManager.instance.Dead(true);
        }

    }

    protected override void BeforeDamageDealt(DamageInfo _dmgInfo)
    {
        base.BeforeDamageDealt(_dmgInfo);
    }

    protected override void NextSectorReached(int _sectorNumber)
    {
        base.NextSectorReached(_sectorNumber);
        // The shot counter resets each time the next sector is reached.
        shotsfired = 0;
    }

    public override void Dead()
    {
        base.Dead();
    }
}
