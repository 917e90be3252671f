/*
 * Runs a reward track that can advance once each time it initializes. On first use it loads the
 * saved indices, then moves to the next reward if the current one was claimed and the
 * SignUp_RewardPath_Hours checker reports a new game day. Claiming marks the index and moves that
 * checker's boundary forward, so the next advance waits for the following game day.
 */
using UnityEngine;


namespace BrivaVia
{
	/// <summary>
	/// Reward track that advances once per game day from SignUp_RewardPath_Hours and persists
	/// through the Lantelin saver.
	/// </summary>
	public class RewardPath : MonoBehaviour
	{
		public bool cyclic;
		int currentReward;
		bool initialized;
		public int rewardPathLength = 30;
		int lastRewardClaimed = -1;
		
		public event System.Action CurrentRewardClaimedEvent;
		public event System.Action CurrentRewardChangedEvent;
		
		public int CurrentReward 
		{
			get 
			{
				Initialize();
				return currentReward;
			}
			private set
			{
				if (currentReward != value)
				{
					currentReward = value;
					Save ();
					if (CurrentRewardChangedEvent != null)
					{
						CurrentRewardChangedEvent();
					}
				}
			}
		}
		
		bool CurrentRewardClaimed
		{
			get
			{
				Initialize();
				return lastRewardClaimed == CurrentReward;
			}
		}
		
		private void Initialize()
		{
			if (!initialized)
			{
				// Set before Load and CheckNextReward because CheckNextReward and the saves it
				// triggers read CurrentReward and CurrentRewardClaimed, which call Initialize
				// again; the flag stops that recursion.
				initialized = true;
				Load ();
				CheckNextReward();
			}
		}
		
		void Start()
		{
			Initialize();
		}
		
		void ResetPath()
		{
			lastRewardClaimed = -1;
			CurrentReward = 0;
			CheckNextReward();
			Save();
		}

		private void CheckNextReward()
		{
			if (CurrentRewardClaimed)
			{
				if (Lantelin.NextTimeChecker.SignUp_RewardPath_Hours.IsNextGameDay())
				{
					CurrentReward++;
					if (cyclic)
					{
						if (CurrentReward >= rewardPathLength)
						{
							ResetPath();
						}
					}
				}
			}
		}
		
		public void ClaimCurrentReward()
		{
			if (!CurrentRewardClaimed)
			{
				// With 8-hour game days, claiming at 14:30 sets the boundary to 16:00, and a start
				// after 16:00 moves index 3 to 4.
				Lantelin.NextTimeChecker.SignUp_RewardPath_Hours.SetCheckAtNow();
				lastRewardClaimed = CurrentReward;
				Save ();
				if (CurrentRewardClaimedEvent != null)
				{
					CurrentRewardClaimedEvent();
				}
			}
		}
		
		public bool IsRewardClaimed(int rewardIndex)
		{
			Initialize();
			return rewardIndex <= lastRewardClaimed;
		}
		
		void Save()
		{
			Lantelin.Saver.Lantelin.Save(CurrentReward, "SignUp.RewardPath.currentReward");
			Lantelin.Saver.Lantelin.Save(lastRewardClaimed, "SignUp.RewardPath.lastRewardClaimed");
		}
		
		void Load()
		{
			if (Lantelin.Saver.Lantelin.Exists("SignUp.RewardPath.currentReward"))
			{
				currentReward = Lantelin.Saver.Lantelin.Load<int>("SignUp.RewardPath.currentReward");
			}
			if (Lantelin.Saver.Lantelin.Exists("SignUp.RewardPath.lastRewardClaimed"))
			{
				lastRewardClaimed = Lantelin.Saver.Lantelin.Load<int>("SignUp.RewardPath.lastRewardClaimed");
			}
		}
	}
}
