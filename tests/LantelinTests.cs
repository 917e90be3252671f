// Lantelin services through the scene the host builds, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BrivaVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LantelinTests
{
	/// <summary>
	/// Invariant culture keeps "1,244", "1,234,567", float saving and TimeSpan.Parse independent of
	/// the machine's settings, since xUnit may run the facts on any thread.
	/// </summary>
	public LantelinTests()
	{
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>
	/// Shorthand for the Lantelin saver, so facts can write saved keys directly (forged deadlines,
	/// next game days) before a Restart reads them back.
	/// </summary>
	static AbstractSaver Save { get { return BrivaVia.Lantelin.Saver.Lantelin; } }

	// Console output (Debug.Log, OpenURL, Analytics) while the action runs.
	public static string Log(Action a)
	{
		// Console.Out is put back in the finally block, so output is restored even when the action
		// throws, for example when an assert inside it fails.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	// A fresh scene on the same data folder, with PlayerPrefs read back from its file.
	public static Scene Restart()
	{
		// The current folder is read before stopping and handed to World.Start, so the new scene
		// loads what the old one saved.
		string dir = World.DataDir;
		World.Stop();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", World.NewDataDir());
		PlayerPrefs.HasKey("");
		return World.Start(dir);
	}

	public static T Named<T>(string name) where T : Component
	{
		// FindObjectsOfType returns only active objects, and First throws when no object of that
		// name exists, so a missing stat object fails the fact right here.
		return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.gameObject.name == name);
	}

	static void Tap(GameObject root, string name)
	{
		// Passing true includes inactive children, so a button under a hidden panel is still
		// found; onClick.Invoke runs the listeners directly, without checking whether the button
		// is interactable.
		root.GetComponentsInChildren<Button>(true).First(b => b.gameObject.name == name).onClick.Invoke();
	}

	static void SetDeadline(string timer, DateTime at)
	{
		// Writes the deadline as DateTime.ToBinary under the timer's save key; a deadline in the
		// past followed by Restart simulates the game being closed while the timer was due.
		Save.Save<long>(at.ToBinary(), "Timer.TimerAction." + timer + ".nextActionDateTime");
	}

	// Serves a folder; on dispose the scene stops and in-flight downloads end before the server.
	sealed class Served : IDisposable
	{
		public readonly FileServer Server;
		public Served(string folder = null) { Server = new FileServer(folder); }
		public void Dispose()
		{
			World.Stop();
			System.Threading.Thread.Sleep(200);
			Server.Dispose();
		}
	}

	static string CopyServer()
	{
		// Copies every file under the repository's server folder into a fresh data folder, keeping
		// relative paths and creating subfolders, so a fact can edit or delete files such as
		// master.txt without touching the repository.
		string src = Path.Combine(FileServer.RepoRoot(), "stubs", "server"), dst = World.NewDataDir();
		foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
		{
			string t = Path.Combine(dst, Path.GetRelativePath(src, f));
			Directory.CreateDirectory(Path.GetDirectoryName(t));
			File.Copy(f, t);
		}
		return dst;
	}

	[Fact]
	public void Job_L1_CurrencyChange_ClampedSavedCountedShown()
	{
		World.Start();
		Currency gold = BrivaVia.Lantelin.Currency.Gold;
		Text label = UnityEngine.Object.FindObjectsOfType<CurrencyLabel>().First(l => l.gold).text;
		Assert.Equal("10", label.text);
		gold.Amount += 1234;
		Assert.Equal("1,244", label.text);
		gold.Amount -= 5000;
		Assert.Equal(0, gold.Amount);
		Assert.Equal("0", label.text);

		Restart();
		Assert.Equal(0, BrivaVia.Lantelin.Currency.Gold.Amount);
		Assert.Equal(1234, Named<Stat_Int>("Stat_GoldEarned").Overall);
		Assert.Equal(1244, Named<Stat_Int>("Stat_GoldSpent").Overall);
		Assert.Equal(10, BrivaVia.Lantelin.Currency.Gems.Amount);
	}

	[Fact]
	public void Job_L2_SpendEnergy_TimerRefillsAcrossRestart()
	{
		World.Start();
		Energy food = BrivaVia.Lantelin.Energy.Food;
		Text count = UnityEngine.Object.FindObjectOfType<EnergyLabel>().text;
		Text time = UnityEngine.Object.FindObjectOfType<EnergyTimeLabel>().text;
		// Food starts full at 5/5, and a full pool shows MAX instead of a countdown.
		Assert.Equal("5/5", count.text);
		Assert.Equal("MAX", time.text);

		food.CurrentAmount -= 3;
		World.Wait(1.1f);
		Assert.Equal("2/5", count.text);
		// The span is 2 minutes, so about one second after spending, the countdown reads 01:59 or
		// 01:58.
		Assert.Matches("^01:5[89]$", time.text);

		// Closed for three minutes with a 2 min span: one span missed plus the due one.
		SetDeadline("Energy.Food", DateTime.Now.AddMinutes(-3));
		Restart();
		World.Wait(1.1f);
		food = BrivaVia.Lantelin.Energy.Food;
		// Two spans ready on top of 2 gives 4. The next refill keeps the forged deadline's grid:
		// −3 + 2×2 = +1 minute, hence 55–60 s.
		Assert.Equal(4, food.CurrentAmount);
		Assert.Equal("4/5", UnityEngine.Object.FindObjectOfType<EnergyLabel>().text.text);
		Assert.InRange(food.SecondsToReplenish, 55, 60);

		// Five minutes overdue gives two missed spans plus the due one, 3 refills; 4 + 3 is capped
		// at 5. At the cap SecondsToReplenish is −1 and the label shows MAX.
		SetDeadline("Energy.Food", DateTime.Now.AddMinutes(-5));
		Restart();
		World.Wait(1.1f);
		food = BrivaVia.Lantelin.Energy.Food;
		Assert.Equal(5, food.CurrentAmount);
		Assert.Equal(-1, food.SecondsToReplenish);
		Assert.Equal("MAX", UnityEngine.Object.FindObjectOfType<EnergyTimeLabel>().text.text);
	}

	[Fact]
	public void Job_L3_Timer_RegisterStartStop_Saved()
	{
		World.Start();
		// A newly registered timer is not running until StartTimer is called.
		TimerAction t = BrivaVia.Lantelin.Timer.RegisterTimer("Test", new TimerSpan { minutes = 1, seconds = 0 });
		Assert.False(t.IsRunning);
		BrivaVia.Lantelin.Timer.StartTimer(t);
		Assert.InRange(t.GetRemainingSecondsToAction(), 58, 60);

		Restart();
		Assert.True(BrivaVia.Lantelin.Timer.ExistsTimer("Test"));
		t = BrivaVia.Lantelin.Timer.GetTimer("Test");
		Assert.True(t.IsRunning);
		Assert.InRange(t.GetRemainingSecondsToAction(), 55, 60);
		// Starting a running timer again saves its new deadline.
		SetDeadline("Test", DateTime.Now.AddSeconds(10));
		// Starting again replaces the forged 10 s deadline with a full minute from now, so after
		// Restart 55–60 s remain, not 10 s or less.
		BrivaVia.Lantelin.Timer.StartTimer(t);
		Restart();
		t = BrivaVia.Lantelin.Timer.GetTimer("Test");
		Assert.InRange(t.GetRemainingSecondsToAction(), 55, 60);
		BrivaVia.Lantelin.Timer.StopTimer(t);

		Restart();
		// StopTimer is saved too: the timer comes back registered but not running.
		Assert.False(BrivaVia.Lantelin.Timer.GetTimer("Test").IsRunning);
	}

	[Fact]
	public void Rules_L3_TimerCatchUp_CountsMissedSpans()
	{
		World.Start();
		BrivaVia.Timer timer = BrivaVia.Lantelin.Timer;
		timer.StartTimer(timer.RegisterTimer("Run", new TimerSpan { seconds = 10 }));
		TimerAction stopped = timer.RegisterTimer("Stopped", new TimerSpan { seconds = 10 });
		timer.StartTimer(stopped);
		// Stopped after starting, so its forged overdue deadline below must not fire.
		timer.StopTimer(stopped);
		// A second registration keeps the first span.
		Assert.Same(stopped, timer.RegisterTimer("Stopped", new TimerSpan { seconds = 99 }));
		SetDeadline("Run", DateTime.Now.AddSeconds(-25));
		SetDeadline("Stopped", DateTime.Now.AddSeconds(-25));

		Restart();
		List<int> run = new List<int>(), stop = new List<int>();
		// Handlers are attached right after Restart and before any frame runs, so the catch-up
		// firing in the first second is seen. ActionReady passes the number of actions due.
		BrivaVia.Lantelin.Timer.GetTimer("Run").ActionReady += run.Add;
		BrivaVia.Lantelin.Timer.GetTimer("Stopped").ActionReady += stop.Add;
		World.Wait(1.1f);
		// 25 s overdue on a 10 s span: two whole spans missed plus the due one; next deadline
		// stays on the old grid (5 s ahead).
		Assert.Equal(new[] { 3 }, run);
		Assert.Empty(stop);
		Assert.InRange(BrivaVia.Lantelin.Timer.GetTimer("Run").GetRemainingSecondsToAction(), 3, 5);
		World.Wait(1f);
		// Another second brings no further call, so the catch-up fires once and then waits for the
		// next grid point.
		Assert.Single(run);

		// A handler that restarts its timer keeps the full span, and one that registers another
		// timer leaves the checks running.
		SetDeadline("Run", DateTime.Now.AddSeconds(-1));
		Restart();
		timer = BrivaVia.Lantelin.Timer;
		TimerAction again = timer.GetTimer("Run");
		bool lateFired = false;
		// Inside the handler the timer restarts itself and a new timer is registered while the
		// checks are running.
		again.ActionReady += n => { timer.StartTimer(again); timer.StartTimer(timer.RegisterTimer("Late", new TimerSpan { seconds = 1 })); };
		World.Wait(1.1f);
		Assert.InRange(again.GetRemainingSecondsToAction(), 8, 10);
		timer.GetTimer("Late").ActionReady += n => lateFired = true;
		// Deadlines are DateTime.Now values, so a real 1.1 s sleep lets Late's 1 s deadline pass
		// before the next frames run the checks.
		System.Threading.Thread.Sleep(1100);
		World.Wait(1.1f);
		Assert.True(lateFired);

		// Energy takes only what fits: 3 of 5 and 4 ready gives 5.
		BrivaVia.Lantelin.Energy.Food.CurrentAmount = 3;
		// Seven minutes on a 2-minute span: floor(7/2) = 3 missed plus the due one makes the 4
		// ready.
		SetDeadline("Energy.Food", DateTime.Now.AddMinutes(-7));
		Restart();
		World.Wait(1.1f);
		Assert.Equal(5, BrivaVia.Lantelin.Energy.Food.CurrentAmount);
	}

	[Fact]
	public void Job_L4_ClaimAchievementTiers_PaysAdvancesSaves()
	{
		Scene s = World.Start();
		Achievement_Int a = (Achievement_Int)s.Achievements[0];
		Currency gold = BrivaVia.Lantelin.Currency.Gold, gems = BrivaVia.Lantelin.Currency.Gems;
		Tap(s.Base_Screen, "Claim_Button");
		// Claiming tier 0 through the button pays 10 gold, raising the starting 10 to 20.
		Assert.Equal(20, gold.Amount);
		Assert.Equal(1, a.CurrentTier);
		// The payout counts toward tier 1 (limit 10).
		Assert.True(a.Completed);
		a.Claim();
		Assert.Equal(40, gold.Amount);
		Assert.Equal(2, a.CurrentTier);
		// With a limit of 1000 the tier is not complete, so the claim pays nothing and gems stay
		// at their starting 10. At limit 30 it is complete and pays 5 gems.
		a.tiers[2].limit = 1000;
		a.Claim();
		Assert.Equal(10, gems.Amount);
		a.tiers[2].limit = 30;
		a.Claim();
		Assert.Equal(15, gems.Amount);
		Assert.True(a.CurrentTierClaimed);
		// The last tier is already claimed, so a further claim pays nothing.
		a.Claim();
		Assert.Equal(15, gems.Amount);

		s = Restart();
		a = (Achievement_Int)s.Achievements[0];
		// Tier, claimed flag and gems all come back from the save.
		Assert.Equal(2, a.CurrentTier);
		Assert.True(a.CurrentTierClaimed);
		Assert.Equal(15, BrivaVia.Lantelin.Currency.Gems.Amount);
	}

	static string Redeem(Scene s, string code)
	{
		CodeRedeemerPanel p = s.CodeRedeemerPanel;
		Tap(p.gameObject, "RedeemCode_Button");
		// Hiding the previous result first makes the wait below see only this attempt's result.
		p.redeeemResultGO.SetActive(false);
		p.codeInput.text = code;
		Assert.True(p.redeemButton.interactable);
		Tap(p.panel, "Redeem_Button");
		// The button stays locked while the request is in flight.
		Assert.False(p.redeemButton.interactable);
		Assert.True(World.Until(() => p.redeeemResultGO.activeSelf));
		return p.redeeemResultText.text;
	}

	static Scene OpenBase(Scene s)
	{
		// Leaves the battle view through its back button, then lets two frames pass before the
		// facts use the panels opened from there.
		s.MenuManager.BackButton_Battle.GetComponent<Button>().onClick.Invoke();
		World.Frames(2);
		return s;
	}

	[Fact]
	public void Job_L5_RedeemCodes_GiveBloodCreditsDoubleGold()
	{
		using (new Served())
		{
			Scene s = OpenBase(World.Start());
			PlayerManager pm = PlayerManager.instance;
			int blood = pm.Blood, credits = pm.Credits;
			Assert.Equal("Success! 50 blood", Redeem(s, "blood50"));
			Assert.Equal(blood + 50, pm.Blood);
			Redeem(s, "DOUBLEGOLD");
			Assert.True(pm.HasDoubleGold);
			Assert.Equal("Success! 500 credits", Redeem(s, "CREDITS500"));
			// The message shows the code's 500, but after DOUBLEGOLD the credits grant is doubled
			// to 1000.
			Assert.Equal(credits + 1000, pm.Credits);
			World.Wait(2.1f);
			// About two seconds after a result, the code field is cleared.
			Assert.Equal("", s.CodeRedeemerPanel.codeInput.text);

			s = OpenBase(Restart());
			Assert.True(PlayerManager.instance.HasDoubleGold);
			Assert.Equal(blood + 50, PlayerManager.instance.Blood);
			// "BLOOD50" matches the earlier "blood50", so matching ignores case, and the redeemed
			// list survives Restart.
			Assert.Equal("Code already redeemed", Redeem(s, "BLOOD50"));
		}
	}

	[Fact]
	public void Rules_L5_CodeRefusals_GiveNothing()
	{
		using (new Served())
		{
			Scene s = OpenBase(World.Start());
			int blood = PlayerManager.instance.Blood;
			Assert.Equal("Not a valid code", Redeem(s, "NOPE"));
			// Log wraps the whole redeem, so the refusal reason written to the console while the
			// request runs can be checked.
			Assert.Contains("Filtered by validity", Log(() => Assert.Equal("Not a valid code", Redeem(s, "OLDCODE"))));
			Assert.Contains("Filtered by Platform", Log(() => Assert.Equal("Not a valid code", Redeem(s, "IOSONLY"))));
			Redeem(s, "BLOOD50");
			Assert.Equal("Code already redeemed", Redeem(s, "BLOOD50"));
			// The repeat attempt granted nothing: blood rose by 50 only once.
			Assert.Equal(blood + 50, PlayerManager.instance.Blood);
		}
		string dir = World.NewDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "Lantelin", "Codes"));
		// A cut-off JSON file makes the server reply unparseable. Deleting it afterwards gives the
		// empty-reply path. Neither grants blood.
		File.WriteAllText(Path.Combine(dir, "Lantelin", "Codes", "codes.txt"), "{\"Codes\":[{\"version\":1,");
		using (new Served(dir))
		{
			Scene s = OpenBase(World.Start());
			int blood = PlayerManager.instance.Blood;
			Assert.Equal("Data can not be parsed", Redeem(s, "BLOOD50"));
			File.Delete(Path.Combine(dir, "Lantelin", "Codes", "codes.txt"));
			Assert.Equal("Null data", Redeem(s, "BLOOD50"));
			Assert.Equal(blood, PlayerManager.instance.Blood);
		}
	}

	[Fact]
	public void Job_L6_CustomData_HandedToCallers()
	{
		CustomData.CustomDataData early = null, late = null, failed = null;
		bool failedCalled = false;
		using (new Served())
		{
			World.Start();
			CustomData cd = BrivaVia.Lantelin.Social.Server.CustomData;
			cd.CallActionAfterLoad(d => early = d);
			Assert.True(World.Until(() => early != null));
			Assert.Equal(new[] { true, false }, early.custom_bools);
			Assert.Equal(new[] { 1, 25 }, early.custom_ints);
			Assert.Equal(new[] { 0.5f, 2.5f }, early.custom_floats);
			Assert.Equal(new[] { "hello", "world" }, early.custom_strings);
			cd.CallActionAfterLoad(d => late = d);
			// A caller that registers after loading gets the same loaded object at once, without a
			// second download.
			Assert.Same(early, late);
		}
		using (new Served(World.NewDataDir()))
		{
			World.Start();
			// Served from an empty folder, the load fails; the callback is still called, with
			// null.
			BrivaVia.Lantelin.Social.Server.CustomData.CallActionAfterLoad(d => { failed = d; failedCalled = true; });
			Assert.True(World.Until(() => failedCalled));
			Assert.Null(failed);
		}
	}

	[Fact]
	public void Job_L7_NewGamePromotion_LinkResolvesAndRewards()
	{
		string dir = CopyServer();
		using (Served srv = new Served(dir))
		{
			string master = Path.Combine(dir, "Lantelin", "NewGame", "master.txt");
			// master.txt holds a fixed local address, which is rewritten to the running server's
			// Url so the icon and link requests reach this server.
			File.WriteAllText(master, File.ReadAllText(master).Replace("http://127.0.0.1:8000/", srv.Server.Url));
			Scene s = World.Start();
			SocialPanel sp = s.SocialPanel;
			Assert.True(World.Until(() => sp.gamePanel.activeSelf));
			Assert.Equal("New Game", sp.gameName.text);
			Assert.Equal("Our new game is out.", sp.gameDescription.text);
			Assert.Equal("30", sp.gameLinkRewardText.text);
			// A sprite is set on the icon, showing the icon download completed.
			Assert.Equal(1, sp.gameIcon.sprite.texture.width);
			Tap(sp.gamePanel, "GameCancel_Button");
			Assert.False(sp.gamePanel.activeSelf);

			sp = Restart().SocialPanel;
			// Cancel does not resolve the promotion: the next start shows it again.
			Assert.True(World.Until(() => sp.gamePanel.activeSelf));
			int blood = PlayerManager.instance.Blood;
			string log = Log(() => Tap(sp.gamePanel, "GameLink_Button"));
			Assert.Contains("OpenURL: https://play.example/newgame", log);
			Assert.False(sp.gamePanel.activeSelf);
			// The link opens the URL, closes the panel and pays 30 blood.
			Assert.Equal(blood + 30, PlayerManager.instance.Blood);

			// Resolved: the next start goes on to the messages.
			sp = Restart().SocialPanel;
			Assert.True(World.Until(() => sp.messagePanel.activeSelf));
			Assert.False(sp.gamePanel.activeSelf);
		}
	}

	[Fact]
	public void Job_L8_ServerMessages_AppSpecificThenGeneral()
	{
		string dir = CopyServer();
		// Without master.txt there is no promotion, so the first start goes straight to the
		// messages.
		File.Delete(Path.Combine(dir, "Lantelin", "NewGame", "master.txt"));
		using (new Served(dir))
		{
			SocialPanel sp = World.Start().SocialPanel;
			Assert.True(World.Until(() => sp.messagePanel.activeSelf));
			Assert.Equal("Update", sp.messageSubject.text);
			// The app-specific message comes first; it has a link button and no got-it button.
			Assert.True(sp.messageLinkButton.activeSelf);
			Assert.False(sp.messageGotItButton.activeSelf);
			int blood = PlayerManager.instance.Blood;
			string log = Log(() => Tap(sp.messagePanel, "MessageLink_Button"));
			Assert.Contains("OpenURL: https://play.example/game", log);
			Assert.Equal(blood + 30, PlayerManager.instance.Blood);
			Assert.False(sp.messagePanel.activeSelf);

			sp = Restart().SocialPanel;
			Assert.True(World.Until(() => sp.messagePanel.activeSelf));
			Assert.Equal("Hello", sp.messageSubject.text);
			// Once the link is used, the general message follows; it offers got-it.
			Assert.True(sp.messageGotItButton.activeSelf);
			Tap(sp.messagePanel, "MessageCancel_Button");
			Assert.False(sp.messagePanel.activeSelf);
			Assert.Equal(blood + 30, PlayerManager.instance.Blood);

			// Cancel resolves nothing; got-it does.
			sp = Restart().SocialPanel;
			Assert.True(World.Until(() => sp.messagePanel.activeSelf));
			Assert.DoesNotContain("OpenURL", Log(() => Tap(sp.messagePanel, "MessageGotIt_Button")));
			// Got-it pays the same 30 blood without opening any URL.
			Assert.Equal(blood + 60, PlayerManager.instance.Blood);
			sp = Restart().SocialPanel;
			// After got-it no message is left, so the panel stays closed for the whole second.
			Assert.False(World.Until(() => sp.messagePanel.activeSelf, 1f));
		}
	}

	[Fact]
	public void Job_L9_SocialButtonsAndRateMe_OpenUrls()
	{
		Scene s = World.Start();
		// Each button first logs an analytics event for its network, then opens its URL.
		string log = Log(() => { foreach (SocialButton b in s.SocialButtons) b.GetComponent<Button>().onClick.Invoke(); });
		Assert.Contains("Analytics.CustomEvent Social.Twitter", log);
		Assert.Contains("OpenURL: http://twitter.com/ExampleStudio", log);
		Assert.Contains("Analytics.CustomEvent Social.Facebook", log);
		Assert.Contains("OpenURL: http://www.facebook.com/pages/Example-Studio/000000000000000", log);
		Assert.Contains("Analytics.CustomEvent Social.Web", log);
		Assert.Contains("OpenURL: http://www.studio.example", log);
		Assert.Contains("Analytics.CustomEvent Social.MoreGames", log);
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=Example+Studio", log);
		BrivaVia.Lantelin.Social.twitterUrl = "";
		// With an empty URL, Tapped logs nothing at all, not even the analytics event.
		Assert.Equal("", Log(() => s.SocialButtons[0].Tapped()));

		Assert.False(BrivaVia.Lantelin.RateMe.AlreadyRated);
		s.RateMe_Panel.SetActive(true);
		Assert.Contains("OpenURL: market://details?id=YOUR_PACKAGE_NAME", Log(() => Tap(s.RateMe_Panel, "Rate_Button")));
		Assert.False(s.RateMe_Panel.activeSelf);
		Restart();
		// Rating is saved, so the flag survives Restart.
		Assert.True(BrivaVia.Lantelin.RateMe.AlreadyRated);
	}

	[Fact]
	public void Job_L10_RewardPaths_ClaimAdvanceSaved()
	{
		World.Start();
		DailyRewardPath daily = BrivaVia.Lantelin.SignUp.DailyRewardPath;
		int claims = 0;
		daily.CurrentRewardClaimedEvent += () => claims++;
		daily.SetNextDay();
		// Moving to the next day before any claim does not advance the path.
		Assert.Equal(0, daily.CurrentReward);
		daily.ClaimCurrentReward();
		daily.ClaimCurrentReward();
		// A second claim of the same reward is ignored and raises no event.
		Assert.Equal(1, claims);
		daily.SetNextDay();
		Assert.True(daily.IsRewardClaimable(1));
		Restart();
		daily = BrivaVia.Lantelin.SignUp.DailyRewardPath;
		Assert.Equal(1, daily.CurrentReward);
		Assert.True(daily.IsRewardClaimed(0));
		// After Restart the path sits on reward 1: reward 0 is claimed and reward 1 is not yet.
		Assert.False(daily.CurrentRewardClaimed);

		RewardPath path = new GameObject("RewardPath").AddComponent<RewardPath>();
		path.ClaimCurrentReward();
		Assert.True(path.IsRewardClaimed(0));
		// Claimed, but the next game day is still ahead.
		Restart();
		path = new GameObject("RewardPath").AddComponent<RewardPath>();
		Assert.Equal(0, path.CurrentReward);
		// A next game day one minute in the past lets the following start advance the path to
		// reward 1, unclaimed.
		Save.Save<long>(DateTime.Now.AddMinutes(-1).ToBinary(), "NextGameDayChecker_Hours.SignUp_RewardPath_Hours.nextGameDay");
		Restart();
		path = new GameObject("RewardPath").AddComponent<RewardPath>();
		Assert.Equal(1, path.CurrentReward);
		Assert.False(path.IsRewardClaimed(1));
	}

	[Fact]
	public void Rules_L10_CyclicPathsWrap()
	{
		World.Start();
		DailyRewardPath daily = BrivaVia.Lantelin.SignUp.DailyRewardPath;
		daily.cyclic = true;
		daily.rewardPathLength = 2;
		daily.ClaimCurrentReward();
		daily.SetNextDay();
		daily.ClaimCurrentReward();
		daily.SetNextDay();
		// With length 2, advancing past index 1 wraps to 0 and clears the claimed flag of reward
		// 0.
		Assert.Equal(0, daily.CurrentReward);
		Assert.False(daily.IsRewardClaimed(0));

		string key = "NextGameDayChecker_Hours.SignUp_RewardPath_Hours.nextGameDay";
		Save.Save(1, "SignUp.RewardPath.currentReward");
		Save.Save(1, "SignUp.RewardPath.lastRewardClaimed");
		Save.Save<long>(DateTime.Now.AddMinutes(-1).ToBinary(), key);
		GameObject go = new GameObject("RewardPath");
		// Unity does not run Awake or OnEnable for a component added to an inactive object, so
		// cyclic and length are set before the component does anything on its own. The saved
		// reward 1 is the last index of a 2-long path, so advancing from it wraps to 0, unclaimed.
		go.SetActive(false);
		RewardPath path = go.AddComponent<RewardPath>();
		path.cyclic = true;
		path.rewardPathLength = 2;
		Assert.Equal(0, path.CurrentReward);
		Assert.False(path.IsRewardClaimed(0));
	}

	[Fact]
	public void Job_L11_TimeCheckers_AndFreeChestLabel()
	{
		World.Start();
		Text label = UnityEngine.Object.FindObjectOfType<NextGameDayHoursTimeLabel>().text;
		// Free chests are ready at the first start, so the countdown shows zero.
		Assert.Equal("00:00:00", label.text);
		NextGameDayChecker_Hours free = BrivaVia.Lantelin.NextTimeChecker.FreeChests;
		Assert.True(free.IsNextGameDay());
		free.SetCheckAtNow();
		Assert.False(free.IsNextGameDay());
		DateTime now = DateTime.Now;
		// Seconds to the next 8-hour boundary, e.g. at 13:20, 13/8*8 + 8 = 16, and 16:00 − 13:20 =
		// 9600 s.
		int expected = (int)(now.Date.AddHours(now.Hour / 8 * 8 + 8) - now).TotalSeconds;
		Assert.InRange(free.GetSecondToNextGameDay(), expected - 2, expected);
		World.Wait(1.1f);
		Assert.InRange((int)TimeSpan.Parse(label.text).TotalSeconds, expected - 3, expected);

		NextDayChecker day = new GameObject("Day").AddComponent<NextDayChecker>();
		Assert.True(day.IsNextDay());
		day.SetCheckAtNow();
		// The hour check is one hour old and the minute check one minute in the future, so after
		// Restart only the hour checker reports a new period.
		Save.Save<long>(DateTime.Now.AddHours(-1).ToBinary(), "NextTimeChecker.Hour.Hour.lastCheck");
		Save.Save<long>(DateTime.Now.AddMinutes(1).ToBinary(), "NextTimeChecker.Minute.Minute.lastCheck");
		Restart();
		World.Wait(1.1f);
		// The range widens to 5 s because time passed during Restart.
		Assert.InRange((int)TimeSpan.Parse(UnityEngine.Object.FindObjectOfType<NextGameDayHoursTimeLabel>().text.text).TotalSeconds, expected - 5, expected);
		Assert.False(BrivaVia.Lantelin.NextTimeChecker.FreeChests.IsNextGameDay());
		Assert.False(new GameObject("Day").AddComponent<NextDayChecker>().IsNextDay());
		Assert.True(new GameObject("Hour").AddComponent<NextHourChecker>().IsNextHour());
		Assert.False(new GameObject("Minute").AddComponent<NextMinuteChecker>().IsNextMinute());
	}

	[Fact]
	public void Job_L12_Savers_ValuesListsDictionaries_ReadBackAfterRestart()
	{
		World.Start();
		// The same keys are written through both saver kinds. The tags keep them apart, so each
		// must read back its own values.
		foreach (bool obscured in new[] { true, false })
		{
			AbstractSaver s = Saver(obscured);
			s.Save(7, "i");
			s.Save(1.5f, "f");
			s.Save("text", "s");
			s.Save(true, "b");
			s.Save(new List<string> { "a", "b" }, "list");
			s.Save(new Dictionary<string, int> { { "x", 1 }, { "y", 2 } }, "dict");
		}
		Restart();
		foreach (bool obscured in new[] { true, false })
		{
			AbstractSaver s = Saver(obscured);
			Assert.Equal(7, s.Load<int>("i"));
			Assert.Equal(1.5f, s.Load<float>("f"));
			Assert.Equal("text", s.Load<string>("s"));
			Assert.True(s.Load<bool>("b"));
			Assert.Equal(new[] { "a", "b" }, s.LoadList<string>("list"));
			Assert.Equal(2, s.LoadDictionary<string, int>("dict")["y"]);
			// A key never saved loads as an empty list, not null.
			Assert.Empty(s.LoadList<int>("none"));
		}
	}

	static AbstractSaver Saver(bool obscured)
	{
		// Each call makes a new object. Savers with the same tag read the same stored keys, so one
		// made after Restart sees what an earlier one wrote.
		GameObject go = new GameObject("Saver");
		if (obscured)
		{
			SaverObscuredPrefs o = go.AddComponent<SaverObscuredPrefs>();
			o.saveTag = "Obscured";
			return o;
		}
		SaverPlayerPrefs p = go.AddComponent<SaverPlayerPrefs>();
		p.saveTag = "Plain";
		return p;
	}

	[Fact]
	public void Rules_L12_LongValues_KeptByObscuredOnly()
	{
		World.Start();
		// ToBinary of a local time is far outside the int range, so a narrowing store would show
		// up here.
		long big = DateTime.Now.ToBinary();
		Saver(true).Save(big, "long");
		Saver(true).Save(new List<long> { big, -5 }, "longs");
		Saver(false).Save(big, "long");
		Restart();
		Assert.Equal(big, Saver(true).Load<long>("long"));
		Assert.Equal(new[] { big, -5 }, Saver(true).LoadList<long>("longs"));
		// SaverPlayerPrefs keeps int, float, string and bool only.
		Assert.False(Saver(false).Exists("long"));
		// A key that does not exist loads as the type's default, 0.
		Assert.Equal(0, Saver(false).Load<long>("long"));
		// The two tags do not share keys.
		Assert.False(Saver(false).Exists("i"));
		Saver(true).Save(3, "i");
		Assert.False(Saver(false).Exists("i"));
	}

	[Fact]
	public void Job_L13_Utils_FormatsAndCalendarChecks()
	{
		World.Start();
		LantelinUtils u = BrivaVia.Lantelin.Utils;
		// 90061 s is 1 day, 1 h, 1 min and 1 s, shown as days:hours:minutes:seconds.
		Assert.Equal("01:01:01:01", u.GetFormattedTime(90061));
		Assert.Equal("01:01:01", u.GetFormattedTime(3661));
		Assert.Equal("--:--", u.GetFormattedTime(-1));
		// The hours form folds days into hours: 90061 s is 25:01:01. 3725 s in the minutes form is
		// 62 min 5 s.
		Assert.Equal("25:01:01", u.GetFormattedTime_Hours(90061));
		Assert.Equal("62:05", u.GetFormattedTime_Minutes(3725));
		Assert.Equal("--:--", u.GetFormattedTime_Minutes(-1));
		Assert.Equal("1,234,567", u.GetFormatedAmount(1234567));
		DateTime t = new DateTime(2024, 1, 31, 23, 59, 30);
		// The first argument is the later time. t is 31 January at 23:59:30, so one day later is
		// February, the next month, while 30 days earlier is still January.
		Assert.True(u.IsAtLeastNextMonth(t.AddDays(1), t));
		Assert.False(u.IsAtLeastNextMonth(t, t.AddDays(-30)));
		// One minute after t crosses midnight, so it counts as the next day; 23 hours earlier is
		// 00:59:30 on the same day. A later second argument gives false.
		Assert.True(u.IsAtLeastNextDay(t.AddMinutes(1), t));
		Assert.False(u.IsAtLeastNextDay(t, t.AddHours(-23)));
		Assert.False(u.IsAtLeastNextDay(t, t.AddYears(1)));
		// 31 s after t is 00:00:01, a new hour; 59 minutes earlier is 23:00:30, the same hour.
		Assert.True(u.IsAtLeastNextHour(t.AddSeconds(31), t));
		Assert.False(u.IsAtLeastNextHour(t, t.AddMinutes(-59)));
		// 10:00:59 to 10:01:00 is one second apart but crosses a minute boundary; t + 29 s is
		// 23:59:59, still the same minute.
		Assert.True(u.IsAtLeastNextMinute(new DateTime(2024, 1, 1, 10, 1, 0), new DateTime(2024, 1, 1, 10, 0, 59)));
		Assert.False(u.IsAtLeastNextMinute(t.AddSeconds(29), t));
		Assert.True(u.ElapsedAtLeastXHours(t.AddHours(5.5), t, 5));
		Assert.False(u.ElapsedAtLeastXHours(t.AddHours(5.5), t, 6));
	}

	[Fact]
	public void Job_L14_PFTable_ParseLookUpChangeWriteBack()
	{
		PF_ListWithObject table = new PF_ListWithObject();
		// With no string set, there is no list yet.
		Assert.Null(table.GetItems_List());
		// Entries end with ';' and their fields end with ':'; here there are two entries of four
		// numbers each.
		table.Items_string = "0:1:0:0:;3:2:5:0:;";
		PF_ListWithObject.Entry e = table.GetEntryBy_A(3);
		Assert.Equal(2, e.Get_B_int());
		e.Set_C(5000000000L);
		// Lookup by int and by long returns the same entry object, and a value beyond the int
		// range is kept.
		Assert.Same(e, table.GetEntryBy_A(3L));
		Assert.Null(table.GetEntryBy_A(9));
		table.AddEntry(new PF_ListWithObject.Entry(7, 8, 9, 10));
		table.RemoveEntry(table.GetEntry(0));
		// Changes made through entries, AddEntry and RemoveEntry are written back into
		// Items_string.
		Assert.Equal("3:2:5000000000:0:;7:8:9:10:;", table.Items_string);
	}

	[Fact]
	public void Rules_L14_PFTables_ParseEdges()
	{
		// The empty segment is skipped. The short entry is padded with empty fields and the fifth
		// field of the long one is dropped, as the rewritten string shows.
		PF_ListWithObject table = new PF_ListWithObject { Items_string = "7:8;;1:2:3:4:5:;" };
		Assert.Equal(2, table.EntriesCount());
		Assert.Equal("", table.GetEntry(0).Get_C());
		Assert.Equal("7:8:::;1:2:3:4:;", table.Items_string);

		PF_List list = new PF_List();
		Assert.Null(list.GetItems_List());
		list.Items_string = "a;;b;";
		Assert.Equal(new[] { "a", "b" }, list.GetItems_List());
		// The returned list is live: adding to it rewrites Items_string, and the empty segment is
		// gone.
		list.GetItems_List().Add("c");
		Assert.Equal("a;b;c;", list.Items_string);

		PF_ListWithProps props = new PF_ListWithProps { Items_string = "1:2:3:;;4:5:;" };
		// The second argument is the position compared, so (4, 0) finds the row starting with 4.
		// No row has 9 at position 1, giving null.
		Assert.Equal(new[] { 4, 5 }, props.GetPropsForItem(4, 0));
		Assert.Null(props.GetPropsForItem(9, 1));
		// The returned array is live: changing it rewrites the row, and the empty segment is
		// dropped on writing.
		props.GetPropsForItem(2, 1)[2] = 6;
		Assert.Equal("1:2:6:;4:5:;", props.Items_string);

		PF_ListWithProps_Long longs = new PF_ListWithProps_Long { Items_string = "5000000000:1:;" };
		// Values beyond the int range survive both parsing and writing back.
		Assert.Equal(new[] { 5000000000L, 1L }, longs.GetPropsForItem(1L, 1));
		Assert.Equal("5000000000:1:;", longs.Items_string);
	}
}
