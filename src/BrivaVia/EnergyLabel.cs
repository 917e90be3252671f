/*
 * Displays the food Energy as current over maximum in a UI Text, refreshing on each EnergyChanged
 * event and unsubscribing when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrivaVia
{
    public class EnergyLabel : MonoBehaviour
    {
        public Text text;

        public bool food = true;
		Energy energyToShow;

        private void Start()
        {
            energyToShow = GetEnergyToShow();
            energyToShow.EnergyChanged += Refresh;

            Refresh();
        }

        private void OnDestroy()
        {
            if (energyToShow != null)
            {
                energyToShow.EnergyChanged -= Refresh;
            }
        }

        private Energy GetEnergyToShow()
        {
            if (food)
            {
                return Lantelin.Energy.Food;
            }

            return null;
        }

        private void Refresh()
        {
            // With 3 of 5 energy the label reads "3/5".
            text.text = energyToShow.CurrentAmount + "/" + energyToShow.MaxAmount;
        }
    }
}
