using System;
using UnityEngine;

namespace BrivaVia
{
	/// <summary>
	/// Provides methods to check for new entities, 
	/// such as game or message.
	/// </summary>
	public class SocialServer : MonoBehaviour
	{
		#region Inspector Fields

		/// <summary>
		/// The new game.
		/// </summary>
		public NewGame NewGame;
		/// <summary>
		/// The message receiver.
		/// </summary>
		public MessageReceiver MessageReceiver;
		/// <summary>
		/// The custom data.
		/// </summary>
		public CustomData CustomData;
		/// <summary>
		/// The code redeemer.
		/// </summary>
		public CodeRedeemer CodeRedeemer;

		#endregion

		#region Fields

		/// <summary>
		/// Determines if the server was initialized.
		/// </summary>
		bool initialized = false;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when new game detected.
		/// </summary>
		public event Action NewGameDetected;

		/// <summary>
		/// Occurs when new message detected. 
		/// It will not be fired if there's one or more new games not resolved yet.
		/// </summary>
		public event Action NewMessageDetected;

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the value indicating whether new social server data detected or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if [new social server data detected]; otherwise, <c>false</c>.
		/// </value>
		private bool NewSocialServerDataDetected { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// Runs once. The subscriptions are made lazily on the first CheckNewData, so there is no
		/// duplicate handler if it is called again.
		/// </summary>
		private void Initialize()
		{
			if (!initialized)
			{
				initialized = true;

				NewSocialServerDataDetected = false;

				NewGame.NewGameDetected += NewGameDetectedHandler;
				NewGame.NoGameDetected += NoGameDetectedHandler;
				MessageReceiver.NewMessageDetected += NewMessageDetectedHandler;
			}
		}

		/// <summary>
		/// Handles the NewGameDetected event from NewGame object.
		/// </summary>
		private void NewGameDetectedHandler()
		{
			// Set before the event is raised, so later CheckNewData calls are skipped even if a
			// handler calls it again.
			NewSocialServerDataDetected = true;

			if (NewGameDetected != null)
				NewGameDetected();
		}

		/// <summary>
		/// Handles the NoGameDetected event from NewGame object.
		/// </summary>
		private void NoGameDetectedHandler()
		{
			// Messages are checked only when there is no new game, so a pending game always takes
			// priority.
			MessageReceiver.CheckNewMessages();
		}

		/// <summary>
		/// Handles the NewMessageDetected event from MessageReceiver object.
		/// </summary>
		private void NewMessageDetectedHandler()
		{
			NewSocialServerDataDetected = true;

			if (NewMessageDetected != null)
				NewMessageDetected();
		}

		/// <summary>
		/// Checks the new data from social server. 
		/// For each new data, corresponding events will be invoked.
		/// </summary>
		public void CheckNewData()
		{
			// initialize calling first time, if it was not.
			Initialize();

			// Once anything has been detected, this flag stays set for the life of this object, so
			// the check runs at most once per session.
			if (NewSocialServerDataDetected)
			{
				Debug.Log("New social server data has been already detected. Skipping this detection.");
				return;
			}

			// Beginning of new data detection process.
			// First step is checking for new game.
			// If a new game detected, then corresponding event is fired and
			// if it was not detected, then MessageReceiver continues on checking.
			NewGame.CheckNewGame();
		}
		#endregion
	}
}
