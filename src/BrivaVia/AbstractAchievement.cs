/*
 * Base for tiered achievements: subclasses supply each tier's name, icon, reward and completion
 * test, while this class keeps the current tier and whether the final tier was claimed. Both
 * values are loaded lazily on the first access to either property and written back through
 * Lantelin.Saver whenever a setter changes them, under keys built from the GameObject's name.
 * Claim pays the current tier's reward and then either moves to the next tier or, on the last one,
 * marks it claimed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

namespace BrivaVia
{
    public abstract class AbstractAchievement : MonoBehaviour
    {
        public abstract int MaxTier { get; }
        public abstract bool HasProgress { get; }
        public abstract float CurrentProgress { get; }
        public abstract float MaxProgress { get; }
        public abstract bool Completed { get; }
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract Sprite Icon { get; }
        public abstract Currency RewardCurrency { get; }
        public abstract int RewardAmount { get; }

        private ObscuredInt currentTier = 0;
        private ObscuredBool currentTierClaimed = false;
        private bool initialized;
        
		/// <summary>
		/// Reward currency and amount are read before the tier changes, so the payout belongs to
		/// the tier just completed; with MaxTier 2, claims at tiers 0 and 1 advance the tier, and a
		/// claim at tier 2 sets CurrentTierClaimed, after which further calls do nothing.
		/// </summary>
		public void Claim()
        {
            if (Completed && !CurrentTierClaimed)
            {
                RewardCurrency.Amount += RewardAmount;

                if (CurrentTier < MaxTier)
                {
                    CurrentTier++;
                }
                else
                {
                    CurrentTierClaimed = true;
                }

                if (TierClaimed != null) TierClaimed();
            }
        }

		public event Action TierClaimed;
        public int CurrentTier
        {
            get
            {
                Initialize();
                return currentTier;
            }
            private set
            {
                Initialize();
                if (currentTier != value)
                {
                    currentTier = value;
                    Save();
                }
            }
        }

        public bool CurrentTierClaimed
        {
            get
            {
                Initialize();
                return currentTierClaimed;
            }
            private set
            {
                Initialize();
                if (currentTierClaimed != value)
                {
                    currentTierClaimed = value;
                    Save();
                }
            }
        }

        private void Initialize()
        {
            if (!initialized)
            {
				initialized = true;
				Load ();
            }
        }
        
        private void Save()
        {
            // Keys embed gameObject.name, so two achievements on objects with the same name share
            // saved state.
            Lantelin.Saver.Lantelin.Save((int)currentTier, "Achievement_" + gameObject.name + "_currTier");
            Lantelin.Saver.Lantelin.Save((bool)currentTierClaimed, "Achievement_" + gameObject.name + "_currTierClaimed");
        }

        private void Load()
        {
            var currTierKey = "Achievement_" + gameObject.name + "_currTier";
            // A missing key leaves the field at its default, tier 0 and not claimed.
            if (Lantelin.Saver.Lantelin.Exists(currTierKey))
            {
                currentTier = Lantelin.Saver.Lantelin.Load<int>(currTierKey);
            }

            var currTierClaimedKey = "Achievement_" + gameObject.name + "_currTierClaimed";
            if (Lantelin.Saver.Lantelin.Exists(currTierClaimedKey))
            {
                currentTierClaimed = Lantelin.Saver.Lantelin.Load<bool>(currTierClaimedKey);
            }
        }

        private string SerializeAchievement()
        {
            return currentTier + ";" + currentTierClaimed;
        }

        private void DeserializeAchievement(string rawData)
        {

            // Empty entries are dropped, so an empty string leaves both fields unchanged; a first
            // part that isn't an integer makes int.Parse throw.
            var parts = rawData.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length >= 1)
            {
                currentTier = int.Parse(parts[0]);
            }

            if (parts.Length >= 2)
            {
                currentTierClaimed = bool.Parse(parts[1]);
            }
        }
    }
}
