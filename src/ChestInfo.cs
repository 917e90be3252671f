/*
 * Chest detail popup. ShowWindow takes a RewardChest, shows the model for its ChestType, picks
 * which buttons are visible from its ChestState, and starts a once-a-second timer that keeps the
 * time left and gem price current. The button handlers then start a timed unlock, pay Blood to
 * open at once, or delete the chest. Each ends in HideChestInfo, which stops the timer and
 * deactivates the object. RewardChestDisplayed is the state they all share, so ShowWindow must run
 * before any handler or RefreshActualPriceToOpen.
 */
using UnityEngine;
using DigitalRuby.Tween;
using Doom_Namespace;
using Spine.Unity;
using GUIAnimator;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ChestInfo : MonoBehaviour
{
	int Price;
	public RewardChest RewardChestDisplayed;
	public GameObject Chest_Wooden_GO;
	public GameObject Chest_Iron_GO;
	public GameObject Chest_Silver_GO;
	public GameObject Chest_Gold_GO;
	public GameObject Chest_Mythril_GO;
	public GameObject OpenForGems_SomeOtherChestAlreadyInProgress_GO;
	public Text OpenForGems_SomeOtherChestAlreadyInProgress_Text;
	public GameObject OpenForGems_GO;
	public Text OpenForGemsAmount_Text;
	public GameObject StartUnlock_GO;
	public Text TimeToUnlock_Text;
	public Text TimeLeft_Text;
	public GameObject Picklock_Place_1;
	public GameObject Picklock_Place_2;
	public GameObject Picklock_Place_3;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Called once a second by InvokeRepeating from ShowWindow and stopped by CancelInvoke in
	/// HideChestInfo; the null check skips the tick when no chest has been shown yet. The quick
	/// price falls with the time left, so it is refreshed too.
	/// </summary>
	void RefreshTimeLeftCoroutine()
	{
		if (RewardChestDisplayed != null)
		{
			TimeLeft_Text.text = PrefabManager.instance.GetFormattedTime_Hours((int)RewardChestDisplayed.TimeLeft.TotalSeconds);
			RefreshActualPriceToOpen();
		}
	}


	/// <summary>
	/// Both price labels get the same number because only one of their two panels is visible in a
	/// given state. Unlike the timer tick, this has no null check, so ShowWindow must have set
	/// RewardChestDisplayed first.
	/// </summary>
	public void RefreshActualPriceToOpen()
	{
		OpenForGemsAmount_Text.text = RewardChestDisplayed.ActualPriceToOpen.ToString();
		OpenForGems_SomeOtherChestAlreadyInProgress_Text.text = RewardChestDisplayed.ActualPriceToOpen.ToString();
	}



	public void ShowWindow(RewardChest rewardChest)
	{
		RewardChestDisplayed = rewardChest;

		Debug.Log ("Takze ukazuju chestu s ID:"+RewardChestDisplayed.ChestID);

		// All five models are turned off first so a chest shown earlier does not stay visible. The
		// type switch below turns one back on; a type it does not list leaves none shown, and the
		// ad chest type uses the Mythril model.
		Chest_Wooden_GO.SetActive (false);
		Chest_Iron_GO.SetActive (false);
		Chest_Silver_GO.SetActive (false);
		Chest_Gold_GO.SetActive (false);
		Chest_Mythril_GO.SetActive (false);

		OpenForGems_SomeOtherChestAlreadyInProgress_Text.text = rewardChest.ActualPriceToOpen.ToString();
		OpenForGemsAmount_Text.text = rewardChest.ActualPriceToOpen.ToString();
		TimeToUnlock_Text.text = RewardChestDisplayed.GetFormatedTimeToOpenString();

		// Starts right away and then ticks every second. Every way of closing the window goes
		// through HideChestInfo, which cancels the repeat.
		InvokeRepeating("RefreshTimeLeftCoroutine", 0f, 1f);

		switch (rewardChest.ChestType) 
		{
		case REWARD_CHEST.CHEST_WOODEN:
			Chest_Wooden_GO.SetActive (true);
			break;
		case REWARD_CHEST.CHEST_IRON:
			Chest_Iron_GO.SetActive (true);
			break;
		case REWARD_CHEST.CHEST_SILVER:
			Chest_Silver_GO.SetActive (true);
			break;
		case REWARD_CHEST.CHEST_GOLD:
			Chest_Gold_GO.SetActive (true);
			break;
		case REWARD_CHEST.CHEST_SPECIAL_AD:
			Chest_Mythril_GO.SetActive (true);
			break;
		default:
			break;
		}

		Debug.Log ("rewardChest.ChestStateABC: "+rewardChest.ChestState);

		switch (rewardChest.ChestState) 
		{
			case RewardChest.CHEST_STATE.TAP_TO_UNLOCK:
			StartUnlock_GO.SetActive (true);
			OpenForGems_GO.SetActive (false);
			OpenForGems_SomeOtherChestAlreadyInProgress_GO.SetActive (false);
			break;
			case RewardChest.CHEST_STATE.IDLE:

			// An idle chest offers the start button only when no other chest is unlocking;
			// otherwise the other-chest panel takes its place.
			if (MenuManager.instance.TreasureRewardsWindow.IsAnyChestOpeningInProgress())
			{
				OpenForGems_SomeOtherChestAlreadyInProgress_GO.SetActive (true);
				StartUnlock_GO.SetActive (false);
			}
			else
			{
				StartUnlock_GO.SetActive (true);
				OpenForGems_SomeOtherChestAlreadyInProgress_GO.SetActive (false);
			}
			OpenForGems_GO.SetActive (false);
			break;
			case RewardChest.CHEST_STATE.UNLOCKING_IN_PROGRESS:
			OpenForGems_SomeOtherChestAlreadyInProgress_GO.SetActive (false);
			StartUnlock_GO.SetActive (false);
			OpenForGems_GO.SetActive (true);
			break;
			case RewardChest.CHEST_STATE.READY_TO_BE_CLAIMED:
			Debug.Log ("SHOULD NOT BE IN THIS STATE HERE!!!");
			OpenForGems_GO.SetActive (false);
			OpenForGems_SomeOtherChestAlreadyInProgress_GO.SetActive (false);
			HideChestInfo ();
			break;
		default:
			break;
		}



		// The picklock slots are emptied on every show so that children from a previous chest do
		// not pile up.
		PrefabManager.instance.DestroyAllChildren (Picklock_Place_1.transform);
		PrefabManager.instance.DestroyAllChildren (Picklock_Place_2.transform);
		PrefabManager.instance.DestroyAllChildren (Picklock_Place_3.transform);

		// A chest already ready to claim closes the window again, which also cancels the repeat
		// started above; any other state makes it visible.
		if (rewardChest.ChestState == RewardChest.CHEST_STATE.READY_TO_BE_CLAIMED)
		{
			HideChestInfo ();
		}
		else
		{
			gameObject.SetActive (true);
		}

	}

	public void ButtonStartUnlockingClicked()
	{		
		// The check is repeated at click time because another chest may have started unlocking
		// after the window opened.
		if (!MenuManager.instance.TreasureRewardsWindow.IsAnyChestOpeningInProgress()) 
		{
			RewardChestDisplayed.StartUnlocking ();
			HideChestInfo ();
		}
		else
		{
			MenuManager.instance.MessageWindow.ShowMessage ("Other chest unlock already in progress..");
		}

	}

	public void ButtonQuickUnlockClicked()
	{
		// Both sides are cast to int before comparing. Example: with 120 Blood and a price of 50
		// the chest opens and 70 Blood remain; with 40 Blood only the message is shown.
		if ((int)PlayerManager.instance.Blood >= (int)RewardChestDisplayed.ActualPriceToOpen) 
		{
			PlayerManager.instance.Blood -= (int)RewardChestDisplayed.ActualPriceToOpen;

			// OpeningTime is zeroed on the chest, and the same zero is passed to the Data_Chests
			// entry looked up by ChestID before SaveTreasureChestsToPF runs.
			RewardChestDisplayed.OpeningTime = 0;

			PlayerManager.instance.Data_Chests.GetEntryBy_A((long)RewardChestDisplayed.ChestID).Set_C((long)RewardChestDisplayed.OpeningTime);

			MenuManager.instance.TreasureRewardsWindow.SaveTreasureChestsToPF();
			Debug.Log("Jdu se disablovat");
			HideChestInfo ();
		} 
		else
		{
			MenuManager.instance.MessageWindow.ShowMessage ("Not enough Blood!");
		}
	}

	public void HideChestInfo()
	{
		CancelInvoke();
		gameObject.SetActive (false);
	}

	public void TrashChestClicked()
	{
		// The entry is removed, SaveTreasureChestsToPF runs and InitTreasureChests rebuilds the
		// chest list, all before the popup closes.
		PlayerManager.instance.Data_Chests.RemoveEntry(PlayerManager.instance.Data_Chests.GetEntryBy_A((long)RewardChestDisplayed.ChestID));
		MenuManager.instance.TreasureRewardsWindow.SaveTreasureChestsToPF();
		MenuManager.instance.TreasureRewardsWindow.InitTreasureChests();
		HideChestInfo();
	}
}
