/*
 * Integer counterpart of the float achievement: completed when an integer stat reaches the current
 * tier's limit, with every tier sharing sourceStat. Tier-dependent properties all index tiers by
 * the base class's CurrentTier, so the array must not be empty.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace BrivaVia
{
    public class Achievement_Int : AbstractAchievement
    {
        public Stat_Int sourceStat;
        public Tier_Int[] tiers;

        private Tier_Int CurrentTierClass
        {
            get { return tiers[CurrentTier]; }
        }

        public override int MaxTier
        {
            get
            {
                // Index of the last tier; the base Claim advances CurrentTier up to this value and
                // then marks it claimed instead.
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
                // The stat's total is returned as a float for the shared progress interface and
                // keeps accumulating across tiers; at 750 with a limit of 1000 the bar shows 750
                // of 1000.
                return sourceStat.Overall;
            }
        }

        public override float MaxProgress
        {
            get
            {
                return (int)CurrentTierClass.limit;
            }
        }

        public override bool Completed
        {
            get
            {
                // Compared as integers, so reaching the limit exactly completes the tier.
                return sourceStat.Overall >= (int)CurrentTierClass.limit;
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
    public class Tier_Int
    {
        public Sprite icon;

        public Currency rewardCurrency;
        public string name = "Achievement Name";
        public string description = "Achievement description";
        public ObscuredInt limit = 1000;
        public ObscuredInt rewardAmount = 10;
    }

}
