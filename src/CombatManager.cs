/*
 * Runs combat against a grid of enemies, 4 rows by 3 columns. An encounter is built in two steps:
 * GenerateEnemiesForEncounter fills caller-supplied lists with grid positions and types drawn from
 * weights that RefreshEnemyProbabilitiesAccordingToAreaAndLevel must already have built.
 * SpawnEnemiesFromEncounter then instantiates those enemies into both the Enemies grid and
 * EnemiesList. DealDamageToEnemy applies each hit after BeforeDamageDealt subscribers have had a
 * chance to adjust it, and CheckIfAllEnemiesAreDead returns to the map and raises CombatOver once
 * every grid cell is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalRuby.Tween;
using GUIAnimator;
using Doom_Namespace;
using TrueSync;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine;


/// <summary>
/// Multiplier starts at 1 and CriticalHit at false; BeforeDamageDealt handlers may change both
/// before the damage lands.
/// </summary>
public class DamageInfo
{
	public int Amount;
	public float Multiplier;
	public bool CriticalHit;
	public bool IsSplashDamage;
	public AMMO_TYPE Ammo_Type;
	public Enemy Enemy_VictimOrAttacker;
	public float EnemyCD_Pushback;

	public DamageInfo(int _amount, bool _isSplashDamage, AMMO_TYPE _type, Enemy _victimOrAttacker, float _enemyCD_Pushback)
	{		
		this.Multiplier = 1;
		this.IsSplashDamage = _isSplashDamage;
		this.Amount = _amount;
		this.Ammo_Type = _type;
		this.Enemy_VictimOrAttacker = _victimOrAttacker;
		this.EnemyCD_Pushback = _enemyCD_Pushback;
	}
}


public class CombatManager : MonoBehaviour 
{
	public const int ENEMIES_X = 3;
	public const int ENEMIES_Y = 4;
	private const int SPACING = 350;

	private static CombatManager _instance;
	public delegate void BeforeDamageDealtEvent(DamageInfo damageInfo);

	public event BeforeDamageDealtEvent BeforeDamageDealt;

	public GameObject Enemies_Root;
	public GameObject Particles_Root;
	/// <summary>
	/// Indexed [row, column], so rows run 0 to 3 and columns 0 to 2. CheckIfAllEnemiesAreDead reads
	/// only this grid.
	/// </summary>
	public Enemy[,] Enemies = new Enemy[ENEMIES_Y, ENEMIES_X];
	/// <summary>
	/// Used for random picks. Entries that are no longer LIVE are purged lazily by GetRandomEnemy.
	/// </summary>
	public List<Enemy> EnemiesList = new List<Enemy>();

	public int SelectedWeaponIndex = 0;

	/// <summary>
	/// Each type index appears as many times as its weight, so a uniform pick over the list is a
	/// weighted pick; totalChanceSize equals the list length.
	/// </summary>
	List<int> ChanceList = new List<int>();
	int totalChanceSize = 0;

	public int NumberOfEnemies;

	public System.Action<Enemy.ENEMY_TYPE> EnemyDied;
	public System.Action CombatBegin;
	public System.Action CombatOver;

	public static CombatManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<CombatManager>();
			return _instance;
		}
	}

	protected virtual void OnEnable()
	{
		MenuManager.instance.SectorOverview_Window.OnNextAreaReached += NewAreaReached;
	}

	protected virtual void OnDisable()
	{
		MenuManager.instance.SectorOverview_Window.OnNextAreaReached -= NewAreaReached;
	}


	public void NewAreaReached(int _arenaNumber)
	{
		
	}
	


	public void KillRandomEnemy()
	{
		Enemy randomEnemy = GetRandomEnemy();

		if(randomEnemy != null)
		{
			Debug.Log("Zabijim enemyho: "+randomEnemy.Enemy_Type+", "+randomEnemy.Column+":"+randomEnemy.Row);
			EnemiesList.Remove(randomEnemy);
			randomEnemy.Dead();
		}
		else
		{
			Debug.Log("Vybrany enemy na zabiti je NULL :(");
		}
	}

	public Enemy GetRandomEnemy()
	{	
		
		// After this purge every entry is LIVE, so null comes back only when the list is empty.
		RemoveNonLiveEnemiesFromList();

		if(EnemiesList.Count > 0)
		{
			Enemy randomEnemy = EnemiesList[Random.Range(0, EnemiesList.Count)];

			if(randomEnemy.State == Enemy.ENEMY_STATE.LIVE)
			{				
				return EnemiesList[Random.Range(0, EnemiesList.Count)];
			}
			else
			{				
				return null;
			}	
		}
		else
		{			
			return null;
		}
	}

	void RemoveNonLiveEnemiesFromList()
	{
		
		List<Enemy> removeList = new List<Enemy>();

		for (int i = 0; i < EnemiesList.Count; i++) 
		{
			if(EnemiesList[i].State != Enemy.ENEMY_STATE.LIVE)
			{				
				removeList.Add(EnemiesList[i]);
			}
		}

		for (int i = 0; i < removeList.Count; i++) 
		{			
			EnemiesList.Remove(removeList[i]);
		}
	}


	public void SpawnEnemiesFromEncounter(List<Enemy.ENEMY_TYPE> enemyTypes, List<int> rows, List<int> columns)
	{
		// Zde se musi vymazat predtim spawnuti enemiesta:
		this.EnemiesList.Clear();
		NumberOfEnemies = 0;

		for (int i = 0; i < enemyTypes.Count; i++) 
		{
			AddEnemy (rows [i], columns [i], enemyTypes [i]);
			Debug.Log ("Spawning: " + enemyTypes [i]);
		}
	}
		

	/// <summary>
	/// The three lists passed in act as outputs and are appended to, not cleared. Each of the 12
	/// cells is rolled with an argument that rises with area progress: 0 gives 0.25 and 5 gives
	/// 0.5.
	/// </summary>
	public void GenerateEnemiesForEncounter(List<Enemy.ENEMY_TYPE> enemyTypes, List<int> rows, List<int> columns)
	{
		// Zde se musi vymazat predtim spawnuti enemiesta:
		NumberOfEnemies = 0;

		// Vloz enemiese:
		for (int i = 0; i < ENEMIES_Y; i++) 
		{
			for (int f = 0; f < ENEMIES_X; f++) 
			{
				if (PrefabManager.instance.RollDice ((((int)MenuManager.instance.GetCurrentAreaInfo ().AreaProgressThisRun) / 20f) + 0.25f)) 
				{
					NumberOfEnemies++;

					rows.Add (i);
					columns.Add (f);
					enemyTypes.Add ((Enemy.ENEMY_TYPE)GetEnemyTypeToSpawn ());
				}
			}
		}

		// If no cell passed, one enemy is placed at row 1, column 1 so an encounter is never
		// empty. NumberOfEnemies stays 0 here, but SpawnEnemiesFromEncounter recounts anyway.
		if (NumberOfEnemies == 0)
		{
			rows.Add (1);
			columns.Add (1);
			enemyTypes.Add ((Enemy.ENEMY_TYPE)GetEnemyTypeToSpawn ());
		}
	}


	// Spawne konkretniho enemyho na konkretni lokaci v gridu
	void AddEnemy(int row, int column, Enemy.ENEMY_TYPE enemyType)
	{
		// Columns step +350 on x and rows step -350 on y, so row 0 sits at the top.
		NumberOfEnemies++;
		GameObject enemy_GO = Instantiate (PrefabManager.instance.Enemy_Prefab);
		enemy_GO.transform.SetParent (Enemies_Root.transform);		
		enemy_GO.transform.localPosition = new Vector3 (column * SPACING, row * -SPACING, 0);
		enemy_GO.transform.localScale = new Vector3 (1, 1, 1);

		Enemy enemy = enemy_GO.GetComponent<Enemy>();
		enemy.Enemy_Type = enemyType;
		enemy.Setup();
		enemy.Row = row; 
		enemy.Column= column;

		// The cell is overwritten directly, so the row must be below ENEMIES_Y and the column
		// below ENEMIES_X.
		Enemies [row, column] = enemy;

		EnemiesList.Add(enemy);
	}

	public void RefreshEnemyProbabilitiesAccordingToAreaAndLevel()
	{
		ChanceList.Clear ();
		totalChanceSize = 0;

		int numOfEnemyTypes = 12;
		for (int i = 0; i < numOfEnemyTypes; i++) 
		{
			// areaProgress is AreaID plus a tenth of AreaProgressThisRun, so area 1 at progress 5
			// gives 1.5.
			float areaProgress = (MenuManager.instance.GetCurrentAreaInfo ().AreaID * 10 + (int)MenuManager.instance.GetCurrentAreaInfo ().AreaProgressThisRun)/10f;

			// The weight peaks at 9 when 1+i equals areaProgress and falls with the squared
			// distance, staying positive only within 1.5 of it. For areaProgress 1.5, types 0 and
			// 1 each get 8 (80 entries after scaling), while type 2 gets 0 and is left out.
			float chance = Mathf.Pow((1+i-areaProgress),2)*-4f + 9;
			int chanceInt = Mathf.RoundToInt (chance * 10);


			if (chanceInt > 0) 
			{
				totalChanceSize += chanceInt;

				for (int indexOfChance = 0; indexOfChance < chanceInt; indexOfChance++) 
				{
					ChanceList.Add (i);
				}
			}
				
		}

	}
		
	/// <summary>
	/// ChanceList must not be empty, since with a total of 0 the lookup at index 0 fails. The int
	/// Random.Range excludes its upper bound, so each list index is equally likely.
	/// </summary>
	int GetEnemyTypeToSpawn()
	{
		int randomChanceIndex = Random.Range (0, totalChanceSize);
		int enemyTypeIndex = ChanceList [randomChanceIndex];
		return enemyTypeIndex;
	}


	public void CheckIfAllEnemiesAreDead()
	{
		bool allEnemiesDead = true;

		for (int f = 0; f < ENEMIES_X; f++) 
		{
			for (int i = 0; i < ENEMIES_Y; i++) 
			{
				if (Enemies [i, f] != null) 
				{
					allEnemiesDead = false;
				}
			}
		}

		// On clear, a tap blocker appears, leftover particles are destroyed, the map screen
		// replaces the combat screen and the map piece is marked explored, all before CombatOver
		// fires.
		if (allEnemiesDead) 
		{
			MenuManager.instance.TapBlockerScript.ShowTapBlocker (1);
			PrefabManager.instance.DestroyAllChildren (Particles_Root.transform);
			PrefabManager.instance.Map_Screen.SetActive (true);
			PrefabManager.instance.Combat_Screen.SetActive (false);

			MapManager.instance.PieceExplored ();

			MenuManager.instance.BackButton_Battle.SetActive (true);

			if (CombatOver != null)
				CombatOver();
		}
	}


	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}


	public void StartCombat(MapPiece _mapPiece)
	{
		MenuManager.instance.BackButton_Battle.SetActive (false);

		PlayerManager.instance.StartCombat(_mapPiece);

		PrefabManager.instance.Map_Screen.SetActive (false);

		PrefabManager.instance.Combat_Screen.SetActive (true);

		if (CombatBegin != null)
			CombatBegin();
	}




	public void DealDamageToEnemy(DamageInfo _damageInfo)
	{
		if (_damageInfo.Enemy_VictimOrAttacker.State == Enemy.ENEMY_STATE.LIVE) 
		{			
			// Subscribers run first so they can change Multiplier or set CriticalHit, and a 0.005
			// roll may also set it. Example: Amount 10 with Multiplier 1.5 rounds to 15, and a
			// critical hit doubles that to 30.
			if (BeforeDamageDealt != null)
				BeforeDamageDealt(_damageInfo);
			
			if (PrefabManager.instance.RollDice (0.005f)) 
			{
				_damageInfo.CriticalHit = true;
			}

			_damageInfo.Amount = Mathf.RoundToInt(_damageInfo.Amount * _damageInfo.Multiplier);

			if (_damageInfo.CriticalHit) 
			{
				_damageInfo.Amount *= 2;
			}

			Debug.Log("Dmg direct : "+_damageInfo.Amount+" | Dmg mult:"+_damageInfo.Multiplier+" | Total : "+_damageInfo.Amount);

			// The pushback comes off the victim's current attack cooldown. The hit effect shows
			// only when the final amount is above 0.
			_damageInfo.Enemy_VictimOrAttacker.AttackCD_Current -= _damageInfo.EnemyCD_Pushback;
			_damageInfo.Enemy_VictimOrAttacker.Health_Current -= _damageInfo.Amount;

			if (_damageInfo.Amount > 0) 
			{
				_damageInfo.Enemy_VictimOrAttacker.ShowDamageTakenEffect (_damageInfo);
			}
		} 
		else 
		{
			Debug.LogWarning ("CANNOT TAKE HEALTH TO NON-LIVE ENEMY!!!");
		}
	}


	public void EnemyDead(Enemy.ENEMY_TYPE _enemyType)
	{		
		if (EnemyDied != null) 
		{
			EnemyDied (_enemyType);
		}
	}


	public void ClearEnemies()
	{
		PrefabManager.instance.DestroyAllChildren (Enemies_Root.transform);
	}




	/// <summary>
	/// Wraps around WeaponsFoundInCombat, which must not be empty: with three weapons, next from
	/// index 2 goes to 0 and previous from 0 goes to 2.
	/// </summary>
	public void SelectNextWeapon(bool next)
	{		
		if (PlayerManager.instance.Player != null) 
		{
			if (next) 
			{				
				if (SelectedWeaponIndex < PlayerManager.instance.WeaponsFoundInCombat.Count - 1) 
				{
					SelectedWeaponIndex++;
				} 
				else 
				{
					SelectedWeaponIndex = 0;
				}
			} 
			else 
			{
				if (SelectedWeaponIndex > 0) 
				{					
					SelectedWeaponIndex--;
				} 
				else 
				{					
					SelectedWeaponIndex = PlayerManager.instance.WeaponsFoundInCombat.Count - 1;
				}
			}
				
			PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.Show (false);
			PlayerManager.instance.PlayerWeapon_Equiped = PlayerManager.instance.WeaponsFoundInCombat[SelectedWeaponIndex];						
			PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.Show (true);
			PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.RefreshAmmoCounter ();
		}
	}



	public void EquipWeapon(WEAPON_TYPE WeaponType)
	{		
		// Every weapon is checked, so if two share a type the last match ends up equipped.
		foreach (WeaponBase weapon in PlayerManager.instance.WeaponsFoundInCombat) 
		{
			if (weapon.WeaponType == WeaponType) 
			{
				PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.Show (false);

				PlayerManager.instance.PlayerWeapon_Equiped = weapon;	
				SelectedWeaponIndex = PlayerManager.instance.WeaponsFoundInCombat.IndexOf (weapon);

				PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.Show (true);
				PlayerManager.instance.PlayerWeapon_Equiped.WeaponInCombatUI.RefreshAmmoCounter ();
			}
		}
	}
		

	public void SectorCleared()
	{
		MenuManager.instance.SectorOverview_Window.ShowOverview ();
		// Zde se zvedne arena lvl a zobrazi se detail oblasti.
		AreaInfo currentAreaInfo = MenuManager.instance.GetCurrentAreaInfo ();
		// AreaProgressThisRun feeds both the spawn roll and the type weights, so later generation
		// and refreshes see the higher value.
		currentAreaInfo.AreaProgressThisRun += 1;
	}
}
