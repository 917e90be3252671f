/*
 * Drives the on-screen view of one weapon for its Owner WeaponBase. While enabled, it listens to
 * PlayerManager.ShotFired to flash the image and spawn muzzle effects, and it renders the ammo,
 * rank and parts counters. Setup runs at the end of WeaponBase.Setup and chooses which panels show
 * from the owner's display flags. Clicks are routed by those same flags to equipping the weapon,
 * switching weapons in combat, or opening a stats tooltip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponUI : MonoBehaviour
{

    public Image Weapon_Image;

    public WeaponBase Owner;

    public Image WeaponBack_Image;

    public GameObject MuzzleParticle, MuzzleMarker_GO;

    public Animation Shoot_Anim;

    public Image Ammo_Image;
    public Text Ammo_Text;

    public GameObject Model;
    public GameObject Unknown_GO;

    GameObject Tooltip;

    public Text LevelProgress_Text;
    public GameObject LevelProgress_GO;
    public Image LevelProgress_Image;

    public GameObject Rank_GO;
    public Text Rank_Text;

    public GameObject Upgrade_GO;

    public GameObject UpgradeButton_GO;
    public Text Upgrade_Price_Text;

    public Button Weapon_Button;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The subscription is undone in OnDisable, so inactive views are not called on shots.
    /// PlayerManager.instance must exist whenever this view is enabled.
    /// </summary>
    public void OnEnable()
    {
        PlayerManager.instance.ShotFired += this.ShootEffect;
    }

    public void OnDisable()
    {
        PlayerManager.instance.ShotFired -= this.ShootEffect;
    }

    /// <summary>
    /// The weapon argument is not checked, so every enabled view plays the effect on any ShotFired
    /// event.
    /// </summary>
    public void ShootEffect(WeaponBase weapon)
    {
        MuzzleParticles();
        FlashImage();
    }

    public void FlashImage()
    {
        StartCoroutine(Flash());
    }

    /// <summary>
    /// The image turns yellow for 0.1 seconds, then goes back to white.
    /// </summary>
    IEnumerator Flash()
    {
        Weapon_Image.color = Color.yellow;
        yield return new WaitForSeconds(0.1f);
        Weapon_Image.color = Color.white;
    }

    /// <summary>
    /// Unlike impact particles, the muzzle effect stays parented to the marker, so it moves with
    /// the weapon.
    /// </summary>
    public void MuzzleParticles()
    {
        GameObject newParticles = Instantiate(MuzzleParticle);
        newParticles.transform.SetParent(MuzzleMarker_GO.transform);
        newParticles.transform.localPosition = new Vector3(0, 0, 0);
        newParticles.transform.localScale = new Vector3(1, 1, 1);

        ParticleSystem particleSystem = newParticles.GetComponent<ParticleSystem>();
        //Needed for Semi-controlled variability
        particleSystem.randomSeed = (uint)Random.Range(0, 10000);
        particleSystem.Simulate(0.0f, true, true);
        particleSystem.Play();

        Shoot_Anim.Play();

        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.HIT);
    }

    /// <summary>
    /// Shows current/max for the owner's ammo type, e.g. "12/50"; unlimited-ammo weapons leave the
    /// text unchanged.
    /// </summary>
    public void RefreshAmmoCounter()
    {
        if (!Owner.WeaponData.HasUnlimitedAmmo)
        {
            Ammo_Text.text = PlayerManager.instance.Ammo_Current[Owner.WeaponData.AmmoType].ToString() + "/" + PlayerManager.instance.Max_Ammo[Owner.WeaponData.AmmoType].ToString();
        }
    }

    public void RefreshLevelProgressCounter()
    {
        this.Rank_Text.text = Owner.Rank.ToString();



        this.LevelProgress_Text.text = "Parts " + Owner.Level.ToString() + "/" + Owner.GetUpgradesNeedForNextRank().ToString();
        // Uses float division for the bar, so a Level of 1 out of 3 fills a third.
        this.LevelProgress_Image.fillAmount = (float)Owner.Level / (float)Owner.GetUpgradesNeedForNextRank();

        // The button is only switched on here; this method never hides it.
        if (Owner.IsReadyForUpgrade())
        {
            this.UpgradeButton_GO.SetActive(true);

            this.Upgrade_Price_Text.text = Owner.GetUpgradePrice().ToString();
        }
    }




    /// <summary>
    /// Unknown_GO stays visible while the owner's Rank is 0, and the model starts hidden until Show
    /// is called.
    /// </summary>
    public void Setup()
    {
        this.Weapon_Image.sprite = Owner.WeaponData.Portrait;
        this.Model.SetActive(false);
        this.Unknown_GO.SetActive(!Owner.IsWeaponKnown());

        //The gameobject with ammo is parenting he ammo texts, it needs to be deactivated as whole to be clear.
        this.Ammo_Text.gameObject.transform.parent.gameObject.SetActive(Owner.IsAmmoDisplayed && !Owner.WeaponData.HasUnlimitedAmmo);

        this.LevelProgress_GO.SetActive(Owner.IsLevelDisplayed);
        // The rank and upgrade panels are always shown or hidden together.
        if (Owner.IsRankDisplayed)
        {
            this.Rank_GO.SetActive(true);

            this.Upgrade_GO.SetActive(true);
        }
        else
        {
            this.Rank_GO.SetActive(false);
            this.Upgrade_GO.SetActive(false);
        }

        // Called last so that the counters reflect the owner's loaded Level and Rank.
        RefreshLevelProgressCounter();

    }

    public void Show(bool IsVisible)
    {
        if (Model != null)
        {
            Model.gameObject.SetActive(IsVisible);
        }
    }

    /// <summary>
    /// In the player panel, a click equips this weapon, respawns the combat weapons and closes the
    /// panel. Elsewhere, a weapon with ammo displayed switches to the next weapon, and any other
    /// weapon opens the stats tooltip.
    /// </summary>
    public void WeaponClicked()
    {
        if (!Owner.IsDisplayedInPlayerPanel)
        {
            if (!Owner.IsAmmoDisplayed)
            {
                //Weapon is not owned by player - showing stats window
                ShowTooltip();
            }
            else
            {
                //Weapon is owned by player - switching weapon in combat
                CombatManager.instance.SelectNextWeapon(true);
            }
        }
        else
        {
            CombatManager.instance.EquipWeapon(Owner.WeaponType);
            MenuManager.instance.SpawnInCombatWeapons();
            PrefabManager.instance.SpawnGameobject(PrefabManager.instance.ElectricParticle_Prefab, this.gameObject.transform, 1f);
            AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.HIT);

            MenuManager.instance.ClosePlayerInfo();
        }

    }

    /// <summary>
    /// Only the latest tooltip is kept in the field, so DestroyTooltip removes only that one.
    /// </summary>
    void ShowTooltip()
    {
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.SHOW_TOOLTIP);

        Tooltip = Instantiate(PrefabManager.instance.TooltipPrefab);
        Tooltip tooltip = Tooltip.GetComponent<Tooltip>();
        tooltip.Setup(Owner.WeaponData.WeaponName, Owner.TooltipBody);
    }

    /// <summary>
    /// The hide sound plays even when no tooltip is open.
    /// </summary>
    public void DestroyTooltip()
    {
        AudioManager.instance.PlaySound(AudioManager.AUDIO_ID.HIDE_TOOLTIP);
        if (Tooltip != null)
        {
            Destroy(Tooltip);
        }
    }
}
