/*
 * Handles remote-control and keyboard keys for the multiview layout. A key first passes three
 * gates: no state change in progress, a layout that is not in Control mode, and no BT audio app
 * shown. It is then routed by the current mode. Setting and sound views receive key-down names and
 * the key is reported unhandled, while Viewing mode processes Back, Exit, Return and focus moves.
 * Return serves as both short and long press through a one-second timer created in PreInitialize,
 * which must therefore run before any key is processed.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MSView.Controls.ContextualMenu;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using MSView.Views.MVLayout.Manager.KeyEvent.Interface;
using MSView.Views.PopupState;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Screen;
using MSView.Controls.Layout;
using MSView.Models.MVLayout;
using MSView.Controls.Sound;
using MSView.Common;
using MSView.Controls.Common;

namespace MSView.Views.MVLayout.Manager.KeyEvent.Manager
{
    class RemoteKeyManager : IKeyManager
    {
        public event DelegateRequestToChangeViewVisibility OnRequestToChangeViewVisibility;
        /// <summary>
        /// Started on Return key-down. Its tick means a long press, and a Return key-up while it
        /// still runs means a short press.
        /// </summary>
        private Timer controlModeEnterTimer;
        /// <summary>
        /// Long-press threshold in milliseconds.
        /// </summary>
        private const int TIMER_DURATION = 1000;

        /// <summary>
        /// Null-conditional because Dispose can run before PreInitialize has created the timer.
        /// </summary>
        public void Dispose()
        {
            controlModeEnterTimer?.Stop();
            controlModeEnterTimer?.Dispose();
        }

        public void PreInitialize()
        {
            controlModeEnterTimer = new Timer(TIMER_DURATION);
            controlModeEnterTimer.Tick += OnLongPressEnterKey;
        }

        public void Initialize()
        {
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Returns true only when a short Return press launches an app; every other path, including
        /// keys that were acted on, returns false.
        /// </summary>
        public bool ProcessKeyEvent(KeyManagerConstants.KeyData keyData)
        {
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
            {
                return false;
            }

            if (keyData.CurrentLayoutModel.LayoutMode == LayoutMode.Control)
            {
                /*Rc comes back after timeout, do no process*/
                /*Handle key event from Wheel only*/
                FSLogger.Error("CurrentLayout is Control Layout. Skip key event");
                return false;
            }

            if (CheckIfNeedToIgnoreKeyEvent())
            {
                FSLogger.Error("Ignore key event because BT Audio App is launched.");
                return false;
            }

            MVMode mviewMode = Singleton<ModeControl>.GetInstance().GetCurrentMode();
            // Edit, Control, ReversedMirroring, Invalid and any unlisted mode drop the key; only
            // Viewing falls through to the code after the switch.
            switch (mviewMode)
            {
                case MVMode.Edit:
                case MVMode.Control:
                case MVMode.ReversedMirroring:
                case MVMode.Invalid:
                default:
                    return false;
                case MVMode.PIPSetting:
                    if (keyData.KeyEventArgs.Key.State == Key.StateType.Down)
                    {
                        Singleton<UIControl>.GetInstance().SetPIPSettingStateKeyEvent(keyData.KeyEventArgs.Key.KeyPressedName);
                    }
                    return false;
                case MVMode.SoundDistributionView:
                    if (keyData.KeyEventArgs.Key.State == Key.StateType.Down)
                    {
                        Singleton<SoundDistributionControl>.GetInstance().SetSoundDistributionKeyEvent(keyData.KeyEventArgs.Key.KeyPressedName);
                    }
                    return false;
                case MVMode.Viewing:
                    // Keyboard keys are dropped when the focused screen's top app ID is in
                    // RemotePCAppList; the ?. passes a null ID when GetTopAppInfo returns null.
                    if (keyData.KeyEventArgs.Key.DeviceSubClass == DeviceSubClassType.None &&
                        keyData.KeyEventArgs.Key.DeviceClass == DeviceClassType.Keyboard &&
                        ContentActionConstants.RemotePCAppList.Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(Singleton<FocusControl>.GetInstance().GetCurrentFocus())?.CurTopApp.AppID))
                    {
                        FSLogger.Error($"Ignore [{keyData.KeyEventArgs.Key.KeyPressedName}] key from Keyboard!!!");
                        return false;
                    }
                    break;
                case MVMode.ScreenPositionSetting:
                case MVMode.ScreenSwitchSetting:
                case MVMode.ScreenSizeSetting:
                    if (keyData.KeyEventArgs.Key.State == Key.StateType.Down &&
                        !Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
                    {
                        Singleton<UIControl>.GetInstance().SendKeyEventToSettingViews(mviewMode, keyData.KeyEventArgs.Key.KeyPressedName);
                    }

                    return false;
            }


            // Short press: Return is released before the timer has ticked. After a tick the timer
            // is no longer running, so releasing a long press skips this block.
            if (keyData.KeyEventArgs.Key.State == Key.StateType.Up && keyData.KeyEventArgs.Key.KeyPressedName == "Return" && controlModeEnterTimer.IsRunning())
            {
                controlModeEnterTimer.Stop();
                string appId;
                // An uninstalled or locked app on the focused screen takes priority over entering
                // Edit mode; each case relaunches through LaunchWebApp and consumes the key.
                if (Singleton<ScreenListManager>.GetInstance().CheckIfAppNotInstalledCase(Singleton<FocusControl>.GetInstance().GetCurrentFocus(), out appId))
                {
                    FSLogger.Error($"Launch com.quavilor.tv.store with {appId} detail.");
                    Singleton<AppLauncher>.GetInstance().LaunchWebApp(appId, true);
                    return true;
                }
                if (Singleton<ScreenListManager>.GetInstance().CheckIfAppLockedCase(Singleton<FocusControl>.GetInstance().GetCurrentFocus(), out appId))
                {
                    FSLogger.Error($"Launch {appId} again.");
                    Singleton<AppLauncher>.GetInstance().LaunchWebApp(appId, true);
                    return true;
                }
                Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Edit);
                OnRequestToChangeViewVisibility.Invoke(MVPresentationConstants.PresentationViewType.AddScreenButton, true);
            }

            if (keyData.KeyEventArgs.Key.State == Key.StateType.Down)
            {
                if (keyData.KeyEventArgs.Key.KeyPressedName == "XF86Back")
                {
                    if (Singleton<FocusControl>.GetInstance().IsFocusOnAddViewButton())
                    {
                        Singleton<FocusControl>.GetInstance().FocusBackFromAddViewButton();
                    }
                    else
                    {
                        Singleton<PopupControl>.GetInstance().ShowExitPopup();
                    }
                }
                else if (keyData.KeyEventArgs.Key.KeyPressedName == "XF86Exit")
                {
                    Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.RETURN_KEY);
                }
                else if (keyData.KeyEventArgs.Key.KeyPressedName == "Return")
                {
                    // Starts the long-press countdown; the matching key-up either stops it, or the
                    // tick enters control mode.
                    controlModeEnterTimer.Start();
                }

                // This check sits outside the Back/Exit/Return chain, so those keys also reach it.
                // Numeric names are excluded first because Enum.TryParse also accepts numbers: "2"
                // would otherwise map to enum value 2 and move focus. Such a name goes to the else
                // branch instead, as does any name that is not in MVLayoutFocusChangeEvent.
                int keyPressToInt;
                if (!int.TryParse(keyData.KeyEventArgs.Key.KeyPressedName, NumberStyles.Integer, CultureInfo.InvariantCulture, out keyPressToInt) &&
                    Enum.TryParse(keyData.KeyEventArgs.Key.KeyPressedName, out MVLayoutFocusChangeEvent layoutEvent))
                {
                    Singleton<FocusControl>.GetInstance().MoveFocusByKeyEvent(layoutEvent, keyData.IsAddViewVisible);
                }
                else
                {
                    // Any key-down that is not a focus move hides the screen saver when pixel
                    // shift is supported.
                    if (CommonConfig.IsMenuItemPixelShiftSupport)
                    {
                        OnRequestToChangeViewVisibility.Invoke(MVPresentationConstants.PresentationViewType.ScreenSaver, false);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returning false stops the NUI timer after this single tick, so a later Return key-up no
        /// longer sees it running and does not enter Edit mode.
        /// </summary>
        private bool OnLongPressEnterKey(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnLongPressEnterKey");
            Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOnByRCLongPress(Singleton<FocusControl>.GetInstance().GetCurrentFocus());
            return false;
        }

        /// <summary>
        /// True when ScreenListManager.IsBTAudioAppShownOnEdenAndFullOSD holds; the caller then
        /// drops the key.
        /// </summary>
        private bool CheckIfNeedToIgnoreKeyEvent()
        {
            if (Singleton<ScreenListManager>.GetInstance().IsBTAudioAppShownOnEdenAndFullOSD())
            {
                // For BTA force hide G18
                return true;
            }

            return false;
        }
    }
}
