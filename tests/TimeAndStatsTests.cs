// Game time services, the plain Timer, BehaviouralMonitor and stats.
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Drives a Timer from a scene object's Update with game time, as the Timer expects.
public class TimerDriver : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before the first Update; Drive does this right after AddComponent.
	/// </summary>
	public global::Timer timer;
	/// <summary>
	/// Passes the game time per frame, which is 0 while paused; yet the RealTime timer below still
	/// fires while paused.
	/// </summary>
	void Update() { timer.Update(Services.GameTime.tpf); }
}

public class TimeAndStatsTests
{
	/// <summary>
	/// xUnit makes a new instance for each case, so this runs every time. It makes float.Parse and
	/// the logged numbers use "." as the decimal separator.
	/// </summary>
	public TimeAndStatsTests()
	{
		CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
	}

	[Fact]
	public void Job_G16_GameTime_PauseSpeedNullAndDecorators()
	{
		World.Start();
		ITimeService t = Services.GameTime;
		Assert.IsType<TimeServiceStandard>(t);
		// For example, a 0.1 s frame at speed 0.5 gives tpf 0.05. Pausing twice still reads 0, and
		// unpausing brings back 0.05.
		Application.RunFrame(0.1f);
		Assert.Equal(0.1f, t.tpf, 4);
		t.Speed = 0.5f;
		Assert.Equal(0.05f, t.tpf, 4);
		t.Pause = true;
		t.Pause = true;
		Assert.Equal(0f, t.tpf);
		t.Pause = false;
		Assert.Equal(0.05f, t.tpf, 4);
		// A speed set while paused applies on unpause.
		t.Pause = true;
		// Speed 2 set during the pause gives 0.1 × 2 = 0.2 once unpaused.
		t.Speed = 2f;
		Assert.Equal(0f, t.tpf);
		t.Pause = false;
		Assert.Equal(0.2f, t.tpf, 4);

		// The debug wrapper logs the old and new speed and passes the change through to t.
		ITimeService d = TimeServiceDebug.FromTimeService(t);
		Assert.Contains("TimeServiceDebug - Speed Set from: 2, to: 3", LantelinTests.Log(() => d.Speed = 3f));
		Assert.Equal(3f, t.Speed);
		// The profiler wrapper counts every read, so the read just below plus the logged one make
		// "Calls: 2". Its value is 0.1 × 3 = 0.3, and setting Pause through it reaches t.
		ITimeService p = TimeServiceProfiler.FromService("tpf", t);
		float tpf = p.tpf;
		string log = LantelinTests.Log(() => tpf = p.tpf);
		Assert.Equal(0.3f, tpf, 4);
		Assert.Contains("tpf - OverallTime: ", log);
		Assert.Contains("Calls: 2", log);
		p.Pause = true;
		Assert.True(t.Pause);

		// Two marked spans of 0.5 s and 0.25 s give 750 ms overall and a 375 ms average, each
		// checked within 1 ms.
		SimpleProfiler.Instance.MarkStart("x");
		Application.RunFrame(0.5f);
		SimpleProfiler.Instance.MarkEnd("x");
		SimpleProfiler.Instance.MarkStart("x");
		Application.RunFrame(0.25f);
		SimpleProfiler.Instance.MarkEnd("x");
		Match m = Regex.Match(LantelinTests.Log(SimpleProfiler.Instance.Print), @"x - OverallTime: ([\d.]+)ms, Calls: 2, Average: ([\d.]+)ms");
		Assert.InRange(float.Parse(m.Groups[1].Value), 749f, 751f);
		Assert.InRange(float.Parse(m.Groups[2].Value), 374f, 376f);

		// Registering null installs a service that ignores both setters and reports 0 tpf, 0 speed
		// and not paused.
		Services.RegisterGameTime(null);
		Services.GameTime.Speed = 5f;
		Services.GameTime.Pause = true;
		Assert.Equal(0f, Services.GameTime.tpf);
		Assert.Equal(0f, Services.GameTime.Speed);
		Assert.False(Services.GameTime.Pause);
	}

	[Fact]
	public void Job_G16_GradualCounter_AnimatesOverGameTime()
	{
		World.Start();
		GameObject go = new GameObject("Counter");
		Text text = go.AddComponent<Text>();
		UI_GradualCounter c = go.AddComponent<UI_GradualCounter>();
		World.Frames(1);
		c.LabelRoundedToInt = true;
		// With Animate off, the label jumps straight to the value.
		c.Animate = false;
		c.Value = 0;
		Assert.Equal("0", text.text);
		c.Animate = true;
		c.Value = 100;
		// Two 0.25 s frames reach 50, and four paused frames change nothing. One 0.25 s frame at
		// speed 2 is 0.5 s of game time, which reaches 100, and the counter disables itself.
		World.Frames(2, 0.25f);
		Assert.Equal("50", text.text);
		Services.GameTime.Pause = true;
		World.Frames(4, 0.25f);
		Assert.Equal("50", text.text);
		Services.GameTime.Pause = false;
		Services.GameTime.Speed = 2f;
		World.Frames(1, 0.25f);
		Assert.Equal("100", text.text);
		Assert.False(c.enabled);
	}

	/// <summary>
	/// Each timer gets its own driver object and is returned so a setup chain can continue.
	/// </summary>
	static global::Timer Drive(global::Timer t)
	{
		new GameObject("TimerDriver").AddComponent<TimerDriver>().timer = t;
		return t;
	}

	[Fact]
	public void Job_G17_Timer_OneShotRepeatingScaledAndReal()
	{
		World.Start();
		int once = 0, repeat = 0, real = 0;
		// Sets up a one-shot 1 s timer, a repeating 0.5 s timer and a repeating real-time 1 s
		// timer. After 0.9 s only the repeating one has fired; after 1.1 s all three have, the
		// repeating one twice.
		global::Timer a = Drive(new global::Timer { Time = 1f });
		a.TimeIsUpEvent += () => once++;
		a.UpdatingMono = Object.FindObjectOfType<TimerDriver>();
		Drive(new global::Timer { AutoOff = false, Time = 0.5f }).TimeIsUpEvent += () => repeat++;
		Drive(new global::Timer { AutoOff = false, RealTime = true, Time = 1f }).TimeIsUpEvent += () => real++;
		World.Frames(9, 0.1f);
		Assert.Equal(new[] { 0, 1, 0 }, new[] { once, repeat, real });
		World.Frames(2, 0.1f);
		Assert.Equal(new[] { 1, 2, 1 }, new[] { once, repeat, real });
		// The one-shot timer turns itself off and disables its UpdatingMono.
		Assert.False(a.Active);
		Assert.False(a.UpdatingMono.enabled);
		// Paused game time stops the scaled timers, not the real-time one.
		Services.GameTime.Pause = true;
		World.Frames(10, 0.1f);
		Assert.Equal(new[] { 1, 2, 2 }, new[] { once, repeat, real });
	}

	[Fact]
	public void Rules_G17_Timer_RemapCarryAndInactive()
	{
		int fired = 0;
		// Worked case: updating 2 of 4 s leaves half, and RemapTime(10) keeps that half, giving 5.
		// Updating 5.5 then fires once and carries the 0.5 overshoot, leaving 10 − 0.5 = 9.5.
		global::Timer t = new global::Timer { AutoOff = false, Time = 4f };
		t.TimeIsUpEvent += () => fired++;
		t.Update(2f);
		t.RemapTime(10f);
		Assert.Equal(5f, t.RemainingTime);
		t.Update(5.5f);
		Assert.Equal(1, fired);
		Assert.Equal(9.5f, t.RemainingTime);
		// An inactive timer ignores even a 20 s update.
		t.Active = false;
		t.Update(20f);
		Assert.Equal(1, fired);
		t.Active = true;
		// Loading 1 s as the remaining time makes the next 1 s update fire.
		t.LoadRemainingTime(1f);
		t.Update(1f);
		Assert.Equal(2, fired);
	}

	[Fact]
	public void Job_G20_AlwaysFineMonitor_RaisesFine()
	{
		BehaviouralMonitor m = BehaviouralMonitor.AlwaysFine();
		// The first check runs before any handler is attached; after that, only the fine handler
		// may be raised.
		m.CheckPlayerBehaviour();
		int fine = 0, other = 0;
		m.PlayerFineEvent += () => fine++;
		m.PlayerSuspiciousEvent += () => other++;
		m.PlayerCheaterEvent += () => other++;
		m.CheckFailedEvent += e => other++;
		m.CheckPlayerBehaviour();
		Assert.Equal(1, fine);
		Assert.Equal(0, other);
	}

	[Fact]
	public void Job_G21_Stats_AddSaveAndReset()
	{
		World.Start();
		// Values written before Restart must be reloaded from what was saved.
		LantelinTests.Named<Stat_Int>("Stat_GoldEarned").Add(7);
		LantelinTests.Named<Stat_Float>("Stat_PlayTime").Add(1.5f);
		LantelinTests.Named<Stat_Bool>("Stat_Rated").SetTrue();
		LantelinTests.Restart();
		Stat_Int gold = LantelinTests.Named<Stat_Int>("Stat_GoldEarned");
		Stat_Float play = LantelinTests.Named<Stat_Float>("Stat_PlayTime");
		Stat_Bool rated = LantelinTests.Named<Stat_Bool>("Stat_Rated");
		// 7 saved earlier plus 3 now gives 10, both daily and overall.
		gold.Add(3);
		Assert.Equal(10, gold.Daily);
		Assert.Equal(10, gold.Overall);
		Assert.Equal(1.5f, play.Daily);
		Assert.True(rated.Daily);

		// ResetDaily clears only the daily values, and that stays so after another Restart.
		BrivaVia.Lantelin.Stats.ResetDaily();
		Assert.Equal(new object[] { 0, 10, 0f, 1.5f, false, true }, new object[] { gold.Daily, gold.Overall, play.Daily, play.Overall, rated.Daily, rated.Overall });

		LantelinTests.Restart();
		gold = LantelinTests.Named<Stat_Int>("Stat_GoldEarned");
		play = LantelinTests.Named<Stat_Float>("Stat_PlayTime");
		rated = LantelinTests.Named<Stat_Bool>("Stat_Rated");
		Assert.Equal(new object[] { 0, 10, 0f, 1.5f, false, true }, new object[] { gold.Daily, gold.Overall, play.Daily, play.Overall, rated.Daily, rated.Overall });
		// ResetOverall zeroes the overall values.
		BrivaVia.Lantelin.Stats.ResetOverall();
		Assert.Equal(new object[] { 0, 0f, false }, new object[] { gold.Overall, play.Overall, rated.Overall });
	}

	[Fact]
	public void Rules_G21_DailyHistory_NewestFirstClampedSaved()
	{
		World.Start();
		Stat_Int gold = LantelinTests.Named<Stat_Int>("Stat_GoldEarned");
		// With a history length of 2, each ResetDaily pushes that day's total newest first. Days
		// of 1, 2 and 3 give "3;2;", and 1 is dropped.
		gold.historyDailyLength = 2;
		for (int i = 1; i <= 3; i++)
		{
			gold.Add(i);
			BrivaVia.Lantelin.Stats.ResetDaily();
		}
		string key = "Stats_Stat_GoldEarned_historyDaily";
		Assert.Equal("3;2;", BrivaVia.Lantelin.Saver.Lantelin.Load<string>(key));
		// After Restart, day 4 and ResetAll give "4;3;2;". Three entries are kept, so the limit
		// set on the earlier instance no longer applies, and ResetAll also zeroes Overall.
		LantelinTests.Restart();
		LantelinTests.Named<Stat_Int>("Stat_GoldEarned").Add(4);
		BrivaVia.Lantelin.Stats.ResetAll();
		Assert.Equal("4;3;2;", BrivaVia.Lantelin.Saver.Lantelin.Load<string>(key));
		Assert.Equal(0, LantelinTests.Named<Stat_Int>("Stat_GoldEarned").Overall);
	}
}
