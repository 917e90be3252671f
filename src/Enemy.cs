using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Doom_Namespace;

/// <summary>
/// One enemy of the combat grid (on PrefabManager.Enemy_Prefab). CombatManager sets Enemy_Type,
/// calls Setup, then sets Row and Column.
/// </summary>
public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Weakest first: MapPiece takes the highest value as the strongest.
	/// </summary>
	public enum ENEMY_TYPE
	{
		ENEMY_1,
		ENEMY_2,
		ENEMY_3,
		ENEMY_4,
		ENEMY_5,
		ENEMY_6,
		ENEMY_7,
		ENEMY_8,
		ENEMY_9,
		ENEMY_10,
		ENEMY_11,
		ENEMY_12
	}

	public enum ENEMY_STATE
	{
		LIVE,
		DEAD
	}

	public Image Enemy_Image;
	/// <summary>
	/// The floating damage number spawned by ShowDamageTakenEffect.
	/// </summary>
	public GameObject DmgLabel_Prefab;

	public ENEMY_TYPE Enemy_Type;
	public ENEMY_STATE State = ENEMY_STATE.LIVE;
	public int Row;
	public int Column;

	public int Health_Current;
	public int Damage;
	/// <summary>
	/// Seconds between attacks, rolled in Setup.
	/// </summary>
	public float AttackCD;
	/// <summary>
	/// Counts up to AttackCD; weapon pushback lowers it.
	/// </summary>
	public float AttackCD_Current;

	public EnemyScriptable EnemyData;

	/// <summary>
	/// Rolls health, damage and attack cooldown from the enemy's data. Row and Column are not set
	/// yet when this runs.
	/// </summary>
	public void Setup()
	{
		EnemyData = PrefabManager.instance.GetEnemyDataByType(Enemy_Type);

		// int Random.Range excludes its max, so +1 keeps Health_Max and Damage_Max possible.
		Health_Current = Random.Range(EnemyData.Health_Min, EnemyData.Health_Max + 1);
		Damage = Random.Range(EnemyData.Damage_Min, EnemyData.Damage_Max + 1);
		AttackCD = Random.Range(EnemyData.AttackCD_Min, EnemyData.AttackCD_Max);
		AttackCD_Current = 0;
		State = ENEMY_STATE.LIVE;

		Enemy_Image.sprite = EnemyData.Enemy_Image;

		Debug.Log("Enemy setup: " + Enemy_Type + " health " + Health_Current + ", damage " + Damage + ", attack every " + AttackCD + " s");
	}

	void Update()
	{
		// Attacks only while alive and while the combat screen is shown.
		if (State != ENEMY_STATE.LIVE || !PrefabManager.instance.Combat_Screen.activeInHierarchy)
		{
			return;
		}

		AttackCD_Current += Services.GameTime.tpf;

		if (AttackCD_Current >= AttackCD)
		{
			AttackCD_Current = 0;
			Attack();
		}
	}

	void Attack()
	{
		Debug.Log("Enemy " + Enemy_Type + " attacks for " + Damage);
		PlayerManager.instance.InflictDamageToDoom(new DamageInfo(Damage, false, AMMO_TYPE.NONE, this, 0));
	}

	public void ShowDamageTakenEffect(DamageInfo _damageInfo)
	{
		// Spawned at the enemy, then moved under Particles_Root (keeping its place) so it outlives
		// the enemy.
		GameObject label_GO = Instantiate(DmgLabel_Prefab);
		label_GO.transform.SetParent(transform);
		label_GO.transform.localPosition = new Vector3(0, 0, 0);
		label_GO.transform.localScale = new Vector3(1, 1, 1);
		label_GO.transform.SetParent(CombatManager.instance.Particles_Root.transform);

		DmgLabel dmgLabel = label_GO.GetComponent<DmgLabel>();
		dmgLabel.Dmg_Amount = _damageInfo.Amount.ToString();
		dmgLabel.CriticalHit = _damageInfo.CriticalHit;

		if (Health_Current <= 0)
		{
			Dead();
		}
	}

	/// <summary>
	/// Leaves CombatManager.EnemiesList alone: KillRandomEnemy removes the enemy itself and the
	/// Doomgun loops over that list.
	/// </summary>
	public void Dead()
	{
		Debug.Log("Enemy dead: " + Enemy_Type + " at " + Row + ":" + Column);
		State = ENEMY_STATE.DEAD;

		CombatManager.instance.EnemyDead(Enemy_Type);

		CombatManager.instance.Enemies[Row, Column] = null;
		Destroy(gameObject);

		CombatManager.instance.CheckIfAllEnemiesAreDead();
	}

	/// <summary>
	/// Tap on the enemy: the equipped weapon shoots it, then splashes the live neighbours named by
	/// the weapon's SplashDamage keys (1 up-left .. 8 down-right, as MapPiece.GetNeabor). The
	/// shotgun splashes every enemy in the front row. Without ammo nothing happens.
	/// </summary>
	public void Enemy_Clicked()
	{
		WeaponBase weapon = PlayerManager.instance.PlayerWeapon_Equiped;

		if (!weapon.HasAmmo())
		{
			Debug.Log("No ammo for " + weapon.WeaponType);
			return;
		}

		weapon.WeaponShot(false, this);

		List<Enemy> splashTargets = new List<Enemy>();

		if (weapon.WeaponType == WEAPON_TYPE.SHOTGUN)
		{
			splashTargets = GetFrontRowEnemies();
		}
		else
		{
			foreach (int position in weapon.SplashDamage.Keys)
			{
				Enemy neighbour = GetNeighbour(position);
				if (neighbour != null)
				{
					splashTargets.Add(neighbour);
				}
			}
		}

		foreach (Enemy target in splashTargets)
		{
			if (target != this && target.State == ENEMY_STATE.LIVE)
			{
				weapon.WeaponShot(true, target);
			}
		}
	}

	/// <summary>
	/// The enemy at a position 1..8 around this one, or null off the grid or on an empty slot.
	/// </summary>
	Enemy GetNeighbour(int _position)
	{
		int row = Row;
		int column = Column;

		if (_position <= 3) row--;
		else if (_position >= 6) row++;

		if (_position == 1 || _position == 4 || _position == 6) column--;
		else if (_position == 3 || _position == 5 || _position == 8) column++;

		if (row < 0 || row >= CombatManager.ENEMIES_Y || column < 0 || column >= CombatManager.ENEMIES_X)
		{
			return null;
		}

		return CombatManager.instance.Enemies[row, column];
	}

	/// <summary>
	/// The front row is the row nearest the trooper (the highest row index) that holds a live
	/// enemy.
	/// </summary>
	List<Enemy> GetFrontRowEnemies()
	{
		List<Enemy> frontRow = new List<Enemy>();

		for (int row = CombatManager.ENEMIES_Y - 1; row >= 0 && frontRow.Count == 0; row--)
		{
			for (int column = 0; column < CombatManager.ENEMIES_X; column++)
			{
				Enemy enemy = CombatManager.instance.Enemies[row, column];
				if (enemy != null && enemy.State == ENEMY_STATE.LIVE)
				{
					frontRow.Add(enemy);
				}
			}
		}

		return frontRow;
	}
}
