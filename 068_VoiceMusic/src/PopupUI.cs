/*
 * Shows one bottom popup at a time (an error notice, a sign-in notice or a two-button exit
 * confirmation) and reports how it was closed through the notifyPopup event. ShowPopup first tears
 * down any current popup and records the new type. A type-specific builder then creates the view,
 * grabs remote keys, adds the view to the default layer, starts a 60-second timeout and speaks the
 * text. A button select, a Back or ambient key, or the timer firing all end in destroyPopup
 * followed by OnEvent, so the popup is already gone when subscribers run. m_popupType is the
 * shared state that decides both which keys are grabbed and how button events are read.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
// Tizen.TV.NUI names its own TVKeyGrabModes and TVWindow; this file grabs keys the FLUX way.
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using TVWindow = Tizen.TV.FLUX.TVWindow;

using VoiceAssistantMusicTextResources.TextResources;

namespace VoiceMusic
{
    public class PopupUI
    {
        private const string LogTag = "VOICEMUSIC";

        /// <summary>
        /// None is both the idle state and the value destroyPopup resets to; passing it to
        /// ShowPopup just closes any open popup and shows nothing.
        /// </summary>
        public enum PopupTypeEnum
        {
            None = 0,
            SignIn,
            Error,
            SoundWallExit
        }
        /// <summary>
        /// Carries which popup closed and why. The constructor leaves every flag false and
        /// PopupType at its default None. Each close path sets either ButtonPress or Timeout, plus
        /// AppExit when Exit was selected.
        /// </summary>
        public class PopupEventArgs : EventArgs
        {
            public PopupEventArgs()
            {
                SignIn = false;
                ButtonPress = false;
                Timeout = false;
                AppExit = false;
            }
            public PopupTypeEnum PopupType { get; set; }
            public bool SignIn { get; set; }
            public bool ButtonPress { get; set; }
            public bool Timeout { get; set; }
            public bool AppExit { get; set; }
            /// <summary>
            /// Lists PopupType and then only the flags that are true; for example, a timed-out
            /// error popup gives "PopupType:Error  Timeout:True".
            /// </summary>
            public override string ToString()
            {
                string ret = "";

                ret += "PopupType:" + PopupType.ToString();
                if (SignIn)
                    ret += "  SignIn:" + SignIn.ToString();
                if (ButtonPress)
                    ret += "  ButtonPress:" + ButtonPress.ToString();
                if (Timeout)
                    ret += "  Timeout:" + Timeout.ToString();
                if (AppExit)
                    ret += "  AppExit:" + AppExit.ToString();

                return ret;
            }
        }
        /// <summary>
        /// Raised only after destroyPopup has run, so m_popupType is already None if a handler
        /// reads GetPopupType.
        /// </summary>
        public event EventHandler<PopupEventArgs> notifyPopup;

        private Tizen.TV.FLUX.Component.PopupBottom m_popup = null;
        /// <summary>
        /// Type of the popup on screen, or None. ShowPopup sets it before the builder runs so that
        /// RegisterKey can choose the key lists.
        /// </summary>
        private PopupTypeEnum m_popupType = PopupTypeEnum.None;
        public PopupTypeEnum GetPopupType()
        {
            return m_popupType;
        }
        /// <summary>
        /// The Tick handler is attached once here and stays for the object's lifetime; each popup
        /// only restarts the timer.
        /// </summary>
        public PopupUI()
        {
            Tizen.Log.Info(LogTag, "");
            m_windowTimeoutTimer.Tick += WindowTimeoutTimer_Tick;
        }
        /// <summary>
        /// Does nothing when no popup view is held. Stopping the timer keeps a pending timeout from
        /// firing for a popup that is gone. UnregisterKey must run before m_popupType is reset,
        /// because it reads the type to decide whether the exit popup's extra keys must also be
        /// released.
        /// </summary>
        private void destroyPopup()
        {
            if (m_popup)
            {
                Tizen.Log.Info(LogTag, "");
                m_windowTimeoutTimer.Stop();

                UnregisterKey();

                m_popup.ButtonEvent -= ButtonEventHandler;
                UIUtils.destroyView(ref m_popup);

                m_popupType = PopupTypeEnum.None;
            }
        }

        public void Destroy()
        {
            Tizen.Log.Info(LogTag, "");
            destroyPopup();
        }

        /// <summary>
        /// Always closes the current popup first, so two calls in a row replace the popup rather
        /// than stack two.
        /// </summary>
        public void ShowPopup(PopupTypeEnum popupType)
        {
            Tizen.Log.Info(LogTag, "start popupType:"+popupType.ToString());

            destroyPopup();

            m_popupType = popupType;
            if (popupType == PopupTypeEnum.Error)
            {
                ShowErrorPopup();
            }
            else if (popupType == PopupTypeEnum.SignIn)
            {
                ShowSignInPopup();
            }
            else if (popupType == PopupTypeEnum.SoundWallExit)
            {
                ShowSoundWallExitPopup();
            }
            Tizen.Log.Debug(LogTag, "finish");
        }
        public void HidePopup()
        {
            Tizen.Log.Info(LogTag, "");
            destroyPopup();
        }
        /// <summary>
        /// Back and Return are grabbed for every popup type.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> getKeyGrabListBasic()
        {
            Tizen.Log.Info(LogTag, "Prepare Key list : Return, XF86Back");
            return new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                KeyValuePair.Create("Return", TVKeyGrabModes.TopPosition),
                KeyValuePair.Create("XF86Back", TVKeyGrabModes.TopPosition),
            };
        }
        /// <summary>
        /// Extra grabs used only when m_popupType is SoundWallExit: Left and Right in top position,
        /// and XF86Ambient on demand.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> getKeyGrabListMultibuton()
        {
            Tizen.Log.Info(LogTag, "Prepare Key list : Left, Right");
            return new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                KeyValuePair.Create("Left", TVKeyGrabModes.TopPosition),
                KeyValuePair.Create("Right", TVKeyGrabModes.TopPosition),
                KeyValuePair.Create("XF86Ambient", TVKeyGrabModes.OnDemand),
            };
        }
        /// <summary>
        /// Grabs must mirror UnregisterKey exactly. Both choose their lists from m_popupType, so
        /// the type must only change through destroyPopup while a popup is up.
        /// </summary>
        private void RegisterKey()
        {
            Tizen.Log.Debug(LogTag, "m_popupType:" + m_popupType.ToString());
            TVWindow.GrabKeyList(Window.Instance, getKeyGrabListBasic());
            if (m_popupType == PopupTypeEnum.SoundWallExit)
            {
                TVWindow.GrabKeyList(Window.Instance, getKeyGrabListMultibuton());
            }
            // Key handling is live only while a popup exists; UnregisterKey removes this handler.
            Window.Instance.KeyEvent += OnWindowKeyEvent;
        }
        private void UnregisterKey()
        {
            Tizen.Log.Debug(LogTag, "m_popupType:" + m_popupType.ToString());
            TVWindow.UnGrabKeyList(Window.Instance, getKeyGrabListBasic());
            if (m_popupType == PopupTypeEnum.SoundWallExit)
            {
                TVWindow.UnGrabKeyList(Window.Instance, getKeyGrabListMultibuton());
            }
            Window.Instance.KeyEvent -= OnWindowKeyEvent;
        }
        /// <summary>
        /// Builds the view centred on its parent and grabs keys. It does not add the view to the
        /// window or hook button events; each caller does that after setting its buttons.
        /// </summary>
        private void createPopup(string titleText, string msg)
        {
            m_popup = new PopupBottom("P_PopupBasicBottom_01");
            m_popup.Focusable = true;
            m_popup.PositionUsesPivotPoint = true;
            m_popup.PivotPoint = PivotPoint.Center;
            m_popup.ParentOrigin = ParentOrigin.Center;
            m_popup.UnitSize = new UnitSize(121, 54);
            m_popup.TitleText = titleText;
            m_popup.MessageText = msg;
            RegisterKey();
        }
        /// <summary>
        /// Single Close button. Focus starts on it, so the spoken text ends with the button label
        /// and the generic button word.
        /// </summary>
        private void ShowErrorPopup()
        {
            Tizen.Log.Info(LogTag, "");
            string title = TextResources.Resources.COM_SID_ERROR;
            string msg = TextResources.Resources.NLG_C_HeadlessMusic_Error_Occurrence_Fail_Task_01;
            string btnPositive = TextResources.Resources.COM_SID_CLOSE;

            createPopup(title, msg);

            m_popup.ButtonCount = 1;
            m_popup.SetButtonText(0, btnPositive);

            Window.Instance.GetDefaultLayer().Add(m_popup);
            m_popup.UpdateLayout();
            m_popup.FocusedButtonIndex = 0;

            m_popup.ButtonEvent += ButtonEventHandler;

            StartWindowTimeoutTimer();

            UIUtils.playTTS( title + " " +msg+ " " +btnPositive + " "+ TextResources.Resources.COM_TV_SID_BUTTON);
        }

        /// <summary>
        /// Same layout and flow as the error popup, with a notice title and message.
        /// </summary>
        private void ShowSignInPopup()
        {
            Tizen.Log.Info(LogTag, "");
            string title = TextResources.Resources.TV_SID_HMSCLOUD_NOTICE;
            string msg = TextResources.Resources.TV_SID_VOICE_ASSISTANT_POPUP_EXCEEDING_FREE_MUSIC;
            string btnPositive = TextResources.Resources.COM_SID_CLOSE;

            createPopup(title, msg);

            m_popup.ButtonCount = 1;
            m_popup.SetButtonText(0, btnPositive);

            Window.Instance.GetDefaultLayer().Add(m_popup);
            m_popup.UpdateLayout();
            m_popup.FocusedButtonIndex = 0;

            m_popup.ButtonEvent += ButtonEventHandler;

            StartWindowTimeoutTimer();

            UIUtils.playTTS(title + " " + msg + " " + btnPositive + " " + TextResources.Resources.COM_TV_SID_BUTTON);
        }
        private void ShowSoundWallExitPopup()
        {
            Tizen.Log.Info(LogTag, "");
            string title = TextResources.Resources.COM_SID_EXIT;
            string msg = TextResources.Resources.TV_SID_MIX_ARE_YOU_SURE_YOU_WANT_TO_QUIT;
            // Falls back to an English template when the resource is missing, so the replacement
            // below still has a {0} slot for the title.
            if (string.IsNullOrEmpty(msg))
            {
                msg = "You want to quit {0}?";
            }
            msg = msg.Replace("{0}", UIUtils.GetSoundWallTitleStr());
            string btnPositive = TextResources.Resources.COM_SID_EXIT;
            string btnNegative = TextResources.Resources.COM_SID_CANCEL;

            createPopup(title, msg);

            // Index 0 is Exit and index 1 is Cancel; ButtonEventHandler relies on this order to
            // set AppExit.
            m_popup.ButtonCount = 2;
            m_popup.SetButtonText(0, btnPositive);
            m_popup.SetButtonText(1, btnNegative);

            Window.Instance.GetDefaultLayer().Add(m_popup);
            m_popup.UpdateLayout();
            // Focus starts on Cancel, which is why the speech below names btnNegative rather than
            // btnPositive.
            m_popup.FocusedButtonIndex = 1;

            m_popup.ButtonEvent += ButtonEventHandler;

            StartWindowTimeoutTimer();

            UIUtils.playTTS(title + " " + msg + " " + btnNegative + " " + TextResources.Resources.COM_TV_SID_BUTTON);
        }

        /// <summary>
        /// Logs every flag, then raises notifyPopup if there is any subscriber.
        /// </summary>
        private void OnEvent(PopupEventArgs ea)
        {
            Tizen.Log.Info(LogTag, "PopupType:" + ea.PopupType.ToString() + "   SignIn:" + ea.SignIn.ToString() + "   ButtonPress:" + ea.ButtonPress.ToString() + "   Timeout:" + ea.Timeout.ToString() + "  AppExit:" + ea.AppExit.ToString());

            if (notifyPopup!= null)
                notifyPopup(this, ea);
        }

        /// <summary>
        /// Acts by the popup type currently held. A select on either single-button popup closes it
        /// with ButtonPress. On the exit popup, a focus change restarts the 60-second timeout and
        /// reads out the newly focused button; a select closes it and also sets AppExit when index
        /// 0 was chosen. Args take m_popupType before destroyPopup, because destroyPopup resets it
        /// to None.
        /// </summary>
        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs ea)
        {
            Tizen.Log.Info(LogTag, "ea.PopupEventType:" + ea.EventType.ToString() + "   ea.ButtonIndex:" + ea.ButtonIndex.ToString());
            try
            {
                if (m_popupType == PopupTypeEnum.SignIn)
                {
                    if (ea.EventType == PopupBase.EventTypes.ButtonSelect)
                    {
                        Tizen.Log.Info(LogTag, "focus button idx:" + m_popup.FocusedButtonIndex.ToString());
                        PopupEventArgs args = new PopupEventArgs();
                        args.PopupType = m_popupType;
                        args.ButtonPress = true;
                        destroyPopup();
                        OnEvent(args);
                    }
                }
                else if (m_popupType == PopupTypeEnum.Error)
                {
                    if (ea.EventType == PopupBase.EventTypes.ButtonSelect)
                    {
                        Tizen.Log.Info(LogTag, "focus button idx:" + m_popup.FocusedButtonIndex.ToString());
                        PopupEventArgs args = new PopupEventArgs();
                        args.PopupType = m_popupType;
                        args.ButtonPress = true;
                        destroyPopup();
                        OnEvent(args);
                    }
                }
                else if (m_popupType == PopupTypeEnum.SoundWallExit)
                {
                    if (ea.EventType == PopupBase.EventTypes.ButtonChange)
                    {
                        Tizen.Log.Info(LogTag, "focus button changed, focus button idx:" + m_popup.FocusedButtonIndex.ToString());
                        StartWindowTimeoutTimer();
                        UIUtils.playTTS(m_popup.GetButtonText(m_popup.FocusedButtonIndex) + " " + TextResources.Resources.COM_TV_SID_BUTTON);
                    }
                    else if (ea.EventType == PopupBase.EventTypes.ButtonSelect)
                    {
                        // Read before destroyPopup releases the view.
                        int focusedButtonIndex = m_popup.FocusedButtonIndex;
                        Tizen.Log.Info(LogTag, "focus button idx:" + focusedButtonIndex.ToString());
                        PopupEventArgs args = new PopupEventArgs();
                        args.PopupType = m_popupType;
                        if (focusedButtonIndex == 0)
                            args.AppExit = true;
                        args.ButtonPress = true;
                        destroyPopup();
                        OnEvent(args);
                    }
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, "exception:" + e);
            }

            return;
        }

        private void OnWindowKeyEvent(object sender, Window.KeyEventArgs kea)
        {
            try
            {
                // Only key-down is acted on, so a release does not close or report a second time.
                if (kea.Key.State == Key.StateType.Down)
                {
                    Tizen.Log.Info(LogTag, "Key.State:" + kea.Key.State.ToString() + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);
                    // Back closes any popup type as a button press without AppExit, so on the exit
                    // popup it reports the same as Cancel.
                    if (kea.Key.KeyPressedName == "XF86Back")
                    {
                        Tizen.Log.Info(LogTag, "Handle as hide ExitPopup");
                        PopupEventArgs ea = new PopupEventArgs();
                        ea.PopupType = m_popupType;
                        ea.ButtonPress = true;
                        destroyPopup();
                        OnEvent(ea);
                    }
                    else if (kea.Key.KeyPressedName == "XF86Ambient")
                    {
                        Tizen.Log.Info(LogTag, "Handle as hide ExitPopup");
                        UICommon.WindowHide();
                        PopupEventArgs ea = new PopupEventArgs();
                        ea.PopupType = m_popupType;
                        ea.ButtonPress = true;
                        destroyPopup();
                        OnEvent(ea);
                    }
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, "exception:" + e);
            }

            return;
        }

        private void StopWindowTimeoutTimer()
        {
            Tizen.Log.Debug(LogTag, "");
            m_windowTimeoutTimer.Stop();
        }
        /// <summary>
        /// Start restarts a timer that is already running, so each call gives a full 60000 ms from
        /// now.
        /// </summary>
        private void StartWindowTimeoutTimer()
        {
            uint timeoutMillis = 60 * 1000; //60sec
            Tizen.Log.Info(LogTag, "timeoutMillis:" + timeoutMillis.ToString());
            m_windowTimeoutTimer.Interval = timeoutMillis;
            m_windowTimeoutTimer.Start();
        }
        /// <summary>
        /// Created with interval 0; StartWindowTimeoutTimer sets the real interval before each
        /// start.
        /// </summary>
        private Timer m_windowTimeoutTimer = new Timer(0);
        /// <summary>
        /// Closes the popup and reports Timeout. Returning false stops the timer from repeating
        /// until it is started again.
        /// </summary>
        private bool WindowTimeoutTimer_Tick(object source, Timer.TickEventArgs ea)
        {
            Tizen.Log.Info(LogTag, "");

            try
            {
                PopupEventArgs args = new PopupEventArgs();
                args.PopupType = m_popupType;
                args.Timeout = true;
                destroyPopup();
                OnEvent(args);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, "exception:" + e);
            }

            return false;
        }

    }
}
