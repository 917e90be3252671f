/*
 * Achievement completed when one float stat reaches a threshold set per tier. All tiers share
 * sourceStat, and each property reads the tier at the base class's CurrentTier, so progress is
 * shown as the stat's running total against the current tier's limit.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace BrivaVia
{
    public class Achievement_Float : AbstractAchievement
    {

        public Stat_Float sourceStat;

        /// <summary>
        /// Needs at least one entry, since CurrentTierClass indexes it by CurrentTier.
        /// </summary>
        public Tier_Float[] tiers;

        private Tier_Float CurrentTierClass
        {
            get { return tiers[CurrentTier]; }
        }

        public override int MaxTier
        {
            get
            {
                return tiers.Length - 1;
            }
        }

        public override bool HasProgress
        {
            get
            {
                return true;
            }
        }

        public override float CurrentProgress
        {
            get
            {
                // The total is not reset between tiers: with limits 100 and 500 and a stat of 120,
                // tier 0 completes, and after claiming the bar shows 120 of 500.
                return sourceStat.Overall;
            }
        }

        public override float MaxProgress
        {
            get
            {
                return CurrentTierClass.limit;
            }
        }

        public override bool Completed
        {
            get
            {
                // Reaching the limit exactly counts as completed.
                return sourceStat.Overall >= (float)CurrentTierClass.limit;
            }
        }

        public override string Name
        {
            get
            {
                return CurrentTierClass.name;
            }
        }

        public override string Description
        {
            get
            {
                return CurrentTierClass.description;
            }
        }

        public override Sprite Icon
        {
            get
            {
                return CurrentTierClass.icon;
            }
        }

        public override Currency RewardCurrency
        {
            get
            {
                return CurrentTierClass.rewardCurrency;
            }
        }

        public override int RewardAmount
        {
            get
            {
                return CurrentTierClass.rewardAmount;
            }
        }
    }

    [System.Serializable]
    public class Tier_Float
    {
        public Sprite icon;

        public Currency rewardCurrency;
        public string name = "Achievement Name";
        public string description = "Achievement description";
        /// <summary>
        /// Default threshold for each new tier entry.
        /// </summary>
        public ObscuredFloat limit = 1000f;
        public ObscuredInt rewardAmount = 10;
    }
}
