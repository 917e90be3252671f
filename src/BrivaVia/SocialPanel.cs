using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BrivaVia
{
	[System.Serializable]
	public class IntEvent : UnityEvent<int> { }

	public class SocialPanel : MonoBehaviour
	{
		#region Inspector Fields

		/// <summary>
		/// The multiplier scales every rewardTier into the number shown and granted. For example,
		/// tier 2 with the default 30 gives 60.
		/// </summary>
		public ObscuredInt rewardMultiplier = 30;

		public GameObject gamePanel;
		public Image gameIcon;
		public Text gameName;
		public Text gameDescription;
		// link to new game is displayed inside a button.
		public Text gameLinkButtonText;
		public GameObject gameLinkRewardGO;
		public Text gameLinkRewardText;

		public GameObject messagePanel;
		public Text messageSubject;
		public Text messageBody;
		public GameObject messageLinkButton;
		public Text messageLinkButtonText;
		public GameObject messageLinkButtonReward;
		public Text messageLinkButtonRewardPrice;
		public GameObject messageGotItButton;
		public GameObject messageGotItButtonReward;
		public Text messageGotItButtonRewardPrice;
		public GameObject messageCancelButton;

		/// <summary>
		/// Listeners receive rewardTier * rewardMultiplier. GiveBlood is one handler with a
		/// matching int signature.
		/// </summary>
		public IntEvent OnReward;

		#endregion

		private void Start()
		{
			// Subscribe before CheckNewData so events raised during the check are not missed.
			Lantelin.Social.Server.NewGameDetected += HandleNewGameDetected;
			Lantelin.Social.Server.NewMessageDetected += HandleNewMessageDetected;

			// If any new data found on server, corresponding events will be fired.
			Lantelin.Social.Server.CheckNewData();
		}

		private void OnDestroy()
		{
			// On scene teardown Lantelin.Social or its Server may already be destroyed, so both
			// are checked before unsubscribing.
			if (Lantelin.Social != null && Lantelin.Social.Server != null)
			{
				Lantelin.Social.Server.NewGameDetected -= HandleNewGameDetected;
				Lantelin.Social.Server.NewMessageDetected -= HandleNewMessageDetected;
			}
		}

		/// <summary>
		/// Only one panel is visible at a time: a new game replaces any message.
		/// </summary>
		private void HandleNewGameDetected()
		{
			ShowNewGame();
			HideMessage();
		}

		private void HandleNewMessageDetected()
		{
			HideNewGame();
			ShowMessage();
		}

		#region New Game

		/// <summary>
		/// Builds new game panel.
		/// </summary>
		private void ShowNewGame()
		{
			// build Icon sprite with half pivot
			Texture2D icon = Lantelin.Social.Server.NewGame.Data.iconTexture;
			// A new sprite is created from the full texture each time the panel is built, with its
			// pivot at the centre.
			gameIcon.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(.5f, .5f));
			
			gameName.text = Lantelin.Social.Server.NewGame.Data.name;
			gameDescription.text = Lantelin.Social.Server.NewGame.Data.description;
			gameLinkButtonText.text = Lantelin.Social.Server.NewGame.Data.link_title;

			// The reward amount is written even when useReward is false. The line below only hides
			// the object that shows it.
			gameLinkRewardText.text = ""+ Lantelin.Social.Server.NewGame.Data.rewardTier * rewardMultiplier;
			gameLinkRewardGO.SetActive(Lantelin.Social.Server.NewGame.Data.useReward);

			gamePanel.SetActive(true);
		}

		/// <summary>
		/// Hides new game panel.
		/// </summary>
		private void HideNewGame()
		{
			gamePanel.SetActive(false);
		}

		/// <summary>
		/// This is called when new game link is tapped.
		/// </summary>
		public void NewGameLinkTapped()
		{
			// Open the link first, then mark the game resolved so it is not offered again, and
			// only then grant the reward.
			Lantelin.Social.Server.NewGame.OpenNewGameLink();
			Lantelin.Social.Server.NewGame.SetCurrentNewGameAsResolved();
			HideNewGame();

			// The reward fires once per tap. Nothing here stops a repeat grant if this handler is
			// called again.
			if (Lantelin.Social.Server.NewGame.Data.useReward && OnReward != null)
				OnReward.Invoke(Lantelin.Social.Server.NewGame.Data.rewardTier * rewardMultiplier);
		}

		/// <summary>
		/// This is called when new game cancel button is tapped.
		/// </summary>
		public void NewGameCancelTapped()
		{
			HideNewGame();
		}
		#endregion

		#region Message

		/// <summary>
		/// Builds and shows message panel.
		/// </summary>
		private void ShowMessage()
		{
			Messenger.MessageData md = Lantelin.Social.Server.MessageReceiver.CurrentMessenger.Data;

			messageSubject.text = md.subject;
			messageBody.text = md.body;

			// A link message shows Link and Cancel buttons, while a plain message shows only
			// GotIt. The reward badge goes on whichever button is visible.
			if (md.useLink)
			{
				messageLinkButton.SetActive(true);
				messageGotItButton.SetActive(false);
				messageCancelButton.SetActive(true);
				
				messageLinkButtonText.text = md.link_title;

				messageLinkButtonReward.SetActive(md.useReward);
				messageLinkButtonRewardPrice.text = "" + md.rewardTier * rewardMultiplier;
			}
			else
			{
				messageLinkButton.SetActive(false);
				messageGotItButton.SetActive(true);
				messageCancelButton.SetActive(false);

				messageGotItButtonReward.SetActive(md.useReward);
				messageGotItButtonRewardPrice.text = "" + md.rewardTier * rewardMultiplier;
			}

			messagePanel.SetActive(true);
		}

		/// <summary>
		/// Hides message panel.
		/// </summary>
		private void HideMessage()
		{
			messagePanel.SetActive(false);
		}

		/// <summary>
		/// This is called when message's link button is tapped.
		/// </summary>
		public void MessageLinkTapped()
		{
			// The message is marked resolved before the link opens or the reward is granted.
			Lantelin.Social.Server.MessageReceiver.CurrentMessenger.SetCurrentMessageAsResolved();

			HideMessage();

			// The useLink check lets MessageGotItTapped share this path without opening a link.
			if (Lantelin.Social.Server.MessageReceiver.CurrentMessenger.Data.useLink)
				Lantelin.Social.Server.MessageReceiver.CurrentMessenger.OpenMessageLink();

			if (Lantelin.Social.Server.MessageReceiver.CurrentMessenger.Data.useReward && OnReward != null)
				OnReward.Invoke(Lantelin.Social.Server.MessageReceiver.CurrentMessenger.Data.rewardTier * rewardMultiplier);
		}

		/// <summary>
		/// This is called when message's GotIt button is tapped.
		/// </summary>
		public void MessageGotItTapped()
		{
			// GotIt runs the same resolve and reward path as the link button.
			MessageLinkTapped();
		}

		/// <summary>
		/// This is called when message's cancel button is tapped.
		/// </summary>
		public void MessageCancelTapped()
		{
			HideMessage();
		}
		#endregion

		/// <summary>
		/// Adds the amount to PlayerManager.instance.Blood. A negative amount lowers it.
		/// </summary>
		public void GiveBlood(int amount)
		{
			PlayerManager.instance.Blood += amount;
		}
	}
}
