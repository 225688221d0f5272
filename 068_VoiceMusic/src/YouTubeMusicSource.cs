/*
 * Handles a voice music request for YouTube by handing the spoken query to the YouTube app rather
 * than playing it here. If the app is installed, it speaks OK, prepares the TV for a full-screen
 * app, runs the query with "play" and requests its own destruction at once. Otherwise it speaks an
 * install prompt and defers opening the install page to a pending action on the search request.
 * Destroy only clears the current CP id and records the end time.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Multimedia.Remoting;

namespace VoiceMusic
{
    class YouTubeMusicSource : MusicSource
    {
        private IAppManager _AppManager;
        private IInputManager _InputManager;
        private CpInfo m_cpInfo;
        private SearchRequest m_searchRequest = new SearchRequest();

        public YouTubeMusicSource(IAppManager appManager, IInputManager inputManager)
            : base(SourceMode.YOUTUBE, CPId.CP_ID_YOUTUBE)
        {
            CPId cpId = this.GetCpId();
            Log.Info(Settings.tag, "cpId:" + cpId);
            _AppManager = appManager;
            _InputManager = inputManager;
            m_cpInfo = CpInfoMap.GetByCpId(cpId);
            // Marks YouTube as the active CP until Destroy resets it.
            Settings.CurrentCpId = cpId;
        }

        public override void Destroy()
        {
            Log.Info(Settings.tag);
            Settings.CurrentCpId = CPId.CP_ID_UNKNOWN;
            VMKPILogger.setEndTime();
        }

        public override void RequestDestroy()
        {
            Log.Info(Settings.tag);
            SendRequestSourceDestroy();
        }

        public override void ProcessAppExitEvent(object sender, EventArgs ea)
        {
            Log.Info(Settings.tag);
            RequestDestroy();
        }

        public override void ProcessInitialEvent(object sender, MusicEventArgs musicEa, bool ReadyToPlay)
        {
            Log.Info(Settings.tag, "" + musicEa);
            // A true result means the event only advanced a pending request, so nothing more runs.
            if (m_searchRequest.UpdateRequestState(musicEa.RequestStateFlag))
            {
                Log.Info(Settings.tag, "Finished, Pending case");
                return;
            }

            if (_AppManager.IsAppInstalled(m_cpInfo.GetCpId()))
            {
                RequestNlg(NLGType.OK);

                MusicSourceUtil.PrepareTvForFullApp(MusicSourceUtil.GetTvModeEnum(), true);
                YouTubeApi ytApi = new YouTubeApi();
                // The raw spoken text is passed as the query; the session ends right after,
                // because the YouTube app takes over.
                ytApi.RunYouTube(musicEa.NaturalLanguage, "play");
                RequestDestroy();
            }
            else
            {
                RequestNlg(NLGType.NEED_INSTALL);
                // The install page opens only when the pending action runs, after the spoken
                // prompt.
                m_searchRequest.SetPendingAction(() =>
                {
                    Log.Info(Settings.tag, "Pending action");
                    MusicSourceUtil.PrepareTvForFullApp(MusicSourceUtil.GetTvModeEnum(), true);
                    _AppManager.LaunchAppsInstallPage(m_cpInfo.GetCpId());
                    RequestDestroy();
                });
            }
            Log.Info(Settings.tag, "Finished");
        }

        public override void RequestNlg(NLGType nlgType)
        {
            _InputManager.RequestNlg(PrepareNlgArgs(nlgType));
        }
    }

}
