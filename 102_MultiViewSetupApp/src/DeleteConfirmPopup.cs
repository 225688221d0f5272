/*
 * Confirmation popup with Delete on the first button and Cancel on the second. It reports the
 * choice through OnCompleted: true for Delete, false for Cancel or for the Back or Exit key.
 * Nothing in this class hides or disposes the popup; that is left to whoever handles OnCompleted.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp
{
    internal class DeleteConfirmPopup : CommonPopup
    {
        public delegate void onCompleted(bool delete);
        /// <summary>
        /// The empty default delegate lets OnCompleted be invoked with no subscriber.
        /// </summary>
        public event onCompleted OnCompleted = (bool delete) => { };

        public DeleteConfirmPopup() : base()
        {
            FSLogger.Error("Create");
            Initialize();
        }

        private void Initialize()
        {
            TitleText = Resources.COM_SID_DELETE;
            MessageText = Resources.COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS;
            SetPopupButton(Resources.COM_SID_DELETE, Resources.COM_SID_CANCEL_KR_DIVX);
            // These run in addition to the base class's TTS button handler, which the base
            // constructor attached.
            ButtonEvent = OnButtonEvent;
            KeyEvent = OnKeyEvent;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug(string.Format("Focused Button Index : {0}, e : {1}", e.ButtonIndex, e));
            // Only the click-completed event decides the outcome; all other event types are
            // ignored.
            if (e.EventType == PopupBase.EventTypes.EVENT_CLICK_COMPLETED)
            {
                if(e.ButtonIndex == (int)PopupBase.ButtonIndexTypes.First)
                {
                    OnCompleted(true);
                }

                if (e.ButtonIndex == (int) PopupBase.ButtonIndexTypes.Second)
                {
                    OnCompleted(false);
                }

            }
        }


        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");

            // Reacts only on key press, so the release of the same key is not handled again.
            // Returning true consumes Back and Exit; any other key returns false and is left to
            // other handlers.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        OnCompleted(false);
                        return true;
                }
            }

            return false;
        }
    }
}
