/*
 * Shows one currency's amount in a UI Text, refreshing whenever that currency raises
 * CurrencyChanged. The gold flag takes priority over gems, and the subscription made in Start is
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrivaVia
{
    public class CurrencyLabel : MonoBehaviour
    {
        public Text text;
        Currency currencyToShow;

        public bool gold = false;
        public bool gems = false;

        private void Start()
        {
            currencyToShow = GetCurrencyToShow();
            currencyToShow.CurrencyChanged += Refresh;

            Refresh();
        }

        private void OnDestroy()
        {
            if (currencyToShow != null)
            {
                currencyToShow.CurrencyChanged -= Refresh;
            }
        }

        private Currency GetCurrencyToShow()
        {
            if (gold)
            {
                return Lantelin.Currency.Gold;
            }

            if (gems)
            {
                return Lantelin.Currency.Gems;
            }

            return null;
        }

        private void Refresh()
        {
            // The number is formatted by Lantelin.Utils.GetFormatedAmount before display.
            text.text = Lantelin.Utils.GetFormatedAmount(currencyToShow.Amount);
        }
    }
}
