using UnityEngine;

namespace BrivaVia
{
	/// <summary>
	/// Handles interactions on social media
	/// </summary>
	public class SocialManager : MonoBehaviour
	{
		#region Inspector Fields

		/// <summary>
		/// The social server.
		/// </summary>
		public SocialServer Server;

		/// <summary>
		/// The home url of the twitter account.
		/// </summary>
		public string twitterUrl = "http://twitter.com/ExampleStudio";
		
		/// <summary>
		/// The home url of the facebook account.
		/// </summary>
		public string facebookUrl = "http://www.facebook.com/pages/Example-Studio/000000000000000";

		/// <summary>
		/// The home url of the website.
		/// </summary>
		public string webUrl = "http://www.studio.example";

		/// <summary>
		/// The url to more games for iOS.
		/// </summary>
		public string iOS_MoreGames = "https://itunes.apple.com/artist/example-studio/id000000000";

		/// <summary>
		/// The url to more games for Google Play.
		/// </summary>
		public string googlePlay_MoreGames = "https://play.google.com/store/apps/developer?id=Example+Studio";

		#endregion

		#region Methods

		/// <summary>
		/// Returns true only when the Twitter URL is neither null nor empty, so callers can hide
		/// the button when it returns false.
		/// </summary>
		public bool CanGoToTwitter()
		{
			return CanGoUrl(twitterUrl);
		}

		public bool CanGoToFacebook()
		{
			return CanGoUrl(facebookUrl);
		}

		public bool CanGoToWeb()
		{
			return CanGoUrl(webUrl);
		}

		/// <summary>
		/// Checks the same link that GoToMoreGames opens, so the button state and the action always
		/// agree.
		/// </summary>
		public bool CanGoToMoreGames()
		{
			return CanGoUrl(GetMoreGamesLink());
		}

		/// <summary>
		/// This is the only test applied: any non-empty string passes, even one that is not a valid
		/// URL.
		/// </summary>
		private bool CanGoUrl(string url)
		{
			return !string.IsNullOrEmpty(url);
		}

		public void GoToTwitter()
		{
			GoToUrl(twitterUrl);
		}

		public void GoToFacebook()
		{
			GoToUrl(facebookUrl);
		}

		public void GoToWeb()
		{
			GoToUrl(webUrl);
		}

		public void GoToMoreGames()
		{
			GoToUrl(GetMoreGamesLink());
		}

		/// <summary>
		/// Gets the link to more games.
		/// </summary>
		/// <returns>The more games link.</returns>
		private string GetMoreGamesLink()
		{
			// The Google Play link is returned on every platform, so iOS_MoreGames is never read
			// here.
			return googlePlay_MoreGames;
		}

		/// <summary>
		/// Goes to the specified url.
		/// </summary>
		/// <param name="url">URL.</param>
		private void GoToUrl(string url)
		{
			// guarding
			if (!CanGoUrl(url))
				return;

			// A null or empty url returns early, so Unity is never asked to open an empty string.
			Application.OpenURL(url);
		}

		#endregion
	}
}
