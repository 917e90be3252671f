/*
 * Checks a typed redemption code against a JSON list of codes downloaded from url and against the
 * versions this device has already redeemed, then reports the outcome through CodeRedeemable or
 * CodeNonredeemable. CheckCode stores the code, loads the saved versions once and starts a
 * download. Both paths end at TryCheckCodeGate, which evaluates only after the code list and the
 * saved versions are both loaded. The evaluation runs a fixed chain of filters: known code, valid
 * flag, version not yet redeemed, test-mode device, then platform. The caller marks a success with
 * SetCodeRedeemed, which records the code's version and saves the list.
 */
namespace BrivaVia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CodeRedeemer : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Raised with the code as typed once it passes every filter. Handlers may look it up again
        /// with GetCodeData, because that lookup ignores case.
        /// </summary>
        public event Action<string> CodeRedeemable;
        /// <summary>
        /// Raised with the code and a user-facing reason. The version filter gives "Code already
        /// redeemed", every other filter gives "Not a valid code", and download or parse failures
        /// use their own texts.
        /// </summary>
        public event Action<string, string> CodeNonredeemable;

        /// <summary>
        /// The text at this address must decode to an object whose "Codes" member is an array of
        /// code objects, each with the keys read in CheckCodeCoroutine.
        /// </summary>
        public string url = "http://www.studio.example/Lantelin/Codes/codes_DungeonLoot.txt";

        /// <summary>
        /// Replaced wholesale on every successful download and null until the first one finishes.
        /// </summary>
        private RedeemableCodeData[] allCodesData;
        public RedeemableCodeData[] AllCodesData
        {
            get
            {
                return this.allCodesData;
            }

            private set
            {
                this.allCodesData = value;
            }
        }

        private bool redeemedCodesLoaded;
        private bool codeDataLoaded;
        /// <summary>
        /// Set by CheckCode and read only after a download completes, so each running download
        /// checks whichever code was set last.
        /// </summary>
        private string codeToCheck;

        /// <summary>
        /// Holds the version numbers of redeemed codes, not the code strings, so any two codes that
        /// share a version count as the same redemption.
        /// </summary>
        private List<int> redeemedCodeVersions = new List<int>();

        #endregion

        #region Public Functions

        /// <summary>
        /// Get RedeemableCodeData from code String.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <returns>RedeemableCodeData.</returns>
        public RedeemableCodeData GetCodeData(string code)
        {
            // Linear, case-insensitive scan. With a list containing "Gold50", the input "GOLD50"
            // returns that entry, and if two entries differ only by case the first one wins.
            foreach (var codeData in this.AllCodesData)
            {
                if (code.ToLower().Equals(codeData.code.ToLower()))
                {
                    return codeData;
                }
            }

            // Callers treat null as an unknown code.
            return null;
        }

        #endregion

        #region Initialize 

        /// <summary>
        /// Guards Load so the saved versions are read from storage only on the first CheckCode.
        /// </summary>
        private bool initialized;

        private void Initialize()
        {
            if (!this.initialized)
            {
                this.initialized = true;

                this.redeemedCodesLoaded = false;
                this.codeDataLoaded = false;
                this.Load();
            }
        }

        #endregion

        #region CheckCode

        public void CheckCode(string code)
        {
            this.codeToCheck = code;
            // Initialize runs after codeToCheck is set, so the gate call inside Load sees the
            // current code. On the first call that gate waits, because no code list has been
            // downloaded yet.
            this.Initialize();
            this.StartCoroutine(this.CheckCodeCoroutine());
        }

        private IEnumerator CheckCodeCoroutine()
        {
            // The list is downloaded again on every check, so edits on the server take effect at
            // the next check.
            WWW www = new WWW(this.url);
            yield return www;

            // An empty response is still answered, with the reason "Null data".
            if (!string.IsNullOrEmpty(www.text))
            {
                // Try to parse data, log warning if fails.
                bool validJSON = false;
                System.Object outputValue = easy.JSON.JsonDecode(www.text, ref validJSON);
                if (validJSON)
                {
                    Hashtable ht = (Hashtable)outputValue;

                    // Each cast below requires the stored value to have exactly that runtime type.
                    // A missing key or a differently typed value throws here and ends the
                    // coroutine.
                    var codes = (ArrayList)ht["Codes"];
                    // Sized from the server array, so indexes line up one to one with the entries
                    // in "Codes".
                    this.AllCodesData = new RedeemableCodeData[codes.Count];
                    for (int i = 0; i < this.AllCodesData.Length; i++)
                    {
                        var codeHT = (Hashtable)codes[i];
                        this.AllCodesData[i] = new RedeemableCodeData();
                        var data = this.AllCodesData[i];
                        data.version = (int)codeHT["version"];
                        data.valid = (bool)codeHT["valid"];
                        data.testMode = (bool)codeHT["testMode"];
                        data.SetTestDevices((ArrayList)codeHT["testDevices"]);
                        data.code = codeHT["code"].ToString();
                        data.description = codeHT["description"].ToString();
                        data.rewardType = (int)codeHT["rewardType"];
                        data.rewardAmount = (int)codeHT["rewardAmount"];
                        data.SetPlatforms((ArrayList)codeHT["platforms"]);
                    }

                    // Stays true after the first successful download, so later checks pass the
                    // gate as soon as their own download finishes.
                    this.codeDataLoaded = true;
                    // The saved versions are already in place by now, because Load runs
                    // synchronously inside the first CheckCode.
                    this.TryCheckCodeGate(this.codeToCheck);
                }
                else
                {
                    // Fail to parse
                    Debug.LogWarning("JSON file can not be parsed! Text: " + www.text);
                    if (CodeNonredeemable != null)
                    {
                        this.CodeNonredeemable(this.codeToCheck, "Data can not be parsed");
                    }
                }
            }
            else
            {
                // Data is not loaded.
                // Message is null at main url
                Debug.LogWarning("Text is null at " + this.url);
                if (CodeNonredeemable != null)
                {
                    this.CodeNonredeemable(this.codeToCheck, "Null data");
                }
            }
        }

        /// <summary>
        /// Reached from Load and from the download coroutine, and only a call that finds both flags
        /// set goes on to CheckCodeData.
        /// </summary>
        private void TryCheckCodeGate(string code)
        {
            if (this.codeDataLoaded && this.redeemedCodesLoaded)
            {
                this.CheckCodeData(code);
            }
            else
            {
                // Wait
            }
        }

        /// <summary>
        /// Filters nest in a fixed order, and the first one that fails decides the message. For
        /// example, a test-only code whose version 7 is already in redeemedCodeVersions reports
        /// "Code already redeemed", because the version check runs before test mode is looked at.
        /// </summary>
        private void CheckCodeData(string code)
        {
            var data = this.GetCodeData(code);
            if (data != null)
            {
                if (data.valid)
                {
                    // Compares only against saved versions, so a code that passed but was never
                    // given to SetCodeRedeemed can pass again.
                    if (!this.redeemedCodeVersions.Contains(data.version))
                    {
                        if (this.TestModePass(data))
                        {
                            if (this.PlatformPass(data))
                            {
                                if (this.CodeRedeemable != null)
                                {
                                    this.CodeRedeemable(code);
                                }
                            }
                            else
                            {
                                Debug.Log("Code Redeemer: Filtered by Platform");
                                if (this.CodeNonredeemable != null)
                                {
                                    this.CodeNonredeemable(code, "Not a valid code");
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("Code Redeemer: Filtered by TestMode");
                            if (this.CodeNonredeemable != null)
                            {
                                this.CodeNonredeemable(code, "Not a valid code");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Code Redeemer: Filtered by version");
                        if (this.CodeNonredeemable != null)
                        {
                            this.CodeNonredeemable(code, "Code already redeemed");
                        }
                    }
                }
                else
                {
                    Debug.Log("Code Redeemer: Filtered by validity");
                    if (this.CodeNonredeemable != null)
                    {
                        this.CodeNonredeemable(code, "Not a valid code");
                    }
                }
            }
            else
            {
                Debug.Log("Code Redeemer: No data found for code: " + code);
                if (this.CodeNonredeemable != null)
                {
                    this.CodeNonredeemable(code, "Not a valid code");
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the platform names from the server. An empty
        /// platforms array rejects the code on every device.
        /// </summary>
        private bool PlatformPass(RedeemableCodeData data)
        {
            var platformID = this.GetPlatformID();

            foreach (var platformName in data.platforms)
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
            // Returns a fixed value, so a code must list exactly "Android" among its platforms to
            // pass PlatformPass.
            return "Android";
        }

        private bool TestModePass(RedeemableCodeData data)
        {
            // Codes with testMode false pass on any device. With testMode true, the device must
            // appear in testDevices.
            return !data.testMode || IsThisDeviceTestDevice(data);
        }

        private bool IsThisDeviceTestDevice(RedeemableCodeData data)
        {
            // Unity's per-device identifier, compared exactly with each string in testDevices.
            var deviceID = SystemInfo.deviceUniqueIdentifier;
            foreach (var testID in data.testDevices)
            {
                if (deviceID.Equals(testID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing for an unknown code. Calling it twice appends the same version twice, which
        /// Contains still treats as a single match.
        /// </summary>
        public void SetCodeRedeemed(string code)
        {
            var data = this.GetCodeData(code);
            if (data != null)
            {
                this.redeemedCodeVersions.Add(data.version);
                this.Save();
            }
        }

        #endregion

        #region Saver

        private void Save()
        {
            // Writes the whole list under one fixed key, replacing what was saved before.
            Lantelin.Saver.Lantelin.Save<int>(this.redeemedCodeVersions, "Social_CodeRedeemer_redeemedCodeVersions");
        }

        private void Load()
        {
            // On a first run nothing is saved, so the list stays the empty one created with the
            // field.
            if (Lantelin.Saver.Lantelin.Exists("Social_CodeRedeemer_redeemedCodeVersions"))
            {
                this.redeemedCodeVersions = Lantelin.Saver.Lantelin.LoadList<int>("Social_CodeRedeemer_redeemedCodeVersions");
            }

            this.redeemedCodesLoaded = true;
            // Runs before the first download can finish, so here the gate normally waits for the
            // coroutine.
            this.TryCheckCodeGate(this.codeToCheck);
        }

        #endregion

        #region Classes

        /// <summary>
        /// One entry of the server's "Codes" array. The version, valid, testMode, testDevices and
        /// platforms fields drive the filters, while description, rewardType and rewardAmount are
        /// read by listeners after a success.
        /// </summary>
        public class RedeemableCodeData
        {
            public int version;
            public bool valid;
            public bool testMode;
            public string[] testDevices;
            public string code;
            public string description;
            public int rewardType;
            public int rewardAmount;
            public string[] platforms;

            /// <summary>
            /// Converts each element with ToString, so non-string JSON values become their text
            /// forms. A null list throws.
            /// </summary>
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
