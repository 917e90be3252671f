using System;
using UnityEngine;

namespace BrivaVia
{
	/// <summary>
	/// Implements a timer object.
	/// </summary>
	public class TimerAction
	{
		#region Fields

		TimerSpan span;
		TimeSpan actionTimeSpan;

		DateTime nextActionDateTime;

		bool isRunning = false;

		#endregion

		#region Events

		/// <summary>
		/// Parameter is the amount of times the timer fired since last check.
		/// </summary>
		public event Action<int> ActionReady;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the name of the timer.
		/// </summary>
		/// <value>The name of the timer.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets or sets the span of the timer, in days, hours, minutes, seconds.
		/// </summary>
		/// <value>The span.</value>
		TimerSpan Span
		{
			get
			{
				return span;
			}
			set
			{
				span = value;
				// The TimeSpan is rebuilt whenever Span is set, so the two always match.
				actionTimeSpan = new TimeSpan(span.days, span.hours, span.minutes, span.seconds);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is running.
		/// </summary>
		/// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
		public bool IsRunning
		{
			get { return isRunning; }
			private set
			{
				// Saves only when the value actually changes, so a redundant Stop writes nothing.
				if (isRunning != value)
				{
					isRunning = value;
					Save();
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Don't call this. Use static methods as Constructors.
		/// </summary>
		TimerAction()
		{
		}

		#endregion

		#region Static Methods

		static TimerAction Create(string name, TimerSpan span)
		{
			return new TimerAction() { Name = name, Span = span };
		}

		public static TimerAction CreateAndSave(string name, TimerSpan span)
		{
			TimerAction action = TimerAction.Create(name, span);
			action.Save();
			return action;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called to check if the timer has expired.
		/// If it is running and expired, ActionReady is invoked.
		/// </summary>
		public void CheckReadiness()
		{
			if (isRunning && IsActionReady())
			{
				TimeSpan elapsed = DateTime.Now.Subtract(nextActionDateTime);
				// This counts whole spans missed, for example during downtime. With a span of 10 s
				// and 25 s overdue, count is 2 and ActionReady gets 3.
				double elapsedRatio = elapsed.TotalSeconds / actionTimeSpan.TotalSeconds;
				// A zero span makes this ratio infinite or NaN.
				int count = Mathf.FloorToInt((float)elapsedRatio);

				for (int i = 0; i < count + 1; i++)
				{
					// Advancing in whole steps from the old deadline keeps the schedule aligned.
					// With the example above, the deadline moves 30 s ahead, which is 5 s past
					// now.
					nextActionDateTime = nextActionDateTime.Add(actionTimeSpan);
				}

				// Persisting the new deadline means a restart does not fire the same expiries
				// again. The handlers run after it, so one that restarts or stops the timer keeps
				// its own deadline.
				Save();

				if (ActionReady != null)
					ActionReady(count + 1);
			}
		}

		/// <summary>
		/// Whether or not an action is ready.
		/// </summary>
		/// <returns>True if a timer has expired, false otherwise.</returns>
		bool IsActionReady()
		{
			// Uses local DateTime.Now, so changing the device clock shifts or triggers expiry.
			return DateTime.Compare(DateTime.Now, nextActionDateTime) >= 0 ? true : false;
		}

		/// <summary>
		/// Gets the remaining seconds till the next expiration.
		/// </summary>
		/// <returns>The remaining seconds.</returns>
		public int GetRemainingSecondsToAction()
		{
			if (IsActionReady())
			{
				return 0;
			}

			// The fractional part is truncated, so 9.7 s remaining reports as 9.
			return (int)nextActionDateTime.Subtract(DateTime.Now).TotalSeconds;
		}

		/// <summary>
		/// Starts the timer, effectively setting the next expiration date and
		/// starting the reset countdown.
		/// </summary>
		public void StartCountDown()
		{
			// Starting again always restarts the full span from now, discarding any remaining
			// time. The new deadline is saved even when the timer was already running.
			nextActionDateTime = DateTime.Now.Add(actionTimeSpan);
			isRunning = true;
			Save();
		}

		/// <summary>
		/// Stops the countdown on the next reset.
		/// </summary>
		public void StopCountDown()
		{
			IsRunning = false;
		}

		/// <summary>
		/// Save this instance using the Lantelin Saver.
		/// </summary>
		void Save()
		{
			Lantelin.Saver.Lantelin.Save<string>(Name, "Timer.TimerAction." + Name + ".name");
			Lantelin.Saver.Lantelin.Save<int>(Span.days, "Timer.TimerAction." + Name + ".span.days");
			Lantelin.Saver.Lantelin.Save<int>(Span.hours, "Timer.TimerAction." + Name + ".span.hours");
			Lantelin.Saver.Lantelin.Save<int>(Span.minutes, "Timer.TimerAction." + Name + ".span.minutes");
			Lantelin.Saver.Lantelin.Save<int>(Span.seconds, "Timer.TimerAction." + Name + ".span.seconds");
			// ToBinary keeps the DateTime Kind, so the value round-trips through FromBinary in
			// Load.
			Lantelin.Saver.Lantelin.Save<long>(nextActionDateTime.ToBinary(), "Timer.TimerAction." + Name + ".nextActionDateTime");
			Lantelin.Saver.Lantelin.Save<bool>(IsRunning, "Timer.TimerAction." + Name + ".isRunning");
		}

		/// <summary>
		/// Loads a TimerAction using the Lantelin Saver.
		/// </summary>
		/// <returns>The TimerAction.</returns>
		/// <param name="timerName">Timer name.</param>
		public static TimerAction Load(string timerName)
		{
			string prefix = "Timer.TimerAction." + timerName;

			string name_key = prefix + ".name";
			string name = string.Empty;
			if (Lantelin.Saver.Lantelin.Exists(name_key))
			{
				// A missing key yields an empty name.
				name = Lantelin.Saver.Lantelin.Load<string>(name_key);
			}

			string span_days_key = prefix + ".span.days";
			int span_days = 0;
			if (Lantelin.Saver.Lantelin.Exists(span_days_key))
			{
				span_days = Lantelin.Saver.Lantelin.Load<int>(span_days_key);
			}

			string span_hours_key = prefix + ".span.hours";
			int span_hours = 0;
			if (Lantelin.Saver.Lantelin.Exists(span_hours_key))
			{
				span_hours = Lantelin.Saver.Lantelin.Load<int>(span_hours_key);
			}

			string span_minutes_key = prefix + ".span.minutes";
			int span_minutes = 0;
			if (Lantelin.Saver.Lantelin.Exists(span_minutes_key))
			{
				span_minutes = Lantelin.Saver.Lantelin.Load<int>(span_minutes_key);
			}

			string span_seconds_key = prefix + ".span.seconds";
			int span_seconds = 0;
			if (Lantelin.Saver.Lantelin.Exists(span_seconds_key))
			{
				span_seconds = Lantelin.Saver.Lantelin.Load<int>(span_seconds_key);
			}

			TimerSpan span = new TimerSpan();
			span.days = span_days;
			span.hours = span_hours;
			span.minutes = span_minutes;
			span.seconds = span_seconds;

			TimerAction action = TimerAction.Create(name, span);

			string nextActionDateTime_key = prefix + ".nextActionDateTime";
			if (Lantelin.Saver.Lantelin.Exists(nextActionDateTime_key))
			{
				// Without this key the deadline stays at DateTime.MinValue, so a running timer
				// would report a huge catch-up count.
				action.nextActionDateTime = DateTime.FromBinary(Lantelin.Saver.Lantelin.Load<long>(nextActionDateTime_key));
			}

			string isRunning_key = prefix + ".isRunning";
			if (Lantelin.Saver.Lantelin.Exists(isRunning_key))
			{
				// Assigns the field directly, bypassing IsRunning so loading does not trigger a
				// Save.
				action.isRunning = Lantelin.Saver.Lantelin.Load<bool>(isRunning_key);
			}


			return action;
		}
		#endregion
	}
}
