using UnityEngine;


namespace BrivaVia
{
	/// <summary>
	/// Time and number formatting plus calendar comparisons shared by labels and checkers.
	/// </summary>
	public class LantelinUtils : MonoBehaviour 
	{
		string timeNone = "--:--";

		/// <summary>
		/// Negative input shows "--:--". Example: 90061 s is 1 day 1 h 1 min 1 s, giving
		/// "01:01:01:01"; below one day the days part is dropped.
		/// </summary>
		public string GetFormattedTime(int seconds)
		{
			if (seconds < 0)
			{
				return timeNone;
			}
			System.TimeSpan time = new System.TimeSpan(0, 0, seconds);
			if (time.Days > 0)
			{
				return string.Format ("{0:00}:{1:00}:{2:00}:{3:00}", time.Days, time.Hours, time.Minutes, time.Seconds);
			}
			return string.Format ("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		}
		
		public string GetFormattedTime_Hours(int seconds)
		{
			if (seconds < 0)
			{
				return timeNone;
			}
			System.TimeSpan time = new System.TimeSpan(0, 0, seconds);
			// Days fold into hours. Example: 90061 s gives "25:01:01".
			return string.Format ("{0:00}:{1:00}:{2:00}", time.Days * 24 + time.Hours, time.Minutes, time.Seconds);
		}
		
		public string GetFormattedTime_Minutes(int seconds)
		{
			if (seconds < 0)
			{
				return timeNone;
			}
			System.TimeSpan time = new System.TimeSpan(0, 0, seconds);
			// Everything above minutes folds into minutes. Example: 3725 s gives "62:05".
			return string.Format ("{0:00}:{1:00}", time.Days * 24 * 60 + time.Hours * 60 + time.Minutes, time.Seconds);
		}

		/// <summary>
		/// Compares calendar fields, not elapsed time: 31 Jan to 1 Feb counts as the next month,
		/// although only a day passed.
		/// </summary>
		public bool IsAtLeastNextMonth(System.DateTime futureEvent, System.DateTime pastEvent)
		{
			// If year is higher, next month arrived
			if (pastEvent.Year < futureEvent.Year)
			{
				return true;
			}
			else if (pastEvent.Year > futureEvent.Year)
			{
				return false;
			}
			// If year is equal, but month is higher, next month arrived
			if (pastEvent.Month < futureEvent.Month)
			{
				return true;
			}
			else if (pastEvent.Month > futureEvent.Month)
			{
				return false;
			}
			// Years and months are equal, so return false
			return false;
		}
		/// <summary>
		/// Crossing midnight is enough. Example: 23:59 to 00:01 the next day returns true after two
		/// minutes.
		/// </summary>
		public bool IsAtLeastNextDay(System.DateTime futureEvent, System.DateTime pastEvent)
		{
			// If year is higher, next day arrived
			if (pastEvent.Year < futureEvent.Year)
			{
				return true;
			}
			else if (pastEvent.Year > futureEvent.Year)
			{
				return false;
			}
			// If year is equal, but month is higher, next day arrived
			if (pastEvent.Month < futureEvent.Month)
			{
				return true;
			}
			else if (pastEvent.Month > futureEvent.Month)
			{
				return false;
			}
			// If month is equal, but day is higher, next day arrived
			if (pastEvent.Day < futureEvent.Day)
			{
				return true;
			}
			else if (pastEvent.Day > futureEvent.Day)
			{
				return false;
			}
			// Years and months and days are equal, so return false
			return false;
		}
		/// <summary>
		/// Compares calendar hours, so 10:59 to 11:00 returns true after one minute.
		/// </summary>
		public bool IsAtLeastNextHour(System.DateTime futureEvent, System.DateTime pastEvent)
		{
			// If year is higher, next hour arrived
			if (pastEvent.Year < futureEvent.Year)
			{
				return true;
			}
			else if (pastEvent.Year > futureEvent.Year)
			{
				return false;
			}
			// If year is equal, but month is higher, next hour arrived
			if (pastEvent.Month < futureEvent.Month)
			{
				return true;
			}
			else if (pastEvent.Month > futureEvent.Month)
			{
				return false;
			}
			// If month is equal, but day is higher, next hour arrived
			if (pastEvent.Day < futureEvent.Day)
			{
				return true;
			}
			else if (pastEvent.Day > futureEvent.Day)
			{
				return false;
			}
			// If day is equal, but hour is higher, next hour arrived
			if (pastEvent.Hour < futureEvent.Hour)
			{
				return true;
			}
			else if (pastEvent.Hour > futureEvent.Hour)
			{
				return false;
			}
			// Years and months and days and hours are equal, so return false
			return false;
		}
		/// <summary>
		/// Compares calendar minutes, so a change of the minute field counts even after a second.
		/// </summary>
		public bool IsAtLeastNextMinute(System.DateTime futureEvent, System.DateTime pastEvent)
		{
			// If year is higher, next minute arrived
			if (pastEvent.Year < futureEvent.Year)
			{
				return true;
			}
			else if (pastEvent.Year > futureEvent.Year)
			{
				return false;
			}
			// If year is equal, but month is higher, next minute arrived
			if (pastEvent.Month < futureEvent.Month)
			{
				return true;
			}
			else if (pastEvent.Month > futureEvent.Month)
			{
				return false;
			}
			// If month is equal, but day is higher, next minute arrived
			if (pastEvent.Day < futureEvent.Day)
			{
				return true;
			}
			else if (pastEvent.Day > futureEvent.Day)
			{
				return false;
			}
			// If day is equal, but hour is higher, next minute arrived
			if (pastEvent.Hour < futureEvent.Hour)
			{
				return true;
			}
			else if (pastEvent.Hour > futureEvent.Hour)
			{
				return false;
			}
			// If hour is equal, but minute is higher, next minute arrived
			if (pastEvent.Minute < futureEvent.Minute)
			{
				return true;
			}
			else if (pastEvent.Minute > futureEvent.Minute)
			{
				return false;
			}
			// Years and months and days and hours and minutes are equal, so return false
			return false;
		}
		/// <summary>
		/// Uses real elapsed time, unlike the calendar checks above. Example: 10:00 to 15:30 with 5
		/// returns true, since TotalHours is 5.5.
		/// </summary>
		public bool ElapsedAtLeastXHours(System.DateTime futureEvent, System.DateTime pastEvent, int hoursElapsed)
		{
			return futureEvent.Subtract(pastEvent).TotalHours >= hoursElapsed;
		}

		public string GetFormatedAmount(int amount)
		{
			// N0 inserts group separators for the current culture, e.g. 1234567 becomes
			// "1,234,567" in an English culture.
			return string.Format("{0:N0}", amount);
		}

	}
}
