/*
 * Announces another game from a master JSON entry. The entry must be valid, newer than the last
 * resolved version, name a different game than gameID, pass test mode and list this platform.
 * CheckNewGame loads the saved version once and starts the download, and both paths meet at
 * TryToCheckNewGameData, which runs the checks only when both are ready. The icon is fetched only
 * after every filter passes, so the check itself is a coroutine, and NewGameDetected fires once
 * Data.iconTexture is set. SetCurrentNewGameAsResolved stores the version so the same game is not
 * announced again.
 */
namespace BrivaVia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class NewGame : MonoBehaviour
    {
        #region Events

        public event Action NewGameDetected;
        public event Action NoGameDetected;

        #endregion

        #region Properties

        /// <summary>
        /// Compared with the entry's gameID, and an entry naming this same ID is filtered out.
        /// </summary>
        public string gameID = "DL";

        public string masterUrl = "http://www.studio.example/Lantelin/NewGame/master.txt";

        /// <summary>
        /// Kept outside Data and used only after the filters pass, to download the icon.
        /// </summary>
        private string iconPath;

        private NewGameData data;
        public NewGameData Data
        {
            get
            {
                return this.data;
            }

            private set
            {
                this.data = value;
            }
        }

        private bool newGameDataLoaded;
        private bool lastResolvedVersionLoaded;

        /// <summary>
        /// Stays 0 until something is saved, so a master entry needs version 1 or more.
        /// </summary>
        private int lastResolvedVersion;
        /// <summary>
        /// Reading triggers the one-time load, and writing saves the value immediately.
        /// </summary>
        private int LastResolvedVersion
        {
            get
            {
                this.Initialize();
                return this.lastResolvedVersion;
            }

            set
            {
                this.lastResolvedVersion = value;
                this.Save();
            }
        }

        #endregion

        #region Initialize 

        private bool initialized;

        private void Initialize()
        {
            if (!this.initialized)
            {
                this.initialized = true;

                this.lastResolvedVersionLoaded = false;
                this.newGameDataLoaded = false;
                // Load runs synchronously, so the saved version is in place before any download
                // ends.
                this.Load();
            }
        }

        #endregion

        #region CheckNewGame

        public void CheckNewGame()
        {
            this.Initialize();
            this.StartCoroutine(this.CheckNewGameCoroutine());
        }

        private IEnumerator CheckNewGameCoroutine()
        {
            // The master entry is fetched again on every check.
            WWW www = new WWW(this.masterUrl);
            yield return www;

            if (!string.IsNullOrEmpty(www.text))
            {
                // Try to parse data, log warning if fails.
                bool validJSON = false;
                System.Object outputValue = easy.JSON.JsonDecode(www.text, ref validJSON);
                if (validJSON)
                {
                    Hashtable ht = (Hashtable)outputValue;

                    this.Data = new NewGameData();
                    this.Data.version = (int)ht["version"];
                    this.Data.valid = (bool)ht["valid"];
                    this.Data.testMode = (bool)ht["testMode"];
                    this.Data.SetTestDevices((ArrayList)ht["testDevices"]);
                    this.Data.gameID = ht["gameID"].ToString();
                    this.Data.name = ht["name"].ToString();
                    this.Data.description = ht["description"].ToString();
                    this.Data.link_title = ht["link_title"].ToString();
                    this.Data.link_iOS = ht["link_iOS"].ToString();
                    this.Data.link_GooglePlay = ht["link_GooglePlay"].ToString();
                    this.Data.link_other = ht["link_other"].ToString();
                    this.Data.useReward = (bool)ht["useReward"];
                    this.Data.rewardTier = (int)ht["rewardTier"];
                    this.Data.SetPlatforms((ArrayList)ht["platforms"]);

                    // A missing "icon" key throws here, before the data is marked loaded.
                    this.iconPath = ht["icon"].ToString();

                    // Stays true afterwards, so later checks evaluate as soon as their own
                    // download finishes.
                    this.newGameDataLoaded = true;
                    this.TryToCheckNewGameData();
                }
                else
                {
                    // Fail to parse
                    Debug.LogWarning("JSON file can not be parsed! Text: " + www.text);
                    if (this.NoGameDetected != null)
                    {
                        this.NoGameDetected();
                    }
                }
            }
            else
            {
                // Data is not loaded.
                // Message is null at main url
                Debug.LogWarning("Text is null at " + this.masterUrl);
                if (this.NoGameDetected != null)
                {
                    this.NoGameDetected();
                }
            }
        }

        /// <summary>
        /// Starts a coroutine rather than calling directly, because a passing check has to wait for
        /// the icon download.
        /// </summary>
        private void TryToCheckNewGameData()
        {
            if (this.newGameDataLoaded && this.lastResolvedVersionLoaded)
            {
                this.StartCoroutine(this.CheckNewGameDataCoroutine());
            }
            else
            {
                // Wait
            }
        }

        private IEnumerator CheckNewGameDataCoroutine()
        {
            if (this.Data.valid)
            {
                // For example, with resolved version 2, a master version of 3 continues, while
                // version 2 stops here as already resolved.
                if (this.LastResolvedVersion < this.Data.version)
                {
                    // Exact, case-sensitive comparison, so "dl" counts as a different game from
                    // "DL".
                    if (!this.gameID.Equals(this.Data.gameID))
                    {
                        if (this.TestModePass())
                        {
                            if (this.PlatformPass())
                            {
                                WWW wwwIcon = new WWW(this.iconPath);
                                // Only this branch yields. Every filtered case reports
                                // NoGameDetected in the same frame as the check.
                                yield return wwwIcon;

                                // Set before the event, so listeners can read the icon from Data
                                // as soon as NewGameDetected fires.
                                this.Data.iconTexture = wwwIcon.texture;

                                if (this.NewGameDetected != null)
                                {
                                    this.NewGameDetected();
                                }
                            }
                            else
                            {
                                Debug.Log("NewGame: Filtered by Platform");
                                if (this.NoGameDetected != null)
                                {
                                    this.NoGameDetected();
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("NewGame: Filtered by TestMode");
                            if (this.NoGameDetected != null)
                            {
                                this.NoGameDetected();
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("NewGame: Filtered by GameID");
                        if (this.NoGameDetected != null)
                        {
                            this.NoGameDetected();
                        }
                    }
                }
                else
                {
                    Debug.Log("NewGame: Filtered by version");
                    if (this.NoGameDetected != null)
                    {
                        this.NoGameDetected();
                    }
                }
            }
            else
            {
                Debug.Log("NewGame: Filtered by validity");
                if (this.NoGameDetected != null)
                {
                    this.NoGameDetected();
                }
            }
        }

        private bool PlatformPass()
        {
            var platformID = this.GetPlatformID();

            // Exact match against the fixed platform ID. An empty list filters the entry out on
            // every device.
            foreach (var platformName in this.Data.platforms)
            {
                if (platformID.Equals(platformName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the platform ID.
        /// </summary>
        /// <returns>The platform ID.</returns>
        private string GetPlatformID()
        {
            // Returns a fixed value, so platforms must contain "Android" exactly.
            return "Android";
        }

        private bool TestModePass()
        {
            // Non-test entries pass everywhere, and test entries pass only on listed device
            // identifiers.
            return !this.Data.testMode || this.IsThisDeviceTestDevice();
        }

        private bool IsThisDeviceTestDevice()
        {
            var deviceID = SystemInfo.deviceUniqueIdentifier;
            foreach (var testID in this.Data.testDevices)
            {
                if (deviceID.Equals(testID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the loaded entry's version, so Data must be set by a successful download first.
        /// </summary>
        public void SetCurrentNewGameAsResolved()
        {
            this.LastResolvedVersion = this.Data.version;
        }

        public void OpenNewGameLink()
        {
            if (!string.IsNullOrEmpty(this.GetNewGameLink()))
            {
                Application.OpenURL(this.GetNewGameLink());
            }
        }

        private string GetNewGameLink()
        {
            // Always the Google Play link, whatever the other link fields hold.
            return this.Data.link_GooglePlay;
        }

        #endregion

        #region Saver

        private void Save()
        {
            // Uses one fixed key, unlike Messenger's per-object key, so every NewGame instance
            // shares the same resolved version.
            Lantelin.Saver.Lantelin.Save(this.lastResolvedVersion, "Social.NewGame.lastResolvedVersion");
        }

        private void Load()
        {
            if (Lantelin.Saver.Lantelin.Exists("Social.NewGame.lastResolvedVersion"))
            {
                this.lastResolvedVersion = Lantelin.Saver.Lantelin.Load<int>("Social.NewGame.lastResolvedVersion");
            }

            // Set even when nothing was saved, so a first run continues with version 0.
            this.lastResolvedVersionLoaded = true;
            this.TryToCheckNewGameData();
        }

        #endregion

        #region Classes

        /// <summary>
        /// One master entry. iconTexture is the only field not read from JSON; it is filled in
        /// after the filters pass.
        /// </summary>
        public class NewGameData
        {
            public int version;

            public bool valid;
            public bool testMode;
            public string[] testDevices;

            public string gameID;
            public string name;
            public string description;
            public string link_title;
            public string link_iOS;
            public string link_GooglePlay;
            public string link_other;
            public Texture2D iconTexture;

            public bool useReward;
            public int rewardTier;

            public string[] platforms;

            public void SetTestDevices(ArrayList testDevicesArrayList)
            {
                this.testDevices = new string[testDevicesArrayList.Count];
                for (int i = 0; i < testDevicesArrayList.Count; i++)
                {
                    this.testDevices[i] = testDevicesArrayList[i].ToString();
                }
            }

            public void SetPlatforms(ArrayList platformsArrayList)
            {
                this.platforms = new string[platformsArrayList.Count];
                for (int i = 0; i < platformsArrayList.Count; i++)
                {
                    this.platforms[i] = platformsArrayList[i].ToString();
                }
            }
        }

        #endregion
    }
}
