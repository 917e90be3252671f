/*
 * Shows the time left until the free-chests game day as total hours, minutes and seconds,
 * refreshed once per second; the loop restarts on each enable and stops when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace BrivaVia
{
	public class NextGameDayHoursTimeLabel : MonoBehaviour 
	{
		public Text text;

		NextGameDayChecker_Hours gameDayToShow;

		public bool freeChests;

		bool done;

		// Use this for initialization
		void OnEnable ()
		{
			done = false;
			gameDayToShow = GetGameDayToShow();
			StartCoroutine(RefreshCoroutine());
		}

		void OnDisable()
		{
			done = true;
		}

		NextGameDayChecker_Hours GetGameDayToShow()
		{
			if (freeChests)
			{
				return Lantelin.NextTimeChecker.FreeChests;
			}
			return null;
		}

		IEnumerator RefreshCoroutine()
		{
			while (!done)
			{
				// Once the boundary has passed this shows "00:00:00"; with 90 seconds left it
				// shows "00:01:30".
				text.text = Lantelin.Utils.GetFormattedTime_Hours(gameDayToShow.GetSecondToNextGameDay());
				
				yield return new WaitForSeconds (1);
			}
		}
	}
}
