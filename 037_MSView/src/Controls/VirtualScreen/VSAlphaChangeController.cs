/*
 * Reacts to window alpha-change events by exiting multiview when a visible window that is not
 * 32-bit belongs to a screen listed under EdenAndFullOSD. Initialize subscribes one handler to
 * both VirtualScreenControl and DelayJobControl, and Terminate removes both subscriptions, so the
 * two calls must be paired on the same instance. Events that arrive while the state machine is
 * changing status go to DelayJobControl instead of being acted on. Otherwise the window's res_id
 * is matched against the screen list, and on a match the app is recorded and an exit is requested.
 */
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.Service.CoBA.Common;
using static MSView.Controls.VirtualScreen.VirtualScreenContext;
using MSView.Common;
using MSView.Controls.Common.Test;
using MSView.Controls.Mobile;
using MSView.Controls.Screen;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using System;
using System.Collections.Generic;

namespace MSView.Controls.VirtualScreen
{
    class VSAlphaChangeController
    {
        #region private
        /// <summary>
        /// Fetched once in the constructor and reused for both subscribing and unsubscribing, so
        /// both calls reach the same event source.
        /// </summary>
        private VirtualScreenControl vscontrol = null;
        #endregion private

        #region constructor
        public VSAlphaChangeController()
        {
            vscontrol = Singleton<VirtualScreenControl>.GetInstance();
        }

        #endregion constructor

        #region public
        public void Initialize()
        {
            FSLogger.Info("Initialize", "Initialize");
            // Calling Initialize twice adds the handler twice to each event, and it then runs
            // twice per event until Terminate has been called as often.
            RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate", "Terminate");
            UnregisterCallback();
        }
        #endregion public

        #region private
        private void RegisterCallback()
        {
            vscontrol.OnChangeAlpha += OnChangeAlpha;
            // The same handler also listens on the control that receives the deferred jobs queued
            // below.
            Singleton<DelayJobControl>.GetInstance().OnChangeAlpha += OnChangeAlpha;
        }

        private void UnregisterCallback()
        {
            vscontrol.OnChangeAlpha -= OnChangeAlpha;
            Singleton<DelayJobControl>.GetInstance().OnChangeAlpha -= OnChangeAlpha;
        }

        /// <summary>
        /// If the app is launched in EdenAndFullOSD along with multiview, exit multiview
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">alpha event</param>
        private void OnChangeAlpha(object sender, EventArgs args)
        {
            FSLogger.Error($"OnChangeAlpha {args}", "OnChangeAlpha");
            // Any other EventArgs type is only logged and then ignored.
            if (args is AlphaChangeEventArg e)
            {
                FSLogger.Error("OnChangeAlpha " + e.json.ToString(), "OnChangeAlpha");
                AlphaStackInfo info = e.json.stackInfo;
                // visible is compared as a string, so only the exact value "0" is filtered out
                // here.
                if (info.visible == "0")
                {
                    FSLogger.Error("Ignore this event. Visible is false.", "OnChangeAlpha");
                    return;
                }

                if (info.depth == 32)
                {
                    FSLogger.Error("Ignore this event. This is not 24bit window.", "OnChangeAlpha");
                    return;
                }

                if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
                {
                    FSLogger.Error("********************************************************************", "OnChangeAlpha");
                    FSLogger.Error("Current[" + Singleton<StateMachineControl>.GetInstance().GetCurStatus().ToString() + "] it is not PostCondition or Init. Delay this request", "OnChangeAlpha");
                    FSLogger.Error("********************************************************************", "OnChangeAlpha");

                    // The original sender and args are queued unchanged with reason OTHERS, and
                    // nothing else is done for this event now.
                    Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.ChangeAlpha, sender, args, MultiViewOffReason.OTHERS);
                    return;
                }

                List<Models.VirtualScreeen.VSInfo.VSScreenInfo> edenAndFullOSDScreenInfoList = Singleton<ScreenListManager>.GetInstance().GetEdenAndFullOSDInfoList();
                // A null list, or no entry whose ResID equals res_id, ends the handler with no
                // action; for example depth 24, visible "1" and a matching res_id reach the exit
                // below.
                if (edenAndFullOSDScreenInfoList != null && edenAndFullOSDScreenInfoList.Find(item => item.ResID.Equals(info.res_id)) != null)
                {
                    FSLogger.Error($"This app is visible on {EnumVSName.EdenAndFullOSD}. Exit Multiview", "OnChangeAlpha");
                    string appID = CommonExtension.GetAppIDByPID(info.pid);
                    ExitMultiView(appID, info);
                    return;
                }
            }
        }

        private void ExitMultiView(string appID, AlphaStackInfo info)
        {
            // The app details, including the app ID the caller resolved from the pid, are stored
            // on the context before the exit is requested.
            Singleton<VirtualScreenContext>.GetInstance().LastNotSupportAppInfo =
                new VSContextAppInfo(appID,
                                     info.res_id,
                                     info.depth,
                                     info.pid);
            Singleton<Exiter>.GetInstance().RequestExit(MultiViewOffReason.NOT_SUPPORTED_APP, false);
        }
        #endregion private
    }
}
