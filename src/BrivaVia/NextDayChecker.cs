/*
 * Reports whether the calendar day has changed since the last marked check, so a check at 23:59
 * followed by a query at 00:01 counts as a new day. The time is saved under the GameObject's name
 * and loaded lazily on the first query.
 */
using UnityEngine;


namespace BrivaVia
{
	public class NextDayChecker : MonoBehaviour 
	{
		bool initialized;

		/// <summary>
		/// MinValue makes queries return true until a check has been saved.
		/// </summary>
		System.DateTime lastCheck = System.DateTime.MinValue;

		void Initialize()
		{
			if (!initialized)
			{
				Load ();
				initialized = true;
			}
		}


		public bool IsNextDay()
		{
			Initialize ();
			return Lantelin.Utils.IsAtLeastNextDay(System.DateTime.Now, lastCheck);
		}
		
		public void SetCheckAtNow()
		{
			lastCheck = System.DateTime.Now;
			Save ();
		}
		
		void Save()
		{
			Lantelin.Saver.Lantelin.Save(lastCheck.ToBinary(), "NextTimeChecker.Day." + gameObject.name + ".lastCheck");
		}
		
		void Load()
		{
			var tag = "NextTimeChecker.Day." + gameObject.name + ".lastCheck";
			if (Lantelin.Saver.Lantelin.Exists(tag))
			{
				lastCheck =  System.DateTime.FromBinary (Lantelin.Saver.Lantelin.Load<long>(tag));
			}
		}
	}
}
