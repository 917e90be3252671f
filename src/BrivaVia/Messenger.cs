/*
 * Downloads one JSON message and decides whether to announce it by comparing its version with the
 * last version this object marked resolved. CheckNewMessage loads the saved version once and
 * starts a download, and both paths end at TryToCheckMessageData, which evaluates only when both
 * are present. The message must be valid, newer than the resolved version, pass test mode and list
 * this platform; then NewMessageDetected carries this instance, and otherwise NoMessageDetected
 * fires. SetCurrentMessageAsResolved stores the current version so the same message is not
 * announced again.
 */
namespace BrivaVia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class Messenger : MonoBehaviour
    {
        #region Events

        public event Action<Messenger> NewMessageDetected;
        public event Action NoMessageDetected;

        #endregion

        #region Properties 

        /// <summary>
        /// Each instance can point at its own message file. MessageReceiver combines two instances.
        /// </summary>
        public string messageUrl = "http://www.studio.example/Lantelin/Messaging/message_all.txt";

        /// <summary>
        /// Replaced only on a successful parse, so a failed download keeps the previous message.
        /// </summary>
        private MessageData data;
        public MessageData Data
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

        private bool messageDataLoaded;
        private bool lastResolvedVersionLoaded;

        /// <summary>
        /// Starts at 0 when nothing is saved, so a message needs version 1 or more to be announced.
        /// </summary>
        private int lastResolvedVersion;
        /// <summary>
        /// Reading triggers the one-time load, and writing persists the value immediately through
        /// Save.
        /// </summary>
        private int LastResolvedVersion
        {
            get
            {
                this.Initialize();
                return this.lastResolvedVersion;
            }

            // Writes the field directly without calling Initialize, so the value just set is what
            // Save stores.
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
                this.messageDataLoaded = false;
                // Load finishes synchronously, so the saved version is in place before any
                // download completes.
                this.Load();
            }
        }

        #endregion

        #region CheckNewMessage

        public void CheckNewMessage()
        {
            this.Initialize();
            this.StartCoroutine(this.CheckNewMessageCoroutine());
        }

        private IEnumerator CheckNewMessageCoroutine()
        {
            // Downloaded again on each check, so changes on the server appear at the next call.
            WWW www = new WWW(this.messageUrl);
            yield return www;

            if (!string.IsNullOrEmpty(www.text))
            {
                // Try to parse data, log warning if fails.
                bool validJSON = false;
                System.Object outputValue = easy.JSON.JsonDecode(www.text, ref validJSON);
                if (validJSON)
                {
                    // Each cast below requires exactly that runtime type. A missing key or a
                    // different type throws and ends the coroutine.
                    Hashtable ht = (Hashtable)outputValue;
                    this.Data = new MessageData();
                    this.Data.version = (int)ht["version"];
                    this.Data.valid = (bool)ht["valid"];
                    this.Data.testMode = (bool)ht["testMode"];
                    this.Data.SetTestDevices((ArrayList)ht["testDevices"]);
                    this.Data.subject = ht["subject"].ToString();
                    this.Data.body = ht["body"].ToString();
                    this.Data.useReward = (bool)ht["useReward"];
                    this.Data.rewardTier = (int)ht["rewardTier"];
                    this.Data.useLink = (bool)ht["useLink"];
                    this.Data.link_title = ht["link_title"].ToString();
                    this.Data.link_iOS = ht["link_iOS"].ToString();
                    this.Data.link_GooglePlay = ht["link_GooglePlay"].ToString();
                    this.Data.link_other = ht["link_other"].ToString();
                    this.Data.SetPlatforms((ArrayList)ht["platforms"]);

                    // Stays true after the first success, so later checks run as soon as their own
                    // download ends.
                    this.messageDataLoaded = true;
                    this.TryToCheckMessageData();
                }
                else
                {
                    // Fail to parse
                    Debug.LogWarning("JSON file can not be parsed! Text: " + www.text);
                    if (this.NoMessageDetected != null)
                    {
                        this.NoMessageDetected();
                    }
                }
            }
            else
            {
                // Data is not loaded.
                // Message is null at main url
                Debug.LogWarning("Text is null at " + this.messageUrl);
                if (this.NoMessageDetected != null)
                {
                    this.NoMessageDetected();
                }
            }
        }

        /// <summary>
        /// Load calls this before any download has finished, so that call waits and the download's
        /// own call performs the check.
        /// </summary>
        private void TryToCheckMessageData()
        {
            if (this.messageDataLoaded && this.lastResolvedVersionLoaded)
            {
                this.CheckMessageData();
            }
            else
            {
                // Wait
            }
        }

        /// <summary>
        /// Filters in the order validity, version, test mode, platform. Every failure reports
        /// NoMessageDetected the same way, so MessageReceiver falls back to the general messenger
        /// in each case.
        /// </summary>
        private void CheckMessageData()
        {
            if (this.Data.valid)
            {
                // For example, with resolved version 4, a server version of 5 announces the
                // message, while 4 or lower is filtered as already seen.
                if (this.LastResolvedVersion < this.Data.version)
                {
                    if (this.TestModePass())
                    {
                        if (this.PlatformPass())
                        {
                            if (this.NewMessageDetected != null)
                            {
                                this.NewMessageDetected(this);
                            }
                        }
                        else
                        {
                            Debug.Log("Messanger: Filtered by Platform");
                            if (this.NoMessageDetected != null)
                            {
                                this.NoMessageDetected();
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Messanger: Filtered by TestMode");
                        if (this.NoMessageDetected != null)
                        {
                            this.NoMessageDetected();
                        }
                    }
                }
                else
                {
                    Debug.Log("Messanger: Filtered by version");
                    if (this.NoMessageDetected != null)
                    {
                        this.NoMessageDetected();
                    }
                }
            }
            else
            {
                Debug.Log("Messanger: Filtered by validity");
                if (this.NoMessageDetected != null)
                {
                    this.NoMessageDetected();
                }
            }
        }

        /// <summary>
        /// Exact string match. An empty platforms list filters the message out on every device.
        /// </summary>
        private bool PlatformPass()
        {
            var platformID = this.GetPlatformID();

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
            // Non-test messages pass on every device, and test messages pass only on devices whose
            // identifier is in testDevices.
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

        public void SetCurrentMessageAsResolved()
        {
            // Reads the loaded message, so Data must be set by a successful download first.
            this.LastResolvedVersion = this.Data.version;
        }

        public void OpenMessageLink()
        {
            if (!string.IsNullOrEmpty(this.GetMessageLink()))
            {
                Application.OpenURL(this.GetMessageLink());
            }
        }

        private string GetMessageLink()
        {
            // Always the Google Play link, whatever the other link fields hold.
            return this.Data.link_GooglePlay;
        }

        #endregion

        #region Saver

        private void Save()
        {
            // The key includes the GameObject name, so Messengers on differently named objects
            // keep separate versions, and two with the same name share one.
            Lantelin.Saver.Lantelin.Save(this.lastResolvedVersion, "Social.Messanger." + this.gameObject.name + ".lastResolvedVersion");
        }

        private void Load()
        {
            var saveName = "Social.Messanger." + this.gameObject.name + ".lastResolvedVersion";
            if (Lantelin.Saver.Lantelin.Exists(saveName))
            {
                this.lastResolvedVersion = Lantelin.Saver.Lantelin.Load<int>(saveName);
            }

            // Set whether or not a value was saved, so a first run proceeds with version 0.
            this.lastResolvedVersionLoaded = true;
            Debug.Log("lastResolvedVersionLoaded");
            this.TryToCheckMessageData();
        }

        #endregion

        #region Classes

        /// <summary>
        /// One message as read from the server. The version, valid, testMode, testDevices and
        /// platforms fields drive the filters, and the text, reward and link fields are exposed
        /// through Data.
        /// </summary>
        public class MessageData
        {
            public int version;

            public bool valid;
            public bool testMode;
            public string[] testDevices;

            public string subject;
            public string body;

            public bool useReward;
            public int rewardTier;

            public bool useLink;
            public string link_title;
            public string link_iOS;
            public string link_GooglePlay;
            public string link_other;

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
