/*
 * Combines two Messengers so that the app-specific message is preferred. CheckNewMessages asks
 * messangerAppSpecific first and asks messangerAll only when the first reports nothing. Whichever
 * one reports a message becomes CurrentMessenger before NewMessageDetected fires.
 */
namespace BrivaVia
{
    using System;
    using UnityEngine;

    public class MessageReceiver : MonoBehaviour
    {
        #region Events

        public event Action NewMessageDetected;

        #endregion

        #region Properties 

        public Messenger messangerAll;
        public Messenger messangerAppSpecific;

        public Messenger CurrentMessenger
        {
            get;
            private set;
        }

        #endregion

        #region Initialize 

        private bool initialized;

        private void Initialize()
        {
            if (!this.initialized)
            {
                // Subscriptions happen only once, here, so repeated checks do not stack handlers.
                this.initialized = true;
                this.CurrentMessenger = null;
                this.messangerAppSpecific.NewMessageDetected += NewMessageDetectedHandler;
                this.messangerAppSpecific.NoMessageDetected += NoMessageDetected;
                // No handler is attached to the general messenger's NoMessageDetected, so a check
                // that finds nothing in either messenger raises no event.
                this.messangerAll.NewMessageDetected += NewMessageDetectedHandler;
            }
        }

        #endregion

        #region New Message Detection

        private void NewMessageDetectedHandler(Messenger messenger)
        {
            this.CurrentMessenger = messenger;
            if (this.NewMessageDetected != null)
            {
                this.NewMessageDetected();
            }
        }

        private void NoMessageDetected()
        {
            this.messangerAll.CheckNewMessage();
        }

        #endregion

        #region Public functions

        public void CheckNewMessages()
        {
            this.Initialize();
            this.messangerAppSpecific.CheckNewMessage();
        }

        #endregion
    }
}
