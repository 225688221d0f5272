/*
 * Holds the string names for stored settings and counters; the string value, not the field name,
 * identifies each entry, so changing a value makes data saved under the old string unreachable
 * through the new one.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Const members are copied into calling code when it is compiled, so changing them needs
    /// callers rebuilt; static readonly members are read at run time.
    /// </summary>
    public class PreferenceKeyDefine
    {
        /// <summary>
        /// These three are const, so they can also be used where the language needs a constant,
        /// such as case labels.
        /// </summary>
        public const string BluelineType = "ArtBluelineType";
        public const string ChinaPreinstalledInitialized = "ArtChinaPreinstalledInitialized";
        public const string PreinstalledRecovering = "ArtPreinstalledRecovering";

        public static readonly string ArtAppVersion = "ArtAppVersion";

        public static readonly string ArtSlideShowInterval = "ArtSlideShowInterval";
        public static readonly string ArtSlideShowType = "ArtSlideShowType";

        public static readonly string ArtFullScreenData = "ArtLatestFullScreenData";

        public static readonly string ArtSubscribeStatus = "ArtSubscribeStatus";

        public static readonly string ArtPreviewFullScreenData = "ArtPreviewFullScreenData";
        public static readonly string ArtRollbackContentData = "ArtRollbackContentData";
        public static readonly string ArtServerType = "ArtServerType";
        /// <summary>
        /// These counter keys are lowercase with underscores, unlike most others, and must be
        /// matched exactly as written.
        /// </summary>
        public static readonly string FactoryResetCount = "art_factory_reset_count";
        public static readonly string SmartHubResetCount = "art_smarthub_reset_count";
        public static readonly string ServiceResetCount = "art_service_reset_count";
        public static readonly string QuickInfoToastCount = "art_quickinfo_toast_count";
        public static readonly string WallpaperServerYear = "WallpaperServerYear";
        public static readonly string ColorInversionData = "ArtColorInversionData";

        public static readonly string UnEditableModeContent = "UnEditableModeContent";

        public static readonly string AutoFreeTrialStatus = "AutoFreeTrialStatus";

        public static readonly string TestMode = "TestMode";
        public static readonly string TestDUID = "TestDUID";
    }
}
