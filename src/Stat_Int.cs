using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using BrivaVia;

/// <summary>
/// Stat for save data of integer numbers.
/// </summary>
public class Stat_Int : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Determines whether or not the stat should log its history of the daily reset.
	/// </summary>
	public bool logHistoryDaily = false;

	/// <summary>
	/// Whether or not the stat has been initialized.
	/// </summary>
	private bool initialized = false;

	/// <summary>
	/// Value of stat, reset daily.
	/// </summary>
	private ObscuredInt value_daily = 0;

	/// <summary>
	/// Value of stat, reset daily but stays constant.
	/// </summary>
	private ObscuredInt value_overall = 0;

	/// <summary>
	/// The history daily length.
	/// </summary>
	public int historyDailyLength = 30;

	/// <summary>
	/// The history daily.
	/// </summary>
	private List<int> historyDaily = new List<int>();
	#endregion

	#region Properties

	/// <summary>
	/// Gets the current amount for the stat reset every day.
	/// </summary>
	/// <value>
	/// The daily stat.
	/// </value>
	public int Daily
	{
		get
		{
			Initialize();
			return value_daily;
		}
	}

	/// <summary>
	/// Gets the current amount for the stat reset only in the 
	/// first day.
	/// </summary>
	/// <value>
	/// The overall stat.
	/// </value>
	public int Overall
	{
		get
		{
			Initialize();
			return value_overall;
		}
	}

	#endregion

	#region Members

	/// <summary>
	/// Initialize the stat.
	/// </summary>
	private void Initialize()
	{
		if (!initialized)
		{
			initialized = true;

			Load();
		}
	}

	/// <summary>
	/// Adds the specified amount to the stat and saves the
	/// new value.
	/// </summary>
	/// <param name="amount">The amount to add.</param>
	public void Add(int amount)
	{
		// Initialize before adding, so the saved totals are not overwritten by a later Load.
		Initialize();

		// ObscuredInt addition can overflow silently past int.MaxValue.
		value_daily += amount;
		value_overall += amount;

		Save(true);
	}

	/// <summary>
	/// Handles a call to reset the daily stat.
	/// </summary>
	private void SM_ResetDaily()
	{
		Initialize();

		if (logHistoryDaily)
		{
			// The newest day is stored at index 0. The list is then trimmed to the most recent
			// historyDailyLength entries.
			historyDaily.Insert(0, value_daily);
			historyDaily = ClampHistory(historyDaily, historyDailyLength);
		}
		
		// The value is recorded in the history before it is zeroed.
		value_daily = 0;

		Save(false);
	}

	/// <summary>
	/// Handles a call to reset the stat.
	/// </summary>
	private void SM_ResetOverAll()
	{
		Initialize();

		value_overall = 0;

		Save(true);
	}

	/// <summary>
	/// Clears the stat and resets it.
	/// </summary>
	public void ClearStat()
	{
		// Clear the history
		historyDaily = new List<int>();

		// Unlike the other mutators, this does not call Initialize. If no load has happened yet, a
		// later Initialize will reload the saved values over these zeros.
		value_daily = 0;
		value_overall = 0;

		Save(true);
	}

	/// <summary>
	/// Returns a sublist of the history to clamp it to the specified length.
	/// </summary>
	/// <param name="history">The history to clamp.</param>
	/// <param name="maxLength">The max length of the history.</param>
	/// <returns>The history clamped to the max length</returns>
	private List<int> ClampHistory(List<int> history, int maxLength)
	{
		// Check if the list is bigger than the max
		if (history.Count > maxLength)
		{
			// Create a new list of the max length
			List<int> newHistory = new List<int>();

			// Fill the list up to the max length
			for (int i = 0; i < maxLength; i++)
			{
				// This copies the first maxLength items, which are the newest because entries are
				// inserted at index 0. A negative maxLength yields an empty list.
				newHistory.Add(history[i]);
			}

			// Return the new list
			return newHistory;
		}

		// Since it isn't too long, simple return the original
		return history;
	}

	/// <summary>
	/// Serializes the history to save it.
	/// </summary>
	/// <param name="history">The history to be serialized.</param>
	/// <returns>The serialized history.</returns>
	private string SerializeHistory(List<int> history)
	{
		string serializedHistory = string.Empty;

		for (int i = 0; i < history.Count; i++)
		{
			// Every entry ends in ';'. For example, [5, 3] becomes "5;3;".
			serializedHistory += history[i] + ";";
		}

		return serializedHistory;
	}

	/// <summary>
	/// Deserializes the saved history.
	/// </summary>
	/// <param name="historyString">The history string.</param>
	/// <returns>The deserialized history.</returns>
	private List<int> DeserializeHistory(string historyString)
	{
		// Create a new list.
		List<int> deserializedHistory = new List<int>();

		// Make sure we have what we need to deserialize.
		if (historyString != null)
		{
			// Split the serialized data using the internal seperator.
			string[] tempArray = historyString.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

			// Go over the split data and add it into the list converting it back from a string to its original format.
			for (int i = 0; i < tempArray.Length; i++)
			{
				// int.Parse throws on any non-numeric entry. Empty pieces were already dropped by
				// RemoveEmptyEntries.
				deserializedHistory.Add(int.Parse(tempArray[i]));
			}
		}

		// Return the deserialized list.
		return deserializedHistory;
	}
	/// <summary>
	/// Serializes the stat.
	/// </summary>
	/// <returns>The serialized stat.</returns>
	private string SerializeStat()
	{
		string serializedStat = string.Empty;

		if (logHistoryDaily)
		{
			// The format is overall-daily-history, for example "12-3-5;3;".
			serializedStat = value_overall + "-" + value_daily + "-" + SerializeHistory(historyDaily);
		}
		else
		{
			serializedStat = value_overall + "-" + value_daily;
		}

		return serializedStat;
	}

	/// <summary>
	/// Deserializes the saved stat.
	/// </summary>
	/// <param name="rawData">The serialized data.</param>
	private void DeserializeStat(string rawData)
	{
		// Negative values contain '-', so they would break this split.
		string[] split = rawData.Split(new char[] { '-' }, System.StringSplitOptions.RemoveEmptyEntries);

		if (split.Length >= 1)
		{
			value_overall = int.Parse(split[0]);
		}

		if (split.Length >= 2)
		{
			value_daily = int.Parse(split[1]);
		}

		if (split.Length >= 3)
		{
			historyDaily = DeserializeHistory(split[2]);
		}
	}

	/// <summary>
	/// Saves the stat values.
	/// </summary>
	private void Save(bool overallChanged = false)
	{

		// Compose the key name based on the object name.
		string key_daily = "Stats_" + gameObject.name + "_daily";
		// Stat_Int uses '_' separators, unlike the '.' keys in Stat_Bool and Stat_Float.
		string key_overall = "Stats_" + gameObject.name + "_overall";

		// Time to save.
		BrivaVia.Lantelin.Saver.Lantelin.Save<int>(value_daily, key_daily);
		BrivaVia.Lantelin.Saver.Lantelin.Save<int>(value_overall, key_overall);

		// Is daily logging on?
		if (logHistoryDaily)
		{
			// History is saved only while logHistoryDaily is set, and is only read back under the
			// same flag.
			string key_dailyHistory = "Stats_" + gameObject.name + "_historyDaily";

			BrivaVia.Lantelin.Saver.Lantelin.Save<string>(SerializeHistory(historyDaily), key_dailyHistory);
		}
	}

	/// <summary>
	/// Load the stat values.
	/// </summary>
	private void Load()
	{
		// Compose the key name based on the object name.
		string key_daily = "Stats_" + gameObject.name + "_daily";
		string key_overall = "Stats_" + gameObject.name + "_overall";

		// Pull the data.
		if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_daily))
		{
			value_daily = BrivaVia.Lantelin.Saver.Lantelin.Load<int>(key_daily);
		}

		if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_overall))
		{
			value_overall = BrivaVia.Lantelin.Saver.Lantelin.Load<int>(key_overall);
		}

		// Is daily logging on?
		if (logHistoryDaily)
		{
			// Compose history key.
			string key_dailyHistory = "Stats_" + gameObject.name + "_historyDaily";

			// Load the history.
			if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_dailyHistory))
			{
				historyDaily = DeserializeHistory(BrivaVia.Lantelin.Saver.Lantelin.Load<string>(key_dailyHistory));
			}
		}
	}

    #endregion
}
