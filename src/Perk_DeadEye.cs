/*
 * At the start of each combat, rolls a chance based on level. On success it kills one, two or
 * three random enemies depending on rarity and then shows an alert. Setup sets only the name and
 * tooltip, and the chance is recomputed from PerkLevel on every read.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes; using DarkTonic.MasterAudio;

public class Perk_DeadEye  : Perk
{
    private const float CHANCE_INCREMENT = 0.01f;


    /// <summary>
    /// The chance is 1 percent per level for every rarity. Level 7 gives 0.07, shown as 7 percent
    /// in the tooltip.
    /// </summary>
    private float ChanceTotal
    {
        get
        {
            return (CHANCE_INCREMENT ) * PerkLevel;
        }
    }


    public override void Setup(bool setupAsRadomLevel)
    {
        PerkType = PERK_TYPE.DEAD_EYE;
        base.Setup(setupAsRadomLevel);
        PerkName = "DeadEye";

        PerkTooltip_Header = PerkName + "(" + PerkLevel.ToString() + ")";

        if (PerkRarity == PERK_RARITY.RARE)
        {
            PerkTooltip_Body = "Gives <color=\"red\">" + (ChanceTotal * 100.0f).ToString("####") + "%</color> chance that 3 random " + "\n" +
            "enemies will die instantly when combat starts";
        }
        else if (PerkRarity == PERK_RARITY.UNCOMMON)
        {
            PerkTooltip_Body = "Gives <color=\"red\">" + (ChanceTotal * 100.0f).ToString("####") + "%</color> chance that 2 random " + "\n" +
            "enemies will die instantly when combat starts";
        }
        else
        {
            PerkTooltip_Body = "Gives <color=\"red\">" + (ChanceTotal * 100.0f).ToString("####") + "%</color> chance that random " + "\n" +
            "enemy will die instantly when combat starts";
        }






    }




    protected override void OnCombatBegin()
    {
        base.OnCombatBegin();
         Debug.Log("DEAD_EYE JE TADY!");
        if (PrefabManager.instance.RollDice(ChanceTotal))
        {
            Debug.Log("DEAD_EYE JE TADY! TRIGGERDD");
            // Rarity affects only how many KillRandomEnemy calls are made, not the chance of
            // triggering.
            if (PerkRarity == PERK_RARITY.RARE)
            {
                CombatManager.instance.KillRandomEnemy();
                CombatManager.instance.KillRandomEnemy();
                CombatManager.instance.KillRandomEnemy();


            }
            else if (PerkRarity == PERK_RARITY.UNCOMMON)
            {
                CombatManager.instance.KillRandomEnemy();
                CombatManager.instance.KillRandomEnemy();
            }
            else
            {
                CombatManager.instance.KillRandomEnemy();
            }

            PerkAlert.SpawnPerkAlert(PlayerManager.instance.Player.transform, PerkName);
        }

    }




}
