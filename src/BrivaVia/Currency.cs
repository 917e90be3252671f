/*
 * A persistent, non-negative amount of one currency, loaded lazily from Lantelin.Saver or set to
 * startingAmount when nothing is saved. Each change is saved, added to an increase or decrease
 * stat, and announced through CurrencyChanged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace BrivaVia
{
    public class Currency : MonoBehaviour
    {
        public int startingAmount = 10;

        public Stat_Int stat_Inc;
        public Stat_Int stat_Dec;

        /// <summary>
        /// Held as ObscuredInt and converted with int casts for comparison and arithmetic.
        /// </summary>
        private ObscuredInt amount;

        private bool initialized;

        public event System.Action CurrencyChanged;


        public int Amount
        {
            get
            {
                Initialize();
                return amount;
            }
            set
            {
                Initialize();
                // Negative requests clamp to zero: with 10 held, setting -5 stores 0, the
                // difference is -10, and stat_Dec receives 10.
                var newValue = Mathf.Max(0, value);

                // Setting the same value skips saving, stats and the event.
                if ((int)amount != newValue)
                {
                    var diff = newValue - (int)amount;

                    amount = newValue;
                    Save();

                    if (diff > 0)
                    {
                        if (stat_Inc != null) stat_Inc.Add(diff);
                    }
                    else
                    {
                        if (stat_Dec != null) stat_Dec.Add(-diff);
                    }

                    if (CurrencyChanged != null) CurrencyChanged();
                }
            }
        }

        private void Initialize()
        {
            if (!initialized)
            {
                initialized = true;
                Load();
            }
        }

        private void Start()
        {
            Initialize();
        }

        private void Save()
        {
            Lantelin.Saver.Lantelin.Save(Amount, "Currency_" + gameObject.name + "_amount");
        }

        private void Load()
        {
            var key = "Currency_" + gameObject.name + "_amount";

            if (Lantelin.Saver.Lantelin.Exists(key))
            {
                amount = Lantelin.Saver.Lantelin.Load<int>(key);
            }
            else
            {
                // The starting amount is not written until the first change.
                amount = startingAmount;
            }

        }
    }
}
