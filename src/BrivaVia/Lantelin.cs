/*
 * Acts as a scene-wide access point: the static properties find the Lantelin component on first
 * use and return the managers held in its public fields, or null while no such component exists.
 * It also relays a static busy flag to IsBusy subscribers.
 */
using UnityEngine;


namespace BrivaVia
{
	public class Lantelin : MonoBehaviour 
	{
		/// <summary>
		/// Cached result of the scene search; the search runs again whenever this is null.
		/// </summary>
		private static Lantelin instance = null;

		public LantelinUtils utils;
		public SaverManager saver;
		public Timer timer;
		public CurrencyManager currency;
		public EnergyManager energy;
		public SignUp signUp;
		public NextTimeChecker nextTimeChecker;
		public RateMe rateMe;
		public StatsManager stats;
		public SocialManager social;
		public AchievementManager achievements;

		/// <summary>
		/// Static, so subscribers stay attached across Lantelin instances; TriggerIsBusy does
		/// nothing when there are no subscribers.
		/// </summary>
		public static event System.Action<bool> IsBusy;

		private static Lantelin Instance 
		{
			get 
			{
				if (instance == null)
				{
					// FindObjectOfType returns null when no active Lantelin is in the scene, so
					// every accessor below also returns null in that case.
					instance = FindObjectOfType<Lantelin>();
				}
				return instance;
			}
		}

		void OnDestroy()
		{
			// Clearing the cache lets the next access find a replacement instead of returning a
			// destroyed object.
			instance = null;
		}

		public static void TriggerIsBusy(bool isBusy)
		{
			if (IsBusy != null)
			{
				IsBusy(isBusy);
			}
		}

		public static LantelinUtils Utils
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.utils;
			}	
		}
		
		/// <summary>
		/// Callers chain Saver.Lantelin directly, so they assume an instance exists; with none this
		/// returns null and the chained call throws.
		/// </summary>
		public static SaverManager Saver
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.saver;
			}	
		}

		public static Timer Timer
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.timer;
			}	
		}

		public static CurrencyManager Currency
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.currency;
			}	
		}

		public static EnergyManager Energy
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.energy;
			}	
		}

		public static SignUp SignUp
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.signUp;
			}	
		}

		public static NextTimeChecker NextTimeChecker
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.nextTimeChecker;
			}	
		}

		public static RateMe RateMe
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.rateMe;
			}	
		}

		public static StatsManager Stats
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.stats;
			}	
		}

		public static SocialManager Social
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.social;
			}	
		}
		
		public static AchievementManager Achievements
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				return Instance.achievements;
			}	
		}
	}
}
