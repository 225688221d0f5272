/*
 * Shows a "game mode turned off" toast when libavoc reports a game_mode value of 0. The
 * singleton's constructor subscribes OnGameModeChanged to AvocAPI.Avoc.GameModeChanged. The
 * handler acts only between Initialize and Terminate. Depending on the state machine, the toast is
 * shown at once or queued for the change to Init.
 */
using System;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Common;
using MSView.TextResource;
namespace MSView.Controls.System
{
    class AvocAPIHandler : Singleton<AvocAPIHandler>
    {
        bool isInitializeDone = false;

        public AvocAPIHandler()
        {
            FSLogger.Info("Construct AvocAPIHandler");

            // Removing before adding keeps this instance subscribed at most once. When no handler
            // exists yet, the remove path ends in an unregister of id 0, and its exception is
            // caught and logged in UnregisterCallback.
            UnregisterCallback();
            RegisterCallback();
        }
        ~AvocAPIHandler()
        {
            UnregisterCallback();
        }

        public void Initialize()
        {
            FSLogger.Info("Initalize");

            isInitializeDone = true;
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");
            isInitializeDone = false;
        }

        private void RegisterCallback()
        {
            FSLogger.Error("RegisterCallback");
            try
            {
                AvocAPI.Avoc.GameModeChanged += OnGameModeChanged;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to register callback. error : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            FSLogger.Error("UnregisterCallback");
            try
            {
                AvocAPI.Avoc.GameModeChanged -= OnGameModeChanged;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to unregister callback. error : " + e.Message);
            }
        }

        private void OnGameModeChanged(object sender, AvocAPI.AvocGameModeChangedEventArgs e)
        {
            try
            {
                FSLogger.Error($"OnGameModeChanged  Option:[{e.Option}]  Element:[{e.Element}] userdata:[{e.UserData}]");
                // Events that arrive before Initialize or after Terminate are logged above and
                // otherwise ignored.
                if (!isInitializeDone)
                    return;

                // Option : game_mode value
                // Element : the element that actually changed the game_mode value
                // userData (IntPtr.Zero) is specified in AvocRegisterCallbackId on AvocAPI.cs
                if (e.Option != 0)
                    return;
                // When the state machine has settled in DISABLED because of a user request, the
                // toast is shown now. Otherwise it is handed to ToastPopupControl to show on the
                // change to Init.
                if (Singleton<StateMachine>.GetInstance().IsChangingStatus == false
                    && Singleton<StateMachine>.GetInstance().CurStatus == Status.DISABLED
                    && Singleton<StateMachine>.GetInstance().ChangeRequestInfo.Reason == RequestReason.USER)
                {
                    FSLogger.Error("It has already been changed to Init state.");
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_GAMEMODE_GAME_MOIDE_TURNED_OFF);
                    return;
                }
                Singleton<ToastPopupControl>.GetInstance().SetToShowToastPopupInStateChange(Status.Init, TextResource.TextResource.Resources.TV_SID_GAMEMODE_GAME_MOIDE_TURNED_OFF);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
