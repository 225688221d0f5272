/*
 * Reads two platform settings: a custom boolean feature flag from system info, cached after its
 * first successful read, and an integer config value that is re-read on each call and turned into
 * a bool.
 */
using Tizen.TV.Service.CoBA.Common;

namespace ResourceMultiScreen
{
    namespace ResourceMultiScreen.Common
    {
        internal static class CommonConfig
        {
            private static readonly string VDFMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";

            /// <summary>
            /// Null means the flag has not yet been read successfully, which triggers the query on
            /// the next access.
            /// </summary>
            private static bool? isAndroidOnTizenSupport = null;

            public static bool IsAndroidOnTizenSupport
            {
                get
                {
                    if (!isAndroidOnTizenSupport.HasValue)
                    {
                        try
                        {
                            isAndroidOnTizenSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_ANDROID_ON_TIZEN_SUPPORT);
                            FSLogger.Debug($"{VDFMS_ANDROID_ON_TIZEN_SUPPORT}:{isAndroidOnTizenSupport} -> {isAndroidOnTizenSupport}");
                        }
                        catch (System.Exception e)
                        {
                            FSLogger.Error($"Fail to get '{VDFMS_ANDROID_ON_TIZEN_SUPPORT}'. error " + e.Message);
                            // The cache stays null here, so each later access queries system info
                            // again.
                            return false;
                        }
                    }

                    return isAndroidOnTizenSupport.Value;
                }
            }

            public static bool IsGraphicZoomEnabled()
            {
                int isEnable;
                FSConfigAdapter.GetInstance().GetConfigInt(
                    FSConfigAdapter.IntKey.GRAPHIC_IMAGE_ZOOM_IN_GUIDE_MSG_SHOW, out isEnable);
                FSLogger.Error(string.Format("[MVP] IsGraphicZoomEnabled isEnable:{0}", isEnable));
                // Any nonzero value counts as enabled, e.g. 2 gives true and 0 gives false.
                return isEnable == 0 ? false : true;
            }
        }
    }
}
