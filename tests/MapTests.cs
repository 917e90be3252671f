/*
 * Drives the map, loot, door and sector-exit flow through the started scene and checks what each
 * tap changes. TMap locates pieces in the MapManager grid, walks corridors, puts loot or an enemy
 * group on a free piece, and taps UI buttons, running one frame after each tap. The MapTests facts
 * each begin with World.Start; one of them reseeds UnityEngine.Random and rebuilds the map forty
 * times to check generation rules. Corridor checks rest on Next, which links two pieces only when
 * both sides of their shared edge are open, and on Reach, a depth-first walk from the start piece.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrivaVia;
using Doom_Namespace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ET = MapPiece.ENCOUNTER_TYPE;

/// <summary>
/// Helpers of the map, combat and perk tests: pieces of the built map, taps, fights, sectors.
/// </summary>
public static class TMap
{
	public static IEnumerable<MapPiece> All(MapManager m) { return m.MapPieces.Cast<MapPiece>(); }

	/// <summary>
	/// Integer division picks the middle column; second index 2 is the middle of the 5 rows seen in
	/// the generation fact.
	/// </summary>
	public static MapPiece Start(MapManager m) { return m.MapPieces[m.Map_Column_Lenght / 2, 2]; }

	// The neighbours a corridor leads to: both sides of the shared edge open (0 top, 1 left, 2 right, 3 bottom).
	public static IEnumerable<MapPiece> Next(MapPiece p)
	{
		int[] pos = { 2, 4, 5, 7 };
		for (int k = 0; k < 4; k++)
		{
			MapPiece n = p.GetNeabor(pos[k]);
			// Sides k and 3 − k face each other (top with bottom, left with right), so both pieces
			// must open onto the shared edge.
			if (p.HasConnectionNode[k] && n != null && n.HasConnectionNode[3 - k])
				yield return n;
		}
	}

	// Pieces reached from the start along the corridors, never entering a piece for which stop holds.
	public static HashSet<MapPiece> Reach(MapManager m, Func<MapPiece, bool> stop)
	{
		// stop is never tested on the start piece itself. Pieces for which it holds are neither
		// added nor walked through, so doors block the walk.
		HashSet<MapPiece> seen = new HashSet<MapPiece> { Start(m) };
		Stack<MapPiece> todo = new Stack<MapPiece>(seen);
		while (todo.Count > 0)
			foreach (MapPiece n in Next(todo.Pop()))
				if (!stop(n) && seen.Add(n))
					todo.Push(n);
		return seen;
	}

	// A corridor piece with no encounter, other than the start.
	public static MapPiece Free(MapManager m)
	{
		// First throws when no such piece exists. Hidden pieces are not excluded.
		return All(m).First(p => p.EncounterType == ET.NONE && p.PieceType != MapPiece.MAP_PIECE_TYPE.BLOCKED && p != Start(m));
	}

	public static MapPiece PutLoot(MapManager m, Loot loot, MapPiece p = null)
	{
		// A given piece loses whatever encounter it had; the Loot is set before the encounter type
		// changes.
		p = p ?? Free(m);
		p.Loot = loot;
		p.EncounterType = ET.LOOT;
		return p;
	}

	/// <summary>
	/// One frame after the click lets frame-driven updates run before the facts assert.
	/// </summary>
	public static void Tap(Button b) { b.onClick.Invoke(); World.Frames(1); }

	public static void Tap(MapPiece p) { Tap(p.MapPieceGraphicUI.Encounter_Button); }

	public static void Tap(Enemy e) { Tap(e.GetComponent<Button>()); }

	public static Button Find(GameObject root, string name)
	{
		return root.GetComponentsInChildren<Button>(true).First(b => b.gameObject.name == name);
	}

	/// <summary>
	/// Taps an enemy piece holding exactly the given enemies (row, column), each with the given
	/// health and no attack for a long time.
	/// </summary>
	public static MapPiece Fight(Scene s, int health, params (int r, int c)[] grid)
	{
		MapPiece p = Free(s.MapManager);
		p.EncounterType = ET.ENEMY;
		// The three lists are cleared first, so the group holds exactly the given cells. The
		// enemies exist only after the tap, which is why health and AttackCD are set afterwards.
		p.EnemyTypes.Clear(); p.Enemy_rows.Clear(); p.Enemy_columns.Clear();
		foreach (var g in grid)
		{
			p.EnemyTypes.Add(Enemy.ENEMY_TYPE.ENEMY_1); p.Enemy_rows.Add(g.r); p.Enemy_columns.Add(g.c);
		}
		Tap(p);
		foreach (Enemy e in s.CombatManager.EnemiesList)
		{
			e.Health_Current = health;
			e.AttackCD = 1000;
		}
		return p;
	}

	public static WeaponBase Arm(Scene s, WEAPON_TYPE type, int ammo)
	{
		s.PlayerManager.AddWeaponToDoom(type);
		s.CombatManager.EquipWeapon(type);
		WeaponBase w = s.PlayerManager.PlayerWeapon_Equiped;
		// Ammo is added only when positive, and only of the equipped weapon's own ammo type.
		if (ammo > 0)
			s.PlayerManager.AddAmmo(ammo, w.WeaponData.AmmoType);
		return w;
	}

	/// <summary>
	/// Taps the exit with nothing to count, then Close: the next sector.
	/// </summary>
	public static void NextSector(Scene s)
	{
		MapManager m = s.MapManager;
		m.ExploredMapPieces = m.KilledEnemies = m.LootTaken = 0;
		// Single throws unless the map has exactly one exit. With the counters at zero, one Close
		// is enough to move on, as the exit fact shows.
		Tap(All(m).Single(p => p.EncounterType == ET.EXIT));
		Tap(Find(s.SectorOverview.OverviewPanel_GO, "Close_Button"));
	}
}

public class MapTests
{
	[Fact]
	public void Job_G1_Start_LoadsSavedDataCreatesTrooperAndFirstMap()
	{
		Scene s = World.Start();
		Assert.IsType<TimeServiceStandard>(Services.GameTime);
		PlayerManager pm = s.PlayerManager;
		pm.Credits = 321;
		pm.Blood = 9;
		pm.Data_Weapons.GetEntry((int)WEAPON_TYPE.SHOTGUN).Set_B(2);
		Lantelin.Saver.Game.Save(pm.Data_Weapons.Items_string, "Data_Weapons");
		s.TreasureRewardsWindow.AddRewardChest(REWARD_CHEST.CHEST_IRON);
		Lantelin.Saver.Game.Save(1234L, "SpecialChest_UnlockTime");

		// Starts again on the same data folder, so everything saved above must come back.
		s = World.Start(World.DataDir);
		pm = s.PlayerManager;
		Assert.Equal(321, pm.Credits);
		Assert.Equal("321", pm.Credits_Text.text);
		Assert.Equal(9, pm.Blood);
		Assert.Equal(1234L, (long)pm.SpecialChest_UnlockTime);
		Assert.Equal(7, s.MenuManager.WeaponsScreen_Root.childCount);
		// The saved weapon table comes back as a shotgun of rank 2.
		Assert.Equal(2, (int)pm.OwnedWeapons.Single(w => w.WeaponType == WEAPON_TYPE.SHOTGUN).Rank);
		Assert.True(s.TreasureRewardsWindow.ChestSlots[0].gameObject.activeSelf);
		Assert.Equal(REWARD_CHEST.CHEST_IRON, s.TreasureRewardsWindow.ChestSlots[0].ChestType);
		Assert.Equal(100, pm.Player.Health_Current);
		Assert.Equal(WEAPON_TYPE.PISTOL, pm.PlayerWeapon_Equiped.WeaponType);
		MapPiece start = TMap.Start(s.MapManager);
		Assert.Equal(MapPiece.MAP_PIECE_TYPE.CROSSROAD, start.PieceType);
		Assert.False(start.IsHidden);
		Assert.False(start.MapPieceGraphicUI.Hidden_Image.gameObject.activeSelf);
		Assert.Equal("Outpost-1", s.MenuManager.LevelNumber_Text.text);
	}

	[Fact]
	public void Job_G2_CreateMap_SizeByProgressKeysClearedPiecesDrawn()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		s.PlayerManager.Player.AddKey(Loot.DOOR_COLOR.RED);
		s.MenuManager.GetCurrentAreaInfo().AreaProgressThisRun = 7;
		m.CreateMap();
		World.Frames(1);
		// Seven sectors of progress give 17 by 5 pieces; the exit fact shows 13 at progress 1.
		Assert.Equal(17, m.MapPieces.GetLength(0));
		Assert.Equal(5, m.MapPieces.GetLength(1));
		// Keys from the previous map are removed when a new one is made.
		Assert.False(s.PlayerManager.Player.HasKey(Loot.DOOR_COLOR.RED));
		foreach (MapPiece p in TMap.All(m))
		{
			Assert.True(p.MapPieceGraphicUI != null);
			Assert.Same(m.TopologyParent_GO.transform, p.MapPieceGraphicUI.transform.parent);
			// Each graphic sits at its column times Spacing and minus its row times Spacing, so
			// row 0 is at the top.
			Assert.Equal(new Vector3(p.Column * m.Spacing, -p.Row * m.Spacing, 0), p.MapPieceGraphicUI.transform.localPosition);
			Assert.Equal(p.IsHidden, p.MapPieceGraphicUI.Hidden_Image.gameObject.activeSelf);
		}
		Assert.Single(TMap.All(m), p => p.EncounterType == ET.EXIT);
		Assert.False(TMap.Start(m).IsHidden);
		Assert.True(m.TotalEnemies > 0 && m.TotalLoot > 0);
	}

	[Fact]
	public void Rules_MapGeneration_ConnectedExitOnDeadEndKeysReachableCountersMatch()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		AreaInfo area = s.MenuManager.GetCurrentAreaInfo();
		int perkLoot = 0;
		for (int seed = 1; seed <= 40; seed++)
		{
			// Fixed seeds make the same 40 maps on every run, across areas 0–2 and progress 0–9.
			UnityEngine.Random.InitState(seed);
			area.AreaID = seed % 3;
			area.AreaProgressThisRun = seed % 10;
			m.CreateMap();
			World.Frames(1);
			List<MapPiece> pieces = TMap.All(m).ToList();
			List<MapPiece> open = pieces.Where(p => p.PieceType != MapPiece.MAP_PIECE_TYPE.BLOCKED).ToList();

			// Walking with no stops must reach every non-blocked piece, so no open piece is cut
			// off.
			Assert.Equal(open.Count, TMap.Reach(m, p => false).Count);
			Assert.Equal(open.Count, m.TotalExplorableMapPieces);

			MapPiece exit = Assert.Single(pieces, p => p.EncounterType == ET.EXIT);
			// The exit has a single open side, which makes it a dead end.
			Assert.Equal(1, exit.HasConnectionNode.Count(c => c));

			List<MapPiece> doors = pieces.Where(p => p.EncounterType == ET.DOOR).ToList();
			Assert.True(doors.Count <= 3);
			Assert.Equal(m.DoorsOnMap.OrderBy(c => c), doors.Select(d => d.DoorColor).OrderBy(c => c));
			Assert.Equal(doors.Count, doors.Select(d => d.DoorColor).Distinct().Count());
			// Each door's key must be reachable without passing any door, and there must be
			// exactly one such key.
			HashSet<MapPiece> free = TMap.Reach(m, p => p.EncounterType == ET.DOOR);
			foreach (MapPiece d in doors)
				Assert.Single(pieces, p => p.EncounterType == ET.LOOT && p.Loot.PickupType == Loot.PICKUP_TYPE.DOOR_KEY && p.Loot.DoorColor == d.DoorColor && free.Contains(p));
			Assert.All(pieces.Where(p => p.IsBehindLockedDoors), p => Assert.DoesNotContain(p, free));

			Assert.Equal(pieces.Count(p => p.EncounterType == ET.ENEMY), m.TotalEnemies);
			Assert.Equal(pieces.Count(p => p.EncounterType == ET.LOOT), m.TotalLoot);
			// The explored count leaves out the start piece.
			Assert.Equal(pieces.Count(p => !p.IsHidden && p != TMap.Start(m)), m.ExploredMapPieces);
			perkLoot += pieces.Count(p => p.EncounterType == ET.LOOT && p.Loot.PickupType == Loot.PICKUP_TYPE.PERK && !p.IsBehindLockedDoors);

			// Enemy groups: cells on the 4x3 grid, once each, of types the area's curve weighs above 0.
			float progress = (area.AreaID * 10 + area.AreaProgressThisRun) / 10f;
			foreach (MapPiece p in pieces.Where(p => p.EncounterType == ET.ENEMY))
			{
				Assert.NotEmpty(p.EnemyTypes);
				Assert.Equal(p.EnemyTypes.Count, p.Enemy_rows.Count);
				// r*3 + c numbers the 12 cells of 4 rows by 3 columns, so duplicate cells in one
				// group would lower the count.
				Assert.Equal(p.EnemyTypes.Count, p.Enemy_rows.Zip(p.Enemy_columns, (r, c) => r * 3 + c).Distinct().Count());
				Assert.All(p.Enemy_rows, r => Assert.InRange(r, 0, 3));
				Assert.All(p.Enemy_columns, c => Assert.InRange(c, 0, 2));
				// Weight for type t is round(10·(9 − 4(1 + t − progress)²)). At progress 1.5, t =
				// 0 gives 9 − 1 = 8, i.e. 80, while t = 2 gives 9 − 9 = 0 and is excluded.
				Assert.All(p.EnemyTypes, t => Assert.True(Mathf.RoundToInt(10 * (9 - 4 * Mathf.Pow(1 + (int)t - progress, 2))) > 0));
			}
		}
		// The perk case of the ordinary roll was met, so its loot is counted once.
		Assert.True(perkLoot > 0, "no perk loot of the ordinary roll on these seeds: add seeds");

		// An encounter set again on a piece that has it is not counted or filled again.
		MapPiece group = TMap.All(m).First(p => p.EncounterType == ET.ENEMY);
		int enemies = m.TotalEnemies, size = group.EnemyTypes.Count;
		group.EncounterType = ET.ENEMY;
		Assert.Equal(enemies, m.TotalEnemies);
		Assert.Equal(size, group.EnemyTypes.Count);
	}

	// Finds a shown loot or enemy piece that hides a corridor behind it, and the piece hidden there.
	static MapPiece Frontier(MapManager m, out MapPiece behind)
	{
		// Returns the first match; only pieces reachable through an open corridor count as hidden
		// behind.
		foreach (MapPiece p in TMap.All(m).Where(p => !p.IsHidden && (p.EncounterType == ET.LOOT || p.EncounterType == ET.ENEMY)))
		{
			behind = TMap.Next(p).FirstOrDefault(n => n.IsHidden);
			if (behind != null)
				return p;
		}
		// Thrown when no shown loot or enemy piece has a hidden corridor neighbour.
		throw new InvalidOperationException("no frontier piece");
	}

	[Fact]
	public void Job_G3_TapLootPiece_GivesCreditsShowsPopupExploresAndRevealsBeyond()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		MapPiece behind;
		MapPiece p = Frontier(m, out behind);
		Loot credits = new Loot(Loot.PICKUP_TYPE.CREDITS, 7);
		// An existing loot piece only needs its loot replaced and its graphic redrawn; an enemy
		// piece becomes a loot piece.
		if (p.EncounterType == ET.LOOT) { p.Loot = credits; p.MapPieceGraphicUI.Setup(); }
		else TMap.PutLoot(m, credits, p);
		int total = m.TotalLoot, taken = m.LootTaken;

		TMap.Tap(p);
		Assert.Equal(7, s.PlayerManager.Credits);
		Assert.Equal("7", s.PlayerManager.Credits_Text.text);
		LootPopup popup = p.Loot.LootUI;
		Assert.Same(s.MenuManager.DoomRoot.transform, popup.transform.parent);
		Assert.True(popup.Popup_GO.activeSelf);
		Assert.Equal("7", popup.Amount_Text.text);
		Assert.Equal(ET.NONE, p.EncounterType);
		Assert.Equal(taken + 1, m.LootTaken);
		Assert.Equal(total, m.TotalLoot);
		// Integer percentage, e.g. 1 taken of 8 gives 12.
		Assert.Equal((taken + 1) * 100 / total, m.SectorLootTakenPercentage);
		Assert.False(behind.IsHidden);
		Assert.Equal(TMap.All(m).Count(q => !q.IsHidden), m.ExploredMapPieces);
		World.Wait(3);
		// Unity's == reports a destroyed object as null, showing the popup was removed after three
		// seconds.
		Assert.True(popup == null);
	}

	[Fact]
	public void Rules_AmmoPickup_KeptWithOnlyThePistol_WeaponFoundLaterHasIt()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(AMMO_TYPE.SHELLS, 9)));
		// Shells are kept even though only the pistol can be held.
		Assert.Equal(9, pm.Ammo_Current[AMMO_TYPE.SHELLS]);

		pm.Data_Weapons.GetEntry((int)WEAPON_TYPE.SHOTGUN).Set_B(1);
		s.MenuManager.FillWeaponsScreen();
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(Loot.PICKUP_TYPE.WEAPON)));
		WeaponBase shotgun = pm.WeaponsFoundInCombat.Single(w => w.WeaponType == WEAPON_TYPE.SHOTGUN);
		// The shotgun found later shows the 9 stored shells out of 25.
		Assert.Equal("9/25", shotgun.WeaponInCombatUI.Ammo_Text.text);
	}

	[Fact]
	public void Rules_HostButtons_RevealedLootPieceNamesItsPicture_StartCellListedOnce()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		MapPiece p = TMap.All(m).First(q => q.IsHidden && q.EncounterType == ET.NONE && q.PieceType != MapPiece.MAP_PIECE_TYPE.BLOCKED);
		TMap.PutLoot(m, new Loot(Loot.DOOR_COLOR.GREEN), p);
		p.MapPieceGraphicUI.Setup();
		p.IsHidden = false;
		// A shown loot piece's label names its picture and key colour.
		Assert.Contains("[Door_Key_Sprite green]", Program.Label(p.MapPieceGraphicUI.Encounter_Button));

		MapPiece start = TMap.Start(m);
		// The trailing space keeps col 1 from also matching col 10.
		Assert.Single(Program.TappableButtons(), b => Program.Label(b).Contains("row " + start.Row + " col " + start.Column + " "));
	}

	[Fact]
	public void Rules_LootKinds_EachPickupGivesItsReward()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		PlayerManager pm = s.PlayerManager;
		Func<Loot, MapPiece> take = loot => { MapPiece p = TMap.PutLoot(m, loot); TMap.Tap(p); return p; };
		int taken = m.LootTaken;

		// With the weapon table changed and the weapons screen refilled, the weapon pickup yields
		// the shotgun.
		pm.Data_Weapons.GetEntry((int)WEAPON_TYPE.SHOTGUN).Set_B(1);
		s.MenuManager.FillWeaponsScreen();
		take(new Loot(Loot.PICKUP_TYPE.WEAPON));
		Assert.Contains(pm.WeaponsFoundInCombat, w => w.WeaponType == WEAPON_TYPE.SHOTGUN);
		Assert.Equal("New Weapon Obtained!", s.MessageWindow.Message_Text.text);
		Assert.Equal("Shotgun", s.MessageWindow.Detail_Text.text);
		take(new Loot(Loot.PICKUP_TYPE.WEAPON));
		// A second weapon pickup adds another weapon.
		Assert.Equal(2, pm.WeaponsFoundInCombat.Count);

		take(new Loot(AMMO_TYPE.SHELLS, 9));
		Assert.Equal(9, pm.Ammo_Current[AMMO_TYPE.SHELLS]);
		take(new Loot(AMMO_TYPE.SHELLS, 30));
		// Shells stop at 25 and rockets at 10, whatever the pickup holds.
		Assert.Equal(25, pm.Ammo_Current[AMMO_TYPE.SHELLS]);
		take(new Loot(AMMO_TYPE.ROCKETS, 15));
		Assert.Equal(10, pm.Ammo_Current[AMMO_TYPE.ROCKETS]);

		pm.Player.Health_Current = 50;
		take(new Loot(MEDIKIT_TYPE.NORMAL, 0));
		Assert.Equal(70, pm.Player.Health_Current);
		take(new Loot(MEDIKIT_TYPE.NORMAL, 20));
		// Health stops at 100.
		Assert.Equal(100, pm.Player.Health_Current);

		take(new Loot(Loot.PICKUP_TYPE.BLOOD, 2));
		Assert.Equal(2, pm.Blood);

		Func<int> parts = () => Enum.GetValues(typeof(WEAPON_TYPE)).Cast<int>().Sum(t => pm.Data_Weapons.GetEntry(t).Get_A_int());
		int before = parts();
		take(new Loot(Loot.PICKUP_TYPE.WEAPON_PART, 3));
		Assert.Equal(before + 3, parts());
		// Weapon parts are saved at once, as the whole table string.
		Assert.Equal(pm.Data_Weapons.Items_string, Lantelin.Saver.Game.Load<string>("Data_Weapons"));

		take(new Loot(Loot.PICKUP_TYPE.CHEST));
		Assert.Equal(1, pm.Data_Chests.EntriesCount());
		Assert.EndsWith("Stash Obtained!", s.MessageWindow.Message_Text.text);

		take(new Loot(typeof(Perk_Vigor)));
		Assert.Single(pm.Player.Perks);

		take(new Loot(Loot.DOOR_COLOR.GREEN));
		Assert.True(pm.Player.HasKey(Loot.DOOR_COLOR.GREEN));
		Assert.False(pm.Player.HasKey(Loot.DOOR_COLOR.RED));

		int splats = m.Particles_Root.transform.childCount;
		MapPiece gibs = take(new Loot(Loot.PICKUP_TYPE.GIBS));
		Assert.Equal(splats + 1, m.Particles_Root.transform.childCount);
		Assert.Equal(ET.NONE, gibs.EncounterType);
		// Thirteen pickups were taken in this fact, gibs included.
		Assert.Equal(taken + 13, m.LootTaken);
	}

	[Fact]
	public void Job_G4_TapDoor_OpensOnlyWithItsKey()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		MapPiece door = TMap.Free(m);
		door.DoorColor = Loot.DOOR_COLOR.BLUE;
		door.EncounterType = ET.DOOR;
		// A red key is held, so the blue door below still refuses.
		TMap.Tap(TMap.PutLoot(m, new Loot(Loot.DOOR_COLOR.RED)));

		TMap.Tap(door);
		Assert.True(s.MessageWindow.gameObject.activeSelf);
		Assert.Equal("Locked! Find key first!", s.MessageWindow.Message_Text.text);
		Assert.Equal(ET.DOOR, door.EncounterType);
		TMap.Tap(s.MessageWindow.Close_Button);
		Assert.False(s.MessageWindow.gameObject.activeSelf);

		TMap.Tap(TMap.PutLoot(m, new Loot(Loot.DOOR_COLOR.BLUE)));
		TMap.Tap(door);
		Assert.False(s.MessageWindow.gameObject.activeSelf);
		Assert.Equal(ET.NONE, door.EncounterType);
		// The open door becomes an empty corridor and its image is hidden.
		Assert.False(door.MapPieceGraphicUI.Encounter_Image.gameObject.activeSelf);
	}

	[Fact]
	public void Job_G9_TapExit_OverviewStarsCreditsThenNextSectorAndNextArea()
	{
		Scene s = World.Start();
		MapManager m = s.MapManager;
		SectorOverview o = s.SectorOverview;
		Button close = TMap.Find(o.OverviewPanel_GO, "Close_Button");
		m.ExploredMapPieces = m.TotalExplorableMapPieces;
		m.TotalEnemies = 4; m.KilledEnemies = 2;
		// All pieces explored, 2 of 4 enemies killed and 3 of 3 loot taken give 100%, 50% and
		// 100%.
		m.TotalLoot = 3; m.LootTaken = 3;

		TMap.Tap(TMap.All(m).Single(p => p.EncounterType == ET.EXIT));
		Assert.True(o.OverviewPanel_GO.activeSelf);
		Assert.Equal("Sector 1-1 cleared", o.Title_Text.text);
		Assert.Equal("10", o.BonusStarReward_Text.text);
		// Progress rises when the exit is tapped, before the overview is closed.
		Assert.Equal(1, s.MenuManager.GetCurrentAreaInfo().AreaProgressThisRun);
		// The first Close leaves the panel open; after 200 frames the percentages, stars and
		// credits are final.
		TMap.Tap(close);
		Assert.True(o.OverviewPanel_GO.activeSelf);
		World.Frames(200);
		Assert.Equal("100%", o.SectorExplore_Text.text);
		Assert.Equal("50%", o.SectorEnemies_Text.text);
		Assert.Equal("100%", o.SectorLoot_Text.text);
		Assert.Equal(1, o.Star_Explore.transform.childCount);
		Assert.Equal(0, o.Star_Enemy.transform.childCount);
		Assert.Equal(1, o.Star_Loot.transform.childCount);
		// Two stars at the shown reward of 10 give 20 credits.
		Assert.Equal(20, s.PlayerManager.Credits);

		TMap.Tap(close);
		Assert.False(o.OverviewPanel_GO.activeSelf);
		// A second Close goes on to the next sector, whose map is 13 pieces wide at progress 1.
		Assert.Equal(13, m.MapPieces.GetLength(0));
		Assert.Equal("Outpost-2", s.MenuManager.LevelNumber_Text.text);

		// Leaving sector 10 of the area opens the next area, which is saved and starts at a
		// smaller map.
		s.MenuManager.GetCurrentAreaInfo().AreaProgressThisRun = 9;
		TMap.NextSector(s);
		Assert.Equal(1, s.MenuManager.AreaExploreInProgress);
		Assert.Equal("New Area Unlocked!", s.MessageWindow.Message_Text.text);
		Assert.Equal("Labs-1", s.MenuManager.LevelNumber_Text.text);
		Assert.Equal(11, m.MapPieces.GetLength(0));
		Assert.Equal(1, Lantelin.Saver.Game.Load<int>("AreaExploreInProgress"));
	}

	[Fact]
	public void Rules_HostButtons_OverviewShown_TakesTheTaps_ContinueGoesToTheNextSector()
	{
		Scene s = World.Start();
		MapPiece exit = TMap.All(s.MapManager).Single(p => p.EncounterType == ET.EXIT);
		exit.IsHidden = false;
		Button exitButton = exit.MapPieceGraphicUI.Encounter_Button;
		// The exit is tappable only once shown, hence IsHidden is cleared first.
		Assert.Contains(exitButton, Program.TappableButtons());

		TMap.Tap(exitButton);
		// While the overview is open, its Close button is the only button that can be tapped.
		Button close = Program.TappableButtons().Single();
		Assert.Same(TMap.Find(s.SectorOverview.OverviewPanel_GO, "Close_Button"), close);
		TMap.Tap(close);
		World.Frames(200);
		// After the counts finish, a single button is left, and tapping it moves to the next
		// sector.
		TMap.Tap(Program.TappableButtons().Single());
		Assert.Equal("Outpost-2", s.MenuManager.LevelNumber_Text.text);
	}
}
