/*
 * Turns ambient screen state transitions into side effects. Invoke unpacks the previous and
 * current UI status and ambient mode types from the message and hands them on. Leaving None in
 * welcome mode, toward subscribe, wake-up or unlock-key wake, launches the welcome-mode app with
 * alpha on. Leaving WakeUp sends a content-play KPI log, and returning to None launches that app
 * with alpha off in welcome mode and notifies TTS. The mode types are only logged.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AmbientScreenStateChangedEventHandler : DataEventHandlerBase
    {
        public AmbientScreenStateChangedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            // These casts unbox: a missing item is null and throws NullReferenceException, and a
            // wrong type throws InvalidCastException; this happens before the try below, so the
            // dispatcher's catch handles it.
            AppUIStatus prevState = (AppUIStatus)args.GetMessage()?.GetItem("prevstate");
            AppUIStatus curState = (AppUIStatus)args.GetMessage()?.GetItem("curstate");
            Tizen.TV.System.Manager.AmbientModeType prevType = (Tizen.TV.System.Manager.AmbientModeType)args.GetMessage()?.GetItem("prevtype");
            Tizen.TV.System.Manager.AmbientModeType curType = (Tizen.TV.System.Manager.AmbientModeType)args.GetMessage()?.GetItem("curtype");

            HandleAmbientScreenStateChanged(prevState, curState, prevType, curType);
        }

        private void HandleAmbientScreenStateChanged(AppUIStatus prevState,
            AppUIStatus curState,
            Tizen.TV.System.Manager.AmbientModeType prevType,
            Tizen.TV.System.Manager.AmbientModeType curType)
        {
            try
            {
                ArtLog.E($" prevState : {prevState}, curState : {curState}, preveType : {prevType}, curType : {curType}");

                // From None only welcome mode acts: None to WakeUp in welcome mode launches with
                // alpha_true, while the same change in another lifestyle returns at once.
                if (prevState == AppUIStatus.None)
                {
                    if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.WelcomeMode)
                    {
                        return;
                    }

                    if (curState == AppUIStatus.Subscribe
                        || curState == AppUIStatus.WakeUp
                        || curState == AppUIStatus.UnlockKeyWake)
                    {
                        LaunchWelcomeModeAppWithAlphaSet(true);
                    }
                }
                else
                {
                    // Logs once per exit from WakeUp, e.g. WakeUp to None, but not for WakeUp to
                    // WakeUp.
                    if (prevState == AppUIStatus.WakeUp && curState != AppUIStatus.WakeUp)
                    {
                        KPILog.Instance.EV902_CONTENT_PLAY.SendKPILog(KPILogUtil.GetKPIServiceType());
                    }

                    if (curState == AppUIStatus.None)
                    {
                        if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.WelcomeMode)
                        {
                            LaunchWelcomeModeAppWithAlphaSet(false);
                        }

                        TTSControl.Instance.NotifyAmbientScreenStateChangedToNone();
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception, including its stack trace, is logged and swallowed, so a
                // failing step ends the handling quietly.
                ArtLog.E(ex.ToString());
            }
        }

        /// <summary>
        /// Launches the welcome-mode app with a single alpha_set extra: alpha_true when value is
        /// true, alpha_false otherwise.
        /// </summary>
        private void LaunchWelcomeModeAppWithAlphaSet(bool value)
        {
            string alphaSet = value ? "alpha_true" : "alpha_false";
            var kvs = new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("alpha_set", alphaSet) };
            ExApplicationControl.LaunchApp("org.tizen.welcome-mode", kvs);
        }
    }
}
