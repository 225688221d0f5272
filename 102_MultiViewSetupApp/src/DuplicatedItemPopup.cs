/*
 * Sets up a common popup that warns that a composition with the given name already exists and
 * offers two buttons. It turns user input into a single OnCompleted(bool) result. Clicking button
 * 0 reports true and clicking button 1 reports false. Pressing Back or Exit also reports true and
 * consumes the key.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;

namespace MultiViewSetupApp
{
    internal class DuplicatedItemPopup : CommonPopup
    {
        public delegate void onCompleted(bool change);
        /// <summary>
        /// Starting with an empty delegate makes OnCompleted safe to invoke when there are no
        /// subscribers.
        /// </summary>
        public event onCompleted OnCompleted = delegate { };

        public DuplicatedItemPopup(string name) : base()
        {
            FSLogger.Error("Create");
            Initialize(name);
        }

        private void Initialize(string name)
        {
            TitleText = Resources.COM_SID_INFORMATION_KR_AENNAE;
            // The name is placed into the resource's format placeholder, so the message shows the
            // name of the composition that clashed.
            MessageText = string.Format(Resources.TV_SID_MVIEW_MIX_CBOCT_SAME_COMPOSITION_EXISTS_CHANGE, name);
            SetPopupButton(Resources.TV_SID_MVIEW_CBOCT_CHANGE_COMPOSITION, Resources.TV_SID_MVIEW_CBOCT_EXIT_WITHOUT_CHANGE);
            ButtonEvent = OnButtonEvent;
            KeyEvent = OnKeyEvent;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            FSLogger.Debug($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            // Only clicks produce a result. Other button event types are logged and otherwise
            // ignored.
            if (e.EventType == PopupBase.EventTypes.CLICK)
            {
                if (e.ButtonIndex == 0)
                {
                    OnCompleted(true);
                }
                else if (e.ButtonIndex == 1)
                {
                    OnCompleted(false);
                }
            }
        }

        bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnKeyEvent [KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}",
                e.Key.KeyCode,
                e.Key.KeyPressedName,
                e.Key.State,
                e.Key.Time));
            // Acting only on the key-down state stops the matching key-up from firing OnCompleted
            // a second time.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        OnCompleted(true);
                        // Returning true consumes the key. Every other key returns false and keeps
                        // propagating.
                        return true;
                }
            }
            return false;
        }
    }
}
