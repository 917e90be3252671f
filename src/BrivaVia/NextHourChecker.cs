/*
 * Reports whether the clock hour has changed since the last marked check, so 10:59 followed by
 * 11:00 counts as a new hour. The time is saved under the GameObject's name and loaded lazily on
 * the first query.
 */
using UnityEngine;


namespace BrivaVia
{
	public class NextHourChecker : MonoBehaviour 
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
		
		
		public bool IsNextHour()
		{
			Initialize ();
			return Lantelin.Utils.IsAtLeastNextHour(System.DateTime.Now, lastCheck);
		}
		
		public void SetCheckAtNow()
		{
			lastCheck = System.DateTime.Now;
			Save ();
		}
		
		void Save()
		{
			Lantelin.Saver.Lantelin.Save(lastCheck.ToBinary(), "NextTimeChecker.Hour." + gameObject.name + ".lastCheck");
		}
		
		void Load()
		{
			var tag = "NextTimeChecker.Hour." + gameObject.name + ".lastCheck";
			if (Lantelin.Saver.Lantelin.Exists(tag))
			{
				lastCheck =  System.DateTime.FromBinary (Lantelin.Saver.Lantelin.Load<long>(tag));
			}
		}
	}
}
