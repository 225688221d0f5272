/*
 * Acts as a minimized sound-wall player view that draws nothing itself and turns remote-key
 * presses and mouse-pointer availability into GuiEventArgs tagged SoundWallMini, raised through
 * guiEvent. The constructor subscribes to pointer state changes, and Destroy undoes that
 * subscription. RegisterKey and UnregisterKey grab or release the key list and attach or detach
 * the window key handler, and a flag makes repeated calls harmless. Navigation and playback keys,
 * and a pointer becoming available, request SoundWallFull. Back and Ambient raise their own
 * buttons, and the colour keys only show a toast.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.NUI;
// Tizen.TV.NUI names its own TVKeyGrabModes and TVWindow; this file grabs keys the FLUX way.
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using TVWindow = Tizen.TV.FLUX.TVWindow;


namespace VoiceMusic
{
    internal class PlayerUiSoundWallMinimized : PlayerUiParent
    {
        private const string LOG_TAG = "VOICEMUSIC";

        public event EventHandler<GuiEventArgs> guiEvent;

        PlayerUiArg m_playerUiArg;

        /// <summary>
        /// True between RegisterKey and UnregisterKey. It stops a second RegisterKey from grabbing
        /// again and adding OnWindowKeyEvent twice, which would raise every event twice per press.
        /// </summary>
        bool m_bKeyAndEventRegistered;


        public PlayerUiSoundWallMinimized()
        {

            Tizen.Log.Debug(LOG_TAG, "");
            // Mouse info is enabled here and disabled in Destroy, paired with the
            // PointerStateChange subscription below.
            CursorMgrUtilExtension.Instance.EnableMouseInfo = true;
            CursorMgrUtilExtension.Instance.PointerStateChange += OnPointerStateChange;
        }

        public override void Destroy()
        {
            Tizen.Log.Info(LOG_TAG, "");

            // Clears any not-available toast left by a colour key before the view is torn down.
            ToastPopupWrapper.Hide();

            CursorMgrUtilExtension.Instance.EnableMouseInfo = false;
            CursorMgrUtilExtension.Instance.PointerStateChange -= OnPointerStateChange;

            base.Destroy();
        }


        //PlayerUiSoundWallMinimized 에서 사용하는 키 리스트
        private List<KeyValuePair<string, TVKeyGrabModes>> getKeyGrabList()
        {
            Tizen.Log.Info(LOG_TAG, "Prepare Key list : Left, Right, Return, XF86Back");
            // Every key is grabbed HardExclusive except XF86PowerOff and XF86Ambient, which use
            // GrabAndSink.
            return new List<KeyValuePair<string, TVKeyGrabModes>>{
                KeyValuePair.Create("Left", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("Right", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("Up", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("Down", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("Return", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86AudioPlay", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86AudioPause", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86PlayBack", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86Back", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86Red", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86Green", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86Yellow", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86Blue", TVKeyGrabModes.HardExclusive),
                KeyValuePair.Create("XF86PowerOff", TVKeyGrabModes.GrabAndSink),
                KeyValuePair.Create("XF86Ambient", TVKeyGrabModes.GrabAndSink),

            };


        }

        public override void RegisterKey()
        {
            Tizen.Log.Debug(LOG_TAG, "m_bKeyAndEventRegistered:" + m_bKeyAndEventRegistered);
            if (!m_bKeyAndEventRegistered)
            {
                // Key grab and KeyEvent subscription happen together so the handler only runs
                // while the keys are held by this window.
                TVWindow.GrabKeyList(Window.Instance, getKeyGrabList());
                Window.Instance.KeyEvent += OnWindowKeyEvent;

                m_bKeyAndEventRegistered = true;
            }
        }

        public override void UnregisterKey()
        {
            Tizen.Log.Debug(LOG_TAG, "m_bKeyAndEventRegistered:" + m_bKeyAndEventRegistered);
            if (m_bKeyAndEventRegistered)
            {
                // The list is rebuilt with the same entries, so exactly the keys grabbed in
                // RegisterKey are released.
                TVWindow.UnGrabKeyList(Window.Instance, getKeyGrabList());
                Window.Instance.KeyEvent -= OnWindowKeyEvent;

                m_bKeyAndEventRegistered = false;
            }
        }

        public override void Show()
        {
            Tizen.Log.Debug(LOG_TAG, "");
        }

        public override void Hide()
        {
            Tizen.Log.Debug(LOG_TAG, "");
        }

        public override void UpdateContent(PlayerUiArg playerUiArg)
        {
            Tizen.Log.Info(LOG_TAG, "");

            // Only stores the latest argument; Show and Hide do nothing but log, so no view is
            // refreshed here.
            m_playerUiArg = playerUiArg;
        }

        public override void RestoreFocus()
        {
            Tizen.Log.Debug(LOG_TAG, "");
        }

        private void OnWindowKeyEvent(object sender, Tizen.NUI.Window.KeyEventArgs kea)
        {
            try
            {
                Tizen.Log.Debug(LOG_TAG, "Key.State:" + kea.Key.State + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);

                // Only key-down is acted on, so a press and its release produce a single event.
                if (kea.Key.State == Key.StateType.Down)
                {
                    if (kea.Key.KeyPressedName == "XF86Back")
                    {
                        Tizen.Log.Info(LOG_TAG, "(Handle for show ExitPopup) Key.State:" + kea.Key.State + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);
                        SendEvent(GuiEventArgs.ButtonEnum.Back);
                    }
                    else if (kea.Key.KeyPressedName == "XF86Red" ||
                             kea.Key.KeyPressedName == "XF86Green" ||
                             kea.Key.KeyPressedName == "XF86Yellow" ||
                             kea.Key.KeyPressedName == "XF86Blue")
                    {
                        // Colour keys are swallowed by the grab and answered with a toast only; no
                        // GuiEvent is raised.
                        ToastPopupWrapper.ShowNotAvailable();
                    }
                    else if (kea.Key.KeyPressedName == "Left" ||
                             kea.Key.KeyPressedName == "Right" ||
                             kea.Key.KeyPressedName == "Up" ||
                             kea.Key.KeyPressedName == "Down" ||
                             kea.Key.KeyPressedName == "Return" ||
                             kea.Key.KeyPressedName == "XF86AudioPlay" ||
                             kea.Key.KeyPressedName == "XF86AudioPause" ||
                             kea.Key.KeyPressedName == "XF86PlayBack")
                    {
                        Tizen.Log.Info(LOG_TAG, "Return to full mode");
                        // Any of these keys, for example Left or XF86AudioPlay, just requests the
                        // full sound wall instead of moving focus or changing playback.
                        SendEvent(GuiEventArgs.ButtonEnum.SoundWallFull);
                    }
                    else if (kea.Key.KeyPressedName == "XF86Ambient")
                    {
                        // The Ambient key is forwarded as its own button for the listener to
                        // handle.
                        SendEvent(GuiEventArgs.ButtonEnum.Ambient);
                    }
                }
            }
            catch (Exception e)
            {
                // guiEvent runs listeners synchronously inside this handler, so exceptions from
                // them are logged here too rather than escaping into window key dispatch.
                Tizen.Log.Error(LOG_TAG, "exception:" + e);
            }
        }

        private void OnPointerStateChange(int state)
        {
            // If mouse pointer is available
            if (state == 1)
            {
                // Other pointer states are ignored; only becoming available switches back to full
                // mode.
                Tizen.Log.Info(LOG_TAG, "Return to full mode");
                SendEvent(GuiEventArgs.ButtonEnum.SoundWallFull);
            }

        }


        private void SendEvent(GuiEventArgs.ButtonEnum button)
        {
            GuiEventArgs ea = new GuiEventArgs();
            // GuiType marks the minimized sound wall as the source so listeners can tell it apart
            // from other views sharing GuiEventArgs.
            ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallMini;
            ea.Button = button;
            SendEvent(ea);
        }

        private void SendEvent(GuiEventArgs ea)
        {
            Tizen.Log.Info(LOG_TAG, "");
            // With no subscribers the event is null and nothing happens; otherwise every handler
            // runs on the calling thread before this returns.
            guiEvent?.Invoke(this, ea);
        }
    }
}
