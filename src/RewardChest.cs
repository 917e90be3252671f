/*
 * Drives one reward chest slot in the menu. Choosing a chest type sets its quick-open gem price
 * and unlock time and shows the matching model. A stored opening timestamp then decides whether
 * the chest is idle, counting down or ready to claim. The ChestState setter is the one place that
 * switches the slot's UI objects, and both OpeningTime and the countdown coroutine change state
 * only through it. Starting an unlock or speeding one up writes the new timestamp into
 * PlayerManager's chest data and asks the treasure window to save, while taps go either to the
 * info window or to the claim flow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
public class RewardChest : MonoBehaviour {

    ////////////////// CHEST PRICES

    public ObscuredInt ChestDefaultQuickOpenPrice;
    public ObscuredFloat CHEST_QUICK_OPEN_GEMS_MULTIPLIER = 0.1f;

    /// <summary>
    /// Full quick-open gem price for each tier. SetupChest copies one of these into
    /// ChestDefaultQuickOpenPrice, and the special ad chest uses the mythril value.
    /// </summary>
    public ObscuredInt CHEST_WOODEN_PRICE_TO_QUICK_OPEN = 6;
    public ObscuredInt CHEST_IRON_PRICE_TO_QUICK_OPEN = 18;
    public ObscuredInt CHEST_SILVER_PRICE_TO_QUICK_OPEN = 36;
    public ObscuredInt CHEST_GOLD_PRICE_TO_QUICK_OPEN = 72;
    public ObscuredInt CHEST_MYTHRIL_PRICE_TO_QUICK_OPEN = 144;

    public ObscuredInt ChestDefaultMinutesToUnlockTime;

    /// <summary>
    /// Unlock durations in minutes. SetupChest copies one into ChestDefaultMinutesToUnlockTime,
    /// which StartUnlocking adds to the current time and ActualPriceToOpen uses as the full span.
    /// </summary>
    public ObscuredInt CHEST_WOODEN_MINUTES_TO_UNLOCK = 60;
    public ObscuredInt CHEST_IRON_MINUTES_TO_UNLOCK = 3*60; // 3 hodiny
    public ObscuredInt CHEST_SILVER_MINUTES_TO_UNLOCK = 6 * 60; // 6 hodin
    public ObscuredInt CHEST_GOLD_MINUTES_TO_UNLOCK = 12 * 60; // 12 hodin
    public ObscuredInt CHEST_MYTHRIL_MINUTES_TO_UNLOCK = 24 * 60; // 24 hodin

    //////////////////


    public ObscuredLong ChestID;

    /// <summary>
    /// Written only by RefreshCoroutine, so ActualPriceToOpen is only as current as the last
    /// one-second tick.
    /// </summary>
    public TimeSpan TimeLeft = new TimeSpan(0, 0, 0);

    /// <summary>
    /// Cleared in OnEnable and set in OnDisable. RefreshCoroutine checks it only once, when it
    /// starts.
    /// </summary>
    private bool done = false;
    private bool alreadySetup = false;

    public Button ChestButton;
    public GameObject TapToUnlock;
    public GameObject TimeToUnlock;
    public GameObject Clock_GO;
    public GameObject OpenForGems_GO; 
    public GameObject Open_GO;
    public Text ClockTime_Text;
    public Text OpenForGemsAmount_Text;
    public Text HoursToUnlock_Text;

    public GameObject Chest_Wooden_GO;
    public GameObject Chest_Iron_GO;
    public GameObject Chest_Silver_GO;
    public GameObject Chest_Gold_GO;
    public GameObject Chest_Mythril_GO;

    private Doom_Namespace.REWARD_CHEST chestType;

    public ObscuredInt ActualPriceToOpen
    {
        get
        {
            // The price scales with the share of the unlock still to go. For example, a gold chest
            // (72 gems, 720 minutes = 43200 s) with 3 hours (10800 s) left gives 10800 / 43200 =
            // 0.25, so 72 × 0.25 = 18 gems. Chests that are not counting down pay the full price.
            float unlockedMultiplier = 1;
            if (ChestState == CHEST_STATE.UNLOCKING_IN_PROGRESS)
            {
                unlockedMultiplier = (float)TimeLeft.TotalSeconds / ((int)ChestDefaultMinutesToUnlockTime * 60f);
            }

            ObscuredInt price = Mathf.RoundToInt((int)ChestDefaultQuickOpenPrice * unlockedMultiplier);
            // Near the end of a countdown the rounded price can drop to 0, so it is raised to 1
            // and quick-open never becomes free.
            if(price == 0)
            {
                price = 1;
            }
            return price;
        }
    }

    public Doom_Namespace.REWARD_CHEST ChestType
    {
        get
        {
            return chestType;
        }
        // Setting the type also loads that tier's price, duration, texts and model. These defaults
        // feed ActualPriceToOpen, StartUnlocking and the time string, so the type should be set
        // before the chest starts unlocking.
        set
        {
            chestType = value;
            SetupChest();
        }
    }

    /// <summary>
    /// Holds a DateTime.ToBinary value for the moment the chest opens, or -1 when no unlock has
    /// started. openingTimeDateTime caches the decoded value for the countdown.
    /// </summary>
    private ObscuredLong openingTime;
    private DateTime openingTimeDateTime;
    public ObscuredLong OpeningTime
    {
        get
        {
            return openingTime;
        }
        set
        {                                    
            openingTime = value;
            Debug.Log("openingTime: " + openingTime.ToString());
            if(openingTime != -1)
            {
                openingTimeDateTime = DateTime.FromBinary(openingTime);
                Debug.Log("openingTimeDateTime: " + openingTimeDateTime.ToString());
                // A time that is now or already past means the chest is ready right away. This is
                // how a chest that finished while the game was closed becomes claimable on load.
                if (DateTime.Compare(openingTimeDateTime, DateTime.Now) <= 0)
                {                    
                    ChestState = CHEST_STATE.READY_TO_BE_CLAIMED;           
                }
                else
                {
                    ChestState = CHEST_STATE.UNLOCKING_IN_PROGRESS;
                }
            }
            else
            {
                ChestState = CHEST_STATE.IDLE;
            }
        }

    }

    private CHEST_STATE chestState;
    public enum CHEST_STATE
    {
        NONE =-1,
        TAP_TO_UNLOCK,
        IDLE,        
        UNLOCKING_IN_PROGRESS,
        READY_TO_BE_CLAIMED
    }


    /// <summary>
    /// Moves the opening time earlier by the given hours through the OpeningTime setter, so the
    /// state is worked out again. With 2 hours left and hours = 3, the new time is in the past and
    /// the chest turns READY_TO_BE_CLAIMED. The result is then written to the player's chest entry
    /// and saved.
    /// </summary>
    public void SpeedUpChestOpening(int hours)
    {
        var date = DateTime.FromBinary(OpeningTime);
        OpeningTime = date.AddHours(hours * -1).ToBinary();
        // Update ve sloucene promenne!
        PlayerManager.instance.Data_Chests.GetEntryBy_A(ChestID).Set_C(OpeningTime);                             
        MenuManager.instance.TreasureRewardsWindow.SaveTreasureChestsToPF();
    }

    public CHEST_STATE ChestState
    {
        get
        {
            return chestState;            
        }
        set
        {
            CHEST_STATE oldState = chestState;
            chestState = value;
            // Each state shows its own set of the five UI objects. Only the unlocking and ready
            // states also tell the treasure window to refresh its other chests.
            switch(ChestState)
            {                                
                case CHEST_STATE.TAP_TO_UNLOCK:
                    TimeToUnlock.SetActive(true);
                    TapToUnlock.SetActive(true);
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(false);
                    OpenForGems_GO.SetActive(false);
                    break;
                case CHEST_STATE.IDLE:
                    TimeToUnlock.SetActive(true);
                    TapToUnlock.SetActive(false);
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(false);
                    OpenForGems_GO.SetActive(false);
                    break;
                case CHEST_STATE.UNLOCKING_IN_PROGRESS:
                    TimeToUnlock.SetActive(false);
                    TapToUnlock.SetActive(false);
                    Clock_GO.SetActive(true);
                    Open_GO.SetActive(false);
                    OpenForGems_GO.SetActive(true);
                    // Setting this state starts the one-second countdown. The coroutine runs up to
                    // its first wait at once, so the clock and price text are filled before the
                    // next frame.
                    StartClockTimer();
                    MenuManager.instance.TreasureRewardsWindow.RefreshChestsToIdleOrTapToUnlock();
                    break;
                case CHEST_STATE.READY_TO_BE_CLAIMED:
                    Debug.Log("oldstate:" + oldState.ToString());
                    TimeToUnlock.SetActive(false);
                    TapToUnlock.SetActive(false);                    
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(true);
                    OpenForGems_GO.SetActive(false);
                    MenuManager.instance.TreasureRewardsWindow.RefreshChestsToIdleOrTapToUnlock();
                    Debug.Log("READY_TO_BE_CLAIMED");
                    break;
            }
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void SetupChest()
	{		
		if(!alreadySetup)
		{
			alreadySetup = true;
		}

		Chest_Wooden_GO.SetActive(false);
		Chest_Iron_GO.SetActive(false);
		Chest_Silver_GO.SetActive(false);
		Chest_Gold_GO.SetActive(false);
		Chest_Mythril_GO.SetActive(false);
        Debug.Log("ChestType: " + ChestType);
        // Every model is hidden first so that only the one for the chosen tier stays visible. An
        // unknown type leaves all of them hidden and keeps the previous price and duration.
        switch (ChestType)	
		{
			case Doom_Namespace.REWARD_CHEST.CHEST_WOODEN:
                ChestDefaultQuickOpenPrice = CHEST_WOODEN_PRICE_TO_QUICK_OPEN;
                ChestDefaultMinutesToUnlockTime = CHEST_WOODEN_MINUTES_TO_UNLOCK;
                HoursToUnlock_Text.text = GetFormatedTimeToOpenString();  
                OpenForGemsAmount_Text.text = ChestDefaultQuickOpenPrice.ToString();
                Chest_Wooden_GO.SetActive(true);
				break;

			case Doom_Namespace.REWARD_CHEST.CHEST_IRON:
                ChestDefaultQuickOpenPrice = CHEST_IRON_PRICE_TO_QUICK_OPEN;
                ChestDefaultMinutesToUnlockTime = CHEST_IRON_MINUTES_TO_UNLOCK;
                HoursToUnlock_Text.text = GetFormatedTimeToOpenString();
                OpenForGemsAmount_Text.text = ChestDefaultQuickOpenPrice.ToString();
                Chest_Iron_GO.SetActive(true);
				break;

			case Doom_Namespace.REWARD_CHEST.CHEST_SILVER:
                ChestDefaultQuickOpenPrice = CHEST_SILVER_PRICE_TO_QUICK_OPEN;
                ChestDefaultMinutesToUnlockTime = CHEST_SILVER_MINUTES_TO_UNLOCK;
                HoursToUnlock_Text.text = GetFormatedTimeToOpenString();
                OpenForGemsAmount_Text.text = ChestDefaultQuickOpenPrice.ToString();
                Chest_Silver_GO.SetActive(true);
				break;

			case Doom_Namespace.REWARD_CHEST.CHEST_GOLD:
                ChestDefaultQuickOpenPrice = CHEST_GOLD_PRICE_TO_QUICK_OPEN;
                ChestDefaultMinutesToUnlockTime = CHEST_GOLD_MINUTES_TO_UNLOCK;
                HoursToUnlock_Text.text = GetFormatedTimeToOpenString();
                OpenForGemsAmount_Text.text = ChestDefaultQuickOpenPrice.ToString();
                Chest_Gold_GO.SetActive(true);
				break;
            
            // The special ad chest uses the mythril price, duration and model.
            case Doom_Namespace.REWARD_CHEST.CHEST_SPECIAL_AD:
                ChestDefaultQuickOpenPrice = CHEST_MYTHRIL_PRICE_TO_QUICK_OPEN;
                ChestDefaultMinutesToUnlockTime = CHEST_MYTHRIL_MINUTES_TO_UNLOCK;
                HoursToUnlock_Text.text = GetFormatedTimeToOpenString();
                OpenForGemsAmount_Text.text = ChestDefaultQuickOpenPrice.ToString();
                Chest_Mythril_GO.SetActive(true);
                break;

            default:
                Debug.LogWarning("NOT A CHEST!!! Wrong ID passed to Reward Chests! ATTENTION!!");
                break;
		}

	}

    /// <summary>
    /// This will return a string formatted to H M i.e 2 hours 30 minutes should be "2h30m" etc.
    /// </summary>
    public string GetFormatedTimeToOpenString()
    {
		
		// Splits the total minutes into hours and leftover minutes. For example, 150 gives 2 and
		// 30, shown as "2h30m"; 45 gives "45m"; and 180 gives "3h".
		int  hoursleft = (int)Math.Floor((int)ChestDefaultMinutesToUnlockTime / 60.0);
        int  minutesleft = (int)ChestDefaultMinutesToUnlockTime - (hoursleft * 60);
        
        if((hoursleft > 0) && (minutesleft > 0))
        {
            return hoursleft.ToString() + "h" + minutesleft.ToString() + "m";
        }
        else if((hoursleft == 0) && (minutesleft > 0))
        {
            return minutesleft.ToString() + "m";
        }
		else
		{
			// Also reached when the duration is 0, which gives "0h".
			return hoursleft.ToString() + "h";
		}

    }

    public void ButtonClicked()
    {
        
        Debug.Log("Tahle chesta ma ID: " + ChestID);
        // If the player data has no entry for this chest ID, the chests are set up again instead
        // of handling the tap.
        if(PlayerManager.instance.Data_Chests.GetEntryBy_A(ChestID) == null)
        {
            Debug.Log("!**************SOMETHING IS WRONG!!! CALLING INITCHESTS FIRST!**************");
            MenuManager.instance.TreasureRewardsWindow.InitTreasureChests();
        }
        else
        {
            if(ChestState != CHEST_STATE.READY_TO_BE_CLAIMED)
            {
                MenuManager.instance.ChestInfoWindow.ShowWindow(this);
                return;
            }
            else
            {
                // The button is disabled before claiming so that a second tap cannot start another
                // claim. Nothing in this class turns it back on.
                ChestButton.interactable = false;
                MenuManager.instance.TreasureRewardsWindow.ClaimTreasureChest(this);
                return;
            }
        }
        
    }

    /// <summary>
    /// Shows only the Open object, like the ready state, but leaves TimeToUnlock and TapToUnlock as
    /// they are and does not refresh the window.
    /// </summary>
    private void SetChestReadyToClaim()
    {
        
        Clock_GO.SetActive(false);
        OpenForGems_GO.SetActive(false);
        Open_GO.SetActive(true);

    }

    public void StartUnlocking()
    {
        Debug.Log("Pridavam minut : " + ChestDefaultMinutesToUnlockTime.ToString());
        // The OpeningTime setter sees a future time when the duration is above zero and moves the
        // chest into UNLOCKING_IN_PROGRESS, which also starts the clock. The debug line after it
        // already shows the new time because the setter has run.
        OpeningTime = DateTime.Now.AddMinutes((int)ChestDefaultMinutesToUnlockTime).ToBinary();
        Debug.Log("OpeningDateTime je : " + openingTimeDateTime.ToString());
        Debug.Log("ChestID je : " + ChestID.ToString());
        
        PlayerManager.instance.Data_Chests.GetEntryBy_A(ChestID).Set_C(OpeningTime);
        MenuManager.instance.TreasureRewardsWindow.SaveTreasureChestsToPF();
        
    }

    private void OnEnable()
    {
        // Unity stops a GameObject's coroutines when it is deactivated, so re-enabling the slot
        // restarts the countdown. The coroutine exits at once unless the chest is unlocking.
        done = false;
        StartClockTimer();
    }

    private void OnDisable()
    {
        done = true;
    }

    /// <summary>
    /// Ticks once a second for as long as the chest is unlocking. On each tick it recomputes the
    /// time left from the cached opening time and updates the clock and the scaled gem price.
    /// </summary>
    private IEnumerator RefreshCoroutine()
    {
        if(!done)
        {
            while(ChestState == CHEST_STATE.UNLOCKING_IN_PROGRESS)
            {
                TimeLeft = openingTimeDateTime.Subtract(DateTime.Now);

                // When the time runs out, the state setter switches the UI to ready. The loop then
                // sees the state has changed and ends after its next wait.
                if (TimeLeft.TotalSeconds <= 0)
                {
                    // TIME IS OVER!
                    ChestState = CHEST_STATE.READY_TO_BE_CLAIMED;                    
                }
                else
                {
                    ClockTime_Text.text = PrefabManager.instance.GetFormattedTime_Hours((int)TimeLeft.TotalSeconds);
                    OpenForGemsAmount_Text.text = ActualPriceToOpen.ToString();
                }
                // Loop again after a delay, e.g 1 sec, dont forget this!
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

    private void StartClockTimer()
    {
        // Each call starts a new coroutine. Both OnEnable and the unlocking state call this.
        StartCoroutine(RefreshCoroutine());
    }

}
