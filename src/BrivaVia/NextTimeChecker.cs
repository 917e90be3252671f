using UnityEngine;


namespace BrivaVia
{
	/// <summary>
	/// Holds the named game-day checkers reached through Lantelin.NextTimeChecker.
	/// </summary>
	public class NextTimeChecker : MonoBehaviour 
	{
		/// <summary>
		/// Drives when the sign-up reward track advances.
		/// </summary>
		public NextGameDayChecker_Hours SignUp_RewardPath_Hours;

		public NextGameDayChecker_Hours FreeChests;
	}
}
