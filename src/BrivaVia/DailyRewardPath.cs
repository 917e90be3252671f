/*
 * Tracks a day-indexed reward track: SetNextDay advances the index only after its reward was
 * claimed, ClaimCurrentReward marks it, and each change is saved through the Lantelin saver and
 * raised as an event. Awake loads both indices, so the Lantelin instance and its saver must exist
 * by then.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


namespace BrivaVia
{
	public class DailyRewardPath : MonoBehaviour 
	{
		public bool cyclic;
		public int rewardPathLength = 30;

		public event System.Action CurrentRewardClaimedEvent;
		public event System.Action CurrentRewardChangedEvent;

		/// <summary>
		/// Held as ObscuredInt in memory and cast to int when saved; a missing key keeps the
		/// defaults 0 and -1, which means nothing has been claimed yet.
		/// </summary>
		ObscuredInt currentReward = 0;
		ObscuredInt lastRewardClaimed = -1;

		public int CurrentReward 
		{
			get 
			{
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
		
		public bool CurrentRewardClaimed
		{
			get
			{
				return lastRewardClaimed == CurrentReward;
			}
		}

		public void SetNextDay()
		{
			if (CurrentRewardClaimed)
			{
				CurrentReward++;
			}
			if (cyclic)
			{
				// With rewardPathLength 30, claiming index 29 and calling SetNextDay gives 30,
				// which wraps to 0; without cyclic the index keeps growing past the length.
				if (CurrentReward >= rewardPathLength)
				{
					ResetPath();
				}
			}
		}

		private void ResetPath()
		{
			// Reset first, so the save inside the CurrentReward setter already stores -1 along
			// with the new index.
			lastRewardClaimed = -1;
			CurrentReward = 0;
			Save();
		}
		
		public void ClaimCurrentReward()
		{
			if (!CurrentRewardClaimed)
			{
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
			// Claims happen strictly in order, so lastRewardClaimed 4 marks indices 0 through 4 as
			// claimed.
			return rewardIndex <= lastRewardClaimed;
		}

		public bool IsRewardClaimable(int rewardIndex)
		{
			return rewardIndex == CurrentReward && !IsRewardClaimed(rewardIndex);
		}

		void Awake()
		{
			Load ();
		}

		void Save()
		{
			Lantelin.Saver.Lantelin.Save((int)currentReward, "SignUp.DailyRewardPath.currentReward");
			Lantelin.Saver.Lantelin.Save((int)lastRewardClaimed, "SignUp.DailyRewardPath.lastRewardClaimed");
		}

		void Load()
		{
			if (Lantelin.Saver.Lantelin.Exists("SignUp.DailyRewardPath.currentReward"))
			{
				currentReward = Lantelin.Saver.Lantelin.Load<int>("SignUp.DailyRewardPath.currentReward");
			}
			if (Lantelin.Saver.Lantelin.Exists("SignUp.DailyRewardPath.lastRewardClaimed"))
			{
				lastRewardClaimed = Lantelin.Saver.Lantelin.Load<int>("SignUp.DailyRewardPath.lastRewardClaimed");
			}
		}
	}

}
