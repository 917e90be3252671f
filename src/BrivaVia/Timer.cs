using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaVia
{
	/// <summary>
	/// Keeps and runs TimerActions, and provides methods for
	/// basic manipulation of them.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		#region Fields

		Dictionary<string, TimerAction> actions;

		bool initialized = false;

		#endregion

		#region Methods

		void Initialize()
		{
			if (!initialized)
			{
				// Load must fill the actions dictionary before the coroutine iterates it.
				Load();
				StartCoroutine(TimerCoroutine());
				initialized = true;
			}
		}

		/// <summary>
		/// Every public method also calls Initialize, so other scripts may use the timer before
		/// Start has run.
		/// </summary>
		void Start()
		{
			Initialize();
		}

		/// <summary>
		/// Registers a timer action.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="span">Span.</param>
		public TimerAction RegisterTimer(string name, TimerSpan span)
		{
			Initialize();

			// A duplicate name returns the existing timer and keeps its saved span; the new span
			// is ignored.
			if (ExistsTimer(name))
			{
				Debug.LogWarning("Timer '" + name + "' already exists.");
				return GetTimer(name);
			}

			// The action saves its own fields, while Save below only persists the list of names.
			TimerAction action = TimerAction.CreateAndSave(name, span);

			actions.Add(name, action);

			Save();

			return action;
		}

		/// <summary>
		/// Unregisters the timer.
		/// </summary>
		/// <param name="name">Name.</param>
		public void UnregisterTimer(string name)
		{
			Initialize();
			// Only the name is removed from the list. The keys stored under
			// Timer.TimerAction.<name> stay in storage.
			actions.Remove(name);
			Save();
		}

		/// <summary>
		/// Gets the timer.
		/// </summary>
		/// <returns>The timer.</returns>
		/// <param name="name">Name.</param>
		public TimerAction GetTimer(string name)
		{
			Initialize();
			// Throws KeyNotFoundException for an unknown name. Call ExistsTimer first.
			return actions[name];
		}

		/// <summary>
		/// Whether or not a timer exits.
		/// </summary>
		/// <returns>True if it exists, false otherwise.</returns>
		/// <param name="name">Name.</param>
		public bool ExistsTimer(string name)
		{
			Initialize();
			return actions.ContainsKey(name);
		}

		/// <summary>
		/// Stop the specified timer.
		/// </summary>
		/// <param name="timer">Timer.</param>
		public void StopTimer(TimerAction timer)
		{
			timer.StopCountDown();
		}

		/// <summary>
		/// Starts the timer.
		/// </summary>
		/// <param name="timer">Timer.</param>
		public void StartTimer(TimerAction timer)
		{
			timer.StartCountDown();
		}

		/// <summary>
		/// Whether or not a timer is currently running.
		/// </summary>
		/// <returns>True if the timer is running, false otherwise.</returns>
		/// <param name="timer">Timer.</param>
		public bool IsTimerRunning(TimerAction timer)
		{
			return timer.IsRunning;
		}


		/// <summary>
		/// Coroutine handler for TimerActions.
		/// </summary>
		/// <returns>An IEnumerator.</returns>
		IEnumerator TimerCoroutine()
		{
			while (true)
			{
				// Readiness is polled once per second, so an expiry can be reported up to about a
				// second late.
				yield return new WaitForSeconds(1.0f);

				// A copy is enumerated, so a handler may register or unregister a timer during
				// this loop.
				foreach (TimerAction action in new List<TimerAction>(actions.Values))
				{
					action.CheckReadiness();
				}
			}
		}

		/// <summary>
		/// Saves data using the Lantelin Saver.
		/// </summary>
		void Save()
		{
			List<string> names = new List<string>(actions.Keys);

			// Only the names are stored here. Each action is rebuilt from its own keys in Load.
			Lantelin.Saver.Lantelin.Save<string>(names, "Timer.TimerActionNames");
		}

		/// <summary>
		/// Loads saved data using the Lantelin Saver.
		/// </summary>
		void Load()
		{
			actions = new Dictionary<string, TimerAction>();

			if (Lantelin.Saver.Lantelin.Exists("Timer.TimerActionNames"))
			{
				List<string> names = Lantelin.Saver.Lantelin.LoadList<string>("Timer.TimerActionNames");

				foreach (string actionName in names)
				{
					// A duplicate name in the saved list would make Add throw.
					actions.Add(actionName, TimerAction.Load(actionName));
				}
			}
		}
		#endregion
	}
}
