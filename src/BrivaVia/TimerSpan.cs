using System;

namespace BrivaVia
{
	/// <summary>
	/// Can be used to create time spans with days,
	/// hours, minutes and seconds.
	/// </summary>
	[Serializable]
	public class TimerSpan
	{
		/// <summary>
		/// The days.
		/// </summary>
		public int days;
		/// <summary>
		/// The hours.
		/// </summary>
		public int hours;
		/// <summary>
		/// The minutes.
		/// </summary>
		public int minutes;
		/// <summary>
		/// The seconds.
		/// </summary>
		public int seconds = 10;
	}
}
