/*
 * Achievement whose tiers are each completed by a boolean stat rather than a numeric goal, so it
 * reports no progress bar, only 0 of 1. Every tier-dependent property reads the tier array at the
 * base class's CurrentTier, and each tier carries its own stat to test.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace BrivaVia
{
    public class Achievement_Bool : AbstractAchievement
    {

        /// <summary>
        /// Must hold at least one entry, since every property indexes it by CurrentTier; MaxTier is
        /// its length minus one, so three tiers give tiers 0 to 2.
        /// </summary>
        public Tier_Bool[] tiers;

        private Tier_Bool CurrentTierClass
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
                return false;
            }
        }

        public override float CurrentProgress
        {
            get
            {
                return 0f;
            }
        }

        public override float MaxProgress
        {
            get
            {
                return 1f;
            }
        }

        public override bool Completed
        {
            get
            {
                // Only the current tier's stat is checked; earlier tiers' stats no longer matter
                // once the tier has advanced.
                return CurrentTierClass.boolStat.Overall;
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
    public class Tier_Bool
    {
        public Sprite icon;
        public Stat_Bool boolStat;

        public Currency rewardCurrency;
        public string name = "Achievement Name";
        public string description = "Achievement description";
        /// <summary>
        /// ObscuredInt converts implicitly to int when RewardAmount returns it.
        /// </summary>
        public ObscuredInt rewardAmount = 10;
    }
}
