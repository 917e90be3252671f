using UnityEngine;

namespace BrivaVia
{
	/// <summary>
	/// Controls all the stats for the game.
	/// </summary>
	public class StatsManager : MonoBehaviour
	{
		#region FIELDS

		/// <summary>
		/// Reference to the gold spent stat.
		/// </summary>
		public Stat_Int goldSpent;
		
		#endregion

		#region FUNCTIONS

		/// <summary>
		/// Tells all the children to reset their daily stats.
		/// </summary>
		public void ResetDaily()
		{
			// BroadcastMessage reaches this object and all of its children. Stats that are not
			// children are never reset.
			BroadcastMessage("SM_ResetDaily", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Tells all the children to reset their stats.
		/// </summary>
		public void ResetOverall()
		{
			BroadcastMessage("SM_ResetOverAll", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Reset both the overall and daily stats.
		/// </summary>
		public void ResetAll()
		{
			// Daily runs first so that history logging records the day before overall is cleared.
			ResetDaily();
			ResetOverall();
		}
		#endregion
	}
}
