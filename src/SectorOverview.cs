/*
 * Shows the sector-cleared summary and then hands control back to the map. ShowOverview resets the
 * panel, computes the credits per star, and fills three parallel lists in explore, enemies, loot
 * order. ShowNextPercentage takes entries from the front, starting one AddPercentage coroutine at
 * a time, and each coroutine calls it again when its count reaches its target. A count that
 * reaches 100% spawns a star and flies a credit particle, and the particle's arrival pays the
 * reward. CloseClicked speeds up the count while it runs; once counting is done, it advances
 * progress, rebuilds the map and raises the area and sector events.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DigitalRuby.Tween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SectorOverview : MonoBehaviour
{
    public GameObject OverviewPanel_GO;
    public Text Title_Text;
    public Text SectorEnemies_Text;
    public Text SectorLoot_Text;
    public Text SectorExplore_Text;
    public Text BonusStarReward_Text;
    public GameObject Star_Enemy;
    public GameObject Star_Explore;
    public GameObject Star_Loot;


    public GameObject GoldFromStars_StartingPosition_GO;
    public GameObject GoldFromStars_EndPosition_GO;


    /// <summary>
    /// Becomes true only when ShowNextPercentage finds the lists empty. CloseClicked checks it to
    /// choose between speeding up and closing.
    /// </summary>
    private bool IsCountingDone = false;

    /// <summary>
    /// These three lists share indices: entry 0 of each describes the same category, so entries are
    /// always removed together.
    /// </summary>
    private List<Text> PercentageTexts = new List<Text>();
    private List<int> Maxs = new List<int>();
    private List<GameObject> Stars = new List<GameObject>();
    /// <summary>
    /// Number of 2% steps each AddPercentage pass takes. It is 1 normally and 4 after a tap on
    /// close during counting.
    /// </summary>
    private ObscuredInt CountMultiplier = 1;

    private ObscuredInt CreditsRewardPerPentagram;

    public event Action<int> OnNextAreaReached;
    public event Action<int> OnNextSectorReached;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void ShowOverview()
    {
        // The sector number shown is progress plus one, so progress 0 is reported as sector 1.
        Title_Text.text = "Sector " + MenuManager.instance.GetCurrentAreaInfo().Area_Code + "-" + (MenuManager.instance.GetCurrentAreaInfo().AreaProgressThisRun + 1) + " cleared";
        IsCountingDone = false;
        CountMultiplier = 1;
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SECTOR_CLEAR);
        MenuManager.instance.PlayerPanel.SetActive(false);
        SectorEnemies_Text.text = "0%";
        SectorLoot_Text.text = "0%";
        SectorExplore_Text.text = "0%";
        PercentageTexts.Clear();
        Maxs.Clear();
        Stars.Clear();
        // Removes stars spawned in an earlier showing, so each star holder starts empty.
        PrefabManager.instance.DestroyAllChildren(Star_Enemy.transform);
        PrefabManager.instance.DestroyAllChildren(Star_Explore.transform);
        PrefabManager.instance.DestroyAllChildren(Star_Loot.transform);



        // Runs before counting starts, because StartEffect pays CreditsRewardPerPentagram when a
        // star's particle lands.
        CalculatePentagramReward();


        OverviewPanel_GO.SetActive(true);
        PercentageTexts.Add(SectorExplore_Text);
        PercentageTexts.Add(SectorEnemies_Text);
        PercentageTexts.Add(SectorLoot_Text);
        Maxs.Add(MapManager.instance.SectorExploredPercentage);
        Maxs.Add(MapManager.instance.SectorEnemiesKilledPercentage);
        Maxs.Add(MapManager.instance.SectorLootTakenPercentage);

        Stars.Add(Star_Explore);
        Stars.Add(Star_Enemy);
        Stars.Add(Star_Loot);


        // Starts the chain; each later category is started from the coroutine before it.
        ShowNextPercentage();

    }

    private void CalculatePentagramReward()
    {
        int  baseReward = 10;
        ObscuredFloat rewardFactor = 0.2f;
        // Example: AreaID 1, MAX_SECTORS 5, progress 2 gives sectorIndex = 7, so the reward is
        // round(7*7*0.2+10) = 20 credits per star.
        ObscuredInt sectorIndex = (int)MenuManager.instance.GetCurrentAreaInfo().AreaID * (int)MenuManager.instance.GetCurrentAreaInfo().MAX_SECTORS + (int)MenuManager.instance.GetCurrentAreaInfo().AreaProgressThisRun;        
        // Obscured values are cast to plain int and float before the arithmetic, and
        // Mathf.RoundToInt rounds the result to whole credits.
        CreditsRewardPerPentagram = Mathf.RoundToInt((int)sectorIndex * (int)sectorIndex * (float)rewardFactor + baseReward);
        BonusStarReward_Text.text = CreditsRewardPerPentagram.ToString();
    }

    public void CloseClicked()
    {
        if (IsCountingDone)
        {
            // Reaching MAX_SECTORS unlocks the next area and raises OnNextAreaReached with the new
            // area index.
            if (MenuManager.instance.GetCurrentAreaInfo().AreaProgressThisRun == MenuManager.instance.GetCurrentAreaInfo().MAX_SECTORS)
            {
                MenuManager.instance.AreaExploreInProgress++;

                if (OnNextAreaReached != null)
                {
                    OnNextAreaReached(MenuManager.instance.AreaExploreInProgress);
                }
                MenuManager.instance.MessageWindow.ShowMessage("New Area Unlocked!");
            }
            MenuManager.instance.LevelNumber_Text.text = MenuManager.instance.GetCurrentAreaInfo().AreaName + "-" + (MenuManager.instance.GetCurrentAreaInfo().AreaProgressThisRun + 1);
            MenuManager.instance.PlayerPanel.SetActive(true);
            MapManager.instance.CreateMap();
            OverviewPanel_GO.SetActive(false);
            AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.GOGOGO);
            if (OnNextSectorReached != null)
            {
                OnNextSectorReached(MenuManager.instance.GetCurrentAreaInfo().AreaProgressThisRun);
            }
        }
        else
        {
            // A tap during counting only quadruples the step size for running and later passes. A
            // tap after counting ends closes the panel.
            CountMultiplier = 4;
        }


    }


    /// <summary>
    /// A category with a target of 0 is skipped at once through recursion. If all three targets are
    /// 0, counting is marked done without any animation.
    /// </summary>
    private void ShowNextPercentage()
    {
        Debug.Log("Ukazuu dalsi");
        if (PercentageTexts.Count > 0)
        {
            Debug.Log("Semtu");
            if (Maxs[0] > 0)
            {
                Debug.Log("Semtu2");
                StartCoroutine(AddPercentage(PercentageTexts[0], 0, Maxs[0], Stars[0]));
                PercentageTexts.RemoveAt(0);
                Maxs.RemoveAt(0);
                Stars.RemoveAt(0);
            }
            else
            {
                PercentageTexts.RemoveAt(0);
                Maxs.RemoveAt(0);
                Stars.RemoveAt(0);
                ShowNextPercentage();
            }
        }
        else
        {
            Debug.Log("couting done");
            IsCountingDone = true;
        }



    }

    IEnumerator AddPercentage(Text SectorPercentage_Text, int amount, int max, GameObject star)
    {
        // The wait is very short, so in practice the count advances about once per frame.
        yield return new WaitForSeconds(0.001f);

        // Each step adds 2% per multiplier pass, so values reach the target in steps of 2 and
        // stop on it.
        for (int i = 0; i < CountMultiplier; i++)
        {
            amount = Mathf.Min(amount + 2, max);
            SectorPercentage_Text.text = amount + "%";
            if (amount >= 100)
            {
                SectorPercentage_Text.text = "100%";
                PrefabManager.instance.SpawnGameobject(PrefabManager.instance.Star_Gained_Prefab, star.transform, 1.0f);
                PrefabManager.instance.CameraShake.Shake();                
                StartEffect(star.transform, GoldFromStars_EndPosition_GO.transform);                
                // Setting i to CountMultiplier ends the loop early, so the count stops at its
                // target once the next category starts.
                i = CountMultiplier;
                ShowNextPercentage();
            }
            else
            {
                if (amount >= max)
                {
                    i = CountMultiplier;
                    ShowNextPercentage();
                }
            }
        }
        // Schedules another pass only while below target. Example: target 37 with multiplier 1
        // shows 2, 4 … 36; then Mathf.Min clamps to 37, the next category starts, and no further
        // pass is scheduled.
        if (amount < max)
        {
            AudioManager.instance.PlaySoundWithPitch(AudioManager.AUDIO_ID.SCORE_TICK, (float)amount / 100);
            StartCoroutine(AddPercentage(SectorPercentage_Text, amount, max, star));
        }


    }
    /// <summary>
    /// Tweens a credit particle from the star to the end position over 0.5 seconds with a quadratic
    /// ease-in. Credits are added and the particle destroyed only on completion, so each call pays
    /// once.
    /// </summary>
    public void StartEffect(Transform parent, Transform endParrent)
    {

        var from = parent.position;
        var to = endParrent.position;

        GameObject particle_Projectile = PrefabManager.instance.SpawnGameobject(PrefabManager.instance.CreditsGain_Projectile_Particle, parent, 1.0f);
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.FIREBREATH);

        TweenFactory.Tween(
            null,
            from,
            to,
            0.5f,
            TweenScaleFunctions.QuadraticEaseIn,
        (t2) =>
        {
            particle_Projectile.gameObject.transform.position = t2.CurrentValue;
        },
        (t2) =>
        {
            Debug.Log("Hejbani konec");

            PlayerManager.instance.AddCredits(CreditsRewardPerPentagram);
            AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.CREDITS_GAINED);
            PrefabManager.instance.CameraShake.Shake();
            PrefabManager.instance.SpawnGameobject(PrefabManager.instance.CreditsGain_Impact_Particle, endParrent, 1.0f);

            Destroy(particle_Projectile.gameObject);
        }
        );
    }
}
