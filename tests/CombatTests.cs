/*
 * Drives a full scene through its combat flow: tapping an enemy map piece opens the fight, taps on
 * enemies fire the equipped weapon, enemies strike back on their cooldown, and the last kill or
 * the player's death returns to the map. Each test starts a fresh scene with World.Start, sets up
 * a fight or loot through the TMap helpers, and then reads state straight from the managers,
 * enemies and UI objects. Time-driven effects are checked only after World.Frames or World.Wait,
 * so a check placed before that step would see the old values. Most numbers below are traced from
 * the weapon and health values the assertions pin down.
 */
using System.Linq;
using Doom_Namespace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = MapPiece.ENCOUNTER_TYPE;

public class CombatTests
{
	[Fact]
	public void Job_G5_TapEnemyPiece_ShowsCombatWithTheEncounterGrid()
	{
		Scene s = World.Start();
		CombatManager cm = s.CombatManager;
		MapPiece p = TMap.Free(s.MapManager);
		p.EncounterType = ET.ENEMY;
		// The lists are cleared first so that whatever the free piece already holds cannot add
		// enemies beyond the two set here.
		p.EnemyTypes.Clear(); p.Enemy_rows.Clear(); p.Enemy_columns.Clear();
		p.EnemyTypes.AddRange(new[] { Enemy.ENEMY_TYPE.ENEMY_1, Enemy.ENEMY_TYPE.ENEMY_3 });
		// Entries pair up by index: ENEMY_1 goes to row 0, column 0 and ENEMY_3 to row 3, column
		// 2, which is why Enemies[3, 2] is read below as [row, column].
		p.Enemy_rows.AddRange(new[] { 0, 3 });
		p.Enemy_columns.AddRange(new[] { 0, 2 });
		int begun = 0;
		cm.CombatBegin += () => begun++;

		TMap.Tap(p);
		Assert.True(s.Combat_Screen.activeSelf);
		Assert.False(s.Map_Screen.activeSelf);
		Assert.False(s.MenuManager.BackButton_Battle.activeSelf);
		Assert.Same(p, s.MapManager.TappedMapPiece);
		// CombatBegin must fire exactly once for the tap that opens the fight.
		Assert.Equal(1, begun);
		Assert.Equal(2, cm.EnemiesList.Count);
		Assert.Equal(2, cm.Enemies_Root.transform.childCount);
		Enemy e = cm.Enemies[3, 2];
		Assert.Equal(Enemy.ENEMY_TYPE.ENEMY_3, e.Enemy_Type);
		Assert.Equal(Enemy.ENEMY_TYPE.ENEMY_1, cm.Enemies[0, 0].Enemy_Type);
		Assert.Equal(new Vector3(700, -1050, 0), e.transform.localPosition);
		EnemyScriptable data = s.PrefabManager.GetEnemyDataByType(Enemy.ENEMY_TYPE.ENEMY_3);
		// Starting health is drawn from the type's data range, so only the bounds can be asserted.
		Assert.InRange(e.Health_Current, data.Health_Min, data.Health_Max);
		Assert.Same(data.Enemy_Image, e.Enemy_Image.sprite);
		Assert.Equal(Enemy.ENEMY_STATE.LIVE, e.State);
		Assert.True(s.PlayerManager.PlayerWeapon_Equiped.WeaponInCombatUI.Model.activeSelf);
	}

	[Fact]
	public void Job_G6_TapEnemy_FiresDamagesSplashesAndLastDeathReturnsToMap()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		CombatManager cm = s.CombatManager;
		WeaponBase mg = TMap.Arm(s, WEAPON_TYPE.MACHINEGUN, 50);
		MapPiece p = TMap.Fight(s, 100, (0, 1), (1, 1), (2, 1), (1, 0));
		int shots = 0, spent = 0, killed = s.MapManager.KilledEnemies;
		pm.ShotFired += w => shots++;
		pm.AmmoSubstracted += (t, n) => spent += n;
		Enemy mid = cm.Enemies[1, 1];
		float cd = mid.AttackCD_Current;

		mid.GetComponent<Button>().onClick.Invoke();
		// A tap takes 0.1 off the tapped enemy's attack cooldown right away, before any frame
		// runs.
		Assert.Equal(cd - 0.1f, mid.AttackCD_Current, 3);
		// Damage lands one frame after the tap, so health is unchanged until this step.
		World.Frames(1);
		// Machinegun rank 0: 12 damage, 30 % of it (4) to the enemies above and below.
		Assert.Equal(88, mid.Health_Current);
		Assert.Equal(96, cm.Enemies[0, 1].Health_Current);
		Assert.Equal(96, cm.Enemies[2, 1].Health_Current);
		Assert.Equal(100, cm.Enemies[1, 0].Health_Current);
		// The machinegun uses one bullet a shot, so 50 becomes 49. The card shows it against the
		// 200 cap.
		Assert.Equal(49, pm.Ammo_Current[AMMO_TYPE.BULLETS]);
		Assert.Equal("49/200", mg.WeaponInCombatUI.Ammo_Text.text);
		Assert.Equal(1, shots);
		Assert.Equal(1, spent);
		Assert.Contains(cm.Particles_Root.GetComponentsInChildren<DmgLabel>(), l => l.Dmg_Text.text == "12");

		foreach (Enemy e in cm.EnemiesList)
			e.Health_Current = 1;
		TMap.Tap(mid);
		// With every enemy at 1 health, the splash from the middle shot removes the enemy above
		// it. The fight goes on because the enemy in column 0 is still alive.
		Assert.Null(cm.Enemies[0, 1]);
		Assert.True(s.Combat_Screen.activeSelf);
		TMap.Tap(cm.EnemiesList.Single(e => e.Column == 0));
		Assert.True(cm.EnemiesList.All(e => e == null));
		Assert.True(s.TapBlocker.gameObject.activeSelf);
		Assert.True(s.Map_Screen.activeSelf);
		Assert.False(s.Combat_Screen.activeSelf);
		Assert.True(s.MenuManager.BackButton_Battle.activeSelf);
		Assert.Equal(ET.NONE, p.EncounterType);
		// Four enemies died, yet the count goes up by one, so it counts cleared encounters.
		Assert.Equal(killed + 1, s.MapManager.KilledEnemies);
		// The tap blocker that comes up after the last kill is gone once 1.2 seconds have passed.
		World.Wait(1.2f);
		Assert.False(s.TapBlocker.gameObject.activeSelf);
	}

	[Fact]
	public void Rules_Weapons_AmmoCapsConsumptionShotgunMinigunDoomgunCrit()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		CombatManager cm = s.CombatManager;

		// Pistol: unlimited, nothing spent.
		TMap.Fight(s, 100, (1, 1));
		TMap.Tap(cm.Enemies[1, 1]);
		// The pistol deals 12 (100 to 88) and its NONE ammo stays at 0.
		Assert.Equal(88, cm.Enemies[1, 1].Health_Current);
		Assert.Equal(0, pm.Ammo_Current[AMMO_TYPE.NONE]);

		// Max ammo of a type is the largest among the account's weapons using it, held or not.
		TMap.Arm(s, WEAPON_TYPE.MACHINEGUN, 500);
		// Although 500 are granted, the count is held at the 200 cap.
		Assert.Equal(200, pm.Ammo_Current[AMMO_TYPE.BULLETS]);
		TMap.Arm(s, WEAPON_TYPE.MINIGUN, 0);

		// Shotgun: the target and every enemy of the front row (the lowest one holding an enemy).
		TMap.Arm(s, WEAPON_TYPE.SHOTGUN, 3);
		TMap.Fight(s, 100, (0, 0), (2, 1), (3, 0), (3, 2));
		TMap.Tap(cm.Enemies[0, 0]);
		// Row 3 is the front row here, so the shotgun's 14 damage hits the target at (0,0) and
		// both row-3 enemies (100 to 86), and skips (2,1). One shell is spent, 3 to 2.
		Assert.Equal(new[] { 86, 100, 86, 86 }, new[] { cm.Enemies[0, 0], cm.Enemies[2, 1], cm.Enemies[3, 0], cm.Enemies[3, 2] }.Select(e => e.Health_Current));
		Assert.Equal(2, pm.Ammo_Current[AMMO_TYPE.SHELLS]);

		// Minigun: bonus shots at random enemies, after the tap, without ammo.
		s.CombatManager.EquipWeapon(WEAPON_TYPE.MINIGUN);
		TMap.Fight(s, 1000, (0, 0), (0, 1), (0, 2));
		for (int i = 0; i < 6; i++)
			TMap.Tap(cm.Enemies[0, 1]);
		// Six taps spend six bullets (200 to 194) and deal 10 each, 60 in all.
		Assert.Equal(194, pm.Ammo_Current[AMMO_TYPE.BULLETS]);
		int direct = cm.EnemiesList.Sum(e => 1000 - e.Health_Current);
		Assert.Equal(60, direct);
		World.Wait(5);
		// The bonus shots arrive over the next seconds, add damage, and use no ammo.
		Assert.True(cm.EnemiesList.Sum(e => 1000 - e.Health_Current) > direct);
		Assert.Equal(194, pm.Ammo_Current[AMMO_TYPE.BULLETS]);

		// Doomgun: needs 20 cells a shot and hits every enemy.
		TMap.Arm(s, WEAPON_TYPE.DOOMGUN, 39);
		TMap.Fight(s, 100, (0, 0), (1, 2), (3, 1));
		// With 39 cells, one shot is possible: it deals 60 to every enemy (100 to 40) and leaves
		// 19 cells.
		TMap.Tap(cm.Enemies[1, 2]);
		Assert.All(cm.EnemiesList, e => Assert.Equal(40, e.Health_Current));
		Assert.Equal(19, pm.Ammo_Current[AMMO_TYPE.CELLS]);
		// With 19 cells, below the 20 a shot needs, the tap changes neither health nor ammo.
		TMap.Tap(cm.Enemies[1, 2]);
		Assert.All(cm.EnemiesList, e => Assert.Equal(40, e.Health_Current));
		Assert.Equal(19, pm.Ammo_Current[AMMO_TYPE.CELLS]);

		// A crit doubles the rounded, multiplied amount; a dead enemy takes nothing.
		Enemy target = cm.Enemies[0, 0];
		// 7 × 1.4 = 9.8, rounded to 10 and doubled by the crit to 20, so the target drops from 40
		// to 20.
		CombatManager.BeforeDamageDealtEvent crit = d => { d.CriticalHit = true; d.Multiplier = 1.4f; };
		cm.BeforeDamageDealt += crit;
		cm.DealDamageToEnemy(new DamageInfo(7, false, AMMO_TYPE.NONE, target, 0));
		// The handler is removed at once so it cannot affect the dead-enemy check below.
		cm.BeforeDamageDealt -= crit;
		Assert.Equal(20, target.Health_Current);
		Assert.Contains(cm.Particles_Root.GetComponentsInChildren<DmgLabel>(), l => l.Dmg_Text.text == "20" && l.CriticalHit);
		target.State = Enemy.ENEMY_STATE.DEAD;
		cm.DealDamageToEnemy(new DamageInfo(7, false, AMMO_TYPE.NONE, target, 0));
		Assert.Equal(20, target.Health_Current);
	}

	[Fact]
	public void Job_G7_EnemiesAttack_LowHealthWarningThenDeathStartsNewRun()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		Doom doom = pm.Player;
		MapPiece[,] oldMap = s.MapManager.MapPieces;
		int dead = 0;
		pm.OnDoomDead += () => dead++;
		TMap.Fight(s, 100, (1, 1));
		Enemy e = s.CombatManager.Enemies[1, 1];
		e.Damage = 10;
		e.AttackCD = 0.5f;
		DeathAlert alert = Object.FindObjectOfType<DeathAlert>();
		doom.Health_Current = 34;

		// One attack of 10 fits in 0.6 s at a 0.5 s cooldown, taking 34 to 24, low enough to show
		// the warning. The medikit raises it to 44, which hides it again.
		World.Wait(0.6f);
		Assert.Equal(24, doom.Health_Current);
		Assert.True(alert.Blood_Image.gameObject.activeSelf);
		pm.AddHealthToDoom(20, MEDIKIT_TYPE.NORMAL);
		Assert.False(alert.Blood_Image.gameObject.activeSelf);

		Perk_Medic medic = doom.gameObject.AddComponent<Perk_Medic>();
		medic.PerkLevel = 5;
		medic.Setup(false);
		doom.Perks.Add(medic);
		medic.ApplyPerk();
		// Progress and the perk are set right before death so the test can show that the new run
		// resets both.
		s.MenuManager.GetCurrentAreaInfo().AreaProgressThisRun = 3;
		doom.Health_Current = 5;
		// At 5 health, the next 10-damage hit kills the trooper. The run then restarts with a new
		// Doom object, 100 health, no perks, only the pistol, and a new 11-wide map.
		World.Wait(0.5f);
		Assert.Equal(1, dead);
		Assert.NotSame(doom, pm.Player);
		Assert.Empty(pm.Player.Perks);
		Assert.Equal(100, pm.Player.Health_Current);
		Assert.Equal(WEAPON_TYPE.PISTOL, pm.PlayerWeapon_Equiped.WeaponType);
		Assert.False(s.Combat_Screen.activeSelf);
		Assert.True(s.Map_Screen.activeSelf);
		Assert.Equal(0, s.MenuManager.GetCurrentAreaInfo().AreaProgressThisRun);
		Assert.NotSame(oldMap, s.MapManager.MapPieces);
		Assert.Equal(11, s.MapManager.MapPieces.GetLength(0));
		// The old trooper's perk no longer acts.
		pm.Player.Health_Current = 50;
		// 50 + 20 = 70 shows the medikit alone decides the heal once the old perk is gone.
		pm.AddHealthToDoom(20, MEDIKIT_TYPE.NORMAL);
		Assert.Equal(70, pm.Player.Health_Current);
	}

	[Fact]
	public void Rules_LowHealthWarning_ClearedByAMedikitOnTheMap()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		DeathAlert alert = Object.FindObjectOfType<DeathAlert>();
		TMap.Fight(s, 1, (1, 1));
		pm.Player.Health_Current = 30;
		// 30 − 6 = 24 shows the warning during combat.
		pm.InflictDamageToDoom(new DamageInfo(6, false, AMMO_TYPE.NONE, null, 0));
		Assert.True(alert.Blood_Image.gameObject.activeInHierarchy);
		TMap.Tap(s.CombatManager.Enemies[1, 1]);
		// The wait lets the tap blocker from the kill lift, so the medikit tap on the map is not
		// swallowed.
		World.Wait(1.2f);

		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(MEDIKIT_TYPE.NORMAL, 0)));
		// The medikit heals 20, taking 24 to 44. Entering the next fight must not show the warning
		// again.
		Assert.Equal(44, pm.Player.Health_Current);
		TMap.Fight(s, 1, (1, 1));
		Assert.False(alert.Blood_Image.gameObject.activeInHierarchy);
	}

	[Fact]
	public void Job_G8_WeaponCards_CycleInCombatEquipFromPanelUnknownTooltip()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		MenuManager menu = s.MenuManager;

		// The shotgun is not owned yet, so its card in the weapons screen shows the unknown
		// marker. Tapping it opens a tooltip rather than equipping anything.
		WeaponBase unknown = menu.WeaponsScreen_Root.GetComponentsInChildren<WeaponBase>(true).Single(w => w.WeaponType == WEAPON_TYPE.SHOTGUN);
		Assert.True(unknown.WeaponInCombatUI.Unknown_GO.activeSelf);
		TMap.Tap(unknown.WeaponInCombatUI.Weapon_Button);
		Tooltip tip = menu.FrontScreenCanvas.GetComponentInChildren<Tooltip>();
		Assert.Equal("Shotgun", tip.Header_Text.text);
		Assert.Contains("Damage", tip.Body_Text.text);
		TMap.Tap(TMap.Find(tip.gameObject, "Close_Button"));
		Assert.Null(menu.FrontScreenCanvas.GetComponentInChildren<Tooltip>());

		pm.AddWeaponToDoom(WEAPON_TYPE.MACHINEGUN);
		TMap.Fight(s, 1, (1, 1));
		WeaponBase pistol = pm.WeaponsFoundInCombat[0], mg = pm.WeaponsFoundInCombat[1];
		// In combat, tapping the equipped card moves to the next held weapon: pistol to
		// machinegun, then back to the pistol.
		TMap.Tap(pistol.WeaponInCombatUI.Weapon_Button);
		Assert.Same(mg, pm.PlayerWeapon_Equiped);
		Assert.True(mg.WeaponInCombatUI.Model.activeSelf);
		Assert.False(pistol.WeaponInCombatUI.Model.activeSelf);
		TMap.Tap(mg.WeaponInCombatUI.Weapon_Button);
		Assert.Same(pistol, pm.PlayerWeapon_Equiped);
		TMap.Tap(s.CombatManager.Enemies[1, 1]);

		TMap.Tap(TMap.Find(s.Map_Screen, "PlayerInfo_Button"));
		WeaponBase card = menu.PlayerPanelWeapons_Root.GetComponentsInChildren<WeaponBase>().Single(w => w.WeaponType == WEAPON_TYPE.MACHINEGUN);
		// The panel card equips the machinegun, closes the panel and colours that card red.
		TMap.Tap(card.WeaponInCombatUI.Weapon_Button);
		Assert.Same(mg, pm.PlayerWeapon_Equiped);
		Assert.True(mg.WeaponInCombatUI.Model.activeSelf);
		Assert.False(pistol.WeaponInCombatUI.Model.activeSelf);
		Assert.False(menu.PlayerPanel.activeSelf);
		card = menu.PlayerPanelWeapons_Root.GetComponentsInChildren<WeaponBase>(true).Single(w => w.WeaponType == WEAPON_TYPE.MACHINEGUN);
		Assert.Equal(Color.red, card.WeaponInCombatUI.WeaponBack_Image.color);
		// The card cycles on from the weapon the panel equipped.
		TMap.Tap(mg.WeaponInCombatUI.Weapon_Button);
		Assert.Same(pistol, pm.PlayerWeapon_Equiped);
	}

	[Fact]
	public void Rules_WeaponCards_AfterADeath_TheFirstTapSwitches()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		pm.AddWeaponToDoom(WEAPON_TYPE.SHOTGUN);
		TMap.Fight(s, 100, (1, 1));
		// This tap switches to the shotgun just before the death. In the new run the first tap
		// must go to the newly added machinegun.
		TMap.Tap(pm.PlayerWeapon_Equiped.WeaponInCombatUI.Weapon_Button);
		pm.Dead(true);

		pm.AddWeaponToDoom(WEAPON_TYPE.MACHINEGUN);
		TMap.Fight(s, 100, (1, 1));
		TMap.Tap(pm.PlayerWeapon_Equiped.WeaponInCombatUI.Weapon_Button);
		Assert.Equal(WEAPON_TYPE.MACHINEGUN, pm.PlayerWeapon_Equiped.WeaponType);
	}

	[Fact]
	public void Rules_AmmoCounters_PickupAndShot_ShownOnEveryHeldAndPanelCard()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		pm.AddWeaponToDoom(WEAPON_TYPE.MACHINEGUN);
		WeaponBase mg = pm.WeaponsFoundInCombat[1];
		// The panel is searched again on each call and includes inactive cards, so every check
		// sees the card in use at that moment.
		System.Func<string> panel = () => s.MenuManager.PlayerPanelWeapons_Root.GetComponentsInChildren<WeaponBase>(true)
			.Single(w => w != null && w.WeaponType == WEAPON_TYPE.MACHINEGUN).WeaponInCombatUI.Ammo_Text.text;

		// The pistol is equipped; the machinegun's cards show the pickup too.
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(AMMO_TYPE.BULLETS, 30)));
		Assert.Equal("30/200", mg.WeaponInCombatUI.Ammo_Text.text);
		Assert.Equal("30/200", panel());

		s.CombatManager.EquipWeapon(WEAPON_TYPE.MACHINEGUN);
		TMap.Fight(s, 100, (1, 1));
		TMap.Tap(s.CombatManager.Enemies[1, 1]);
		// One shot takes the panel card from 30 to 29.
		Assert.Equal("29/200", panel());
	}
}
