/*
 * Shows the food energy's time to replenish as minutes and seconds, refreshed once per second, or
 * "MAX" when the amount is full; the loop ends when the component is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace BrivaVia
{
	public class EnergyTimeLabel : MonoBehaviour 
	{
		public Text text;

		Energy energyToShow;

		public bool food = true;

		bool done;

		// Use this for initialization
		void Start ()
		{
			done = false;
			energyToShow = GetEnergyToShow();
			StartCoroutine(RefreshCoroutine());
		}

		void OnDestroy()
		{
			done = true;
		}

		Energy GetEnergyToShow()
		{
			if (food)
			{
				return Lantelin.Energy.Food;
			}
			return null;
		}

		IEnumerator RefreshCoroutine()
		{
			while (!done)
			{
				if (energyToShow.CurrentAmount < energyToShow.MaxAmount)
				{
					// For example, 125 seconds shows "02:05", and a negative value shows "--:--".
					text.text = Lantelin.Utils.GetFormattedTime_Minutes(energyToShow.SecondsToReplenish);
				}
				else 
				{
					text.text = "MAX";
				}
				yield return new WaitForSeconds (1);
			}
		}
	}
}
