/*
 * Exercises player perks in a started scene. Each case grants a perk with a fixed rarity and level
 * through Give, then triggers it with a hit, bite, pickup, fight or sector change. It checks the
 * resulting numbers and the PerkAlert messages counted by Alerts, then usually removes the perk
 * with Drop so the next case starts from base values. Perks that are not dropped, such as
 * Abomination and the weapon perks in the last case, stay active for the rest of that case.
 */
using System;
using System.Linq;
using Doom_Namespace;
using UnityEngine;
using Xunit;
using ET = MapPiece.ENCOUNTER_TYPE;
using R = Perk.PERK_RARITY;

public class PerkTests
{
	// A perk as GiveRandomPerk makes it, with a fixed rarity and level (high levels turn chances into certainties).
	static T Give<T>(Scene s, R rarity, int level) where T : Perk
	{
		Doom doom = s.PlayerManager.Player;
		T perk = doom.gameObject.AddComponent<T>();
		perk.PerkRarity = rarity;
		perk.PerkLevel = level;
		perk.Setup(false);
		doom.Perks.Add(perk);
		perk.ApplyPerk();
		return perk;
	}

	/// <summary>
	/// Dead is called before the perk leaves Perks. Dropping Vigor below brings both max and
	/// current health back to 100.
	/// </summary>
	static void Drop(Perk p)
	{
		p.Dead();
		PlayerManager.instance.Player.Perks.Remove(p);
	}

	/// <summary>
	/// Matches the alert's name text exactly, so display names are needed: Siphon's alert is
	/// counted under "Survivor" and the Irradiated perk's kill is checked by other means.
	/// </summary>
	static int Alerts(Scene s, string name)
	{
		return s.MenuManager.FrontScreenCanvas.GetComponentsInChildren<PerkAlert>().Count(a => a.PerkName_Text.text == name);
	}

	[Fact]
	public void Job_G10_PerkLoot_GainedWithRarityAndLevelAppliedOnceListedWithTooltip()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		pm.Data_Perks.Items_string = "0:5:5:5:;";
		// The perk data string is set before the pickup. A perk type without a row comes out
		// unknown, as the Medic check at the end shows.
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(typeof(Perk_Vigor))));

		Perk perk = Assert.IsType<Perk_Vigor>(Assert.Single(pm.Player.Perks));
		int level = perk.PerkLevel;
		Assert.InRange(level, 1, 5);
		// Vigor adds 2, 4 or 8 max health per level for normal, uncommon and rare. For example,
		// uncommon level 3 gives 100 + 4 × 3 = 112, and current health is raised to the new max.
		int per = perk.PerkRarity == R.RARE ? 8 : perk.PerkRarity == R.UNCOMMON ? 4 : 2;
		Assert.Equal(100 + per * level, pm.Player.Health_Max);
		Assert.Equal(pm.Player.Health_Max, pm.Player.Health_Current);
		Assert.Equal("New Perk Obtained!", s.MessageWindow.Message_Text.text);
		Assert.Equal("VIGOR (" + perk.PerkRarity + ", level " + level + ")", s.MessageWindow.Detail_Text.text);
		Assert.Equal(1, Alerts(s, "Vigor"));

		World.Frames(1);
		PerkUI card = Assert.Single(s.MenuManager.PerksList_Root.GetComponentsInChildren<PerkUI>(true));
		Assert.Equal("Vigor", card.Perk_Text.text);
		Assert.Equal(level.ToString(), card.Progress_Text.text);
		Assert.False(card.Unknown_GO.activeSelf);
		// Tapping the card opens a tooltip headed "Vigor(level)", and its body quotes the same per
		// × level bonus.
		TMap.Tap(card.GetComponent<UnityEngine.UI.Button>());
		Tooltip tip = s.MenuManager.FrontScreenCanvas.GetComponentInChildren<Tooltip>();
		Assert.Equal("Vigor(" + level + ")", tip.Header_Text.text);
		Assert.Contains((per * level) + "</color> Bonus Health", tip.Body_Text.text);

		// A second Vigor pickup grants nothing and max health stays the same, so the bonus is
		// applied only once.
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(typeof(Perk_Vigor))));
		Assert.Single(pm.Player.Perks);
		Assert.Equal("No new perks available!", s.MessageWindow.Message_Text.text);
		Assert.Equal(100 + per * level, pm.Player.Health_Max);
		// A type with no data row is set up as unknown.
		Assert.False(Give<Perk_Medic>(s, R.NORMAL, 0).IsPerkKnown());
	}

	[Fact]
	public void Rules_Perks_DamageDealt()
	{
		Scene s = World.Start();
		CombatManager cm = s.CombatManager;
		Doom doom = s.PlayerManager.Player;
		// A single enemy at (1, 1) with 10000 health survives every hit here. The hit helper
		// returns how much health that enemy actually lost.
		TMap.Fight(s, 10000, (1, 1));
		Enemy e = cm.Enemies[1, 1];
		Func<int, bool, AMMO_TYPE, int> hit = (amount, splash, ammo) =>
		{
			int before = e.Health_Current;
			cm.DealDamageToEnemy(new DamageInfo(amount, splash, ammo, e, 0));
			return before - e.Health_Current;
		};

		// Normal Sniper at level 5 adds 1 to a direct 10-point hit and nothing to splash; after
		// Drop a plain 10 returns.
		Perk p = Give<Perk_Sniper>(s, R.NORMAL, 5);
		Assert.Equal(11, hit(10, false, AMMO_TYPE.NONE));
		Assert.Equal(10, hit(10, true, AMMO_TYPE.NONE));
		Drop(p);
		Assert.Equal(10, hit(10, false, AMMO_TYPE.NONE));

		// Each perk in this run boosts only its own case: splash, bullets, shells, splash rockets
		// or cells. Hits outside that case stay at 10.
		p = Give<Perk_SplashDamageBoost>(s, R.UNCOMMON, 5);
		Assert.Equal(14, hit(10, true, AMMO_TYPE.NONE));
		Assert.Equal(10, hit(10, false, AMMO_TYPE.NONE));
		Drop(p);

		p = Give<Perk_Commando>(s, R.NORMAL, 3);
		Assert.Equal(13, hit(10, false, AMMO_TYPE.BULLETS));
		Assert.Equal(10, hit(10, false, AMMO_TYPE.SHELLS));
		Drop(p);
		p = Give<Perk_Redneck>(s, R.UNCOMMON, 3);
		Assert.Equal(16, hit(10, false, AMMO_TYPE.SHELLS));
		Assert.Equal(10, hit(10, false, AMMO_TYPE.BULLETS));
		Drop(p);
		p = Give<Perk_Rocketeer>(s, R.NORMAL, 3);
		Assert.Equal(16, hit(10, true, AMMO_TYPE.ROCKETS));
		Drop(p);
		p = Give<Perk_Scientist>(s, R.RARE, 1);
		Assert.Equal(18, hit(10, false, AMMO_TYPE.CELLS));
		Drop(p);

		// Berserker adds nothing at full health. With the player at 15 health the same hit deals
		// 14 and raises one alert.
		p = Give<Perk_Berserker>(s, R.NORMAL, 5);
		Assert.Equal(10, hit(10, false, AMMO_TYPE.NONE));
		doom.Health_Current = 15;
		Assert.Equal(14, hit(10, false, AMMO_TYPE.NONE));
		Assert.Equal(1, Alerts(s, "Berserker"));
		Drop(p);

		// Rare Abomination at level 250 turns a 10-point hit into 20.
		p = Give<Perk_Abomination>(s, R.RARE, 250);
		Assert.Equal(20, hit(10, false, AMMO_TYPE.NONE));
		Drop(p);

		// The player is still at 15 health from the Berserker case, and one hit raises it to 18.
		p = Give<Perk_Siphon>(s, R.UNCOMMON, 500);
		hit(10, false, AMMO_TYPE.NONE);
		Assert.Equal(18, doom.Health_Current);
		Assert.Equal(1, Alerts(s, "Survivor"));
		Drop(p);
	}

	[Fact]
	public void Rules_Perks_DamageTakenHealthAndAmmo()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		Doom doom = pm.Player;
		Action<int> bite = n => pm.InflictDamageToDoom(new DamageInfo(n, false, AMMO_TYPE.NONE, null, 0));

		// The player starts at 100. Normal ReduceDmg at level 4 lets 8 of 10 through, leaving 92.
		// Rare at level 10 lets none through, and IgnoreDmg at level 500 blocks the bite with one
		// GhostWalker alert.
		Perk p = Give<Perk_ReduceDmg>(s, R.NORMAL, 4);
		bite(10);
		Assert.Equal(92, doom.Health_Current);
		Drop(p);
		p = Give<Perk_ReduceDmg>(s, R.RARE, 10);
		bite(10);
		Assert.Equal(92, doom.Health_Current);
		Drop(p);
		p = Give<Perk_IgnoreDmg>(s, R.NORMAL, 500);
		bite(10);
		Assert.Equal(92, doom.Health_Current);
		Assert.Equal(1, Alerts(s, "GhostWalker"));
		Drop(p);

		// Medic: a 20 point medikit with a 0.2 bonus adds 4 more.
		p = Give<Perk_Medic>(s, R.NORMAL, 5);
		doom.Health_Current = 50;
		TMap.Tap(TMap.PutLoot(s.MapManager, new Loot(MEDIKIT_TYPE.NORMAL, 0)));
		Assert.Equal(74, doom.Health_Current);
		Assert.Equal(1, Alerts(s, "Medic"));
		// A direct 1-point heal of type NONE raises health by exactly 1, with no Medic bonus on
		// top.
		pm.AddHealthToDoom(1, MEDIKIT_TYPE.NONE);
		Assert.Equal(75, doom.Health_Current);
		Drop(p);

		p = Give<Perk_Vigor>(s, R.UNCOMMON, 3);
		Assert.Equal(112, doom.Health_Max);
		Assert.Equal(112, doom.Health_Current);
		Drop(p);
		Assert.Equal(100, doom.Health_Max);
		Assert.Equal(100, doom.Health_Current);

		// Explorer: rare adds health; uncommon adds 2 % ammo a level; sure sight shows hidden loot.
		p = Give<Perk_SeeThroughWalls>(s, R.RARE, 2);
		Assert.Equal(108, doom.Health_Max);
		Drop(p);
		Assert.Equal(100, doom.Health_Max);
		TMap.Arm(s, WEAPON_TYPE.MACHINEGUN, 0);
		p = Give<Perk_SeeThroughWalls>(s, R.UNCOMMON, 25);
		// Worked case for the uncommon bonus: 10 bullets plus 2 % × 25 = 50 % gives the 15 checked
		// below.
		pm.AddAmmo(10, AMMO_TYPE.BULLETS);
		Assert.Equal(15, pm.Ammo_Current[AMMO_TYPE.BULLETS]);
		// Picks a hidden, empty piece that is not blocked; the loot placed there must show its
		// image even though the piece is hidden.
		MapPiece hidden = TMap.All(s.MapManager).First(q => q.IsHidden && q.EncounterType == ET.NONE && q.PieceType != MapPiece.MAP_PIECE_TYPE.BLOCKED);
		TMap.PutLoot(s.MapManager, new Loot(Loot.PICKUP_TYPE.BLOOD, 1), hidden);
		Assert.True(hidden.Loot.LootUI.LootImage.gameObject.activeSelf);
		Drop(p);

		// Scavenger refunds the ammo a shot spent.
		p = Give<Perk_Scavenger>(s, R.NORMAL, 250);
		// With Scavenger at level 250, the bullet spent by a machine gun shot comes back, so the
		// count stays 15 and one alert is raised.
		TMap.Fight(s, 1000, (1, 1));
		TMap.Tap(s.CombatManager.Enemies[1, 1]);
		Assert.Equal(15, pm.Ammo_Current[AMMO_TYPE.BULLETS]);
		Assert.Equal(1, Alerts(s, "Scavenger"));
		// A pistol shot spends nothing: no roll, no alert.
		s.CombatManager.EquipWeapon(WEAPON_TYPE.PISTOL);
		TMap.Tap(s.CombatManager.Enemies[1, 1]);
		Assert.Equal(1, Alerts(s, "Scavenger"));
	}

	[Fact]
	public void Rules_Perks_CombatAndSectorTriggers()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		CombatManager cm = s.CombatManager;

		// Four enemies with 100 health each: after the fight starts, only one is live and one
		// DeadEye alert is shown.
		Perk p = Give<Perk_DeadEye>(s, R.RARE, 100);
		TMap.Fight(s, 100, (0, 0), (0, 2), (3, 0), (3, 2));
		Assert.Equal(1, cm.EnemiesList.Count(e => e.State == Enemy.ENEMY_STATE.LIVE));
		Assert.Equal(1, Alerts(s, "DeadEye"));
		Drop(p);

		// Normal Abomination at level 2 stays for the rest of the case. Three fights, each won by
		// one tap on a 1-health enemy, raise max health to 102 with two alerts.
		Give<Perk_Abomination>(s, R.NORMAL, 2);
		for (int i = 0; i < 3; i++)
		{
			TMap.Fight(s, 1, (1, 1));
			TMap.Tap(cm.Enemies[1, 1]);
		}
		Assert.Equal(102, pm.Player.Health_Max);
		Assert.Equal(2, Alerts(s, "Abomination"));

		// With all three weapon perks at level 25, the next sector's found weapons must come in
		// exactly this order, with 10 rockets and three alerts across the three names.
		Give<Perk_Weapon_Assault>(s, R.NORMAL, 25);
		Give<Perk_Weapon_Energetic>(s, R.UNCOMMON, 25);
		Give<Perk_Weapon_Heavy>(s, R.RARE, 25);
		TMap.NextSector(s);
		Assert.Equal(new[] { WEAPON_TYPE.PISTOL, WEAPON_TYPE.MACHINEGUN, WEAPON_TYPE.RAILGUN, WEAPON_TYPE.DOOMGUN, WEAPON_TYPE.ROCKET_LAUNCHER, WEAPON_TYPE.MINIGUN },
			pm.WeaponsFoundInCombat.Select(w => w.WeaponType));
		Assert.Equal(10, pm.Ammo_Current[AMMO_TYPE.ROCKETS]);
		Assert.Equal(3, Alerts(s, "Assault") + Alerts(s, "Tesla") + Alerts(s, "Heavy"));

		// Irradiated (level 1): more than 22 shots in one sector kill; the count restarts each sector.
		cm.EquipWeapon(WEAPON_TYPE.PISTOL);
		Doom doom = pm.Player;
		Give<Perk_Cancer>(s, R.NORMAL, 1);
		// The 10000-health enemy survives 21 taps. Setting its health to 1 lets the 22nd tap end
		// the fight without killing the player. In the next sector 22 taps keep the same Doom, and
		// the 23rd replaces pm.Player.
		TMap.Fight(s, 10000, (1, 1));
		for (int i = 0; i < 20; i++)
			TMap.Tap(cm.Enemies[1, 1]);
		TMap.Tap(cm.Enemies[1, 1]);
		cm.Enemies[1, 1].Health_Current = 1;
		TMap.Tap(cm.Enemies[1, 1]);
		TMap.NextSector(s);
		TMap.Fight(s, 10000, (1, 1));
		for (int i = 0; i < 22; i++)
			TMap.Tap(cm.Enemies[1, 1]);
		Assert.Same(doom, pm.Player);
		TMap.Tap(cm.Enemies[1, 1]);
		Assert.NotSame(doom, pm.Player);
	}
}
