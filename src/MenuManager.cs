using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Doom_Namespace;

/// <summary>
/// Scene singleton with the game's windows and panels, the areas of the game, and the start of
/// play.
/// </summary>
public class MenuManager : MonoBehaviour
{
	private static MenuManager _instance;

	public MessageWindow MessageWindow;
	public PromptWindow PromptWindow;
	public TreasureRewardsWindow TreasureRewardsWindow;
	public ChestInfo ChestInfoWindow;
	public SectorOverview SectorOverview_Window;
	public TapBlocker TapBlockerScript;

	public GameObject FrontScreenCanvas;
	public GameObject PlayerPanel;
	public GameObject BackButton_Battle;
	public GameObject DoomRoot;
	public GameObject RateMe_Panel;
	public Text LevelNumber_Text;

	/// <summary>
	/// PerkUI cards of the trooper's perks, in the player panel.
	/// </summary>
	public GameObject PerkUI_Prefab;
	public Transform PerksList_Root;

	/// <summary>
	/// A card with WeaponBase and WeaponUI (linked to each other). The weapons screen shows one per
	/// weapon type; the player panel shows one per weapon held in this run (tap to equip).
	/// </summary>
	public GameObject WeaponCard_Prefab;
	public Transform WeaponsScreen_Root;
	public Transform PlayerPanelWeapons_Root;

	/// <summary>
	/// The areas in order; filled with plain values when the scene gives none.
	/// </summary>
	public List<AreaInfo> Areas = new List<AreaInfo>();

	private int areaExploreInProgress;

	/// <summary>
	/// The area being played, saved on every change. After the last area, the last one is played
	/// again from its first sector.
	/// </summary>
	public int AreaExploreInProgress
	{
		get
		{
			return areaExploreInProgress;
		}
		set
		{
			if (value > Areas.Count - 1)
			{
				value = Areas.Count - 1;
				Areas[value].AreaProgressThisRun = 0;
			}
			areaExploreInProgress = value;
			Debug.Log("Area in progress: " + areaExploreInProgress);
			BrivaVia.Lantelin.Saver.Game.Save(areaExploreInProgress, "AreaExploreInProgress");
		}
	}

	public static MenuManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<MenuManager>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;

		if (Areas.Count == 0)
		{
			string[] areaNames = { "Outpost", "Labs", "Depot", "Reactor", "Foundry", "Barracks", "Tunnels", "Refinery", "Archives", "Core", "Citadel", "Abyss" };
			for (int i = 0; i < areaNames.Length; i++)
			{
				AreaInfo areaInfo = new AreaInfo();
				areaInfo.AreaID = i;
				areaInfo.MAX_SECTORS = 10;
				areaInfo.Area_Code = (i + 1).ToString();
				areaInfo.AreaName = areaNames[i];
				Areas.Add(areaInfo);
			}
		}
	}

	void Start()
	{
		StartCoroutine(StartOfPlay());
	}

	/// <summary>
	/// Waits a frame, so MapManager.Start has filled its piece list, then loads the saved data and
	/// builds the first map.
	/// </summary>
	IEnumerator StartOfPlay()
	{
		yield return null;

		Debug.Log("Start of play");
		if (BrivaVia.Lantelin.Saver.Game.Exists("AreaExploreInProgress"))
		{
			AreaExploreInProgress = BrivaVia.Lantelin.Saver.Game.Load<int>("AreaExploreInProgress");
		}

		PlayerManager.instance.LoadData();
		PlayerManager.instance.CreateNewDoom();
		FillWeaponsScreen();
		TreasureRewardsWindow.InitTreasureChests();
		LevelNumber_Text.text = GetCurrentAreaInfo().AreaName + "-" + (GetCurrentAreaInfo().AreaProgressThisRun + 1);
		MapManager.instance.CreateMap();
	}

	public AreaInfo GetCurrentAreaInfo()
	{
		return Areas[AreaExploreInProgress];
	}

	public void UpdateDoomPerksLists()
	{
		PrefabManager.instance.DestroyAllChildren(PerksList_Root);
		foreach (Perk perk in PlayerManager.instance.Player.Perks)
		{
			GameObject perkUI_GO = Instantiate(PerkUI_Prefab);
			perkUI_GO.transform.SetParent(PerksList_Root);
			perkUI_GO.transform.localPosition = new Vector3(0f, 0f, 0f);
			perkUI_GO.transform.localScale = new Vector3(1f, 1f, 1f);
			perkUI_GO.GetComponent<PerkUI>().Owner = perk;
		}
		Debug.Log("Perk list updated: " + PlayerManager.instance.Player.Perks.Count);
	}

	/// <summary>
	/// A fresh card per weapon type (Setup must not run twice on one WeaponBase), with rank and
	/// parts shown; tapping one shows its stats.
	/// </summary>
	public void FillWeaponsScreen()
	{
		PrefabManager.instance.DestroyAllChildren(WeaponsScreen_Root);
		PlayerManager.instance.OwnedWeapons.Clear();
		foreach (WEAPON_TYPE weaponType in Enum.GetValues(typeof(WEAPON_TYPE)))
		{
			if (weaponType == WEAPON_TYPE.NONE)
			{
				continue;
			}
			WeaponBase weapon = SpawnWeaponCard(weaponType, WeaponsScreen_Root);
			weapon.IsLevelDisplayed = true;
			weapon.IsRankDisplayed = true;
			weapon.Setup();
			PlayerManager.instance.OwnedWeapons.Add(weapon);
		}
		PlayerManager.instance.RefreshMaxAmmo();
		Debug.Log("Weapons screen filled");
	}

	/// <summary>
	/// Cards in the player panel for the weapons held in this run, with ammo shown and the equipped
	/// one marked; tapping one equips it.
	/// </summary>
	public void SpawnInCombatWeapons()
	{
		PrefabManager.instance.DestroyAllChildren(PlayerPanelWeapons_Root);
		foreach (WeaponBase held in PlayerManager.instance.WeaponsFoundInCombat)
		{
			WeaponBase weapon = SpawnWeaponCard(held.WeaponType, PlayerPanelWeapons_Root);
			weapon.IsAmmoDisplayed = true;
			weapon.IsDisplayedInPlayerPanel = true;
			weapon.Setup();
			weapon.WeaponInCombatUI.RefreshAmmoCounter();
			weapon.SetWeaponAsSelected(held == PlayerManager.instance.PlayerWeapon_Equiped);
		}
		Debug.Log("Player panel weapons: " + PlayerManager.instance.WeaponsFoundInCombat.Count);
	}

	WeaponBase SpawnWeaponCard(WEAPON_TYPE weaponType, Transform root)
	{
		GameObject card_GO = Instantiate(WeaponCard_Prefab);
		card_GO.transform.SetParent(root);
		card_GO.transform.localPosition = new Vector3(0f, 0f, 0f);
		card_GO.transform.localScale = new Vector3(1f, 1f, 1f);
		WeaponBase weapon = card_GO.GetComponent<WeaponBase>();
		weapon.WeaponType = weaponType;
		return weapon;
	}

	public void ClosePlayerInfo()
	{
		Debug.Log("Player info closed");
		PlayerPanel.SetActive(false);
	}
}
