// The game's scene, built in code as the Unity editor would hold it: the root is made inactive,
// every object is created under it with its inspector values and button links, then the root is
// activated (Awake/OnEnable now, Start on the first frame). Prefabs are templates under an
// inactive holder. Art is blank: a Sprite named after its field.
using System;
using System.Collections.Generic;
using System.Reflection;
using BrivaVia;
using Doom_Namespace;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The built scene: its root and the components the program and the tests reach for.
/// </summary>
public class Scene
{
	/// <summary>
	/// The object every built object hangs under; Build keeps it inactive until its very last step,
	/// so no component here wakes before its fields are wired.
	/// </summary>
	public GameObject Root;
	/// <summary>
	/// Inactive holder for the templates, so the map piece, enemy, tooltip and other templates
	/// under it stay inactive in the hierarchy even after the root turns on.
	/// </summary>
	public GameObject Prefabs;

	/// <summary>
	/// Set by BuildLantelin; Saver, Stats and Achievements below are the same objects that the
	/// Lantelin component's own fields point to.
	/// </summary>
	public Lantelin Lantelin;
	public SaverManager Saver;
	public StatsManager Stats;
	public AbstractAchievement[] Achievements;

	/// <summary>
	/// The six managers, each on its own child of the Managers object, created in this field order.
	/// </summary>
	public PlayerManager PlayerManager;
	public PrefabManager PrefabManager;
	public MenuManager MenuManager;
	public MapManager MapManager;
	public CombatManager CombatManager;
	public AudioManager AudioManager;

	/// <summary>
	/// Map_Screen starts active, Combat_Screen and Base_Screen inactive; the map's
	/// BackButton_Battle and the base's Play_Button swap Map_Screen and Base_Screen.
	/// </summary>
	public GameObject Map_Screen;
	public GameObject Combat_Screen;
	public GameObject Base_Screen;

	/// <summary>
	/// MessageWindow, PromptWindow and ChestInfo start inactive with FullScreenPanel on their own
	/// object; SectorOverview carries it on its OverviewPanel_GO child, and TreasureRewardsWindow
	/// carries none.
	/// </summary>
	public MessageWindow MessageWindow;
	public PromptWindow PromptWindow;
	public TreasureRewardsWindow TreasureRewardsWindow;
	public ChestInfo ChestInfo;
	public SectorOverview SectorOverview;
	/// <summary>
	/// Starts inactive; while one is found, the host's TappableButtons returns no buttons at all.
	/// </summary>
	public TapBlocker TapBlocker;
	public GameObject RateMe_Panel;

	/// <summary>
	/// Sits on the base screen; its Panel child starts hidden and carries FullScreenPanel.
	/// </summary>
	public CodeRedeemerPanel CodeRedeemerPanel;
	public SocialPanel SocialPanel;
	/// <summary>
	/// Initialized here because BuildUI adds to it instead of assigning it; it gets four entries in
	/// the order the base screen creates them.
	/// </summary>
	public List<SocialButton> SocialButtons = new List<SocialButton>();
}

/// <summary>
/// Marks a window drawn over the whole screen: while it is shown, its backdrop takes the taps on
/// what lies beneath it, as a full-screen panel does in the game.
/// </summary>
public class FullScreenPanel : MonoBehaviour
{
}

/// <summary>
/// Builds the whole scene in one static pass; the Add-based helpers work only inside Build, while
/// `built` holds a list.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Base of the studio-server URLs: env GAME_SERVER_URL, default http://127.0.0.1:8000/.
	/// </summary>
	public static string ServerUrl
	{
		// The environment variable is read anew on each use, while the URLs set in BuildLantelin
		// keep whatever value it had during Build.
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if (string.IsNullOrEmpty(url))
				url = "http://127.0.0.1:8000/";
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	/// <summary>
	/// Every component made through Add during a Build, so FillBlanks can visit them; null outside
	/// Build, where Add would throw a NullReferenceException.
	/// </summary>
	static List<Component> built;

	public static Scene Build()
	{
		// A fresh list per Build; a second call makes a second, separate root with its own list.
		built = new List<Component>();
		Scene s = new Scene();

		GameObject root = new GameObject("Scene");
		// Made inactive before any child exists, so components added below get neither Awake nor
		// OnEnable until the root is activated at the end.
		root.SetActive(false);
		s.Root = root;
		// The holder is inactive too, so its templates stay asleep after the root turns on.
		s.Prefabs = Go("Prefabs", root, false);

		// Order matters as in a Unity scene file: Awake runs down the hierarchy, and the
		// services and managers must be up before the UI's OnEnable uses them.
		Add<ServicesInitializer>(Go("ServicesInitializer", root));
		// Runs before BuildUI, which needs s.Achievements for the achievement rows and
		// s.Lantelin.rateMe for the rate panel.
		BuildLantelin(s, root);

		// Children in the order PrefabManager, PlayerManager, MenuManager, MapManager,
		// CombatManager, AudioManager, which is also their hierarchy order.
		GameObject managers = Go("Managers", root);
		s.PrefabManager = Child<PrefabManager>(managers, "PrefabManager");
		s.PlayerManager = Child<PlayerManager>(managers, "PlayerManager");
		s.MenuManager = Child<MenuManager>(managers, "MenuManager");
		s.MapManager = Child<MapManager>(managers, "MapManager");
		s.CombatManager = Child<CombatManager>(managers, "CombatManager");
		s.AudioManager = Child<AudioManager>(managers, "AudioManager");
		// Every public AudioSource field of AudioManager gets its own child named after the field,
		// so a new field needs no change here.
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioSource))
				f.SetValue(s.AudioManager, Child<AudioSource>(s.AudioManager.gameObject, f.Name));

		GameObject camera = Go("Main Camera", root);
		Add<Camera>(camera);
		// CameraShake lives on the camera object but is reached through the PrefabManager field.
		s.PrefabManager.CameraShake = Add<CameraShake>(camera);

		// BuildPrefabs fills PrefabManager and MenuManager fields, so it must follow the managers;
		// it touches no UI object.
		BuildPrefabs(s);
		BuildUI(s, root);

		ImmortalSpawner spawner = Child<ImmortalSpawner>(root, "ImmortalSpawner");
		// Built under the inactive prefab holder, so the spawner receives a template, not a live
		// object.
		GameObject immortals = Go("Immortals", s.Prefabs);
		Add<Immortals>(immortals);
		Add<DontDestroyOnLoad>(immortals);
		spawner.immortalsPrefab = immortals;

		// Runs after all wiring, so only fields left null are filled, and before `built` is
		// cleared and the root woken, so Awake never meets those fields empty.
		FillBlanks();
		// From here Add and the helpers built on it throw until the next Build.
		built = null;

		root.SetActive(true);
		return s;
	}

	////////////////// LANTELIN

	static void BuildLantelin(Scene s, GameObject root)
	{
		// The Lantelin object follows ServicesInitializer under the root; every Lantelin service
		// below is one of its children.
		GameObject go = Go("Lantelin", root);
		Lantelin lantelin = Add<Lantelin>(go);
		s.Lantelin = lantelin;
		lantelin.utils = Child<LantelinUtils>(go, "Utils");

		// Both slots keep long values (timers and dates are saved as long).
		SaverManager saver = Child<SaverManager>(go, "Saver");
		// Two SaverObscuredPrefs under the Saver, differing only in saveTag; the SaverManager
		// reaches them through its Lantelin and Game fields.
		SaverObscuredPrefs lantelinSaver = Child<SaverObscuredPrefs>(saver.gameObject, "LantelinSaver");
		lantelinSaver.saveTag = "Lantelin";
		SaverObscuredPrefs gameSaver = Child<SaverObscuredPrefs>(saver.gameObject, "GameSaver");
		gameSaver.saveTag = "Game";
		saver.Lantelin = lantelinSaver;
		saver.Game = gameSaver;
		lantelin.saver = saver;
		s.Saver = saver;

		lantelin.timer = Child<BrivaVia.Timer>(go, "Timer");

		StatsManager stats = Child<StatsManager>(go, "Stats");
		// Earned and spent stats for both currencies; only the gold-earned stat logs a daily
		// history.
		Stat_Int goldEarned = Child<Stat_Int>(stats.gameObject, "Stat_GoldEarned");
		Stat_Int goldSpent = Child<Stat_Int>(stats.gameObject, "Stat_GoldSpent");
		Stat_Int gemsEarned = Child<Stat_Int>(stats.gameObject, "Stat_GemsEarned");
		Stat_Int gemsSpent = Child<Stat_Int>(stats.gameObject, "Stat_GemsSpent");
		goldEarned.logHistoryDaily = true;
		// Play time is the source stat of the time achievement below.
		Stat_Float playTime = Child<Stat_Float>(stats.gameObject, "Stat_PlayTime");
		Child<Stat_Bool>(stats.gameObject, "Stat_Rated");
		// Only the gold-spent stat goes on a StatsManager field; the others are reached through
		// the currencies and achievements.
		stats.goldSpent = goldSpent;
		lantelin.stats = stats;
		s.Stats = stats;

		CurrencyManager currency = Child<CurrencyManager>(go, "Currency");
		// Each currency points its increase and decrease stats at the matching pair above, so the
		// gold-earned stat is shared by the gold currency and the gold achievement.
		currency.Gold = Child<Currency>(currency.gameObject, "Gold");
		currency.Gold.stat_Inc = goldEarned;
		currency.Gold.stat_Dec = goldSpent;
		currency.Gems = Child<Currency>(currency.gameObject, "Gems");
		currency.Gems.stat_Inc = gemsEarned;
		currency.Gems.stat_Dec = gemsSpent;
		lantelin.currency = currency;

		EnergyManager energy = Child<EnergyManager>(go, "Energy");
		energy.Food = Child<Energy>(energy.gameObject, "Food");
		// Food replenishes on a span of two minutes and zero seconds.
		energy.Food.replenishDuration = new TimerSpan { minutes = 2, seconds = 0 };
		lantelin.energy = energy;

		SignUp signUp = Child<SignUp>(go, "SignUp");
		signUp.DailyRewardPath = Child<DailyRewardPath>(signUp.gameObject, "DailyRewardPath");
		lantelin.signUp = signUp;

		// Two hour-based day checkers, one for the sign-up reward path and one named FreeChests.
		NextTimeChecker checker = Child<NextTimeChecker>(go, "NextTimeChecker");
		checker.SignUp_RewardPath_Hours = Child<NextGameDayChecker_Hours>(checker.gameObject, "SignUp_RewardPath_Hours");
		checker.FreeChests = Child<NextGameDayChecker_Hours>(checker.gameObject, "FreeChests");
		lantelin.nextTimeChecker = checker;

		lantelin.rateMe = Child<RateMe>(go, "RateMe");

		SocialManager social = Child<SocialManager>(go, "Social");
		SocialServer server = Child<SocialServer>(social.gameObject, "Server");
		social.Server = server;
		server.NewGame = Child<NewGame>(server.gameObject, "NewGame");
		// Each download URL is fixed here from ServerUrl; changing GAME_SERVER_URL after Build
		// does not move them.
		server.NewGame.masterUrl = ServerUrl + "Lantelin/NewGame/master.txt";
		server.MessageReceiver = Child<MessageReceiver>(server.gameObject, "MessageReceiver");
		// Two messengers under MessageReceiver, one with the shared message file and one with the
		// app-specific file.
		server.MessageReceiver.messangerAll = Child<Messenger>(server.MessageReceiver.gameObject, "Messenger_All");
		server.MessageReceiver.messangerAll.messageUrl = ServerUrl + "Lantelin/Messaging/message_all.txt";
		server.MessageReceiver.messangerAppSpecific = Child<Messenger>(server.MessageReceiver.gameObject, "Messenger_App");
		server.MessageReceiver.messangerAppSpecific.messageUrl = ServerUrl + "Lantelin/Messaging/message_app.txt";
		server.CustomData = Child<CustomData>(server.gameObject, "CustomData");
		server.CustomData.customDataUrl = ServerUrl + "Lantelin/CustomData/customData.txt";
		server.CodeRedeemer = Child<CodeRedeemer>(server.gameObject, "CodeRedeemer");
		server.CodeRedeemer.url = ServerUrl + "Lantelin/Codes/codes.txt";
		lantelin.social = social;

		// Tiers pay into a currency; the first is complete at once, and each payout counts
		// toward the next one.
		AchievementManager achievements = Child<AchievementManager>(go, "Achievements");
		// Reads the gold-earned stat; limits 0, 10 and 30 pay 10 gold, 20 gold and then 5 gems.
		Achievement_Int goldAchievement = Child<Achievement_Int>(achievements.gameObject, "Achievement_GoldEarned");
		goldAchievement.sourceStat = goldEarned;
		goldAchievement.tiers = new Tier_Int[]
		{
			new Tier_Int { icon = Blank("GoldEarned_1_icon"), rewardCurrency = currency.Gold, name = "Gold collector I", description = "Claim your first gold", limit = 0, rewardAmount = 10 },
			new Tier_Int { icon = Blank("GoldEarned_2_icon"), rewardCurrency = currency.Gold, name = "Gold collector II", description = "Earn 10 gold", limit = 10, rewardAmount = 20 },
			new Tier_Int { icon = Blank("GoldEarned_3_icon"), rewardCurrency = currency.Gems, name = "Gold collector III", description = "Earn 30 gold", limit = 30, rewardAmount = 5 },
		};
		// A single tier with limit 0, paying 1 gem, read from the play time stat.
		Achievement_Float timeAchievement = Child<Achievement_Float>(achievements.gameObject, "Achievement_PlayTime");
		timeAchievement.sourceStat = playTime;
		timeAchievement.tiers = new Tier_Float[]
		{
			new Tier_Float { icon = Blank("PlayTime_1_icon"), rewardCurrency = currency.Gems, name = "Newcomer", description = "Start playing", limit = 0f, rewardAmount = 1 },
		};
		// This array order is also the order of the achievement rows BuildUI makes on the base
		// screen.
		achievements.Achievements = new AbstractAchievement[] { goldAchievement, timeAchievement };
		lantelin.achievements = achievements;
		s.Achievements = achievements.Achievements;
	}

	////////////////// PREFABS AND DATA

	static void BuildPrefabs(Scene s)
	{
		// Every template made below is a child of the inactive prefab holder; PrefabManager gets
		// most of them, MenuManager the perk and weapon cards.
		PrefabManager pm = s.PrefabManager;
		GameObject holder = s.Prefabs;

		pm.ElectricParticle_Prefab = Particle(holder, "ElectricParticle_Prefab");
		pm.Star_Gained_Prefab = Particle(holder, "Star_Gained_Prefab");
		pm.Blood_Particle = Particle(holder, "Blood_Particle");
		pm.CreditsGain_Projectile_Particle = Particle(holder, "CreditsGain_Projectile_Particle");
		pm.CreditsGain_Impact_Particle = Particle(holder, "CreditsGain_Impact_Particle");
		// Muzzle and impact go on no PrefabManager field: impact is handed to each weapon's data,
		// muzzle to the weapon card.
		GameObject muzzle = Particle(holder, "Muzzle_Particle");
		GameObject impact = Particle(holder, "WeaponImpact_Particle");

		// Map piece.
		GameObject piece = Go("MapPieceUI", holder);
		MapPieceUI pieceUI = Add<MapPieceUI>(piece);
		pieceUI.MapPiece_Image = Img(piece, "MapPiece_Image");
		// The five collider groups start inactive.
		pieceUI.Colliders_Narrow = Go("Colliders_Narrow", piece, false);
		pieceUI.Colliders_Turn = Go("Colliders_Turn", piece, false);
		pieceUI.Colliders_Deadend = Go("Colliders_Deadend", piece, false);
		pieceUI.Colliders_Crossroad = Go("Colliders_Crossroad", piece, false);
		pieceUI.Colliders_TRoad = Go("Colliders_TRoad", piece, false);
		// No caption, so the host's button listing names it by grid place and piece type instead.
		pieceUI.Encounter_Button = Btn(piece, "Encounter_Button", null, pieceUI.Button_Clicked);
		pieceUI.Encounter_Image = Img(pieceUI.Encounter_Button.gameObject, "Encounter_Image");
		pieceUI.Position_Text = Label(piece, "Position_Text", "");
		// Drawn over the piece while hidden, taking its taps.
		pieceUI.Hidden_Image = Img(piece, "Hidden_Image");
		// Twelve tint steps: red rises 15 and green falls 10 per step, so step 0 is (60, 200, 120)
		// and step 11 is (225, 90, 120), all within a byte.
		for (int i = 0; i < 12; i++)
			pieceUI.LevelColors.Add(new Color32((byte)(60 + i * 15), (byte)(200 - i * 10), 120, 255));
		pm.MapPieceUI_Prefab = piece;

		// Damage number.
		GameObject dmg = Go("DmgLabel", holder);
		// The damage number template, linked to the enemy template below.
		Add<DmgLabel>(dmg).Dmg_Text = Label(dmg, "Dmg_Text", "");

		// Enemy.
		GameObject enemyGO = Go("Enemy", holder);
		Enemy enemy = Add<Enemy>(enemyGO);
		// The Button sits on the enemy root itself, so the host's Label finds the Enemy with
		// GetComponent and names the button by row and column.
		Add<Button>(enemyGO).onClick.AddListener(enemy.Enemy_Clicked);
		enemy.Enemy_Image = Img(enemyGO, "Enemy_Image");
		enemy.DmgLabel_Prefab = dmg;
		pm.Enemy_Prefab = enemyGO;

		// Pickup popup: the root moves under DoomRoot when picked up and shows Popup_GO.
		GameObject popup = Go("LootPopup", holder);
		LootPopup lootPopup = Add<LootPopup>(popup);
		lootPopup.Bubble_Anim = Add<Animation>(popup);
		lootPopup.LootImage = Img(popup, "LootImage");
		// Popup_GO starts inactive and has its own Animation besides the bubble Animation on the
		// root.
		lootPopup.Popup_GO = Go("Popup_GO", popup, false);
		lootPopup.PopupAnimation = Add<Animation>(lootPopup.Popup_GO);
		lootPopup.PopupImage = Img(lootPopup.Popup_GO, "PopupImage");
		lootPopup.Amount_Text = Label(lootPopup.Popup_GO, "Amount_Text", "");
		pm.PickupPopup_Prefab = popup;

		// Perk alert.
		GameObject alert = Go("PerkAlert", holder);
		Add<PerkAlert>(alert).PerkName_Text = Label(alert, "PerkName_Text", "");
		pm.PerkAlert_Prefab = alert;

		// Tooltip: a tap on it closes it.
		GameObject tooltipGO = Go("Tooltip", holder);
		Tooltip tooltip = Add<Tooltip>(tooltipGO);
		// Marks a shown tooltip as a full-screen window, so the host counts only its buttons while
		// it is up.
		Add<FullScreenPanel>(tooltipGO);
		tooltip.Header_Text = Label(tooltipGO, "Header_Text", "");
		tooltip.Body_Text = Label(tooltipGO, "Body_Text", "");
		// No caption of its own: the tap-to-close text hangs under the button, so the host still
		// reads it as the button's label.
		Button close = Btn(tooltipGO, "Close_Button", null, tooltip.DestroySelf);
		tooltip.TapToClose_Text = Label(close.gameObject, "TapToClose_Text", "Tap to close");
		pm.TooltipPrefab = tooltipGO;

		// Perk card.
		GameObject perkCard = Go("PerkUI", holder);
		PerkUI perkUI = Add<PerkUI>(perkCard);
		// The card's TooltipCaller carries the PERKS key; the Button on the card root opens the
		// tooltip through ShowPerkTooltip.
		perkUI.tooltipCaller = Add<TooltipCaller>(perkCard);
		perkUI.tooltipCaller.Key = PrefabManager.TOOLTIP_KEY.PERKS;
		Add<Button>(perkCard).onClick.AddListener(perkUI.ShowPerkTooltip);
		perkUI.Background_Image = Img(perkCard, "Background_Image");
		perkUI.Perk_Text = Label(perkCard, "Perk_Text", "");
		perkUI.Unknown_GO = Go("Unknown_GO", perkCard);
		perkUI.Progress_Image = Img(perkCard, "Progress_Image");
		perkUI.Progress_Text = Label(perkCard, "Progress_Text", "");
		perkUI.Count_GO = Go("Count_GO", perkCard);
		perkUI.Count_Text = Label(perkUI.Count_GO, "Count_Text", "");
		perkUI.Rank_GO = Go("Rank_GO", perkCard);
		s.MenuManager.PerkUI_Prefab = perkCard;

		// Weapon card: WeaponBase with its WeaponUI.
		GameObject card = Go("WeaponCard", holder);
		// WeaponBase and WeaponUI share the card object and point at each other; the card root is
		// also the tap target through Weapon_Button.
		WeaponBase weapon = Add<WeaponBase>(card);
		WeaponUI weaponUI = Add<WeaponUI>(card);
		weapon.WeaponInCombatUI = weaponUI;
		weaponUI.Owner = weapon;
		weaponUI.Shoot_Anim = Add<Animation>(card);
		weaponUI.Weapon_Button = Add<Button>(card);
		weaponUI.Weapon_Button.onClick.AddListener(weaponUI.WeaponClicked);
		weaponUI.WeaponBack_Image = Img(card, "WeaponBack_Image");
		weaponUI.Weapon_Image = Img(card, "Weapon_Image");
		weaponUI.Model = Go("Model", card, false);
		// Unknown_GO starts inactive holding a "?" text; Model starts inactive too.
		weaponUI.Unknown_GO = Go("Unknown_GO", card, false);
		Label(weaponUI.Unknown_GO, "Unknown_Text", "?");
		GameObject ammo = Go("Ammo", card);
		weaponUI.Ammo_Image = Img(ammo, "Ammo_Image");
		weaponUI.Ammo_Text = Label(ammo, "Ammo_Text", "");
		weaponUI.LevelProgress_GO = Go("LevelProgress_GO", card);
		weaponUI.LevelProgress_Image = Img(weaponUI.LevelProgress_GO, "LevelProgress_Image");
		weaponUI.LevelProgress_Text = Label(weaponUI.LevelProgress_GO, "LevelProgress_Text", "");
		weaponUI.Rank_GO = Go("Rank_GO", card);
		weaponUI.Rank_Text = Label(weaponUI.Rank_GO, "Rank_Text", "");
		weaponUI.Upgrade_GO = Go("Upgrade_GO", card);
		// Starts inactive; the UI keeps its GameObject, not the Button, and the click goes to
		// WeaponBase rather than WeaponUI.
		Button upgrade = Btn(weaponUI.Upgrade_GO, "UpgradeButton_GO", "Upgrade", weapon.UpgradeButton_Clicked);
		upgrade.gameObject.SetActive(false);
		weaponUI.UpgradeButton_GO = upgrade.gameObject;
		weaponUI.Upgrade_Price_Text = Label(upgrade.gameObject, "Upgrade_Price_Text", "");
		weaponUI.MuzzleMarker_GO = Go("MuzzleMarker_GO", card);
		weaponUI.MuzzleParticle = muzzle;
		s.MenuManager.WeaponCard_Prefab = card;

		// Enemy data, weakest first: early areas fall to the pistol, later ones need more.
		pm.EnemiesData = new List<EnemyScriptable>();
		// One entry per enum value, so list index equals (int)type only while the values run 0, 1,
		// 2 and on without gaps.
		foreach (Enemy.ENEMY_TYPE type in Enum.GetValues(typeof(Enemy.ENEMY_TYPE)))
		{
			int i = (int)type;
			EnemyScriptable e = ScriptableObject.CreateInstance<EnemyScriptable>();
			e.name = type.ToString();
			e.Enemy_Image = Blank(type + "_Image");
			// Type 0 gets health 15–25, damage 1–2, cooldown 6.0–7.0; type 2 gets 45–65, 3–6 and
			// 5.4–6.3; both cooldown bounds reach zero at type 20.
			e.Health_Min = 15 + 15 * i;
			e.Health_Max = 25 + 20 * i;
			e.Damage_Min = 1 + i;
			e.Damage_Max = 2 + 2 * i;
			e.AttackCD_Min = 6.0f - 0.3f * i;
			e.AttackCD_Max = 7.0f - 0.35f * i;
			pm.EnemiesData.Add(e);
		}

		// Weapon data per type.
		pm.WeaponsData = new List<WeaponScriptable>
		{
			Weapon(WEAPON_TYPE.PISTOL, "Pistol", AMMO_TYPE.NONE, AudioManager.AUDIO_ID.PISTOL_IMPACT, 8, 4, 0f, 0, 0, 0, true, 0.1f, 0, impact),
			Weapon(WEAPON_TYPE.SHOTGUN, "Shotgun", AMMO_TYPE.SHELLS, AudioManager.AUDIO_ID.SHOTGUN_IMPACT, 14, 5, 1f, 20, 5, 1, false, 0.3f, 100, impact),
			Weapon(WEAPON_TYPE.MACHINEGUN, "Machinegun", AMMO_TYPE.BULLETS, AudioManager.AUDIO_ID.MACHINEGUN_IMPACT, 12, 4, 0.3f, 100, 20, 1, false, 0.1f, 150, impact),
			Weapon(WEAPON_TYPE.MINIGUN, "Minigun", AMMO_TYPE.BULLETS, AudioManager.AUDIO_ID.MINIGUN_IMPACT, 10, 4, 0.5f, 200, 40, 1, false, 0.05f, 250, impact),
			Weapon(WEAPON_TYPE.ROCKET_LAUNCHER, "Rocket Launcher", AMMO_TYPE.ROCKETS, AudioManager.AUDIO_ID.ROCKET_LAUNCHER_IMPACT, 40, 10, 0.5f, 10, 3, 1, false, 0.5f, 300, impact),
			Weapon(WEAPON_TYPE.RAILGUN, "Railgun", AMMO_TYPE.CELLS, AudioManager.AUDIO_ID.RAILGUN_IMPACT, 70, 15, 0f, 40, 10, 5, false, 0.8f, 400, impact),
			Weapon(WEAPON_TYPE.DOOMGUN, "Doomgun", AMMO_TYPE.CELLS, AudioManager.AUDIO_ID.DOOMGUN_IMPACT, 60, 15, 0f, 100, 20, 20, false, 1f, 500, impact),
		};
	}

	/// <summary>
	/// Packs one weapon's numbers; the Shotgun entry, for instance, has damage 14 plus 5, splash 1,
	/// ammo 20 plus 5, 1 per shot, pushback 0.3 and bonus price 100.
	/// </summary>
	static WeaponScriptable Weapon(WEAPON_TYPE type, string name, AMMO_TYPE ammo, AudioManager.AUDIO_ID audio,
		int damageBase, int damageIncrement, float splash, int ammoBase, int ammoIncrement, int consumption,
		bool unlimited, float pushback, int bonusPrice, GameObject impact)
	{
		WeaponScriptable w = ScriptableObject.CreateInstance<WeaponScriptable>();
		w.name = name;
		w.WeaponName = name;
		w.WeaponType = type;
		w.AmmoType = ammo;
		w.ImpactAudio = audio;
		// Blank portrait named after the enum value plus _Portrait.
		w.Portrait = Blank(type + "_Portrait");
		w.WeaponImpact_Particle = impact;
		// Follows the multiplier: true for Shotgun, Machinegun, Minigun and Rocket Launcher, false
		// where splash is 0.
		w.ShowImpactEffectOnSplashDamage = splash > 0f;
		w.DamageBase = damageBase;
		w.DamageIncrement = damageIncrement;
		w.SplashDamageMultiplier = splash;
		w.AmmoBase = ammoBase;
		w.AmmoIncrement = ammoIncrement;
		w.AmmoConsumption = consumption;
		// Only the Pistol entry passes true.
		w.HasUnlimitedAmmo = unlimited;
		w.EnemyCD_Pushback = pushback;
		w.BonusGoldPrice = bonusPrice;
		return w;
	}

	// A particle effect as the War FX prefabs come: random direction and a flickering light.
	static GameObject Particle(GameObject holder, string name)
	{
		// The particle object gets a ParticleSystem and the random-direction script; the
		// flickering-light script goes on a Light child.
		GameObject go = Go(name, holder);
		Add<ParticleSystem>(go);
		Add<WFX_Demo_RandomDir>(go);
		Add<WFX_LightFlicker>(Go("Light", go));
		return go;
	}

	////////////////// UI

	static void BuildUI(Scene s, GameObject root)
	{
		PrefabManager pm = s.PrefabManager;
		PlayerManager player = s.PlayerManager;
		MenuManager menu = s.MenuManager;
		MapManager map = s.MapManager;
		CombatManager combat = s.CombatManager;

		// Canvas children are created in draw order; the host takes the last shown FullScreenPanel
		// in hierarchy order as topmost, so later windows win.
		GameObject canvas = Go("Canvas", root);

		// Top bar: always shown.
		GameObject top = Go("TopBar", canvas);
		// Top bar texts start empty or at "0"; each currency, energy and chest-timer label gets a
		// Text on its own object.
		menu.LevelNumber_Text = Label(top, "LevelNumber_Text", "");
		player.Credits_Text = Label(top, "Credits_Text", "0");
		player.Blood_Text = Label(top, "Blood_Text", "0");
		CurrencyLabel gold = Child<CurrencyLabel>(top, "Gold_Label");
		gold.gold = true;
		gold.text = Add<Text>(gold.gameObject);
		CurrencyLabel gems = Child<CurrencyLabel>(top, "Gems_Label");
		gems.gems = true;
		gems.text = Add<Text>(gems.gameObject);
		EnergyLabel energy = Child<EnergyLabel>(top, "Energy_Label");
		energy.text = Add<Text>(energy.gameObject);
		EnergyTimeLabel energyTime = Child<EnergyTimeLabel>(top, "EnergyTime_Label");
		energyTime.text = Add<Text>(energyTime.gameObject);
		NextGameDayHoursTimeLabel freeChests = Child<NextGameDayHoursTimeLabel>(top, "FreeChests_Label");
		freeChests.freeChests = true;
		freeChests.text = Add<Text>(freeChests.gameObject);
		// Info buttons carry an "i" caption and a TooltipCaller keyed to what they explain.
		InfoButton(top, "CreditsInfo_Button", PrefabManager.TOOLTIP_KEY.CREDITS);
		InfoButton(top, "BloodInfo_Button", PrefabManager.TOOLTIP_KEY.BLOOD);

		// Map screen.
		GameObject mapScreen = Go("Map_Screen", canvas);
		pm.Map_Screen = mapScreen;
		s.Map_Screen = mapScreen;
		map.Topology_Scroll = Add<RectTransform>(Go("Topology_Scroll", mapScreen));
		map.TopologyParent_GO = Go("TopologyParent_GO", map.Topology_Scroll.gameObject);
		map.Particles_Root = Go("Particles_Root", mapScreen);
		// Topology_Scroll is a RectTransform added to its own object with TopologyParent_GO
		// inside; Spacing is set to 200.
		map.Spacing = 200;
		GameObject playerPanel = Go("PlayerPanel", mapScreen);
		menu.PlayerPanel = playerPanel;
		menu.PerksList_Root = Go("PerksList_Root", playerPanel).transform;
		menu.PlayerPanelWeapons_Root = Go("PlayerPanelWeapons_Root", playerPanel).transform;
		InfoButton(playerPanel, "PerksInfo_Button", PrefabManager.TOOLTIP_KEY.PERKS);
		Btn(playerPanel, "ClosePlayerInfo_Button", "Close player info", menu.ClosePlayerInfo);
		// This button only activates the panel; closing goes through MenuManager.ClosePlayerInfo.
		Btn(mapScreen, "PlayerInfo_Button", "Player info", () => playerPanel.SetActive(true));
		// Made without a handler because Base_Screen does not exist yet; its listener is added
		// once the base screen is built.
		GameObject back = Btn(mapScreen, "BackButton_Battle", "Base", null).gameObject;
		menu.BackButton_Battle = back;

		// Combat screen.
		GameObject combatScreen = Go("Combat_Screen", canvas, false);
		// The combat screen starts inactive, though its enemy, particle and weapon roots exist
		// from the start.
		pm.Combat_Screen = combatScreen;
		s.Combat_Screen = combatScreen;
		combat.Enemies_Root = Go("Enemies_Root", combatScreen);
		combat.Particles_Root = Go("Particles_Root", combatScreen);
		player.InCombatWeapons_Root = Go("InCombatWeapons_Root", combatScreen).transform;
		// The warning listens only while enabled, so it stays outside the screens and hears the
		// heals made on the map too; its picture shows on the combat screen.
		DeathAlert deathAlert = Child<DeathAlert>(canvas, "DeathAlert");
		// Blood_Image hangs under the combat screen but belongs to DeathAlert, and starts hidden
		// with its low-health text.
		deathAlert.Blood_Image = Img(combatScreen, "Blood_Image");
		deathAlert.Blood_Image.gameObject.SetActive(false);
		Label(deathAlert.Blood_Image.gameObject, "LowHealth_Text", "Low health!");

		// Base screen: weapons, achievements, social, codes.
		GameObject baseScreen = Go("Base_Screen", canvas, false);
		s.Base_Screen = baseScreen;
		// The map hides and the base shows; Play_Button does the reverse.
		back.GetComponent<Button>().onClick.AddListener(() => { mapScreen.SetActive(false); baseScreen.SetActive(true); });
		Btn(baseScreen, "Play_Button", "Back to the map", () => { baseScreen.SetActive(false); mapScreen.SetActive(true); });
		menu.WeaponsScreen_Root = Go("WeaponsScreen_Root", baseScreen).transform;
		InfoButton(baseScreen, "WeaponsInfo_Button", PrefabManager.TOOLTIP_KEY.WEAPONS);
		GameObject achievementsPanel = Go("Achievements", baseScreen);
		foreach (AbstractAchievement a in s.Achievements)
		{
			// One row per achievement, named after its object; the caption turns
			// Achievement_GoldEarned into "Achievement: GoldEarned", and Claim_Button calls that
			// achievement's Claim.
			GameObject row = Go(a.gameObject.name, achievementsPanel);
			Label(row, "Name_Text", a.gameObject.name.Replace("Achievement_", "Achievement: "));
			Btn(row, "Claim_Button", "Claim", a.Claim);
		}
		GameObject socialButtons = Go("SocialButtons", baseScreen);
		// Each social button sets exactly one of its four flags, the one matching its name.
		s.SocialButtons.Add(SocialBtn(socialButtons, "Twitter", true, false, false, false));
		s.SocialButtons.Add(SocialBtn(socialButtons, "Facebook", false, true, false, false));
		s.SocialButtons.Add(SocialBtn(socialButtons, "Web", false, false, true, false));
		s.SocialButtons.Add(SocialBtn(socialButtons, "MoreGames", false, false, false, true));
		BuildCodeRedeemer(s, baseScreen);

		// Reward chest slots and the special ad chest.
		GameObject chestsBar = Go("TreasureRewardsWindow", canvas);
		TreasureRewardsWindow treasure = Add<TreasureRewardsWindow>(chestsBar);
		treasure.ChestSlots = new List<RewardChest>();
		// Four slots, ChestSlot_1 to ChestSlot_4, then the special chest; the bar has no
		// FullScreenPanel, so its buttons count as tappable whenever no window is shown.
		for (int i = 1; i <= 4; i++)
			treasure.ChestSlots.Add(ChestSlot(chestsBar, "ChestSlot_" + i));
		treasure.SpecialChest = SpecialChest(chestsBar);
		InfoButton(chestsBar, "ChestsInfo_Button", PrefabManager.TOOLTIP_KEY.CHESTS);
		menu.TreasureRewardsWindow = treasure;
		s.TreasureRewardsWindow = treasure;

		// The trooper and the picked-up loot popups.
		menu.DoomRoot = Go("DoomRoot", canvas);

		// Windows.
		SectorOverview overview = Child<SectorOverview>(canvas, "SectorOverview");
		// The SectorOverview component sits on an active object; only OverviewPanel_GO starts
		// hidden and carries FullScreenPanel, so taps are confined to it only while shown.
		overview.OverviewPanel_GO = Go("OverviewPanel_GO", overview.gameObject, false);
		Add<FullScreenPanel>(overview.OverviewPanel_GO);
		GameObject op = overview.OverviewPanel_GO;
		overview.Title_Text = Label(op, "Title_Text", "");
		overview.SectorExplore_Text = Label(op, "SectorExplore_Text", "");
		overview.SectorEnemies_Text = Label(op, "SectorEnemies_Text", "");
		overview.SectorLoot_Text = Label(op, "SectorLoot_Text", "");
		overview.BonusStarReward_Text = Label(op, "BonusStarReward_Text", "");
		overview.Star_Explore = Go("Star_Explore", op);
		overview.Star_Enemy = Go("Star_Enemy", op);
		overview.Star_Loot = Go("Star_Loot", op);
		overview.GoldFromStars_StartingPosition_GO = Go("GoldFromStars_StartingPosition_GO", op);
		overview.GoldFromStars_EndPosition_GO = Go("GoldFromStars_EndPosition_GO", op);
		Btn(op, "Close_Button", "Continue", overview.CloseClicked);
		menu.SectorOverview_Window = overview;
		s.SectorOverview = overview;

		// ChestInfo starts inactive with FullScreenPanel on its root.
		s.ChestInfo = BuildChestInfo(canvas);
		menu.ChestInfoWindow = s.ChestInfo;

		// Inactive at first; while shown the host treats it as a full-screen window.
		GameObject ratePanel = Go("RateMe_Panel", canvas, false);
		Add<FullScreenPanel>(ratePanel);
		Label(ratePanel, "Question_Text", "Enjoying the game? Please rate it!");
		// As the inspector wires them: OpenRateMe, AlreadyRated = true, hide the panel.
		RateMe rateMe = s.Lantelin.rateMe;
		Btn(ratePanel, "Rate_Button", "Rate", rateMe.OpenRateMe).onClick.AddListener(() => { rateMe.AlreadyRated = true; ratePanel.SetActive(false); });
		Btn(ratePanel, "Later_Button", "Later", () => ratePanel.SetActive(false));
		menu.RateMe_Panel = ratePanel;
		s.RateMe_Panel = ratePanel;

		BuildSocialPanel(s, canvas);

		// Message and prompt windows come after the other windows, so the host ranks them above
		// those; the prompt, made last, ranks above the message.
		GameObject messageGO = Go("MessageWindow", canvas, false);
		MessageWindow message = Add<MessageWindow>(messageGO);
		Add<FullScreenPanel>(messageGO);
		message.Message_Text = Label(messageGO, "Message_Text", "");
		message.Detail_Text = Label(messageGO, "Detail_Text", "");
		message.Close_Button = Btn(messageGO, "Close_Button", "OK", message.CloseClicked);
		menu.MessageWindow = message;
		s.MessageWindow = message;

		GameObject promptGO = Go("PromptWindow", canvas, false);
		PromptWindow prompt = Add<PromptWindow>(promptGO);
		Add<FullScreenPanel>(promptGO);
		prompt.Title_Text = Label(promptGO, "Title_Text", "");
		prompt.Body_Text = Label(promptGO, "Body_Text", "");
		Btn(promptGO, "Ok_Button", "OK", prompt.OkClicked);
		Btn(promptGO, "Cancel_Button", "Cancel", prompt.CancelClicked);
		menu.PromptWindow = prompt;
		s.PromptWindow = prompt;

		// Starts hidden; MenuManager receives it as TapBlockerScript.
		TapBlocker tapBlocker = Child<TapBlocker>(canvas, "TapBlocker");
		tapBlocker.gameObject.SetActive(false);
		menu.TapBlockerScript = tapBlocker;
		s.TapBlocker = tapBlocker;

		// Tooltips and perk alerts go on top.
		menu.FrontScreenCanvas = Go("FrontScreenCanvas", canvas);
	}

	static void InfoButton(GameObject parent, string name, PrefabManager.TOOLTIP_KEY key)
	{
		// Caption "i"; the tap goes to the TooltipCaller's ShowStaticTooltip.
		Button b = Btn(parent, name, "i", null);
		TooltipCaller caller = Add<TooltipCaller>(b.gameObject);
		caller.Key = key;
		b.onClick.AddListener(caller.ShowStaticTooltip);
	}

	static SocialButton SocialBtn(GameObject parent, string name, bool twitter, bool facebook, bool web, bool moreGames)
	{
		// Named with a _Button suffix and captioned with the bare name; the SocialButton on the
		// same object takes the tap.
		Button b = Btn(parent, name + "_Button", name, null);
		SocialButton sb = Add<SocialButton>(b.gameObject);
		sb.twitter = twitter;
		sb.facebook = facebook;
		sb.web = web;
		sb.moreGames = moreGames;
		b.onClick.AddListener(sb.Tapped);
		return sb;
	}

	static void BuildCodeRedeemer(Scene s, GameObject parent)
	{
		GameObject go = Go("CodeRedeemer", parent);
		CodeRedeemerPanel panel = Add<CodeRedeemerPanel>(go);
		Btn(go, "RedeemCode_Button", "Redeem a code", panel.Show);
		panel.panel = Go("Panel", go, false);
		Add<FullScreenPanel>(panel.panel);
		// Each change of the input's value is passed to RefreshRedeemer.
		panel.codeInput = Child<InputField>(panel.panel, "Code_Input");
		panel.codeInput.onValueChanged.AddListener(panel.RefreshRedeemer);
		panel.redeemButton = Btn(panel.panel, "Redeem_Button", "Redeem", panel.RedeemTapped);
		panel.redeeemResultGO = Go("Result_GO", panel.panel, false);
		panel.redeeemResultText = Label(panel.redeeemResultGO, "Result_Text", "");
		Btn(panel.panel, "Close_Button", "Close", panel.Hide);
		// A fresh event whose only listener is GiveReward.
		panel.OnCodeReward = new IntIntEvent();
		panel.OnCodeReward.AddListener(panel.GiveReward);
		s.CodeRedeemerPanel = panel;
	}

	static void BuildSocialPanel(Scene s, GameObject parent)
	{
		GameObject go = Go("SocialPanel", parent);
		SocialPanel sp = Add<SocialPanel>(go);

		// Two panels, one for a new game and one for a message, both hidden and full-screen.
		sp.gamePanel = Go("GamePanel", go, false);
		Add<FullScreenPanel>(sp.gamePanel);
		sp.gameIcon = Img(sp.gamePanel, "GameIcon");
		sp.gameName = Label(sp.gamePanel, "GameName_Text", "");
		sp.gameDescription = Label(sp.gamePanel, "GameDescription_Text", "");
		// No caption: the link text and reward children under it are what the host reads as its
		// label.
		Button link = Btn(sp.gamePanel, "GameLink_Button", null, sp.NewGameLinkTapped);
		sp.gameLinkButtonText = Label(link.gameObject, "GameLink_Text", "");
		sp.gameLinkRewardGO = Go("GameLinkReward", link.gameObject);
		sp.gameLinkRewardText = Label(sp.gameLinkRewardGO, "GameLinkReward_Text", "");
		Btn(sp.gamePanel, "GameCancel_Button", "Cancel", sp.NewGameCancelTapped);

		sp.messagePanel = Go("MessagePanel", go, false);
		Add<FullScreenPanel>(sp.messagePanel);
		sp.messageSubject = Label(sp.messagePanel, "MessageSubject_Text", "");
		sp.messageBody = Label(sp.messagePanel, "MessageBody_Text", "");
		Button msgLink = Btn(sp.messagePanel, "MessageLink_Button", null, sp.MessageLinkTapped);
		sp.messageLinkButton = msgLink.gameObject;
		sp.messageLinkButtonText = Label(msgLink.gameObject, "MessageLink_Text", "");
		sp.messageLinkButtonReward = Go("MessageLinkReward", msgLink.gameObject);
		sp.messageLinkButtonRewardPrice = Label(sp.messageLinkButtonReward, "MessageLinkReward_Text", "");
		Button gotIt = Btn(sp.messagePanel, "MessageGotIt_Button", "Got it", sp.MessageGotItTapped);
		sp.messageGotItButton = gotIt.gameObject;
		sp.messageGotItButtonReward = Go("MessageGotItReward", gotIt.gameObject);
		sp.messageGotItButtonRewardPrice = Label(sp.messageGotItButtonReward, "MessageGotItReward_Text", "");
		sp.messageCancelButton = Btn(sp.messagePanel, "MessageCancel_Button", "Cancel", sp.MessageCancelTapped).gameObject;

		// A fresh event whose only listener is GiveBlood.
		sp.OnReward = new IntEvent();
		sp.OnReward.AddListener(sp.GiveBlood);
		s.SocialPanel = sp;
	}

	static RewardChest ChestSlot(GameObject parent, string name)
	{
		// The chest root is its own button; the five chest pictures get blank sprites, and every
		// state object starts hidden.
		GameObject go = Go(name, parent);
		RewardChest chest = Add<RewardChest>(go);
		chest.ChestButton = Add<Button>(go);
		chest.ChestButton.onClick.AddListener(chest.ButtonClicked);
		chest.Chest_Wooden_GO = Picture(go, "Chest_Wooden_GO", "Chest_Wooden");
		chest.Chest_Iron_GO = Picture(go, "Chest_Iron_GO", "Chest_Iron");
		chest.Chest_Silver_GO = Picture(go, "Chest_Silver_GO", "Chest_Silver");
		chest.Chest_Gold_GO = Picture(go, "Chest_Gold_GO", "Chest_Gold");
		chest.Chest_Mythril_GO = Picture(go, "Chest_Mythril_GO", "Chest_Mythril");
		chest.TapToUnlock = Go("TapToUnlock", go, false);
		Label(chest.TapToUnlock, "TapToUnlock_Text", "Tap to unlock");
		chest.TimeToUnlock = Go("TimeToUnlock", go, false);
		chest.HoursToUnlock_Text = Label(chest.TimeToUnlock, "HoursToUnlock_Text", "");
		chest.Clock_GO = Go("Clock_GO", go, false);
		chest.ClockTime_Text = Label(chest.Clock_GO, "ClockTime_Text", "");
		chest.OpenForGems_GO = Go("OpenForGems_GO", go, false);
		chest.OpenForGemsAmount_Text = Label(chest.OpenForGems_GO, "OpenForGemsAmount_Text", "");
		chest.Open_GO = Go("Open_GO", go, false);
		Label(chest.Open_GO, "Open_Text", "Open!");
		return chest;
	}

	static RewardSpecialADChest SpecialChest(GameObject parent)
	{
		// Same layout as a slot but with one picture, hidden at once, and no open-for-gems object.
		GameObject go = Go("SpecialChest", parent);
		RewardSpecialADChest chest = Add<RewardSpecialADChest>(go);
		chest.ChestButton = Add<Button>(go);
		chest.ChestButton.onClick.AddListener(chest.ButtonClicked);
		chest.Chest_Special_GO = Picture(go, "Chest_Special_GO", "Chest_Special");
		chest.Chest_Special_GO.SetActive(false);
		chest.TapToUnlock = Go("TapToUnlock", go, false);
		chest.TimeToUnlock = Go("TimeToUnlock", go, false);
		chest.HoursToUnlock_Text = Label(chest.TimeToUnlock, "HoursToUnlock_Text", "");
		chest.Clock_GO = Go("Clock_GO", go, false);
		chest.ClockTime_Text = Label(chest.Clock_GO, "ClockTime_Text", "");
		chest.Open_GO = Go("Open_GO", go, false);
		Label(chest.Open_GO, "Open_Text", "Watch a video!");
		return chest;
	}

	static ChestInfo BuildChestInfo(GameObject parent)
	{
		GameObject go = Go("ChestInfo", parent, false);
		ChestInfo info = Add<ChestInfo>(go);
		Add<FullScreenPanel>(go);
		info.Chest_Wooden_GO = Picture(go, "Chest_Wooden_GO", "Chest_Wooden");
		info.Chest_Iron_GO = Picture(go, "Chest_Iron_GO", "Chest_Iron");
		info.Chest_Silver_GO = Picture(go, "Chest_Silver_GO", "Chest_Silver");
		info.Chest_Gold_GO = Picture(go, "Chest_Gold_GO", "Chest_Gold");
		info.Chest_Mythril_GO = Picture(go, "Chest_Mythril_GO", "Chest_Mythril");
		info.TimeToUnlock_Text = Label(go, "TimeToUnlock_Text", "");
		info.TimeLeft_Text = Label(go, "TimeLeft_Text", "");
		info.StartUnlock_GO = Go("StartUnlock_GO", go, false);
		Btn(info.StartUnlock_GO, "StartUnlock_Button", "Start unlocking", info.ButtonStartUnlockingClicked);
		info.OpenForGems_GO = Go("OpenForGems_GO", go, false);
		Button quick = Btn(info.OpenForGems_GO, "QuickUnlock_Button", "Open now for blood:", info.ButtonQuickUnlockClicked);
		info.OpenForGemsAmount_Text = Label(quick.gameObject, "OpenForGemsAmount_Text", "");
		info.OpenForGems_SomeOtherChestAlreadyInProgress_GO = Go("OpenForGems_SomeOtherChestAlreadyInProgress_GO", go, false);
		// Both quick-unlock groups hold a button named QuickUnlock_Button with the same handler;
		// only their parents tell them apart in host paths.
		Button quick2 = Btn(info.OpenForGems_SomeOtherChestAlreadyInProgress_GO, "QuickUnlock_Button", "Another chest is unlocking. Open now for blood:", info.ButtonQuickUnlockClicked);
		info.OpenForGems_SomeOtherChestAlreadyInProgress_Text = Label(quick2.gameObject, "OpenForGems_SomeOtherChestAlreadyInProgress_Text", "");
		info.Picklock_Place_1 = Go("Picklock_Place_1", go);
		info.Picklock_Place_2 = Go("Picklock_Place_2", go);
		info.Picklock_Place_3 = Go("Picklock_Place_3", go);
		Btn(go, "Trash_Button", "Trash chest", info.TrashChestClicked);
		Btn(go, "Close_Button", "Close", info.HideChestInfo);
		return info;
	}

	////////////////// HELPERS

	static GameObject Go(string name, GameObject parent, bool active = true)
	{
		// A null parent leaves the object at the top level, as Build does for the root.
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform);
		// Objects are active by default; deactivation comes after parenting and only when asked.
		if (!active)
			go.SetActive(false);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		// Only components made here are recorded for FillBlanks; ones added straight through
		// AddComponent are not.
		T c = go.AddComponent<T>();
		built.Add(c);
		return c;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Add<T>(Go(name, parent));
	}

	static Text Label(GameObject parent, string name, string text)
	{
		// An empty string leaves a Text the host skips when listing texts.
		Text t = Child<Text>(parent, name);
		t.text = text;
		return t;
	}

	// A button with its caption (a Text child) and its onClick handler.
	static Button Btn(GameObject parent, string name, string caption, UnityAction onClick)
	{
		Button b = Child<Button>(parent, name);
		// Without a caption no Text child is made; the host then labels the button from a sibling
		// Text or its images.
		if (caption != null)
			Label(b.gameObject, "Text", caption);
		if (onClick != null)
			b.onClick.AddListener(onClick);
		return b;
	}

	// An image whose sprite the code sets (none yet).
	static Image Img(GameObject parent, string name)
	{
		return Child<Image>(parent, name);
	}

	// A fixed picture: an image with its blank sprite.
	static GameObject Picture(GameObject parent, string name, string sprite)
	{
		// Returns the object rather than the Image, since the fields it fills are GameObjects.
		Image image = Child<Image>(parent, name);
		image.sprite = Blank(sprite);
		return image.gameObject;
	}

	public static Sprite Blank(string name)
	{
		// A 1x1 texture with its pivot at the centre; only the name tells blanks apart.
		Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	// Fields nothing above set: a blank Sprite named after the field, or a blank child object
	// (with the component of the field's type) named after it.
	static void FillBlanks()
	{
		// Walks a copy; components added below go straight through AddComponent, so they are not
		// in `built` and their own fields stay unfilled.
		foreach (Component c in built.ToArray())
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				// Readonly and already set fields are left alone; value-type fields box to
				// non-null and are always skipped.
				if (f.IsInitOnly || f.GetValue(c) != null)
					continue;
				// Only Sprite, GameObject, Transform, Text, Image, Button, AudioSource and
				// Animation fields are filled; a null string or other type stays null.
				Type t = f.FieldType;
				if (t == typeof(Sprite))
					f.SetValue(c, Blank(f.Name));
				else if (t == typeof(GameObject))
					f.SetValue(c, Go(f.Name, c.gameObject));
				else if (t == typeof(Transform))
					f.SetValue(c, Go(f.Name, c.gameObject).transform);
				else if (t == typeof(Text) || t == typeof(Image) || t == typeof(Button) || t == typeof(AudioSource) || t == typeof(Animation))
					f.SetValue(c, Go(f.Name, c.gameObject).AddComponent(t));
			}
		}
	}
}
