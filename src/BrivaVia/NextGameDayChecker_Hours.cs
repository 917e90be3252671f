/*
 * Splits each day into blocks of gameDayHours, starting at midnight, and stores the start of the
 * block after the one in which SetCheckAtNow last ran. IsNextGameDay becomes true once the clock
 * passes that stored time.
 */
using UnityEngine;


namespace BrivaVia
{
	public class NextGameDayChecker_Hours : MonoBehaviour 
	{
		public int gameDayHours = 8;
		System.DateTime nextGameDay;

		bool initialized;

		void Initialize()
		{
			if (!initialized)
			{
				initialized = true;
				// Before any save, the default is the current block's start, which is already in
				// the past, so the first query reports a new game day; Load then overrides it.
				nextGameDay = GetLatestGameDayStart();
				Load ();
			}
		}
		
		public bool IsNextGameDay()
		{
			Initialize ();
			return System.DateTime.Compare (System.DateTime.Now, nextGameDay) > 0;
		}
		
		public void SetCheckAtNow()
		{
			Initialize ();
			if (System.DateTime.Compare (System.DateTime.Now, nextGameDay) > 0)
			{
				nextGameDay = GetLatestGameDayStart().Add (new System.TimeSpan (gameDayHours,0, 0));
				Save ();
			}
		}

		System.DateTime GetLatestGameDayStart()
		{
			if (24 % gameDayHours != 0)
			{
				Debug.LogWarning("GameDay length (" + gameDayHours + "h) is not whole fraction of a day(24h). Game days will not be calculated properly!");
			}
			System.DateTime now = System.DateTime.Now;
			// Integer division floors the hour. With 8-hour game days, 14:30 gives 14 / 8 * 8 = 8,
			// so 08:00, and SetCheckAtNow then stores 16:00.
			int latestGameStartHour = now.Hour / gameDayHours * gameDayHours;
			return new System.DateTime(now.Year, now.Month, now.Day, latestGameStartHour, 0, 0);
		}

		public int GetSecondToNextGameDay()
		{
			Initialize ();
			if (System.DateTime.Compare (System.DateTime.Now, nextGameDay) > 0)
			{
				return 0;
			}
			return (int)nextGameDay.Subtract(System.DateTime.Now).TotalSeconds;
		}

		void Save()
		{
			Lantelin.Saver.Lantelin.Save(nextGameDay.ToBinary(), "NextGameDayChecker_Hours." + gameObject.name + ".nextGameDay");
		}

		void Load()
		{
			var tag = "NextGameDayChecker_Hours." + gameObject.name + ".nextGameDay";
			if (Lantelin.Saver.Lantelin.Exists(tag))
			{
				nextGameDay =  System.DateTime.FromBinary (Lantelin.Saver.Lantelin.Load<long>(tag));
			}
		}
	}
}
