/*
 * Downloads a JSON object of four typed value arrays once, on first use, and hands the result to
 * callbacks. Any read of IsReady or LoadingCustomData, or any call to CallActionAfterLoad,
 * triggers Initialize, which starts the single download; Start does the same if nothing asked
 * earlier. Callbacks registered while loading are queued and run when the download ends, and later
 * ones run at once. A callback receives the parsed data only if all four arrays were read;
 * otherwise it receives null.
 */
namespace BrivaVia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CustomData : MonoBehaviour
    {
        #region Properties

        public string customDataUrl = "http://www.studio.example/Lantelin/CustomData/customData_DungeonLoot.txt";

        private CustomDataData data;
        public CustomDataData Data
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

        /// <summary>
        /// Starts true so that callbacks registered before the download begins are queued rather
        /// than answered with null.
        /// </summary>
        private bool loadingCustomData = true;
        private bool LoadingCustomData
        {
            get
            {
                this.Initialize();
                return this.loadingCustomData;
            }

            set
            {
                this.Initialize();
                this.loadingCustomData = value;
            }
        }

        private bool isReady;
        public bool IsReady
        {
            get
            {
                this.Initialize();
                return this.isReady;
            }

            private set
            {
                this.Initialize();
                this.isReady = value;
            }
        }

        /// <summary>
        /// Callbacks waiting for the download. The list is emptied once they have all run.
        /// </summary>
        private List<Action<CustomDataData>> actionsAfterLoad = new List<Action<CustomDataData>>();

        #endregion

        #region MonoBehaviour

        #region Initialize 
        private bool initialized;
        private void Initialize()
        {
            if (!this.initialized)
            {
                // Must be set before the IsReady assignment below, because that setter calls
                // Initialize again; if it were set later, the call would recurse without end.
                this.initialized = true;
                // Keeps the data marked not ready until a parse succeeds.
                this.IsReady = false;
                this.LoadCustomData();
            }
        }
        #endregion

        private void Start()
        {
            this.Initialize();
        }

        #endregion

        #region CheckNewMessage

        private void LoadCustomData()
        {
            this.StartCoroutine(this.LoadCustomDataCoroutine());
        }

        private IEnumerator LoadCustomDataCoroutine()
        {
            this.LoadingCustomData = true;

            WWW www = new WWW(this.customDataUrl);
            yield return www;


            if (!string.IsNullOrEmpty(www.text))
            {
                // Try to parse data, log warning if fails.
                bool validJSON = false;
                System.Object outputValue = easy.JSON.JsonDecode(www.text, ref validJSON);
                if (validJSON)
                {
                    try
                    {
                        Hashtable ht = (Hashtable)outputValue;
                        // Data is assigned before the arrays are filled, so after a failure Data
                        // can hold a partly filled object while IsReady stays false.
                        this.Data = new CustomDataData();
                        this.Data.SetCustomBools((ArrayList)ht["customBools"]);
                        this.Data.SetCustomInts((ArrayList)ht["customInts"]);
                        this.Data.SetCustomFloats((ArrayList)ht["customFloats"]);
                        this.Data.SetCustomStrings((ArrayList)ht["customStrings"]);
                        // Reached only when all four arrays were read without an exception.
                        this.IsReady = true;
                    }
                    catch (Exception e)
                    {
                        // A missing array or a wrong value leaves the data not ready, and the
                        // callers below still get their answer.
                        Debug.LogWarning("Custom data can not be read! " + e.Message);
                    }
                }
                else
                {
                    // Fail to parse
                    Debug.LogWarning("JSON file can not be parsed! Text: " + www.text);
                }
            }
            else
            {
                // Data is not loaded.
                // Message is null at main url
                Debug.LogWarning("Text is null at " + this.customDataUrl);
            }

            // Set to false before the queued callbacks run, so each one takes
            // CallActionAfterLoad's immediate branches instead of being queued again.
            this.LoadingCustomData = false;
            foreach (Action<CustomDataData> action in this.actionsAfterLoad)
            {
                this.CallActionAfterLoad(action);
            }

            // Nothing can be added to the queue during the loop above because loading is already
            // false, so clearing afterwards drops only callbacks that have already run.
            this.actionsAfterLoad.Clear();
        }

        /// <summary>
        /// Answers in one of three ways: queue the callback while loading, pass the data when
        /// ready, or pass null when the download or parse failed.
        /// </summary>
        public void CallActionAfterLoad(System.Action<CustomDataData> action)
        {
            this.Initialize();
            if (this.LoadingCustomData)
            {
                this.actionsAfterLoad.Add(action);
            }
            else if (this.IsReady)
            {
                action(this.Data);
            }
            else
            {
                action(null);
            }
        }

        #endregion

        #region Classes

        /// <summary>
        /// Each array starts empty, so a category that was never read leaves an empty array rather
        /// than null.
        /// </summary>
        public class CustomDataData
        {
            public bool[] custom_bools = new bool[0];
            public int[] custom_ints = new int[0];
            public float[] custom_floats = new float[0];
            public string[] custom_strings = new string[0];

            public void SetCustomBools(ArrayList dataList)
            {
                this.custom_bools = new bool[dataList.Count];
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Parses the element's text, so true and "true" are both accepted. Any other
                    // text throws, and the loader catches it.
                    this.custom_bools[i] = bool.Parse(dataList[i].ToString());
                }
            }

            public void SetCustomInts(ArrayList dataList)
            {
                this.custom_ints = new int[dataList.Count];
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Text such as "12" gives 12, while "12.5" throws FormatException and the
                    // whole load is marked not ready.
                    this.custom_ints[i] = int.Parse(dataList[i].ToString());
                }
            }

            public void SetCustomFloats(ArrayList dataList)
            {
                this.custom_floats = new float[dataList.Count];
                for (int i = 0; i < dataList.Count; i++)
                {
                    // float.Parse uses the current culture, so the expected decimal separator
                    // follows the device's settings.
                    this.custom_floats[i] = float.Parse(dataList[i].ToString());
                }
            }

            public void SetCustomStrings(ArrayList dataList)
            {
                this.custom_strings = new string[dataList.Count];
                for (int i = 0; i < dataList.Count; i++)
                {
                    // Keeps each element's text form, so numbers in this array become strings.
                    this.custom_strings[i] = dataList[i].ToString();
                }
            }
        }

        #endregion
    }
}
