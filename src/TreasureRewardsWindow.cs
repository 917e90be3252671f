using System.Collections.Generic;
using UnityEngine;
using Doom_Namespace;

/// <summary>
/// The reward chest slots and the special ad chest. Each Data_Chests entry is one chest:
/// A chest id, B chest type, C opening time (-1 not started, else DateTime binary; 0 opened).
/// Entry i is shown in ChestSlots[i].
/// </summary>
public class TreasureRewardsWindow : MonoBehaviour
{
	public List<RewardChest> ChestSlots;
	public RewardSpecialADChest SpecialChest;

	/// <summary>
	/// How many slots, from the first, hold a chest.
	/// </summary>
	private int filledSlots = 0;

	public void InitTreasureChests()
	{
		List<PF_ListWithObject.Entry> entries = PlayerManager.instance.Data_Chests.GetItems_List();
		Debug.Log("Init treasure chests: " + entries.Count);

		filledSlots = 0;
		for (int i = 0; i < ChestSlots.Count; i++)
		{
			RewardChest slot = ChestSlots[i];
			if (i < entries.Count)
			{
				slot.gameObject.SetActive(true);
				slot.ChestButton.interactable = true;
				slot.ChestID = entries[i].Get_A_long();
				slot.ChestType = (REWARD_CHEST)entries[i].Get_B_int();
				filledSlots++;
				// Sets the state from the time (idle, unlocking or ready).
				slot.OpeningTime = entries[i].Get_C_long();
			}
			else
			{
				slot.gameObject.SetActive(false);
			}
		}
		RefreshChestsToIdleOrTapToUnlock();

		// Ready when no time was saved (0 is long past).
		SpecialChest.SetupChest();
		SpecialChest.OpeningTime = PlayerManager.instance.SpecialChest_UnlockTime;
	}

	public void AddRewardChest(REWARD_CHEST chestType)
	{
		PF_ListWithObject chests = PlayerManager.instance.Data_Chests;
		if (chests.EntriesCount() >= ChestSlots.Count)
		{
			Debug.Log("No free chest slot for " + chestType);
			MenuManager.instance.MessageWindow.ShowMessage("All chest slots are full!");
			return;
		}

		long newID = 1;
		foreach (PF_ListWithObject.Entry entry in chests.GetItems_List())
		{
			if (entry.Get_A_long() >= newID)
			{
				newID = entry.Get_A_long() + 1;
			}
		}
		Debug.Log("Adding chest " + chestType + " with ID " + newID);
		chests.AddEntry(new PF_ListWithObject.Entry(newID.ToString(), ((int)chestType).ToString(), "-1", "0"));
		SaveTreasureChestsToPF();
		InitTreasureChests();
	}

	public bool IsAnyChestOpeningInProgress()
	{
		for (int i = 0; i < filledSlots; i++)
		{
			if (ChestSlots[i].ChestState == RewardChest.CHEST_STATE.UNLOCKING_IN_PROGRESS)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only idle and tap-to-unlock chests change here: setting an unlocking or ready chest's state
	/// calls back into this method.
	/// </summary>
	public void RefreshChestsToIdleOrTapToUnlock()
	{
		bool inProgress = IsAnyChestOpeningInProgress();
		for (int i = 0; i < filledSlots; i++)
		{
			RewardChest slot = ChestSlots[i];
			if (slot.ChestState == RewardChest.CHEST_STATE.UNLOCKING_IN_PROGRESS || slot.ChestState == RewardChest.CHEST_STATE.READY_TO_BE_CLAIMED)
			{
				continue;
			}
			slot.ChestState = inProgress ? RewardChest.CHEST_STATE.IDLE : RewardChest.CHEST_STATE.TAP_TO_UNLOCK;
		}
	}

	public void ClaimTreasureChest(RewardChest chest)
	{
		Debug.Log("Claiming chest " + chest.ChestID + " : " + chest.ChestType);
		GiveTreasureContent(chest.ChestType, true);
		PlayerManager.instance.Data_Chests.RemoveEntry(PlayerManager.instance.Data_Chests.GetEntryBy_A((long)chest.ChestID));
		SaveTreasureChestsToPF();
		InitTreasureChests();
	}

	/// <summary>
	/// Gives credits, blood and weapon parts of owned weapons, more for a higher tier, and shows
	/// what was given.
	/// </summary>
	public void GiveTreasureContent(REWARD_CHEST chestType, bool fromChest)
	{
		int tier;
		switch (chestType)
		{
			case REWARD_CHEST.CHEST_WOODEN:
				tier = 1;
				break;
			case REWARD_CHEST.CHEST_IRON:
				tier = 2;
				break;
			case REWARD_CHEST.CHEST_SILVER:
				tier = 4;
				break;
			case REWARD_CHEST.CHEST_GOLD:
				tier = 8;
				break;
			default:
				tier = 2;
				break;
		}

		int credits = tier * UnityEngine.Random.Range(25, 51);
		int blood = tier;
		int parts = tier;

		PlayerManager.instance.AddCredits(credits);
		PlayerManager.instance.Blood += blood;

		Dictionary<WEAPON_TYPE, int> partsGiven = new Dictionary<WEAPON_TYPE, int>();
		for (int i = 0; i < parts; i++)
		{
			WEAPON_TYPE weaponType = PlayerManager.instance.OwnedWeapons[UnityEngine.Random.Range(0, PlayerManager.instance.OwnedWeapons.Count)].WeaponType;
			PF_ListWithObject.Entry entry = PlayerManager.instance.Data_Weapons.GetEntry((int)weaponType);
			entry.Set_A(entry.Get_A_int() + 1);
			if (partsGiven.ContainsKey(weaponType))
			{
				partsGiven[weaponType]++;
			}
			else
			{
				partsGiven.Add(weaponType, 1);
			}
		}
		BrivaVia.Lantelin.Saver.Game.Save(PlayerManager.instance.Data_Weapons.Items_string, "Data_Weapons");
		MenuManager.instance.FillWeaponsScreen();

		string message = (fromChest ? "Chest opened!" : "Bonus content!") + "\n+" + credits + " Credits\n+" + blood + " Blood";
		foreach (KeyValuePair<WEAPON_TYPE, int> part in partsGiven)
		{
			message += "\n+" + part.Value + " " + part.Key + " parts";
		}
		Debug.Log("Treasure content " + chestType + ": " + message);
		MenuManager.instance.MessageWindow.ShowMessage(message);
	}

	public void SaveTreasureChestsToPF()
	{
		Debug.Log("Saving chests: " + PlayerManager.instance.Data_Chests.Items_string);
		BrivaVia.Lantelin.Saver.Game.Save(PlayerManager.instance.Data_Chests.Items_string, "Data_Chests");
	}
}
