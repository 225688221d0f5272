/*
 * Launches a multiview session for a tile, either from a launch string or, for the setup app, from
 * a key/value payload, and then acts on the launcher's result code. On success it runs the
 * caller's optional callback, asks Common to pause by multiview state and sends a KPI select event
 * for the tile. A max-app-count result shows a short toast. A not-supported result opens a Yes/No
 * dialog whose Yes button calls a private force-launch method that repeats the success steps. The
 * callback is kept in a field so that this force-launch path, which runs later from the dialog,
 * can still reach it.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.Tv.App.CoBA.Components.MultiScreen;
using CompMultiScreen.CompMultiScreen.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// Each instance is bound to one tile. Launch sends launchData, which only the string
    /// constructor sets, and LaunchMVSetupApp sends payLoad, which only the dictionary constructor
    /// sets. An instance built one way therefore leaves the other field as string.Empty or null.
    /// </summary>
    class CompMultiScreenAppLaunchFacade
    {
        /// <summary>
        /// Cached from tile.ID so that log lines, including the finalizer's, need not dereference
        /// tileComponent.
        /// </summary>
        string tileID = string.Empty;
        private Component tileComponent = null;

        string launchData = string.Empty;
        MVLaunchBy launchBy;

        /// <summary>
        /// Set by each public launch method, replacing any earlier value, and read by OnLaunch or
        /// OnLaunchForSetupApp when the dialog's Yes button fires them later.
        /// </summary>
        private ButtonSelectHandler PostOnLaunch = null;
        private Dictionary<string, string> payLoad = null;

        public CompMultiScreenAppLaunchFacade(string launchData, MVLaunchBy launchBy, Component tile)
        {
            // tile must be non-null: its ID is read first, so a null tile throws before any field
            // is assigned.
            tileID = tile.ID;
            FSLogger.CheckTime("[MVP] CompMultiScreenAppLaunchFacade created [" + tileID + "] ");
            this.launchData = launchData;
            this.launchBy = launchBy;
            this.tileComponent = tile;
        }

        public CompMultiScreenAppLaunchFacade(Dictionary<string, string> payload, MVLaunchBy launchBy, Component tile)
        {
            tileID = tile.ID;
            FSLogger.CheckTime("[MVP] CompMultiScreenAppLaunchFacade created [" + tileID + "] ");
            this.launchBy = launchBy;
            this.payLoad = payload;
            this.tileComponent = tile;
        }

        /// <summary>
        /// Runs on garbage collection. A pending dialog's Yes button holds a delegate bound to this
        /// instance, so finalization cannot happen while that button is still reachable.
        /// </summary>
        ~CompMultiScreenAppLaunchFacade()
        {
            FSLogger.CheckTime("[MVP] CompMultiScreenAppLaunchFacade terminated [" + tileID + "] ");
            this.tileComponent = null;
        }

        /// <summary>
        /// Returns true only when the launcher reports NONE. Both error popups, any other result
        /// code and any exception return false, and a later Yes press in the not-supported dialog
        /// does not change the value already returned.
        /// </summary>
        public bool Launch(ButtonSelectHandler PostOnLaunch = null)
        {
            bool isSuccess = false;
            FSLogger.CheckTime("[MVP] App [" + tileComponent.ID + "] Launch START");
            this.PostOnLaunch = PostOnLaunch;

            try
            {
                // Sends launchData, which stays string.Empty for instances built from a payload.
                MVLaunchResult result = MVLauncher.LaunchMultiView(launchBy, launchData);
                if (result == MVLaunchResult.ERROR_MAX_APP_COUNT)
                {
                    string toastMsg = ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.POPUP_MESSAGE_MP_APPCNT_MAX);
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(toastMsg, (int)Toast.ToastControl.ToastTimer.SHORT_TIMER);
                }
                else if (result == MVLaunchResult.ERROR_NOT_SUPPORTED_APP)
                {
                    // Passes OnLaunch as the Yes handler, so confirming retries through
                    // ForceToLaunchMultiView with the same launchBy and launchData.
                    ShowNotSupportedAppMessage(OnLaunch);
                }
                else if (result == MVLaunchResult.NONE)
                {
                    if (this.PostOnLaunch != null)
                    {
                        PostOnLaunch();
                    }
                    Common.RequestPauseByMVState(tileComponent);
                    KPIManager.SendSelect(tileComponent);
                    isSuccess = true;
                    // PostOnLaunch runs here too, before the pause and KPI steps, as in OnLaunch.
                    MSView.Controls.Common.Test.ScenarioTracker.MVLaunchStartCall();
                }
            }
            catch (Exception e)
            {
                // Only logs the exception and does not rethrow it, so callers see just a false
                // return.
                FSLogger.Error("[MVP] Launch Exception: " + e.ToString());
            }
            return isSuccess;
        }

        /// <summary>
        /// Runs from the dialog's Yes button after Launch has already returned false. The force
        /// call's result is not inspected, so the callback, pause request and KPI event follow
        /// whenever that call does not throw.
        /// </summary>
        private void OnLaunch()
        {
            FSLogger.Error("[MVP] OnLaunch");
            try
            {
                MVLauncher.ForceToLaunchMultiView(launchBy, launchData);
                if (PostOnLaunch != null)
                {
                    PostOnLaunch();
                }
                FSLogger.CheckTime("[MVP] App Launch END");
                Common.RequestPauseByMVState(tileComponent);
                KPIManager.SendSelect(tileComponent);
                MSView.Controls.Common.Test.ScenarioTracker.MVLaunchStartCall();
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Fail to Launch MultiView err : " + ex.Message);
            }
        }

        /// <summary>
        /// Setup-app counterpart of Launch. It uses the same result handling and return rule, but
        /// sends payLoad and makes no scenario-tracker call.
        /// </summary>
        public bool LaunchMVSetupApp(ButtonSelectHandler PostOnLaunch = null)
        {
            FSLogger.CheckTime("[MVP] LaunchMVSetupApp [" + tileComponent.ID + "] START");
            bool isSuccess = false;
            this.PostOnLaunch = PostOnLaunch;
            try
            {
                // payLoad is null unless the dictionary constructor built this instance.
                MVLaunchResult result = MVLauncher.LaunchMultiViewSetupApp(payLoad);
                if (result == MVLaunchResult.ERROR_MAX_APP_COUNT)
                {
                    string toastMsg = ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.POPUP_MESSAGE_MP_APPCNT_MAX);
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(toastMsg, (int)Toast.ToastControl.ToastTimer.SHORT_TIMER);
                }
                else if (result == MVLaunchResult.ERROR_NOT_SUPPORTED_APP)
                {
                    // Yes retries through OnLaunchForSetupApp, which forces the setup-app launch
                    // with the same payLoad.
                    ShowNotSupportedAppMessage(OnLaunchForSetupApp);
                }
                else if (result == MVLaunchResult.NONE)
                {
                    if (this.PostOnLaunch != null)
                    {
                        PostOnLaunch();
                    }
                    Common.RequestPauseByMVState(tileComponent);
                    KPIManager.SendSelect(tileComponent);
                    isSuccess = true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] LaunchMVSetupApp Exception: " + e.ToString());
            }
            return isSuccess;
        }

        /// <summary>
        /// Mirrors OnLaunch for the setup app. Like OnLaunch, it logs only the exception message,
        /// whereas the public method's handler logs the full ToString output.
        /// </summary>
        private void OnLaunchForSetupApp()
        {
            FSLogger.Error("[MVP] OnLaunchForSetupApp");
            try
            {
                MVLauncher.ForceToLaunchMultiViewSetupApp(payLoad);
                if (PostOnLaunch != null)
                {
                    PostOnLaunch();
                }
                FSLogger.CheckTime("[MVP] App Launch END");
                Common.RequestPauseByMVState(tileComponent);
                KPIManager.SendSelect(tileComponent);
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Fail to Launch MultiView err : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a two-button dialog: Yes invokes the given force-launch handler and No has a null
        /// handler. The body text is the game variant only when launchBy is GAMING. The dialog uses
        /// the MESSAGE_DIALOG_TIMEOUT_5S timeout and partial dimming.
        /// </summary>
        private void ShowNotSupportedAppMessage(ButtonSelectHandler OnLaunch)
        {
            FSLogger.Error("[MVP] ShowUpdatingTryAgainMessage");
            List<Button> buttons = new List<Button>();
            buttons.Add(new Button(ResourceMultiScreen.Text(ResourceMultiScreen.ButtonType.YES), OnLaunch));
            buttons.Add(new Button(ResourceMultiScreen.Text(ResourceMultiScreen.ButtonType.NO), null));
            string title = ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.POPUP_TITLE_DTCPIP);
            string body = launchBy.Equals(MVLaunchBy.GAMING) ? ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.POPUP_DESC_NOT_SUPPORTED_GAME_APP) :
                ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.POPUP_DESC_NOT_SUPPORTED_APP);
            Tizen.TV.Service.CoBA.BPI.MessageBox MessageBox = new Tizen.TV.Service.CoBA.BPI.MessageBox(title, body, buttons, (int)Timeout.MESSAGE_DIALOG_TIMEOUT_5S, DimType.DIM_PARTIAL);
            MessageBox.Show();
        }

    }
}
