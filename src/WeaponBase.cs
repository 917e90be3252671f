/*
 * Models one weapon's progression and combat behavior. Setup loads the saved Level and Rank, picks
 * the shared weapon data, fills the SplashDamage table and builds the rich-text tooltip, then
 * hands off to the paired WeaponUI. Damage and ammo capacity are derived on demand from Rank and
 * that data, so both must be set before they are read. UpgradeButton_Clicked spends credits and
 * parts, saves the new values and refreshes menus. WeaponShot applies a main or splash hit through
 * CombatManager, and minigun main shots queue bonus splash shots that a coroutine fires at random
 * enemies.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Doom_Namespace;
using UnityEngine.UI;

public class WeaponBase : MonoBehaviour
{

	/// <summary>
	/// Filled only by Setup, and only for the machine gun and rocket launcher types; each key maps
	/// to the weapon's splash multiplier.
	/// </summary>
	public Dictionary<int, float> SplashDamage = new Dictionary<int, float>();

	/// <summary>
	/// These flags are read by WeaponUI: Setup uses them to pick which panels show, and
	/// IsDisplayedInPlayerPanel and IsAmmoDisplayed decide what a click does.
	/// </summary>
	public ObscuredBool IsAmmoDisplayed = false;

	public ObscuredBool IsLevelDisplayed = false;

	public ObscuredBool IsRankDisplayed = false;

	public ObscuredBool IsDisplayedInPlayerPanel = false;

	/// <summary>
	/// Linear in rank: with DamageBase 10, DamageIncrement 5 and Rank 2, the result is 2*5+10 = 20.
	/// </summary>
	public ObscuredInt TotalDamage
	{
		get
		{
			return Rank * WeaponData.DamageIncrement + WeaponData.DamageBase;
		}
	}

	/// <summary>
	/// Unlimited-ammo weapons report 0 rather than a capacity. Otherwise the same linear rule as
	/// damage applies, e.g. AmmoBase 50, AmmoIncrement 10 and Rank 3 give 80.
	/// </summary>
	public ObscuredInt TotalMaxAmmo
	{
		get
		{
			if (this.WeaponData.HasUnlimitedAmmo)
			{
				return 0;
			}
			return Rank * WeaponData.AmmoIncrement + WeaponData.AmmoBase;
		}
	}
	

	private ObscuredInt totalDamage, totalMaxAmmo;

	public WEAPON_TYPE WeaponType;

	public WeaponScriptable WeaponData;

	public WeaponUI WeaponInCombatUI;

	public string TooltipBody;

	private bool isWeaponPart;

	/// <summary>
	/// Level counts parts collected toward the next rank and Rank is the current rank; both are
	/// loaded by Setup and written back by UpgradeButton_Clicked.
	/// </summary>
	public ObscuredInt Level, Rank;

	/// <summary>
	/// Price for leaving the current rank, from the WeaponData curve: rank 2 costs round(1.4^2 + 2)
	/// * 100 = 400 plus BonusGoldPrice.
	/// </summary>
	public ObscuredInt GetUpgradePrice()
	{
		return WeaponData.GetPriceToUpgrade(Rank);
	}

	/// <summary>
	/// Parts needed at the current rank: rank 1 needs 1, rank 2 needs round(1.2^2 + 2) = 3, and
	/// rank 0 needs round(1 + 0) = 1.
	/// </summary>
	public ObscuredInt GetUpgradesNeedForNextRank()
	{
		return WeaponData.GetUpgradesNeededPerRank(Rank);
	}

	/// <summary>
	/// Extra parts count too, so 4 parts at rank 2 (which needs 3) is ready.
	/// </summary>
	public bool IsReadyForUpgrade()
	{
		return Level >= GetUpgradesNeedForNextRank();
	}

	/// <summary>
	/// WeaponInCombatUI must be assigned, since its back image is recolored directly.
	/// </summary>
	public void SetWeaponAsSelected(bool selected)
	{

		if (selected)
		{
			WeaponInCombatUI.WeaponBack_Image.color = UnityEngine.Color.red; 
		}else
		{
			WeaponInCombatUI.WeaponBack_Image.color = UnityEngine.Color.white; 
		}
	}

	/// <summary>
	/// Only a true value changes the look, swapping in the shared part sprite; setting false keeps
	/// whatever sprite is already shown.
	/// </summary>
	public bool IsWeaponPart
	{
		get
		{
			return isWeaponPart;
		}
		set
		{
			isWeaponPart = value;
			if (IsWeaponPart)
			{
				this.WeaponInCombatUI.WeaponBack_Image.sprite = PrefabManager.instance.WeaponPart_Sprite;
			}
		}
	}

	/// <summary>
	/// Entry A holds Level and entry B holds Rank, indexed by the weapon type's integer value. The
	/// tooltip shows each stat in red and the next rank's value in black brackets. Dictionary.Add
	/// throws on an existing key, so for the machine gun and rocket launcher this must run only
	/// once per instance.
	/// </summary>
	public void Setup()
	{

		Level = PlayerManager.instance.Data_Weapons.GetEntry((int)WeaponType).Get_A_int();
		Rank= PlayerManager.instance.Data_Weapons.GetEntry((int)WeaponType).Get_B_int();

		// WeaponData has to be set here, before TotalDamage and TotalMaxAmmo are read below,
		// because both dereference it.
		WeaponData = PrefabManager.instance.GetWeaponDataByType(WeaponType);

		// Weapons with ammo type NONE keep the prefab's ammo icon.
		if (WeaponData.AmmoType != AMMO_TYPE.NONE)
		{
			WeaponInCombatUI.Ammo_Image.sprite = PrefabManager.instance.GetAmmoSprite(WeaponData.AmmoType);
		}
		TooltipBody = "Rank :\n <color=\"red\"> " + Rank + "</color><color=\"black\"> (" + (Rank + 1).ToString() + ")</color>";
		TooltipBody += "\nDamage :\n <color=\"red\"> " + TotalDamage + "</color><color=\"black\"> (" + ((Rank + 1) * WeaponData.DamageIncrement + WeaponData.DamageBase) + ")</color>";

		if (!WeaponData.HasUnlimitedAmmo)
		{
			TooltipBody += "\nMax. Ammo :\n <color=\"red\"> " + TotalMaxAmmo + "</color><color=\"black\"> (" + ((Rank + 1) * WeaponData.AmmoIncrement + WeaponData.AmmoBase) + ")</color>";

		}else
		{
			TooltipBody += "\nMax. Ammo :\n <color=\"red\"> Unlimited</color>";
		}

		switch (WeaponType)
		{
			case WEAPON_TYPE.MACHINEGUN:	
				SplashDamage.Add(2, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(7,WeaponData.SplashDamageMultiplier);
				TooltipBody += "\nSplash Type :\n <color=\"red\"> Top and bottom adjected enemies</color>";
				break;
			case WEAPON_TYPE.RAILGUN:

				break;
			case WEAPON_TYPE.MINIGUN:
				TooltipBody += "\nSpecial :\n <color=\"red\"> Rapid firing spins the barells\n providing free shots.</color>";
				TooltipBody += "\nSplash Type :\n <color=\"red\"> Random enemies</color>";
				break;
			case WEAPON_TYPE.SHOTGUN:

				TooltipBody += "\nSpecial :\n <color=\"red\"> Deals only spash damage.\n Consumes up to 3 Shells per shot.</color>";
				TooltipBody += "\nSplash Type :\n <color=\"red\"> All enemies in front line</color>";
				break;
			case WEAPON_TYPE.ROCKET_LAUNCHER:
				SplashDamage.Add(1, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(2, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(3, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(4, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(5, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(6, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(7, WeaponData.SplashDamageMultiplier);
				SplashDamage.Add(8, WeaponData.SplashDamageMultiplier);
				TooltipBody += "\nSplash Type :\n <color=\"red\"> All adjected enemies</color>";
				break;
			case WEAPON_TYPE.DOOMGUN:
				TooltipBody += "\nSpecial :\n <color=\"red\"> Consumes 20 Cells per shot</color>";
				TooltipBody += "\nSplash Type :\n <color=\"red\"> All enemies</color>";
				break;
			default:
				break;
		}

		// The multiplier is shown as a percentage: 0.5 appears as 50%.
		if (WeaponData.SplashDamageMultiplier > 0f)
		{
			TooltipBody += "\nSplash Damage :\n <color=\"red\"> "  + WeaponData.SplashDamageMultiplier * 100 +"%</color>";
		}

		// Runs last because WeaponUI.Setup reads Rank, the display flags and WeaponData through
		// its Owner.
		WeaponInCombatUI.Setup();
	}

	/// <summary>
	/// A rank of 0 marks the weapon as not yet known, and WeaponUI shows its unknown overlay in
	/// that case.
	/// </summary>
	public bool IsWeaponKnown()
	{
		return Rank > 0;
	}

	/// <summary>
	/// The stock must cover a whole shot: with AmmoConsumption 3, a count of 3 passes and a count
	/// of 2 fails.
	/// </summary>
	public bool HasAmmo()
	{
		if (WeaponData.HasUnlimitedAmmo)
		{
			return true;
		}else
		{
			return PlayerManager.instance.Ammo_Current[WeaponData.AmmoType] > WeaponData.AmmoConsumption - 1;
		}
	}

	/// <summary>
	/// GetUpgradePrice is called twice, but both calls come before Rank++, so they return the same
	/// price.
	/// </summary>
	public void UpgradeButton_Clicked()
	{
		//If player is sufficient
		if (PlayerManager.instance.Credits >= GetUpgradePrice())
		{
			PlayerManager.instance.Credits -= GetUpgradePrice();

			// Parts are subtracted using the current rank's requirement, which is why this comes
			// before Rank++: at rank 2 with 4 parts, 3 are spent, leaving 1 part at rank 3.
			Level -= GetUpgradesNeedForNextRank();
			Rank++;

			PlayerManager.instance.Data_Weapons.GetEntry((int)WeaponType).Set_A(Level);
			PlayerManager.instance.Data_Weapons.GetEntry((int)WeaponType).Set_B(Rank);

			// The entries are written back first so the saved string holds the new Level and Rank.
			BrivaVia.Lantelin.Saver.Game.Save(PlayerManager.instance.Data_Weapons.Items_string, "Data_Weapons");

			MenuManager.instance.FillWeaponsScreen();

			// The rating prompt opens after an upgrade to rank 3 or higher, unless the player has
			// already rated.
			if (!BrivaVia.Lantelin.RateMe.AlreadyRated && Rank > 2)
			{
				MenuManager.instance.RateMe_Panel.SetActive(true);
			}

			AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.LEVEL_UP);

		}else
		{
			MenuManager.instance.MessageWindow.ShowMessage("Not enough credits!");
		}
	}

	/// <summary>
	/// Count of pending bonus minigun shots, shared by every running ShotMoreMinigunshots
	/// coroutine.
	/// </summary>
	int additionalShots;

	/// <summary>
	/// Called for each main minigun shot. A 58% roll adds one queued shot, and a coroutine that
	/// drains the queue is always started.
	/// </summary>
	void MiniGunShot()
	{
		if (PrefabManager.instance.RollDice(0.58f))
		{	
			additionalShots++;
		}
		StartCoroutine(ShotMoreMinigunshots());
	}

	/// <summary>
	/// Every pass fires a shot, but consumedShots only advances on a 50% roll, so each queued shot
	/// yields about two bonus shots on average. Afterwards only one queued shot is removed.
	/// </summary>
	IEnumerator ShotMoreMinigunshots()
	{
		int consumedShots = 0;
		
		// The bound is read again on each pass, so shots queued by later main shots also extend
		// this loop.
		while (consumedShots < additionalShots)
		{
			yield return new WaitForSeconds(0.25f);
			if (PrefabManager.instance.RollDice(0.5f))
			{
				consumedShots++;
			}

			// Bonus shots go through WeaponShot as splash shots, which skip FireWeapon and
			// MiniGunShot, so they never queue further bonus shots. A pass with no enemy returned
			// can still advance consumedShots.
			Enemy target = CombatManager.instance.GetRandomEnemy();

			if (target != null)
			{
				WeaponShot(true, target);
				AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.MINIGUN_IMPACT);
				this.WeaponInCombatUI.FlashImage();
				this.WeaponInCombatUI.MuzzleParticles();
			}
	
		}

		// Guarded so that overlapping coroutines cannot push the shared count below zero.
		if (additionalShots > 0)
		{
			additionalShots--;
		}
		Debug.Log(additionalShots);
	}
	
	/// <summary>
	/// Main shots deal TotalDamage, while splash shots deal it scaled and rounded: 20 at multiplier
	/// 0.5 gives 10, and a multiplier of 0 gives 0. targetEnemy is dereferenced for the impact
	/// particle, so it must not be null.
	/// </summary>
	public void WeaponShot(bool isSplashDamageShot, Enemy targetEnemy)
	{
		int finalDamage = this.TotalDamage;

		if (isSplashDamageShot)
		{
			finalDamage = Mathf.RoundToInt(this.TotalDamage * this.WeaponData.SplashDamageMultiplier);
		}
		// The Doomgun skips single-target damage here and instead damages every non-null enemy in
		// the loop below, the target included.
		if (WeaponData.WeaponType != WEAPON_TYPE.DOOMGUN)
		{
			CombatManager.instance.DealDamageToEnemy(new DamageInfo(finalDamage, isSplashDamageShot, WeaponData.AmmoType, targetEnemy, WeaponData.EnemyCD_Pushback));
		}

		if (!isSplashDamageShot || WeaponData.ShowImpactEffectOnSplashDamage)
		{
			SpawnWeaponHitParticle(targetEnemy.transform);
		}

		// Only main shots count as firing: they notify PlayerManager and, for the minigun, may
		// queue bonus shots.
		if (!isSplashDamageShot)
		{
			PlayerManager.instance.FireWeapon();
			
			if (WeaponData.WeaponType == WEAPON_TYPE.MINIGUN)
			{
				MiniGunShot();
			}
		}

		if (WeaponData.WeaponType == WEAPON_TYPE.DOOMGUN)
		{
			foreach (Enemy enemy in CombatManager.instance.EnemiesList)
			{
				if (enemy != null)
				{
					CombatManager.instance.DealDamageToEnemy(new DamageInfo(finalDamage, isSplashDamageShot, WeaponData.AmmoType, enemy, WeaponData.EnemyCD_Pushback));
				}
			}
		}
	}

	/// <summary>
	/// The particle is first parented to the hit enemy so that it can be placed at a random offset
	/// of up to 100 units in the enemy's local space. It is then moved under Particles_Root, and
	/// because SetParent keeps its world position, it stays where it was placed without being a
	/// child of the enemy.
	/// </summary>
	void SpawnWeaponHitParticle(Transform parent)
	{
		GameObject newParticles = Instantiate(this.WeaponData.WeaponImpact_Particle);
		newParticles.transform.SetParent(parent);
		newParticles.transform.localPosition = new Vector3(Random.Range(-100f, 100f), Random.Range(-100f, 100f), 0);
		newParticles.transform.localScale = new Vector3(1, 1, 1);
		newParticles.transform.SetParent(CombatManager.instance.Particles_Root.transform);

		ParticleSystem particleSystem = newParticles.GetComponent<ParticleSystem>();
		//Needed for Semi-controlled variability
		particleSystem.randomSeed = (uint)Random.Range(0, 10000);
		// Restarts the system from time zero with the new seed, then Play runs it.
		particleSystem.Simulate(0.0f, true, true);
		particleSystem.Play();
	}
}
