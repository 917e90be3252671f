/*
 * Opens social destinations from a single tap, each gated by its own flag and by the matching Can
 * check on Lantelin.Social. The flags are checked independently in the order Twitter, Facebook,
 * web, more games, so a button with several flags set opens several destinations in one tap.
 */
namespace BrivaVia
{
    using System.Collections.Generic;
    using BrivaVia;
    using UnityEngine;
    using UnityEngine.Analytics;

    public class SocialButton : MonoBehaviour
    {
        #region Properties

        public bool facebook;
        public bool twitter = true;
        public bool web;
        public bool moreGames;

        #endregion

        #region Implementation

        public void Tapped()
        {
            if (this.twitter && Lantelin.Social.CanGoToTwitter())
            {
                // The analytics event, with an empty parameter set, is sent only when navigation
                // follows.
                Analytics.CustomEvent("Social.Twitter", new Dictionary<string, object>());
                Lantelin.Social.GoToTwitter();
            }

            if (this.facebook && Lantelin.Social.CanGoToFacebook())
            {
                Analytics.CustomEvent("Social.Facebook", new Dictionary<string, object>());
                Lantelin.Social.GoToFacebook();
            }

            if (this.web && Lantelin.Social.CanGoToWeb())
            {
                Analytics.CustomEvent("Social.Web", new Dictionary<string, object>());
                Lantelin.Social.GoToWeb();
            }

            if (this.moreGames && Lantelin.Social.CanGoToMoreGames())
            {
                Analytics.CustomEvent("Social.MoreGames", new Dictionary<string, object>());
                Lantelin.Social.GoToMoreGames();
            }
        }

        #endregion
    }
}
