/*
 * Follows the AoV mode state, sending start-mode when AoV turns active and end-mode when it stops.
 * The mode also ends when the TV is about to suspend. When preloading is on and the default
 * content provider supports it, the class watches app terminations so that provider's web app can
 * be preloaded again after it exits.
 */
using System;
using Tizen.TV.FLUX;

namespace VoiceMusic
{
    class TvModeAov : TvMode
    {
        /// <summary>
        /// Default provider captured at construction; its app id is matched against terminated
        /// apps.
        /// </summary>
        CpInfo m_cpInfo;

        public TvModeAov()
        : base(TvModeEnum.AoV)
        {
            AovMode.AovModeEvent += OnAovModeEvent;
            m_cpInfo = CpInfoMap.GetDefaultCp();
            // The termination handler is attached only when both preloading conditions hold;
            // Destroy detaches it in every case.
            if (PreloadingPlayerApp.IsPreloadingTvMode() && PreloadingPlayerApp.IsSupportedPreloading(m_cpInfo.GetCpId()))
            {
                Tizen.Applications.ApplicationManager.ApplicationTerminated += OnApplicationTerminatedEvent;
            }
            Tizen.TV.System.Manager.Deviced.StateChanging += OnPowerStateChangingEvent;
        }

        public override void Destroy()
        {
            AovMode.AovModeEvent -= OnAovModeEvent;
            Tizen.Applications.ApplicationManager.ApplicationTerminated -= OnApplicationTerminatedEvent;
            Tizen.TV.System.Manager.Deviced.StateChanging -= OnPowerStateChangingEvent;
            base.Destroy();
        }

        private void OnAovModeEvent(object sender, AovMode.AovModeEventArgs ea)
        {
            VLog.Info("ea.IsAovActive:" + ea.IsAovActive);

            if (ea.IsAovActive)
            {
                SendStartModeEvent();
                return;
            }
            VLog.Info("AoV non active event, notify as mode end event");
            SendEndModeEvent();
        }

        void OnApplicationTerminatedEvent(object sender, Tizen.Applications.ApplicationTerminatedEventArgs atEa)
        {
            try
            {
                // The running context is disposed once the id check finishes.
                using (Tizen.Applications.ApplicationRunningContext context = atEa.ApplicationRunningContext)
                {
                    if(context.ApplicationId == m_cpInfo.GetAppId())
                    {
                        VLog.Info("appId:" + m_cpInfo.GetAppId());
                        // cp preloading app killed event, for keeping player preloading status
                        if(context.IsTerminated)
                        {
                            CpInfo cpInfoDef = CpInfoMap.GetDefaultCp();
                            if(cpInfoDef.GetPreloading() == CpInfo.PreloadingEnum.Supported)
                            {
                                WebApps.PreloadWebAppIfNotLoaded(cpInfoDef.GetAppId());
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                VLog.Warn("exception:" + e);
            }
        }

        // TV suspend mode power state notification
        private void OnPowerStateChangingEvent(object sender, Tizen.TV.System.Manager.PowerStateChangingEventArgs ea)
        {
            // Only a move to Suspend ends the mode; other power states are logged and ignored.
            try
            {
                VLog.Info("NextState:" + ea.NextState + "  OffType:" + ea.OffType);
                if(ea.NextState == Tizen.TV.System.Manager.PowerState.Suspend)
                {
                    SendEndModeEvent();
                }
            }
            catch (Exception e)
            {
                VLog.Warn("exception:" + e);
            }
        }
    }
}
