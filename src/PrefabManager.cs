/*
 * A scene-wide MonoBehaviour singleton that holds prefabs, sprites and data assets assigned in the
 * Inspector, and the small helpers that use them. Other code reaches it through the static
 * instance property: Awake registers the object, and the getter searches the scene when Awake has
 * not run yet. The helpers cover random rolls, clearing a transform's children and spawning
 * prefabs. They also look up enemy and weapon data and medikit and ammo values and sprites.
 * Tooltip helpers create a tooltip from the tooltip prefab, and use fixed text for a key when the
 * caller passes an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using Doom_Namespace;

/// <summary>
/// Scene singleton with the prefabs, sprites and data assets the game spawns and reads, plus the
/// small helpers (dice, spawning, tooltips) used everywhere.
/// </summary>
public class PrefabManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the instance getter fills it lazily if it is read earlier.
	/// </summary>
	private static PrefabManager _instance;

	/// <summary>
	/// Picks the fixed text that GetTooltipText returns when ShowTooltip gets an empty string.
	/// </summary>
	public enum TOOLTIP_KEY
	{
		CREDITS,
		BLOOD,
		HEALTH,
		AMMO,
		PERKS,
		WEAPONS,
		CHESTS,
		SPECIAL_CHEST
	}

	////////////////// PREFABS

	public GameObject MapPieceUI_Prefab;
	public GameObject Enemy_Prefab;
	public GameObject PickupPopup_Prefab;
	public GameObject PerkAlert_Prefab;
	public GameObject TooltipPrefab;
	public GameObject ElectricParticle_Prefab;
	public GameObject Star_Gained_Prefab;
	public GameObject Blood_Particle;
	public GameObject CreditsGain_Projectile_Particle;
	public GameObject CreditsGain_Impact_Particle;

	////////////////// SCREENS

	public GameObject Map_Screen;
	public GameObject Combat_Screen;
	public CameraShake CameraShake;

	////////////////// SPRITES

	public Sprite Door_Sprite;
	public Sprite Door_Key_Sprite;
	public Sprite Gibs_Sprite;
	public Sprite Credits_Sprite;
	public Sprite Blood_Sprite;
	public Sprite WeaponPart_Loot_Sprite;
	public Sprite WeaponPart_Sprite;
	public Sprite Perk_Sprite;
	public Sprite Weapon_Pistol_Sprite;
	public Sprite Chest_Wooden_Sprite;
	public Sprite Chest_Iron_Sprite;
	public Sprite Chest_Silver_Sprite;
	public Sprite Medikit_Sprite;
	public Sprite Ammo_Bullets_Sprite;
	public Sprite Ammo_Shells_Sprite;
	public Sprite Ammo_Rockets_Sprite;
	public Sprite Ammo_Cells_Sprite;

	////////////////// DATA

	/// <summary>
	/// Indexed by (int)Enemy.ENEMY_TYPE, weakest first.
	/// </summary>
	public List<EnemyScriptable> EnemiesData;
	/// <summary>
	/// One asset per weapon, found by its WeaponType.
	/// </summary>
	public List<WeaponScriptable> WeaponsData;

	/// <summary>
	/// Used both for the heal amount and inside the HEALTH tooltip text, so changing it updates
	/// both.
	/// </summary>
	const int MEDIKIT_NORMAL_HEAL = 20;

	public static PrefabManager instance
	{
		get
		{
			// Unity's == null is also true for a destroyed object, so a stale reference is
			// searched again; the getter returns null if the scene has no PrefabManager.
			if (_instance == null)
				_instance = FindObjectOfType<PrefabManager>();
			return _instance;
		}
	}

	void Awake()
	{
		// If two PrefabManagers exist, the one whose Awake runs last becomes the instance.
		_instance = this;
	}

	/// <summary>
	/// True with probability chance (0..1).
	/// </summary>
	public bool RollDice(float chance)
	{
		// Unity's float Range includes both ends, so chance 0 is never true and chance 1 fails
		// only on an exact 1.0 roll; with chance 0.25, a roll of 0.1 gives true and 0.3 gives
		// false.
		return UnityEngine.Random.Range(0f, 1f) < chance;
	}

	public void DestroyAllChildren(Transform parent)
	{
		// Destroy is deferred to the end of the frame, so childCount and the child indices stay
		// the same while this loop runs.
		for (int i = 0; i < parent.childCount; i++)
		{
			Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Spawns the prefab as a child of the given transform, at its position, with the given scale.
	/// </summary>
	public GameObject SpawnGameobject(GameObject prefab, Transform at, float scale)
	{
		GameObject spawned = Instantiate(prefab);
		spawned.transform.SetParent(at);
		// The object is parented first and then zeroed in local space, so it sits exactly on the
		// parent's origin.
		spawned.transform.localPosition = new Vector3(0f, 0f, 0f);
		spawned.transform.localScale = new Vector3(scale, scale, scale);
		return spawned;
	}

	/// <summary>
	/// Spawns the prefab under parent, placed at the position of the given transform.
	/// </summary>
	public GameObject SpawnGameobject(GameObject prefab, Transform at, Transform parent)
	{
		GameObject spawned = Instantiate(prefab);
		spawned.transform.SetParent(parent);
		// The world position is copied after parenting, so the object appears where at is even
		// though it is a child of a different transform.
		spawned.transform.position = at.position;
		spawned.transform.localScale = new Vector3(1f, 1f, 1f);
		return spawned;
	}

	public string GetFormattedTime_Hours(int seconds)
	{
		return BrivaVia.Lantelin.Utils.GetFormattedTime_Hours(seconds);
	}

	public EnemyScriptable GetEnemyDataByType(Enemy.ENEMY_TYPE enemyType)
	{
		// The enum's int value is used as the list index, so EnemiesData must follow the enum
		// order; a type past the end of the list throws.
		return EnemiesData[(int)enemyType];
	}

	public WeaponScriptable GetWeaponDataByType(WEAPON_TYPE weaponType)
	{
		// Linear search where the first matching asset wins; if none matches, the method logs a
		// warning and returns null, so callers get no data rather than an exception.
		foreach (WeaponScriptable weaponData in WeaponsData)
		{
			if (weaponData.WeaponType == weaponType)
			{
				return weaponData;
			}
		}
		Debug.LogWarning("No weapon data for " + weaponType);
		return null;
	}

	public int GetMedikitHeal(MEDIKIT_TYPE medikitType)
	{
		// Only NORMAL heals; any other medikit type gives 0.
		if (medikitType == MEDIKIT_TYPE.NORMAL)
		{
			return MEDIKIT_NORMAL_HEAL;
		}
		return 0;
	}

	public Sprite GetMedikitSprite(MEDIKIT_TYPE medikitType)
	{
		return Medikit_Sprite;
	}

	public Sprite GetAmmoSprite(AMMO_TYPE ammoType)
	{
		switch (ammoType)
		{
			case AMMO_TYPE.BULLETS:
				return Ammo_Bullets_Sprite;
			case AMMO_TYPE.SHELLS:
				return Ammo_Shells_Sprite;
			case AMMO_TYPE.ROCKETS:
				return Ammo_Rockets_Sprite;
			case AMMO_TYPE.CELLS:
				return Ammo_Cells_Sprite;
			// An ammo type without a case gives a null sprite.
			default:
				return null;
		}
	}

	/// <summary>
	/// The fixed text shown for a key when the caller gives none.
	/// </summary>
	string GetTooltipText(TOOLTIP_KEY key)
	{
		switch (key)
		{
			case TOOLTIP_KEY.CREDITS:
				return "Credits are found in sectors and chests.\nSpend them to upgrade your weapons.";
			case TOOLTIP_KEY.BLOOD:
				return "Blood opens chests at once\nand pays for bonus content.";
			case TOOLTIP_KEY.HEALTH:
				return "Your trooper's health.\nMedikits heal " + MEDIKIT_NORMAL_HEAL + " points.";
			case TOOLTIP_KEY.AMMO:
				return "Ammo for the equipped weapon.\nPick up more in the sectors.";
			case TOOLTIP_KEY.PERKS:
				return "Perks found in this run.\nTap a perk to see what it does.";
			case TOOLTIP_KEY.WEAPONS:
				return "Collect weapon parts and credits\nto raise your weapons' rank.";
			case TOOLTIP_KEY.CHESTS:
				return "Only one chest unlocks at a time.\nBlood opens it at once.";
			case TOOLTIP_KEY.SPECIAL_CHEST:
				return "Watch a video to open the bonus chest.\nIt refills after its timer.";
			default:
				return string.Empty;
		}
	}

	public Tooltip ShowTooltip(TOOLTIP_KEY key, string text)
	{
		// Only an exactly empty string selects the key's fixed text; any other string, including
		// whitespace, is shown as given.
		if (text == string.Empty)
		{
			text = GetTooltipText(key);
		}
		Debug.Log("Tooltip " + key + ": " + text);
		GameObject tooltip_GO = Instantiate(TooltipPrefab);
		Tooltip tooltip = tooltip_GO.GetComponent<Tooltip>();
		// Key-based tooltips get an empty header, unlike perk tooltips, which fill both parts.
		tooltip.Setup(string.Empty, text);
		return tooltip;
	}

	public Tooltip ShowPerkTooltip(Perk perk)
	{
		Debug.Log("Perk tooltip: " + perk.PerkTooltip_Header);
		GameObject tooltip_GO = Instantiate(TooltipPrefab);
		Tooltip tooltip = tooltip_GO.GetComponent<Tooltip>();
		tooltip.Setup(perk.PerkTooltip_Header, perk.PerkTooltip_Body);
		return tooltip;
	}
}
