/*
 * Represents a single pickup reward. Each constructor sets PickupType and only the fields that
 * kind uses; the rest keep their defaults, so Amount stays 0 unless given. CreateUI instantiates
 * the popup prefab under a parent, links it back through LootPopup.Owner and lets it choose its
 * sprites. GiveLoot later applies the reward through the PlayerManager, MenuManager and
 * AudioManager singletons, fills Description for some kinds and then calls LootUI.SpawnPickup, so
 * CreateUI has to run before GiveLoot or LootUI is still null.
 */
using UnityEngine;
using Doom_Namespace;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Loot : System.Object
{
	public LootPopup LootUI;
	public Loot Owner;
	public MapPiece MapPieceOwner;
	public DOOR_COLOR DoorColor;

	public PICKUP_TYPE PickupType;
	public Type PerkType;
	public AMMO_TYPE AmmoType;
	public WEAPON_TYPE WeaponType;
	public MEDIKIT_TYPE MedikitType;
	public REWARD_CHEST ChestType;

	public ObscuredInt Amount;
	public string Description;

	/// <summary>
	/// Amount stays 0 here, so the popup shows Description instead, which GiveLoot sets to "Key".
	/// </summary>
	public Loot(DOOR_COLOR _doorColor)
	{
		PickupType = PICKUP_TYPE.DOOR_KEY;
		DoorColor = _doorColor;
	}

	/// <summary>
	/// GiveLoot never reads PerkType; the PERK case asks PlayerManager for a random perk instead.
	/// </summary>
	public Loot(Type _PerkType)
	{
		PickupType = PICKUP_TYPE.PERK;
		PerkType = _PerkType;
	}

	public Loot(AMMO_TYPE _ammoType, int _amount)
	{
		PickupType = PICKUP_TYPE.AMMO;
		AmmoType = _ammoType;
		Amount = _amount;
	}

	/// <summary>
	/// Used for kinds that need no extra data, such as GIBS, CHEST or WEAPON.
	/// </summary>
	public Loot(PICKUP_TYPE _pickupType)
	{
		PickupType = _pickupType;
	}

	/// <summary>
	/// Used for kinds that need only a count, such as CREDITS, BLOOD or WEAPON_PART.
	/// </summary>
	public Loot(PICKUP_TYPE _pickupType, int _amount)
	{
		PickupType = _pickupType;
		Amount = _amount;
	}

	public Loot(MEDIKIT_TYPE _medikitType, int _amount = 0)
	{
		PickupType = PICKUP_TYPE.HEALTH;
		MedikitType = _medikitType;
		// Amount is the bonus plus the kit's base heal: with a base heal of 25 and _amount 10 it
		// becomes 35, and with the default 0 it is just the base heal.
		Amount = _amount + PrefabManager.instance.GetMedikitHeal(_medikitType);
	}

	/// <summary>
	/// Applies the reward according to PickupType. Description has to be set before the final
	/// SpawnPickup call, which shows it whenever Amount is not above zero.
	/// </summary>
	public void GiveLoot()
	{
		switch (PickupType)
		{
			case PICKUP_TYPE.CREDITS:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				PlayerManager.instance.AddCredits(Amount);
				Description = Amount.ToString();
				break;
			case PICKUP_TYPE.BLOOD:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				PlayerManager.instance.Blood += Amount;
				Description = Amount.ToString();
				break;
			case PICKUP_TYPE.GIBS:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.DEATH);
				break;
			case PICKUP_TYPE.AMMO:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				PlayerManager.instance.AddAmmo(Amount, AmmoType);
				break;
			case PICKUP_TYPE.WEAPON_PART://add weapon random part
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				// Picks one owned weapon uniformly, because the int Random.Range excludes its
				// upper bound; with no owned weapons the index 0 is out of range and this throws.
				WEAPON_TYPE _t = PlayerManager.instance.OwnedWeapons[UnityEngine.Random.Range(0,PlayerManager.instance.OwnedWeapons.Count)].WeaponType;
				// Reads the stored part count for that weapon, adds Amount, writes it back, and
				// then saves the whole Data_Weapons string under the "Data_Weapons" key.
				int _amount =	PlayerManager.instance.Data_Weapons.GetEntry((int)_t).Get_A_int();
				_amount += Amount;
				PlayerManager.instance.Data_Weapons.GetEntry((int)_t).Set_A(_amount);
				Debug.Log("Pridavam weapon part : " + _t + " : " + Amount);
				BrivaVia.Lantelin.Saver.Game.Save(PlayerManager.instance.Data_Weapons.Items_string,"Data_Weapons");
				break;
			case PICKUP_TYPE.WEAPON:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				// NONE comes back when no weapon is left to give; the message is then skipped, but
				// NONE is still passed to AddWeaponToDoom and becomes the Description.
				WEAPON_TYPE _w = PlayerManager.instance.GetRandomKnownWeaponWhichDoomDoesNotHaveYet();

				Description = _w.ToString();

				if(_w != WEAPON_TYPE.NONE)
				{					
					MenuManager.instance.MessageWindow.ShowMessage("New Weapon Obtained!",Perk.PERK_TYPE.NONE,Perk.PERK_RARITY.NORMAL,0,_w);	
				}

				PlayerManager.instance.AddWeaponToDoom(_w);
				break;
			case PICKUP_TYPE.CHEST:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				// The rolls are chained: if RollDice(p) succeeds with probability p, silver is
				// 10%, iron 0.9 × 0.25 = 22.5% and wooden the remaining 67.5%.
				if (PrefabManager.instance.RollDice(0.1f))
				{
					ChestType = REWARD_CHEST.CHEST_SILVER;
					MenuManager.instance.MessageWindow.ShowMessage("Trooper Stash Obtained!", Perk.PERK_TYPE.NONE, Perk.PERK_RARITY.NORMAL, 0, WEAPON_TYPE.NONE);
				}
				else if (PrefabManager.instance.RollDice(0.25f))
				{
					ChestType = REWARD_CHEST.CHEST_IRON;
					MenuManager.instance.MessageWindow.ShowMessage("Large Stash Obtained!", Perk.PERK_TYPE.NONE, Perk.PERK_RARITY.NORMAL, 0, WEAPON_TYPE.NONE);
				}
				else
				{
					MenuManager.instance.MessageWindow.ShowMessage("Small Stash Obtained!", Perk.PERK_TYPE.NONE, Perk.PERK_RARITY.NORMAL, 0, WEAPON_TYPE.NONE);
					ChestType = REWARD_CHEST.CHEST_WOODEN;
				}

				// The chest is not opened here; it is handed to the treasure rewards window with
				// the tier chosen above.
				MenuManager.instance.TreasureRewardsWindow.AddRewardChest(ChestType);
				break;
			case PICKUP_TYPE.HEALTH:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				PlayerManager.instance.AddHealthToDoom(Amount, MedikitType);
				break;
			case PICKUP_TYPE.PERK:
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SCORE_TICK);
				Perk _perk = PlayerManager.instance.GiveRandomPerk();
				Description = "Perk" ;

				// A null perk is treated as nothing left to give.
				if(_perk != null)
				{
					MenuManager.instance.MessageWindow.ShowMessage("New Perk Obtained!",_perk.PerkType, _perk.PerkRarity,(int)_perk.PerkLevel, WEAPON_TYPE.NONE);
				}
				else
				{
					MenuManager.instance.MessageWindow.ShowMessage("No new perks available!",Perk.PERK_TYPE.NONE, Perk.PERK_RARITY.NORMAL,0, WEAPON_TYPE.NONE);
				}

				// Runs after either outcome so the perk lists match the player's current perks.
				MenuManager.instance.UpdateDoomPerksLists();
				break;
			case PICKUP_TYPE.DOOR_KEY:
				Description = "Key" ;
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SHOW_TOOLTIP);
				PlayerManager.instance.Player.AddKey(DoorColor);
				break;
			default:
				break;
		}

		// Needs the popup made by CreateUI.
		LootUI.SpawnPickup();
		Debug.Log("Davam Loot");
	}

	public void CreateUI(Transform parent)
	{
		// Sets the popup's local transform after parenting, so it sits at the parent's origin at
		// unit scale whatever the parent's own transform is.
		GameObject _loot = GameObject.Instantiate(PrefabManager.instance.PickupPopup_Prefab);
		_loot.transform.SetParent(parent.transform);
		_loot.transform.localPosition = new Vector3(0f,0f,0f);
		_loot.transform.localScale = new Vector3(1f,1f,1f);
		
		LootUI = _loot.GetComponent<LootPopup>();
		// Owner is assigned before Setup because Setup reads the owner's kind, ammo, medikit,
		// chest and door fields.
		LootUI.Owner = this;
		LootUI.Setup();
	}

	public enum DOOR_COLOR{RED,GREEN,BLUE,NONE}
	public enum PICKUP_TYPE{AMMO,HEALTH,PERK,DOOR_KEY,WEAPON,CREDITS,CHEST,GIBS,WEAPON_PART,BLOOD}
}
