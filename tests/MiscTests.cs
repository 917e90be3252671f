// Tooltips and the tap blocker, sounds, lifecycle helpers, effects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiscTests
{
	/// <summary>
	/// Searches the root and all its descendants, inactive ones included, and returns the first
	/// component of type T whose object name matches exactly. A missing name throws instead of
	/// returning null, so a renamed object fails at the lookup.
	/// </summary>
	static T Find<T>(GameObject root, string name) where T : Component
	{
		foreach (T c in root.GetComponentsInChildren<T>(true))
			if (c.name == name) return c;
		throw new Exception("no " + name);
	}

	/// <summary>
	/// An object made under an inactive parent stays inactive until the parent is switched on, so
	/// Unity runs its Awake only then; several cases below use this to set fields first.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	[Fact]
	public void Job_G14_Tooltips_StaticDynamicClose_TapBlockerHidesAfterItsTime()
	{
		Scene s = World.Start();
		Button info = Find<Button>(s.Root, "CreditsInfo_Button");
		TooltipCaller caller = info.GetComponent<TooltipCaller>();
		// Clicking the info button summons the fixed-text tooltip, which must sit on the front
		// screen canvas with its header hidden.
		info.onClick.Invoke();
		Tooltip fixedText = caller.SummonedTooltip;
		Assert.True(fixedText != null);
		Assert.Same(s.MenuManager.FrontScreenCanvas.transform, fixedText.transform.parent);
		Assert.StartsWith("Credits are found", fixedText.Body_Text.text);
		Assert.False(fixedText.Header_Text.gameObject.activeSelf);

		// Showing a dynamic tooltip makes SummonedTooltip point to the new instance, so the fixed
		// one is no longer the caller's tracked tooltip.
		caller.ShowDynamicTooltip("Hello trooper");
		Tooltip dynamic = caller.SummonedTooltip;
		Assert.Equal("Hello trooper", dynamic.Body_Text.text);
		// The hide sound is stopped first, so isPlaying afterwards proves that DestroyTooltip
		// started it.
		s.AudioManager.HideTooltip.Stop();
		caller.DestroyTooltip();
		// Unity's Destroy takes effect at the end of the frame, so a frame must pass before the
		// destroyed tooltip compares equal to null. The fixed tooltip survives, showing
		// DestroyTooltip only removes the one it tracks.
		World.Frames(1);
		Assert.True(dynamic == null);
		Assert.True(s.AudioManager.HideTooltip.isPlaying);
		Assert.True(fixedText != null);
		Find<Button>(fixedText.gameObject, "Close_Button").onClick.Invoke();
		World.Frames(1);
		Assert.True(fixedText == null);

		// A 1 s blocker is still up at 0.8 s and gone by 1.2 s, which brackets its hide time
		// without depending on the exact frame.
		s.TapBlocker.ShowTapBlocker(1f);
		Assert.True(s.TapBlocker.gameObject.activeSelf);
		World.Wait(0.8f);
		Assert.True(s.TapBlocker.gameObject.activeSelf);
		World.Wait(0.4f);
		Assert.False(s.TapBlocker.gameObject.activeSelf);
	}

	/// <summary>
	/// Maps field names and enum names to one key. For example "Hit_Sound" becomes "hitsound" and
	/// then "hit", matching HIT, and "ScoreTick" and SCORE_TICK both become "scoretick".
	/// </summary>
	static string Norm(string name) { return name.Replace("_", "").ToLowerInvariant().Replace("sound", ""); }

	[Fact]
	public void Job_G15_Sounds_EveryIdPlaysItsOwnSource()
	{
		Scene s = World.Start();
		AudioManager am = s.AudioManager;
		Assert.True(am.Menu_Music.isPlaying);
		Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
		// Collects every public AudioSource field except the music. Dictionary.Add throws if two
		// fields map to the same key, and the count check then requires exactly one source per
		// AUDIO_ID.
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioSource) && f.Name != "Menu_Music")
				sources.Add(Norm(f.Name), (AudioSource)f.GetValue(am));
		Array ids = Enum.GetValues(typeof(AudioManager.AUDIO_ID));
		Assert.Equal(ids.Length, sources.Count);
		// Each name is padded with spaces, and the lookup below adds the same spaces, so one id
		// cannot match inside a longer one.
		string keepPitch = " DEATH GOGOGO SECTOR_CLEAR REPORTING_IN HEART_BEAT DOOM_DEAD MEDIC ";
		foreach (AudioManager.AUDIO_ID id in ids)
		{
			// Every source is stopped and set to pitch 2 before each play. Afterwards only the
			// requested source may be playing, and a pitch still at 2 shows PlaySound left it
			// alone; any other id must have set its pitch into 0.9 to 1.
			foreach (AudioSource a in sources.Values) { a.Stop(); a.pitch = 2f; }
			am.PlaySound(id);
			AudioSource own = sources[Norm(id.ToString())];
			foreach (AudioSource a in sources.Values)
				Assert.True(a.isPlaying == (a == own), id + " -> " + a.name);
			if (keepPitch.Contains(" " + id + " "))
				Assert.Equal(2f, own.pitch);
			else
				Assert.InRange(own.pitch, 0.9f, 1f);
		}

		am.ScoreTick.Stop();
		// With a base pitch of 1 the tick plays at 1.25, while the hit sound does not play at all
		// through this call.
		am.PlaySoundWithPitch(AudioManager.AUDIO_ID.SCORE_TICK, 1f);
		Assert.True(am.ScoreTick.isPlaying);
		Assert.Equal(1.25f, am.ScoreTick.pitch);
		am.Hit_Sound.Stop();
		am.PlaySoundWithPitch(AudioManager.AUDIO_ID.HIT, 1f);
		Assert.False(am.Hit_Sound.isPlaying);
	}

	[Fact]
	public void Job_G18_ImmortalSpawner_SpawnsOncePerRun_OneImmortals_KeptOnLoad()
	{
		// A fresh app run: the spawner's static flag starts unset.
		typeof(ImmortalSpawner).GetField("immortalsSpawned", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// After start, exactly one Immortals exists. It is the Instance, sits at the scene root,
		// carries DontDestroyOnLoad, and the spawner that made it is gone.
		Scene s = World.Start();
		Immortals[] all = UnityEngine.Object.FindObjectsOfType<Immortals>();
		Assert.Single(all);
		Immortals first = all[0];
		Assert.Same(first, Immortals.Instance);
		Assert.Null(first.transform.parent);
		Assert.NotNull(first.GetComponent<DontDestroyOnLoad>());
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ImmortalSpawner>());

		// The scene loads again: its spawner wakes, spawns nothing and goes.
		GameObject prefab = Find<Immortals>(s.Prefabs, "Immortals").gameObject;
		// Scene2 is built inactive, so the prefab field is set before the spawner's Awake runs on
		// activation. With the flag already set, the spawner spawns nothing and is destroyed
		// within one frame.
		GameObject scene2 = new GameObject("Scene2");
		scene2.SetActive(false);
		ImmortalSpawner spawner = Child(scene2, "ImmortalSpawner").AddComponent<ImmortalSpawner>();
		spawner.immortalsPrefab = prefab;
		scene2.SetActive(true);
		World.Frames(1);
		Assert.True(spawner == null);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Immortals>());

		// A second copy does not take the instance.
		UnityEngine.Object.Instantiate(prefab);
		// A copy instantiated by hand leaves Instance pointing at the first object.
		Assert.Same(first, Immortals.Instance);
	}

	[Fact]
	public void Job_G19_Effects_RandomDir_WallClickSpawnsAtHit_LightFlickers()
	{
		// Stopping the world and fixing the Random seed make the random rotation repeatable. The
		// root starts inactive so every reference is wired before any effect component wakes.
		World.Stop();
		UnityEngine.Random.InitState(3);
		GameObject root = new GameObject("FX");
		root.SetActive(false);
		WFX_Demo_RandomDir dir = Child(root, "Effect").AddComponent<WFX_Demo_RandomDir>();
		dir.min = new Vector3(10f, 20f, 30f);
		dir.max = new Vector3(40f, 50f, 60f);
		Child(root, "Main Camera").AddComponent<Camera>();
		GameObject prefabs = Child(root, "Prefabs");
		// The template particle sits under an inactive parent. FindObjectsOfType skips inactive
		// objects, so only copies spawned by a click are counted.
		prefabs.SetActive(false);
		GameObject particle = Child(prefabs, "Particle");
		particle.AddComponent<ParticleSystem>();
		WFX_Demo_New demo = Child(root, "Demo").AddComponent<WFX_Demo_New>();
		demo.particle = particle;
		GameObject wallGO = Child(root, "Wall");
		wallGO.transform.position = new Vector3(0f, 0f, 5f);
		wallGO.AddComponent<Collider>();
		WFX_Demo_Wall wall = wallGO.AddComponent<WFX_Demo_Wall>();
		wall.demo = demo;
		WFX_LightFlicker flicker = Child(root, "Light").AddComponent<WFX_LightFlicker>();
		root.SetActive(true);

		// Each Euler angle must fall inside its min to max range; the 0.01 margin absorbs float
		// rounding.
		Vector3 e = dir.transform.eulerAngles;
		Assert.InRange(e.x, 9.99f, 40.01f);
		Assert.InRange(e.y, 19.99f, 50.01f);
		Assert.InRange(e.z, 29.99f, 60.01f);

		// The mouse is at the screen origin: the ray meets the wall at (0, 0, 5), facing back.
		MethodInfo click = typeof(WFX_Demo_Wall).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
		click.Invoke(wall, null);
		ParticleSystem[] spawned = UnityEngine.Object.FindObjectsOfType<ParticleSystem>();
		Assert.Single(spawned);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, 5f), spawned[0].transform.position) < 0.001f);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, -1f), spawned[0].transform.forward) < 0.001f);
		// After the wall turns 90 degrees, a second click leaves the count of active particle
		// systems at one.
		wallGO.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		click.Invoke(wall, null);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>());

		// Toggles every 0.05 s (plus the frame that ends the wait): 50 frames of 0.01 s.
		Light light = flicker.GetComponent<Light>();
		// The frames cover 0.5 s. A strict 0.05 s period gives 10 flips, and the extra frame per
		// wait stretches the period to about 0.06 s, giving about 8; hence the range 8 to 11.
		int flips = 0;
		bool last = light.enabled;
		for (int i = 0; i < 50; i++)
		{
			World.Frames(1, 0.01f);
			if (light.enabled != last) { flips++; last = light.enabled; }
		}
		Assert.InRange(flips, 8, 11);
		World.Stop();
	}
}
