using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The trooper of the current run. PlayerManager creates it and adds its perks as components.
/// </summary>
public class Doom : MonoBehaviour
{
	public int Health_Max = 100;
	public int Health_Current = 100;

	/// <summary>
	/// How many perks this trooper may take in total.
	/// </summary>
	public int PerkSlots_Total = 5;

	/// <summary>
	/// The Perk components on this GameObject, in the order they were added.
	/// </summary>
	public List<Perk> Perks = new List<Perk>();

	/// <summary>
	/// Keys found in this sector.
	/// </summary>
	public List<Loot.DOOR_COLOR> Keys = new List<Loot.DOOR_COLOR>();

	/// <summary>
	/// Health_Current / Health_Max, for example 25 of 100 gives 0.25.
	/// </summary>
	public float HealthLeft
	{
		get
		{
			return (float)Health_Current / (float)Health_Max;
		}
	}

	public int AvailableFreePerkSlots()
	{
		return PerkSlots_Total - Perks.Count;
	}

	public void ClearKeys()
	{
		Keys.Clear();
	}

	public void AddKey(Loot.DOOR_COLOR _doorColor)
	{
		Debug.Log("Key found: " + _doorColor);
		Keys.Add(_doorColor);
	}

	public bool HasKey(Loot.DOOR_COLOR _doorColor)
	{
		return Keys.Contains(_doorColor);
	}

	public bool HasPerk(Type _perkType)
	{
		return GetPerk(_perkType) != null;
	}

	public Perk GetPerk(Type _perkType)
	{
		foreach (Perk perk in Perks)
		{
			if (perk.GetType() == _perkType)
			{
				return perk;
			}
		}
		return null;
	}
}
