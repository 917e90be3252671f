/*
 * Gives access to the gold and gems Currency components, either directly or by enum value.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


namespace BrivaVia
{
	public class CurrencyManager : MonoBehaviour
	{

		public enum CURRENCY_TYPE {GOLD, GEMS};
        public Currency Gold;
        public Currency Gems;

        public Currency GetCurrency(CURRENCY_TYPE type)
        {
            switch (type)
            {
                case CURRENCY_TYPE.GOLD:
                    return Gold;
                case CURRENCY_TYPE.GEMS:
                    return Gems;
            }

            // Reached only for values outside the two named members, such as an integer cast to
            // the enum; callers then get null.
            Debug.LogWarning("Unknown CURRENCY_TYPE: " + type);
            return null;
        }
    }
}
