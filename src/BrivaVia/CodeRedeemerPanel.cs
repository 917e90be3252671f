/*
 * Drives the UI for entering a code. RedeemTapped hands the text to the shared CodeRedeemer and
 * blocks the button for two seconds, and the two listeners show the result text. On success the
 * panel shows the code's description, invokes OnCodeReward with the code's reward type and amount,
 * and then marks the code as redeemed. GiveReward applies a reward type and amount to the player.
 */
namespace BrivaVia
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Serializable so that listeners taking a pair of int arguments can be wired in the Inspector.
    /// GiveReward has a matching signature.
    /// </summary>
    [System.Serializable]
    public class IntIntEvent : UnityEngine.Events.UnityEvent<int, int> {}

    public class CodeRedeemerPanel : MonoBehaviour
    {
        #region Events
        /// <summary>
        /// Raised when the submitted text equals a fixed developer string.
        /// </summary>
        public event Action DevModeToggled;
        #endregion

        #region Properties

        public GameObject panel;

        public GameObject redeeemResultGO;
        public Text redeeemResultText;

        public Button redeemButton;

        public InputField codeInput;

        #endregion

        #region public IntIntEvent OnCodeReward
        public IntIntEvent OnCodeReward;
        #endregion

        #region MonoBehaviour

        private void Start()
        {
            // Subscribes to events on the shared redeemer, and OnDestroy removes the same
            // handlers.
            Lantelin.Social.Server.CodeRedeemer.CodeRedeemable += this.HandleCodeRedeemable;
            Lantelin.Social.Server.CodeRedeemer.CodeNonredeemable += this.HandleCodeNonredeemable;
        }

        private void OnDestroy()
        {
            // Skips unsubscribing when either social object is already null, which would otherwise
            // throw a NullReferenceException.
            if (Lantelin.Social != null && Lantelin.Social.Server != null)
            {
                Lantelin.Social.Server.CodeRedeemer.CodeRedeemable -= this.HandleCodeRedeemable;
                Lantelin.Social.Server.CodeRedeemer.CodeNonredeemable -= this.HandleCodeNonredeemable;
            }
        }

        #endregion

        #region Public Functions

        public void Show()
        {
            this.codeInput.text = string.Empty;
            // Empty text leaves the redeem button non-interactable until RefreshRedeemer receives
            // a non-empty code.
            this.RefreshRedeemer(string.Empty);
            this.panel.SetActive(true);
        }

        public void Hide()
        {
            this.HideRedeemResult();
            this.panel.SetActive(false);
        }

        public void ShowRedeemResult(string text)
        {
            this.redeeemResultText.text = text;
            this.redeeemResultGO.SetActive(true);
        }

        public void HideRedeemResult()
        {
            this.redeeemResultGO.SetActive(false);
        }

        /// <summary>
        /// Block redemptionfor a time
        /// </summary>
        public void RedeemTapped()
        {
            this.DisableRedeemButtonForAwhile();
            // The code is sent to the redeemer even when it is the developer string.
            Lantelin.Social.Server.CodeRedeemer.CheckCode(this.codeInput.text);

            // Check dev mode input as well.
            if (this.codeInput.text.Equals("devxxx"))
            {
                if (this.DevModeToggled != null)
                {
                    this.DevModeToggled();
                }
            }

        }

        /// <summary>
        /// Refreshs buttons based on the code given.
        /// If code == string.Empty, then buttons deactivated.
        /// </summary>
        /// <param name="code">Code.</param>
        public void RefreshRedeemer(string code)
        {
            // For example, "" or null disables the button and "ABC" enables it.
            this.redeemButton.interactable = !string.IsNullOrEmpty(code);
        }

        #endregion

        #region Listeners

        private void HandleCodeRedeemable(string code)
        {
            // Only when a reward event is assigned does a success show a message, grant the reward
            // and record the redemption.
            if (this.OnCodeReward != null)
            {
                // Looked up again by the typed string, and the lookup ignores case.
                var data = Lantelin.Social.Server.CodeRedeemer.GetCodeData(code);
                this.ShowRedeemResult("Success! " + data.description);

                // The reward is granted before the version is recorded, and both happen within
                // this one handler call.
                this.OnCodeReward.Invoke(data.rewardType, data.rewardAmount);
                Lantelin.Social.Server.CodeRedeemer.SetCodeRedeemed(code);
            }
        }

        private void HandleCodeNonredeemable(string code, string errorMessage)
        {
            this.ShowRedeemResult(errorMessage);
        }

        #endregion

        #region DisableRedeemButtonForAwhile

        private void DisableRedeemButtonForAwhile()
        {
            this.StartCoroutine(this.DisableRedeemButtonForAwhileCoroutine());
        }

        private IEnumerator DisableRedeemButtonForAwhileCoroutine()
        {
            this.redeemButton.interactable = false;
            // After two seconds the input is cleared, and the button stays disabled until new text
            // reaches RefreshRedeemer.
            yield return new WaitForSeconds(2.0f);

            // Clean code input
            this.codeInput.text = string.Empty;
            this.RefreshRedeemer(string.Empty);
        }

        #endregion

        #region Reward Managment

        /// <summary>
        /// Unknown types fall through to the default branch and change nothing.
        /// </summary>
        public void GiveReward(int type, int amount)
        {
            // Bad to change values directly here.
            switch (type)
            {
                case 0: //Blood
                    PlayerManager.instance.Blood += amount;
                    break;

                case 1: //Credits
                    PlayerManager.instance.AddCredits(amount);
                    break;

                // Sets a persistent flag and the live player state. The amount is not used for
                // this type.
                case 2:
                    Lantelin.Saver.Game.Save<bool>(true, "HasDoubleGold");
                    PlayerManager.instance.HasDoubleGold = true;
                    break;

                default:
                    break;
            }
        }

        #endregion
    }
}
