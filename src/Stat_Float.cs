using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using BrivaVia;

/// <summary>
/// Stat for save data of floating point numbers.
/// </summary>
public class Stat_Float : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Determines if the stats were initialized
	/// </summary>
	private bool initialized = false;

	/// <summary>
	/// Stat value reset daily to zero.
	/// </summary>
	private ObscuredFloat value_daily = 0f;

	/// <summary>
	/// StatS value reset daily to zero, but retains constant.
	/// </summary>
	private ObscuredFloat value_overall = 0f;

	#endregion

	#region Properties

	/// <summary>
	/// Gets the current amount for the stat reset every night.
	/// </summary>
	/// <value>
	/// The daily stat.
	/// </value>
	public float Daily
	{
		// Loads lazily on first read.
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
	public float Overall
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
	public void Add(float amount)
	{
		// Initialize before adding, or the loaded value would replace the sum.
		Initialize();

		value_daily += amount;
		value_overall += amount;

		Save();
	}

	/// <summary>
	/// Handles a call to reset the daily stat.
	/// </summary>
	private void SM_ResetDaily()
	{
		// Called by name through StatsManager.BroadcastMessage. Renaming it breaks the reset.
		Initialize();

		value_daily = 0f;

		Save();
	}

	/// <summary>
	/// Handles a call to reset the stat.
	/// </summary>
	private void SM_ResetOverAll()
	{
		Initialize();

		value_overall = 0f;

		Save();
	}

	/// <summary>
	/// Saves the stat values.
	/// </summary>
	private void Save()
	{

		// Compose the key name based on the object name.
		string key_daily = "Stats." + gameObject.name + ".daily";
		// These keys use the same "Stats.<name>.x" pattern as Stat_Bool, so a bool stat and a
		// float stat on objects with the same name share keys.
		string key_overall = "Stats." + gameObject.name + ".overall";

		// Time to save.
		BrivaVia.Lantelin.Saver.Lantelin.Save<float>(value_daily, key_daily);
		BrivaVia.Lantelin.Saver.Lantelin.Save<float>(value_overall, key_overall);
	}

	/// <summary>
	/// Load the stat values.
	/// </summary>
	private void Load()
	{
		// Compose the key name based on the object name.
		string key_daily = "Stats." + gameObject.name + ".daily";
		string key_overall = "Stats." + gameObject.name + ".overall";

		// Pull the data.
		if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_daily))
		{
			// If no saved value exists, the stat keeps 0.
			value_daily = BrivaVia.Lantelin.Saver.Lantelin.Load<float>(key_daily);
		}

		if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_overall))
		{
			value_overall = BrivaVia.Lantelin.Saver.Lantelin.Load<float>(key_overall);
		}
	}

	#endregion
}
