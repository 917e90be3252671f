/*
 * Opens the store rating page and remembers whether the player has rated, loading that flag lazily
 * from the Lantelin saver on first access and saving it only when it changes.
 */
using UnityEngine;
using BrivaVia;

namespace BrivaVia
{
	public class RateMe : MonoBehaviour
	{
		public string iOS_link = "itms://itunes.apple.com/app/cardstone/idYOUR_APP_ID";

		public string GooglePlay_link = "market://details?id=YOUR_PACKAGE_NAME";

		public bool IsRateMeAvailable
		{
			get
			{
				return !string.IsNullOrEmpty(GetLink());
			}
		}

		public void OpenRateMe()
		{
			if (IsRateMeAvailable)
			{
				Application.OpenURL(GetLink());
			}
		}

		string GetLink()
		{

            // Only the Google Play field is returned, so IsRateMeAvailable depends on it alone,
            // and an empty value disables OpenRateMe.
            return GooglePlay_link;
        }

		bool alreadyRated;

		public bool AlreadyRated
		{
			get 
			{
				Initialize();
				return alreadyRated;
			}
			set
			{
				Initialize();
				if (alreadyRated != value)
				{
					alreadyRated = value;
					Save ();
				}
			}
		}

		bool initialized;

		void Initialize()
		{
			if (!initialized)
			{
				initialized = true;
				Load ();
			}
		}

		void Save()
		{
			Lantelin.Saver.Lantelin.Save(AlreadyRated, "RateMe_alreadyRated");
		}
		
		void Load()
		{
			// With no saved key, alreadyRated stays false.
			if (Lantelin.Saver.Lantelin.Exists("RateMe_alreadyRated"))
			{
				alreadyRated = Lantelin.Saver.Lantelin.Load<bool>("RateMe_alreadyRated");
			}
		}
	}

}
