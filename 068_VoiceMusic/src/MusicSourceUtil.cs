using Tizen.Multimedia.Remoting;
using Tizen;
using Tizen.Applications;
using NUI = Tizen.NUI;

namespace VoiceMusic
{
    internal class MusicSourceUtil {
        /// <summary>
        /// Whether the country matches decides between prompting for install and reporting the
        /// provider as unsupported; in both cases the source is destroyed through the search
        /// request's pending action, so destruction waits until the request may proceed.
        /// </summary>
        public static void HandleCpAppNonInstalled(MusicSource musicSource, SearchRequest searchRequest, IAppManager appManager) {
            string smartHubCountry = Settings.GetSmartHubCountry();
            Log.Info("VOICEMUSIC", "smartHubCountry:" + smartHubCountry);

            if (CpInfoMap.GetByCpId(musicSource.GetCpId()).SupportedCountries.MatchedWith(smartHubCountry)) {
                // The mode is set to TV before opening the install page.
                TvModeManager.SetMode(TvMode.TvModeEnum.TV);
                appManager.LaunchAppsInstallPage(musicSource.GetCpId());
                musicSource.RequestNlg(NLGType.NEED_INSTALL);
                searchRequest.SetPendingAction(() => {
                    Log.Info("VOICEMUSIC", "Pending action");
                    musicSource.RequestDestroy();
                });
            } else {
                musicSource.RequestNlg(NLGType.NOT_SUPPORTED);
                searchRequest.SetPendingAction(() => {
                    Log.Info("VOICEMUSIC", "Pending action");
                    musicSource.RequestDestroy();
                });
            }
        }

        /**
         *  UI layout can be different due to aspect ratio of TV.
         *  In some TV models, like '7 series' and 'Asia models',
         *  it looks smaller screen rather than us comparing to the reference.
         *  To fix it, we supply zoom level for each models.
         *  In additon, they don't show album arts due to performance issue.
         */
        public static TvMode.TvModeEnum GetTvModeEnum() {
            // Reads the mode once and logs it, so callers act on the same value that was logged.
            TvMode.TvModeEnum tvModeEnum = TvModeManager.GetTvModeEnum();
            Log.Info("VOICEMUSIC", "tvModeEnum:" + tvModeEnum.ToString());
            return tvModeEnum;
        }
        /// <summary>
        /// Without bTerminateAov an AoV set is left as it is; other modes are never touched.
        /// </summary>
        public static void PrepareTvForFullApp(TvMode.TvModeEnum tvModeEnum, bool bTerminateAov = false) {
            Log.Info("VOICEMUSIC", "tvModeEnum:" + tvModeEnum.ToString() +
                         "  bTerminateAov:" + bTerminateAov.ToString());
            if(tvModeEnum == TvMode.TvModeEnum.AoV) {
                if (bTerminateAov) {
                    AovMode.TerminateAoV();
                    // Blocks the calling thread for two seconds after ending AoV before the caller
                    // continues.
                    System.Threading.Thread.Sleep(2000); // to avoid some issue in y21.
                }
            }
        }
        public static void PrepareTvForFullAppFromAmbient() {
            TvMode.TvModeEnum tvModeEnum = TvModeManager.GetTvModeEnum();
            Log.Info("VOICEMUSIC", "tvModeEnum:" + tvModeEnum.ToString());
            // It happened in QA189676 to see Ambient.
            if ( tvModeEnum == TvMode.TvModeEnum.Ambient) {
                // The mode is set and the mode-change event ignored before going home, so the
                // switch out of ambient is not handled as an outside mode change.
                TvModeManager.SetMode(TvMode.TvModeEnum.TV);
                TvModeManager.IgnoreModeChangeEvent();
                FirstScreen.LaunchFullHome();  // to exit ambient.
                // Blocks the calling thread for two seconds while the set leaves ambient.
                System.Threading.Thread.Sleep(2000); // to avoid issue in y21.
            }

        }

        public static void UpdatePlayingState(UIEventArgs uiEvent) {
            // A null state leaves the stored playing state unchanged; any non-null value other
            // than "PLAYING" counts as paused.
            if (uiEvent.State == null) {
                return;
            }
            if (uiEvent.State == "PLAYING") {
                VoiceMusicState.SetPlayingState(VoiceMusicState.PlayingState.Playing);
            } else {
                VoiceMusicState.SetPlayingState(VoiceMusicState.PlayingState.Paused);
            }
        }

        public static void HandleExitKey(MusicSource musicSource) {
            Log.Info("VOICEMUSIC", "");
            // Ambient is only exited where ambient mode is supported; the source is asked to
            // destroy itself either way.
            if (AmbientModeApi.IsSupportedAmbientModeType()) {
                AmbientModeApi.ExitAmbient();
            }
            musicSource.RequestDestroy();
        }
    }
}
