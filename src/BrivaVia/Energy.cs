/*
 * A persistent energy pool that refills through a named Lantelin timer. Initialize, run lazily
 * from any accessor or from Start, loads the saved amount, reuses or registers the timer
 * "Energy.<name>" and subscribes to its ActionReady event. Setting CurrentAmount saves it and
 * starts the timer while below MaxAmount or stops it once the pool is full, then raises
 * EnergyChanged.
 */
using UnityEngine;

namespace BrivaVia
{
    public class Energy : MonoBehaviour
    {
        public int MaxAmount = 5;
        public int startingAmount = 5;

        private int currentAmount;

        public TimerSpan replenishDuration;
        private TimerAction replenishAction;

        public event System.Action EnergyChanged;

        private bool initialized = false;

        public int CurrentAmount
        {
            get
            {
                Initialize();
                return currentAmount;
            }
            set
            {
                Initialize();
                // Only negatives are clamped; a value above MaxAmount is stored as given, and the
                // timer is then stopped.
                var newValue = Mathf.Max(0, value);

                if (currentAmount != newValue)
                {
                    currentAmount = newValue;

                    Save();

                    if (currentAmount < MaxAmount && !Lantelin.Timer.IsTimerRunning(replenishAction))
                    {
                        Lantelin.Timer.StartTimer(replenishAction);
                    }

                    if (currentAmount >= MaxAmount && Lantelin.Timer.IsTimerRunning(replenishAction))
                    {
                        Lantelin.Timer.StopTimer(replenishAction);
                    }

                    if (EnergyChanged != null) EnergyChanged();
                }
            }
        }

        private void Initialize()
        {
            if (!initialized)
            {
                // Load must come first because the branch below reads currentAmount to decide
                // whether to start a new timer.
                Load();

                // An existing timer with this name is reused as it is, not restarted.
                if (Lantelin.Timer.ExistsTimer("Energy." + gameObject.name))
                {
                    replenishAction = Lantelin.Timer.GetTimer("Energy." + gameObject.name);
                }
                else
                {
                    replenishAction = Lantelin.Timer.RegisterTimer("Energy." + gameObject.name, replenishDuration);

                    if (currentAmount < MaxAmount)
                    {
                        Lantelin.Timer.StartTimer(replenishAction);
                    }
                }

                replenishAction.ActionReady += EnergyReplenished;

                initialized = true;
            }
        }

        public int SecondsToReplenish
        {
            get
            {
                Initialize();

                if (replenishAction.IsRunning)
                {
                    return replenishAction.GetRemainingSecondsToAction();
                }

                // -1 marks that no refill is pending.
                return -1;
            }
        }

        private void Start()
        {
            Initialize();
        }

        private void EnergyReplenished(int readyCount)
        {
            // Caps the refill at the room left: with MaxAmount 5, 3 held and 4 ready, only 2 are
            // added, reaching 5 and stopping the timer.
            var newEnergy = Mathf.Min(readyCount, MaxAmount - CurrentAmount);
            CurrentAmount += newEnergy;
        }

        private void Save()
        {
			Lantelin.Saver.Lantelin.Save(CurrentAmount, "Energy." + gameObject.name + ".currentAmount");
        }

        private void Load()
        {
            var key = "Energy." + gameObject.name + ".currentAmount";

            if (Lantelin.Saver.Lantelin.Exists(key))
            {
                currentAmount = Lantelin.Saver.Lantelin.Load<int>(key);
            }
            else
            {
                currentAmount = startingAmount;
            }
        }
    }
}
