// Weapons screen, reward chests, special ad chest, and the rules they rest on.
using System;
using Doom_Namespace;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using CS = RewardChest.CHEST_STATE;
using SS = RewardSpecialADChest.CHEST_STATE;

public class WeaponChestTests
{
	/// <summary>
	/// Searches inactive children too, so a button on a hidden panel can still be tapped. The first
	/// button with that name is clicked. A missing name throws, so a renamed button fails the test
	/// instead of silently doing nothing.
	/// </summary>
	static void Tap(GameObject root, string name)
	{
		foreach (Button b in root.GetComponentsInChildren<Button>(true))
			if (b.name == name) { b.onClick.Invoke(); return; }
		throw new Exception("no button " + name);
	}

	// The weapons screen's live card of a type (old cards are gone after a frame).
	static WeaponBase Card(Scene s, WEAPON_TYPE type)
	{
		World.Frames(1);
		foreach (WeaponBase w in s.MenuManager.WeaponsScreen_Root.GetComponentsInChildren<WeaponBase>(true))
			if (w != null && w.WeaponType == type) return w;
		// When no card matches, callers get null and fail on their first member access rather than
		// on an assertion.
		return null;
	}

	static void GiveParts(Scene s, WEAPON_TYPE type, int parts)
	{
		// Set_A overwrites the part count in column A of the weapon's entry; it does not add to
		// it. Column B holds the rank, as the later Get_B_int reads show. FillWeaponsScreen then
		// rebuilds the cards, which is why Card waits a frame before searching.
		s.PlayerManager.Data_Weapons.GetEntry((int)type).Set_A(parts);
		s.MenuManager.FillWeaponsScreen();
	}

	/// <summary>
	/// Returns null while the window is hidden, so stale text left in a closed window never matches
	/// an expected message.
	/// </summary>
	static string Message(Scene s) { return s.MessageWindow.gameObject.activeSelf ? s.MessageWindow.Message_Text.text : null; }

	[Fact]
	public void Job_G11_WeaponsScreen_UpgradeSpendsCreditsRaisesRankAndSaves()
	{
		Scene s = World.Start();
		Assert.Equal(7, s.MenuManager.WeaponsScreen_Root.childCount);
		WeaponBase pistol = Card(s, WEAPON_TYPE.PISTOL);
		// A fresh save starts the pistol at rank 1 with 0 of 1 part, so no upgrade button shows.
		// The shotgun card shows its Unknown_GO marker.
		Assert.Equal("1", pistol.WeaponInCombatUI.Rank_Text.text);
		Assert.Equal("Parts 0/1", pistol.WeaponInCombatUI.LevelProgress_Text.text);
		Assert.False(pistol.WeaponInCombatUI.UpgradeButton_GO.activeSelf);
		Assert.True(Card(s, WEAPON_TYPE.SHOTGUN).WeaponInCombatUI.Unknown_GO.activeSelf);

		// One part meets the one needed, so the button appears, priced at 200.
		GiveParts(s, WEAPON_TYPE.PISTOL, 1);
		WeaponUI ui = Card(s, WEAPON_TYPE.PISTOL).WeaponInCombatUI;
		Assert.True(ui.UpgradeButton_GO.activeSelf);
		Assert.Equal("200", ui.Upgrade_Price_Text.text);

		// 150 is below the 200 price, so the upgrade is refused with a message and neither the
		// credits nor the rank change.
		s.PlayerManager.Credits = 150;
		ui.UpgradeButton_GO.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Not enough credits!", Message(s));
		Assert.Equal(150, s.PlayerManager.Credits);
		Assert.Equal(1, s.PlayerManager.Data_Weapons.GetEntry((int)WEAPON_TYPE.PISTOL).Get_B_int());

		// 250 − 200 leaves 50 credits. The upgrade uses up the part, and rank 2 then needs 3.
		s.PlayerManager.Credits = 250;
		ui.UpgradeButton_GO.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(50, s.PlayerManager.Credits);
		ui = Card(s, WEAPON_TYPE.PISTOL).WeaponInCombatUI;
		Assert.Equal("2", ui.Rank_Text.text);
		Assert.Equal("Parts 0/3", ui.LevelProgress_Text.text);
		// Reaching rank 2 alone does not show the rate panel.
		Assert.False(s.RateMe_Panel.activeSelf);

		// Restarting on the same data folder proves that the credits and the new rank were saved,
		// not just shown.
		s = World.Start(World.DataDir);
		Assert.Equal(50, s.PlayerManager.Credits);
		Assert.Equal("2", Card(s, WEAPON_TYPE.PISTOL).WeaponInCombatUI.Rank_Text.text);
	}

	[Fact]
	public void Rules_WeaponUpgrade_PriceAndParts_SurplusCarries_RateMeAfterRank2UntilRated()
	{
		Scene s = World.Start();
		WeaponScriptable shotgun = s.PrefabManager.GetWeaponDataByType(WEAPON_TYPE.SHOTGUN);
		// The tables are indexed from 0, one entry per step. These are the shotgun's figures; the
		// pistol uses its own prices, as the 400 below shows.
		Assert.Equal(new[] { 1, 1, 3, 5, 6 }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, r => shotgun.GetUpgradesNeededPerRank(r)));
		Assert.Equal(new[] { 200, 300, 500, 700 }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, r => shotgun.GetPriceToUpgrade(r)));

		// 4 parts at rank 1 (1 needed): 3 carry over, enough for rank 3 at once.
		GiveParts(s, WEAPON_TYPE.PISTOL, 4);
		s.PlayerManager.Credits = 10000;
		Card(s, WEAPON_TYPE.PISTOL).UpgradeButton_Clicked();
		WeaponBase pistol = Card(s, WEAPON_TYPE.PISTOL);
		// Trace: 4 parts − 1 needed = 3 left, which is exactly the 3 that rank 2 needs, so the
		// card is ready to upgrade again at once.
		Assert.Equal("Parts 3/3", pistol.WeaponInCombatUI.LevelProgress_Text.text);
		Assert.Equal("400", pistol.WeaponInCombatUI.Upgrade_Price_Text.text);
		Assert.False(s.RateMe_Panel.activeSelf);

		pistol.UpgradeButton_Clicked();
		// Two upgrades cost 200 + 400, leaving 9400 credits.
		Assert.Equal(10000 - 200 - 400, s.PlayerManager.Credits);
		// The climb to rank 3 is the one that brings up the rate panel.
		Assert.True(s.RateMe_Panel.activeSelf);
		// Rating sets AlreadyRated and closes the panel. This is what keeps it closed after the
		// rank 4 upgrade below.
		Tap(s.RateMe_Panel, "Rate_Button");
		Assert.True(s.Lantelin.rateMe.AlreadyRated);
		Assert.False(s.RateMe_Panel.activeSelf);

		GiveParts(s, WEAPON_TYPE.PISTOL, 5);
		Card(s, WEAPON_TYPE.PISTOL).UpgradeButton_Clicked();
		Assert.Equal(4, s.PlayerManager.Data_Weapons.GetEntry((int)WEAPON_TYPE.PISTOL).Get_B_int());
		Assert.False(s.RateMe_Panel.activeSelf);
	}

	[Fact]
	public void Rules_WeaponUpgrade_HeldWeaponsCardsOfferNoUpgrade_PanelCardShowsTheNewAmmoCap()
	{
		Scene s = World.Start();
		PlayerManager pm = s.PlayerManager;
		// Sets the shotgun to rank 1 with one part, so it can be upgraded. It is then put in hand
		// with 20 shells before the upgrade.
		pm.Data_Weapons.GetEntry((int)WEAPON_TYPE.SHOTGUN).Set_B(1);
		GiveParts(s, WEAPON_TYPE.SHOTGUN, 1);
		pm.AddWeaponToDoom(WEAPON_TYPE.SHOTGUN);
		pm.AddAmmo(20, AMMO_TYPE.SHELLS);
		pm.Credits = 1000;
		// Searches inactive children as well, because the player panel's card may be hidden.
		WeaponBase panel = Array.Find(s.MenuManager.PlayerPanelWeapons_Root.GetComponentsInChildren<WeaponBase>(true), w => w.WeaponType == WEAPON_TYPE.SHOTGUN);
		// Only the weapons screen upgrades: a held weapon's combat and panel cards keep no button.
		Assert.False(panel.WeaponInCombatUI.Upgrade_GO.activeSelf);
		Assert.False(pm.WeaponsFoundInCombat.Find(w => w.WeaponType == WEAPON_TYPE.SHOTGUN).WeaponInCombatUI.Upgrade_GO.activeSelf);

		// After the upgrade on the weapons screen, the held weapon's panel card shows the raised
		// ammo cap of 30.
		Card(s, WEAPON_TYPE.SHOTGUN).UpgradeButton_Clicked();
		Assert.Equal("20/30", panel.WeaponInCombatUI.Ammo_Text.text);
	}

	[Fact]
	public void Job_G12_RewardChests_FromLoot_Info_Unlock_Quick_Claim_Restart_Trash()
	{
		Scene s = World.Start();
		TreasureRewardsWindow w = s.TreasureRewardsWindow;
		ChestInfo info = s.ChestInfo;
		PlayerManager pm = s.PlayerManager;

		// Tapping the encounter button of a chest loot placed on the map stores one chest entry
		// and fills slot 0 with a chest waiting to be unlocked.
		TMap.PutLoot(s.MapManager, new Loot(Loot.PICKUP_TYPE.CHEST)).MapPieceGraphicUI.Encounter_Button.onClick.Invoke();
		Assert.Equal(1, pm.Data_Chests.EntriesCount());
		RewardChest first = w.ChestSlots[0];
		Assert.True(first.gameObject.activeSelf);
		// Column B of the chest entry holds the chest type.
		Assert.Equal((REWARD_CHEST)pm.Data_Chests.GetEntry(0).Get_B_int(), first.ChestType);
		Assert.Equal(CS.TAP_TO_UNLOCK, first.ChestState);
		Assert.False(w.ChestSlots[1].gameObject.activeSelf);

		w.AddRewardChest(REWARD_CHEST.CHEST_IRON);
		RewardChest iron = w.ChestSlots[1];
		// Tapping an idle chest opens ChestInfo for its tier: 3 hours to unlock, or 18 Blood to
		// open at once.
		iron.ChestButton.onClick.Invoke();
		Assert.True(info.gameObject.activeSelf);
		Assert.True(info.Chest_Iron_GO.activeSelf);
		Assert.Equal("3h", info.TimeToUnlock_Text.text);
		Assert.Equal("18", info.OpenForGemsAmount_Text.text);
		// Starting the unlock closes the info window. The other chest drops from TAP_TO_UNLOCK to
		// IDLE, because only one chest may unlock at a time.
		Tap(info.StartUnlock_GO, "StartUnlock_Button");
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal(CS.UNLOCKING_IN_PROGRESS, iron.ChestState);
		Assert.Equal(CS.IDLE, first.ChestState);
		// Column C of the entry found by ChestID in column A stores the end time as a DateTime
		// binary.
		Assert.Equal((long)iron.OpeningTime, pm.Data_Chests.GetEntryBy_A((long)iron.ChestID).Get_C_long());

		World.Wait(1.1f);
		Assert.StartsWith("02:59:5", iron.ClockTime_Text.text);
		// With about 2:59:58 left, 18 × 179.97/180 ≈ 17.99 still shows as 18, which fits the price
		// rounding up.
		Assert.Equal("18", iron.OpenForGemsAmount_Text.text);
		iron.ChestButton.onClick.Invoke();
		Assert.Equal("18", info.OpenForGemsAmount_Text.text);
		// Moving OpeningTime to one hour from now shortens the countdown directly.
		iron.OpeningTime = DateTime.Now.AddMinutes(60).ToBinary();
		World.Wait(1.1f);
		Assert.StartsWith("00:59:5", iron.ClockTime_Text.text);
		// 18 × 59.98/180 ≈ 5.99 shows as 6. The info window, still open from the earlier tap,
		// refreshes to the same price.
		Assert.Equal("6", iron.OpenForGemsAmount_Text.text);
		Assert.Equal("6", info.OpenForGemsAmount_Text.text);

		// 5 Blood is below the 6 price, so the quick unlock is refused and no Blood is taken.
		pm.Blood = 5;
		Assert.True(info.OpenForGems_GO.activeSelf);
		Tap(info.OpenForGems_GO, "QuickUnlock_Button");
		Assert.Equal("Not enough Blood!", Message(s));
		Assert.Equal(5, pm.Blood);
		pm.Blood = 10;
		// 10 − 6 leaves 4 Blood. The chest becomes claimable, the info window closes and column C
		// is reset to 0.
		Tap(info.OpenForGems_GO, "QuickUnlock_Button");
		Assert.Equal(4, pm.Blood);
		Assert.Equal(CS.READY_TO_BE_CLAIMED, iron.ChestState);
		Assert.True(iron.Open_GO.activeSelf);
		Assert.False(info.gameObject.activeSelf);
		Assert.Equal(0, pm.Data_Chests.GetEntryBy_A((long)iron.ChestID).Get_C_long());

		// Claiming grants at least 50 credits, 2 Blood (4 → 6) and two weapon parts. It also
		// deletes the entry, hides slot 1 and frees the first chest to unlock again.
		iron.ChestButton.onClick.Invoke();
		Assert.True(pm.Credits >= 50);
		Assert.Equal(6, pm.Blood);
		int parts = 0;
		// The parts may land on any weapon, so the loop sums column A over every type.
		foreach (WEAPON_TYPE t in Enum.GetValues(typeof(WEAPON_TYPE)))
			parts += pm.Data_Weapons.GetEntry((int)t).Get_A_int();
		Assert.Equal(2, parts);
		Assert.StartsWith("Chest opened!", Message(s));
		Assert.Equal(1, pm.Data_Chests.EntriesCount());
		Assert.False(w.ChestSlots[1].gameObject.activeSelf);
		Assert.Equal(CS.TAP_TO_UNLOCK, first.ChestState);

		first.ChestButton.onClick.Invoke();
		Tap(info.StartUnlock_GO, "StartUnlock_Button");
		// Captured before the restart so the reloaded slot can be compared field by field.
		long id = first.ChestID, time = first.OpeningTime;
		REWARD_CHEST type = first.ChestType;
		s = World.Start(World.DataDir);
		RewardChest again = s.TreasureRewardsWindow.ChestSlots[0];
		Assert.Equal(id, (long)again.ChestID);
		Assert.Equal(type, again.ChestType);
		Assert.Equal(time, (long)again.OpeningTime);
		Assert.Equal(CS.UNLOCKING_IN_PROGRESS, again.ChestState);
		Assert.False(s.TreasureRewardsWindow.ChestSlots[1].gameObject.activeSelf);

		again.ChestButton.onClick.Invoke();
		// Trashing deletes the entry in memory and in the saved data, hides the slot and closes
		// the info window.
		Tap(s.ChestInfo.gameObject, "Trash_Button");
		Assert.Equal(0, s.PlayerManager.Data_Chests.EntriesCount());
		Assert.Equal("", BrivaVia.Lantelin.Saver.Game.Load<string>("Data_Chests"));
		Assert.False(again.gameObject.activeSelf);
		Assert.False(s.ChestInfo.gameObject.activeSelf);
	}

	[Fact]
	public void Rules_ChestPrices_PerTier_FallWithTimeLeft_OneUnlockAtATime_SlotsFull()
	{
		Scene s = World.Start();
		TreasureRewardsWindow w = s.TreasureRewardsWindow;
		ChestInfo info = s.ChestInfo;
		REWARD_CHEST[] tiers = { REWARD_CHEST.CHEST_WOODEN, REWARD_CHEST.CHEST_IRON, REWARD_CHEST.CHEST_SILVER, REWARD_CHEST.CHEST_GOLD };
		string[] hours = { "1h", "3h", "6h", "12h" };
		// The prices work out to 6 Blood per hour of unlock time: 1h → 6, 3h → 18, 6h → 36, 12h →
		// 72.
		int[] prices = { 6, 18, 36, 72 };
		foreach (REWARD_CHEST t in tiers)
			w.AddRewardChest(t);
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(prices[i], (int)w.ChestSlots[i].ActualPriceToOpen);
			Assert.Equal(hours[i], w.ChestSlots[i].HoursToUnlock_Text.text);
		}
		// A fifth chest is refused with a message and the count stays at four.
		w.AddRewardChest(REWARD_CHEST.CHEST_WOODEN);
		Assert.Equal(4, s.PlayerManager.Data_Chests.EntriesCount());
		Assert.Equal("All chest slots are full!", Message(s));

		RewardChest wood = w.ChestSlots[0], gold = w.ChestSlots[3];
		gold.ChestButton.onClick.Invoke();
		Tap(info.StartUnlock_GO, "StartUnlock_Button");
		wood.ChestButton.onClick.Invoke();
		// While the gold chest unlocks, the wooden chest's info offers only the 6 Blood quick open
		// and hides the start button.
		Assert.True(info.OpenForGems_SomeOtherChestAlreadyInProgress_GO.activeSelf);
		Assert.False(info.StartUnlock_GO.activeSelf);
		Assert.Equal("6", info.OpenForGems_SomeOtherChestAlreadyInProgress_Text.text);
		// Calling the handler directly gets past the hidden button. The guard still refuses, and
		// column C keeps −1, the value of a chest whose unlock never started.
		info.ButtonStartUnlockingClicked();
		Assert.Equal("Other chest unlock already in progress..", Message(s));
		Assert.Equal(CS.IDLE, wood.ChestState);
		Assert.Equal(-1, s.PlayerManager.Data_Chests.GetEntryBy_A((long)wood.ChestID).Get_C_long());
		info.HideChestInfo();

		// Gold with 3 h of 12 h left costs a quarter; near the end never less than 1.
		gold.OpeningTime = DateTime.Now.AddHours(3).ToBinary();
		World.Wait(1.1f);
		// 72 × (3 h − 1.1 s)/12 h is just under 18 and reads 18.
		Assert.Equal(18, (int)gold.ActualPriceToOpen);
		gold.OpeningTime = DateTime.Now.AddSeconds(30).ToBinary();
		World.Wait(1.1f);
		// 30 s left gives 72 × 29/43200 ≈ 0.05, which the price floor raises to 1.
		Assert.Equal(1, (int)gold.ActualPriceToOpen);

		// Once the gold one is ready the others may start again.
		gold.OpeningTime = DateTime.Now.AddSeconds(-1).ToBinary();
		// No frame runs before these checks, so the states follow from OpeningTime as soon as it
		// is set.
		Assert.Equal(CS.READY_TO_BE_CLAIMED, gold.ChestState);
		Assert.Equal(CS.TAP_TO_UNLOCK, wood.ChestState);
		Assert.False(w.IsAnyChestOpeningInProgress());
	}

	[Fact]
	public void Rules_SpeedUpChestOpening_WritesTimeToColumnC_KeepsId()
	{
		Scene s = World.Start();
		TreasureRewardsWindow w = s.TreasureRewardsWindow;
		w.AddRewardChest(REWARD_CHEST.CHEST_WOODEN);
		w.AddRewardChest(REWARD_CHEST.CHEST_IRON);
		RewardChest iron = w.ChestSlots[1];
		long id = iron.ChestID;
		iron.StartUnlocking();

		// Speeding up rewrites column C of the same entry, found by its id. The chest stays in
		// progress, and after a frame its price falls from 18 to 12.
		iron.SpeedUpChestOpening(1);
		PF_ListWithObject.Entry entry = s.PlayerManager.Data_Chests.GetEntryBy_A(id);
		Assert.NotNull(entry);
		Assert.Equal((long)iron.OpeningTime, entry.Get_C_long());
		Assert.Equal(CS.UNLOCKING_IN_PROGRESS, iron.ChestState);
		World.Wait(1.1f);
		Assert.Equal(12, (int)iron.ActualPriceToOpen);

		// The second speed-up finishes the chest. The reload below shows that READY and the id
		// were saved.
		iron.SpeedUpChestOpening(2);
		Assert.Equal(CS.READY_TO_BE_CLAIMED, iron.ChestState);
		s = World.Start(World.DataDir);
		iron = s.TreasureRewardsWindow.ChestSlots[1];
		Assert.Equal(id, (long)iron.ChestID);
		Assert.Equal(CS.READY_TO_BE_CLAIMED, iron.ChestState);
		iron.ChestButton.onClick.Invoke();
		// Claiming after the reload deletes exactly that id and leaves only the wooden chest.
		Assert.Null(s.PlayerManager.Data_Chests.GetEntryBy_A(id));
		Assert.Equal(1, s.PlayerManager.Data_Chests.EntriesCount());
	}

	[Fact]
	public void Job_G13_SpecialChest_ReadyAdGivesRewardAndRestartsSavedTimer()
	{
		Scene s = World.Start();
		RewardSpecialADChest c = s.TreasureRewardsWindow.SpecialChest;
		Assert.True(c.Chest_Special_GO.activeSelf);
		Assert.Equal("1h", c.HoursToUnlock_Text.text);
		// The special chest starts claimable, with a 1h label.
		Assert.Equal(SS.READY_TO_BE_CLAIMED, c.ChestState);
		Assert.True(c.Open_GO.activeSelf);

		// With the ad stub ready and finishing by default, a tap grants at least 50 credits and 2
		// Blood, then restarts a 60-minute timer.
		c.ChestButton.onClick.Invoke();
		Assert.True(s.PlayerManager.Credits >= 50);
		Assert.Equal(2, s.PlayerManager.Blood);
		Assert.StartsWith("Bonus content!", Message(s));
		Assert.Equal(SS.UNLOCKING_IN_PROGRESS, c.ChestState);
		double minutes = (DateTime.FromBinary(c.OpeningTime) - DateTime.Now).TotalMinutes;
		// The range allows for the frames that pass after the tap.
		Assert.InRange(minutes, 59.9, 60.1);

		long time = c.OpeningTime;
		s = World.Start(World.DataDir);
		c = s.TreasureRewardsWindow.SpecialChest;
		Assert.Equal(time, (long)c.OpeningTime);
		Assert.Equal(SS.UNLOCKING_IN_PROGRESS, c.ChestState);
		Assert.True(c.Clock_GO.activeSelf);

		c.OpeningTime = DateTime.Now.AddSeconds(1).ToBinary();
		// Until runs real time as well as frames, because the chest compares OpeningTime against
		// DateTime.Now.
		Assert.True(World.Until(() => c.ChestState == SS.READY_TO_BE_CLAIMED, 5f));
		Assert.True(c.Open_GO.activeSelf);
	}

	[Fact]
	public void Rules_SpecialChest_UnfinishedAdGivesNothing_NoAdOffersTwoBlood()
	{
		Scene s = World.Start();
		RewardSpecialADChest c = s.TreasureRewardsWindow.SpecialChest;
		PlayerManager pm = s.PlayerManager;
		try
		{
			// Advertisement.Result and Ready are static switches; the finally block restores them
			// for later tests, which run one at a time. A skipped ad grants nothing and leaves the
			// chest claimable.
			Advertisement.Result = ShowResult.Skipped;
			c.ChestButton.onClick.Invoke();
			Assert.Equal(0, pm.Credits);
			Assert.Equal(SS.READY_TO_BE_CLAIMED, c.ChestState);
			Advertisement.Result = ShowResult.Finished;

			// With no ad ready, the tap opens a purchase prompt for 2 Blood instead. Cancel
			// changes nothing.
			Advertisement.Ready = false;
			c.ChestButton.onClick.Invoke();
			Assert.True(s.PromptWindow.gameObject.activeSelf);
			Assert.Equal("Purchase", s.PromptWindow.Title_Text.text);
			Assert.Contains("2 Blood", s.PromptWindow.Body_Text.text);
			Tap(s.PromptWindow.gameObject, "Cancel_Button");
			Assert.False(s.PromptWindow.gameObject.activeSelf);
			Assert.Equal(SS.READY_TO_BE_CLAIMED, c.ChestState);

			// 1 Blood is below the 2 price, so the purchase is refused and the chest stays ready.
			pm.Blood = 1;
			c.ChestButton.onClick.Invoke();
			Tap(s.PromptWindow.gameObject, "Ok_Button");
			Assert.Equal("Not enough Blood!", Message(s));
			Assert.Equal(1, pm.Blood);
			Assert.Equal(SS.READY_TO_BE_CLAIMED, c.ChestState);

			pm.Blood = 3;
			c.ChestButton.onClick.Invoke();
			Tap(s.PromptWindow.gameObject, "Ok_Button");
			// Trace: 3 − 2 spent + 2 rewarded = 3 Blood. The new end time is saved under
			// SpecialChest_UnlockTime.
			Assert.Equal(3 - 2 + 2, pm.Blood);
			Assert.True(pm.Credits >= 50);
			Assert.Equal(SS.UNLOCKING_IN_PROGRESS, c.ChestState);
			Assert.Equal((long)c.OpeningTime, BrivaVia.Lantelin.Saver.Game.Load<long>("SpecialChest_UnlockTime"));

			// Taps while the timer runs do nothing.
			c.ChestButton.onClick.Invoke();
			Assert.False(s.PromptWindow.gameObject.activeSelf);
		}
		finally
		{
			Advertisement.Ready = true;
			Advertisement.Result = ShowResult.Finished;
		}
	}
}
