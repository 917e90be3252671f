/*
 * Runs a reusable reward chest that switches between a countdown and a claimable state. SetupChest
 * shows the default unlock duration. Once the chest is claimable, ButtonClicked plays a rewarded
 * video ad, or offers a 2-Blood purchase when no ad is ready, and either path pays the reward and
 * calls StartUnlocking. StartUnlocking stamps and saves a new opening time. The OpeningTime setter
 * compares that time with now to pick the state, and the ChestState setter toggles the UI objects
 * and, while unlocking, starts a once-a-second coroutine that makes the chest claimable when the
 * time passes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using static BrivaVia.Lantelin;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Doom_Namespace;

public class RewardSpecialADChest : MonoBehaviour
{
    /// <summary>
    /// Unlock duration in minutes. SetupChest copies it into ChestDefaultMinutesToUnlockTime, and
    /// only that copy drives the countdown and the label.
    /// </summary>
    [SerializeField]
    public ObscuredInt CHEST_MINUTES_TO_UNLOCK = 60;
    public ObscuredInt ChestDefaultMinutesToUnlockTime;
    public TimeSpan TimeLeft;

    public Button ChestButton;
    public GameObject TapToUnlock;
    public GameObject TimeToUnlock;
    public GameObject Clock_GO;
    public GameObject Open_GO;
    public Text ClockTime_Text;
    public Text HoursToUnlock_Text;
    public GameObject Chest_Special_GO;

    /// <summary>
    /// OnDisable sets this and OnEnable clears it. RefreshCoroutine reads it only once, when it
    /// starts.
    /// </summary>
    private bool done = false;
    private bool alreadySetup = false;
    private REWARD_CHEST chestType;
    /// <summary>
    /// Decoded form of openingTime; the countdown subtracts the current time from it.
    /// </summary>
    private DateTime openingTimeDateTime;
    ObscuredLong openingTime;
    public REWARD_CHEST ChestType
    {
        get
        {
            return chestType;
        }
        set
        {
            chestType = value;
        }
    }
    public ObscuredLong OpeningTime
    {
        get
        {
            return openingTime;

        }
        // Assigning a binary DateTime both stores it and picks the state. A time at or before now
        // gives READY_TO_BE_CLAIMED. A later time gives UNLOCKING_IN_PROGRESS, which also starts
        // the countdown through the ChestState setter.
        set
        {
            openingTime = value;
            Debug.Log("openingTime: " + openingTime);
            openingTimeDateTime = DateTime.FromBinary(openingTime);
            Debug.Log("openingTimeDateTime: " + openingTimeDateTime);
            if (DateTime.Compare(openingTimeDateTime, DateTime.Now) <= 0)
            {
                ChestState = CHEST_STATE.READY_TO_BE_CLAIMED;
            }
            else
            {
                ChestState = CHEST_STATE.UNLOCKING_IN_PROGRESS;
            }
        }
    }
    private CHEST_STATE chestState;
    public CHEST_STATE ChestState
    {
        get
        {
            return chestState;
        }
        // Every assignment reapplies the visibility of the four UI objects, even when the state is
        // unchanged. NONE falls to default and leaves them as they are.
        set
        {
            var oldState = chestState;
            chestState = value;
            Debug.Log("Special chest chest state :  " + chestState);

            switch (ChestState)
            {
                case CHEST_STATE.TAP_TO_UNLOCK:
                    TimeToUnlock.SetActive(true);
                    TapToUnlock.SetActive(true);
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(false);
                    break;
                case CHEST_STATE.IDLE:
                    TimeToUnlock.SetActive(true);
                    TapToUnlock.SetActive(false);
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(false);
                    break;
                case CHEST_STATE.UNLOCKING_IN_PROGRESS:
                    TimeToUnlock.SetActive(false);
                    TapToUnlock.SetActive(false);
                    Clock_GO.SetActive(true);
                    Open_GO.SetActive(false);
                    // The coroutine loops only while the state is UNLOCKING_IN_PROGRESS, so it
                    // relies on chestState having been assigned above.
                    StartClockTimer();

                    break;
                case CHEST_STATE.READY_TO_BE_CLAIMED:
                    Debug.Log("oldstate:" + oldState.ToString());
                    TimeToUnlock.SetActive(false);
                    TapToUnlock.SetActive(false);
                    Clock_GO.SetActive(false);
                    Open_GO.SetActive(true);
                    Debug.Log("READY_TO_BE_CLAIMED");
                    break;
                default:
                    break;
            }


        }
    }

    void Start()
    {


    }
    void Update()
    {

    }




    /// <summary>
    /// Sets the type to CHEST_SPECIAL_AD before the check, so the branch below shows the chest
    /// label and object.
    /// </summary>
    public void SetupChest()
    {
        ChestType = REWARD_CHEST.CHEST_SPECIAL_AD;
        if (!alreadySetup)
        {
            alreadySetup = true;
        }

        Debug.Log("ChestType: " + ChestType);
        if (ChestType == REWARD_CHEST.CHEST_SPECIAL_AD)
        {


            ChestDefaultMinutesToUnlockTime = CHEST_MINUTES_TO_UNLOCK;

            HoursToUnlock_Text.text = GetFormatedTimeToOpenString();
            Chest_Special_GO.SetActive(true);
        }
        else
        {
            Debug.LogWarning("NOT A CHEST!!! Wrong ID passed to Reward Chests! ATTENTION!!");
        }
    }

    /// <summary>
    /// Splits the minute count into whole hours and a remainder: 90 gives "1h30m", 45 gives "45m",
    /// 120 gives "2h", and 0 gives "0h".
    /// </summary>
    public string GetFormatedTimeToOpenString()
    {
        int hours = (int)Math.Floor((double)(int)ChestDefaultMinutesToUnlockTime / 60);
        int minutes = (int)ChestDefaultMinutesToUnlockTime - hours * 60;

        if (hours > 0 && minutes > 0)
        {
            return hours.ToString() + "h" + minutes.ToString() + "m";
        }
        if (hours == 0 && minutes > 0)
        {
            return minutes.ToString() + "m";
        }

        return hours.ToString() + "h";
    }






    /// <summary>
    /// A tap does nothing unless the chest is claimable.
    /// </summary>
    public void ButtonClicked()
    {
        Debug.Log("clicked : " + ChestState);
        if (ChestState == CHEST_STATE.READY_TO_BE_CLAIMED)
        {

            WatchAdButtonClicked();
        }
    }

    void SetChestReadyToClaim()
    {
        Clock_GO.SetActive(false);
        Open_GO.SetActive(true);
    }

    public void StartUnlocking()
    {
        Debug.Log("Pridavam minut : " + ChestDefaultMinutesToUnlockTime);
        // Assigning through the OpeningTime setter switches the chest to unlocking and starts the
        // countdown. A zero-minute duration makes it claimable at once instead.
        OpeningTime = DateTime.Now.AddMinutes((int)ChestDefaultMinutesToUnlockTime).ToBinary();
        Debug.Log("OpeningDateTime je : " + openingTimeDateTime);

        // The same binary DateTime value is kept on the player and saved under the
        // "SpecialChest_UnlockTime" key.
        PlayerManager.instance.SpecialChest_UnlockTime = OpeningTime;
        Saver.Game.Save((long)PlayerManager.instance.SpecialChest_UnlockTime, "SpecialChest_UnlockTime");
    }









    void OnEnable()
    {
        done = false;
        // Restarts the countdown whenever the object is re-enabled. If the chest is not unlocking,
        // the coroutine ends at once.
        StartClockTimer();
    }
    void OnDisable()
    {

        done = true;
    }

    /// <summary>
    /// Ticks about once per second. When the remaining time reaches zero it sets the state to
    /// claimable, which ends the loop and swaps the clock for the open object.
    /// </summary>
    IEnumerator RefreshCoroutine()
    {
        if (!done)
        {
            while (ChestState == CHEST_STATE.UNLOCKING_IN_PROGRESS)
            {
                // Code inside here will be executed every second
                TimeLeft = openingTimeDateTime.Subtract(DateTime.Now);
                if (TimeLeft.TotalSeconds <= 0)
                {
                    ChestState = CHEST_STATE.READY_TO_BE_CLAIMED;
                }
                else
                {
                    ClockTime_Text.text = PrefabManager.instance.GetFormattedTime_Hours((int)TimeLeft.TotalSeconds);
                }
                yield return new WaitForSeconds(1.0f);
            }


        }
    }

    private void StartClockTimer()
    {
        StartCoroutine(RefreshCoroutine());
    }

    /// <summary>
    /// Only a Finished result pays the reward; a skipped or failed ad gives nothing. A null
    /// placement id is passed to Show.
    /// </summary>
    public void WatchAdButtonClicked()
    {
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions();
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    GiveRewardFromSpecialChest();                    
                }
            };

            Advertisement.Show(null, options);
        }
        else
        {
            // When no ad is ready, confirming the prompt routes to OkClicked, which charges Blood
            // instead.
            MenuManager.instance.PromptWindow.ShowPromptWindow("Purchase", "Video Ad is not available. Do you want to spend 2 Blood to unlock bonus content?", () => {
                OkClicked();
            }, null);
        }
    }

    private void OkClicked()
    {
        // Needs at least 2 Blood. With less, nothing is deducted and only a message is shown.
        if (PlayerManager.instance.Blood >= 2)
        {
            PlayerManager.instance.Blood -= 2;
            GiveRewardFromSpecialChest();
        }
        else
        {
            MenuManager.instance.MessageWindow.ShowMessage("Not enough Blood!");
        }

    }
    /// <summary>
    /// Paying the reward restarts the unlock timer, so the chest goes back to counting down after
    /// every claim.
    /// </summary>
    public void GiveRewardFromSpecialChest()
    {
        MenuManager.instance.TreasureRewardsWindow.GiveTreasureContent(REWARD_CHEST.CHEST_SPECIAL_AD, false);
        StartUnlocking();
    }







    /// <summary>
    /// The ChestState setter handles values 0 to 3; NONE has no UI case.
    /// </summary>
    public enum CHEST_STATE
    {
        NONE = -1,
        TAP_TO_UNLOCK = 0,
        IDLE = 1,
        UNLOCKING_IN_PROGRESS = 2,
        READY_TO_BE_CLAIMED = 3
    }
}
