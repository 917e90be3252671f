using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using BrivaVia;

/// <summary>
/// Stat for save data of boolean values
/// </summary>
public class Stat_Bool : MonoBehaviour
{
	#region Fields

	/// <summary>
	/// Whether or not the stat has been initialized.
	/// </summary>
	private bool initialized = false;

	/// <summary>
	/// Value of stat, reset daily.
	/// </summary>
	private ObscuredBool value_daily = false;

	/// <summary>
	/// Value of stat, reset daily but stays constant.
	/// </summary>
	private ObscuredBool value_overall = false;
	#endregion

	#region Properties

	/// <summary>
	/// Gets the current amount for the stat reset every night.
	/// </summary>
	/// <value>
	/// The daily stat.
	/// </value>
	public bool Daily
	{
		// Loads lazily on first read, so Lantelin's saver must be ready before this is accessed.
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
	public bool Overall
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
		// The flag is set before Load, so a re-entrant call cannot load twice.
		if (!initialized)
		{
			initialized = true;

			Load();
		}
	}

	/// <summary>
	/// Sets the stat to true and saves the new value.
	/// </summary>
	public void SetTrue()
	{
		// Initialize must come before the assignment, or a later first Load would overwrite the
		// new values.
		Initialize();

		value_daily = true;
		value_overall = true;

		Save();
	}

	/// <summary>
	/// Handles a call to reset the daily stat.
	/// </summary>
	private void SM_ResetDaily()
	{
		// Invoked by name through StatsManager.BroadcastMessage, so the method name must stay
		// unchanged.
		Initialize();

		value_daily = false;

		Save();
	}

	/// <summary>
	/// Handles a call to reset the stat.
	/// </summary>
	private void SM_ResetOverAll()
	{
		Initialize();

		value_overall = false;

		Save();
	}

	/// <summary>
	/// Saves the stat values.
	/// </summary>
	private void Save()
	{

		// Compose the key name based on the object name.
		string key_daily = "Stats." + gameObject.name + ".daily";
		// Keys depend on the GameObject name. Renaming the object or giving two stats the same
		// name changes or shares their saved data.
		string key_overall = "Stats." + gameObject.name + ".overall";

		// Time to save.
		BrivaVia.Lantelin.Saver.Lantelin.Save<bool>(value_daily, key_daily);
		BrivaVia.Lantelin.Saver.Lantelin.Save<bool>(value_overall, key_overall);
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
			// A missing key leaves the default false.
			value_daily = BrivaVia.Lantelin.Saver.Lantelin.Load<bool>(key_daily);
		}

		if (BrivaVia.Lantelin.Saver.Lantelin.Exists(key_overall))
		{
			value_overall = BrivaVia.Lantelin.Saver.Lantelin.Load<bool>(key_overall);
		}
	}

	#endregion
}
