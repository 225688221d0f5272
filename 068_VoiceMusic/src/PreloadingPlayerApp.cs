using NUI = Tizen.NUI;
using Tizen;

namespace VoiceMusic {
    //
    // Set as a preloading
    // ([VA Clients] provide BSI SPI + terminate app when launching ⇒ Setting as a preloading app (OnOff))
    //       CpInfo.Preloading
    // Ambient mode preloading
    //       Settings.Ambient
    public class PreloadingPlayerApp {
        public static bool IsSupportedPreloading(CPId cpId) {
            CpInfo defaultCp = CpInfoMap.GetDefaultCp();
            // True only when cpId is the default provider and that provider is marked Preload.
            if (defaultCp.GetCpId() == cpId && defaultCp.GetPreloading() == CpInfo.PreloadingEnum.Supported) {
                return true;
            }
            return false;
        }

        public static bool IsPreloadingTvMode() {
            // && binds tighter than ||, so the debug flag alone is enough; otherwise it needs a
            // Luxo model whose actual mode is AoV.
            if (Dbg.AovPreloading ||
                Luxo.IsLuxoModels() && TvModeManager.GetActualTvMode() == TvMode.TvModeEnum.AoV) {
                    return true;
                }
            return false;
        }
    }
}
