/*
 * Reads and changes ambient picture settings and sorts content into style and settings cases.
 * GetScreenSettingsCase detects high contrast info content, and GetStyleAndSettingsCase combines
 * that with the content's wallpaper, frame and custom setting support. The IsSupport methods test
 * a case against fixed lists. Picture setting calls go through ArtScreenAPI after
 * ConvertPictureSettingMode maps the mode. Setting changes and vconf auto brightness updates both
 * post the ambient setting, and the singleton registers the auto brightness listener when it is
 * first created.
 */
using System.Collections.Generic;
using Tizen.TV.System.Screen;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

using static Tizen.TV.System.Vconf;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Immutable snapshot of one picture setting's range and current value, as built by
    /// GetPictureSettingInfo.
    /// </summary>
    public class PictureSettingInfo
    {
        public SettingPictureModes Mode { get; }
        public int MinValue { get; }
        public int MaxValue { get; }
        public int CurrentValue { get; }

        public PictureSettingInfo(SettingPictureModes mode, int minValue, int maxValue, int currentValue)
        {
            Mode = mode;
            MinValue = minValue;
            MaxValue = maxValue;
            CurrentValue = currentValue;
        }
    }

    internal sealed class SettingControl
    {
        private const string VconfHighContrast = "db/menu/system/accessibility/highcontrast";
        private const string VconfAutoBrightness = "db/screend/settings/auto_picturesetting_ambientscreen";
        private const string CustomSettingMetaKey = "http://quavilor.com/tv/metadata/ambient.custom.setting";

        /// <summary>
        /// Case1 to Case7 are supported; the Invalid_Highcontrast and Invalid_NotSupport results of
        /// GetStyleAndSettingsCase appear in none of these lists, so every IsSupport method returns
        /// false for them.
        /// </summary>
        private readonly List<StyleAndSettingsCases> supportStyleAndSettingsCases = new List<StyleAndSettingsCases>() { StyleAndSettingsCases.Case1, StyleAndSettingsCases.Case2, StyleAndSettingsCases.Case3, StyleAndSettingsCases.Case4, StyleAndSettingsCases.Case5, StyleAndSettingsCases.Case6, StyleAndSettingsCases.Case7 };

        /// <summary>
        /// These lists follow the non-high-contrast branches of GetStyleAndSettingsCase: wallpaper
        /// cases are those whose content uses wallpaper (1, 2, 4, 6), shadow cases those using a
        /// frame (1, 3, 4, 7), and custom cases those with custom setting support (1, 2, 3, 5).
        /// </summary>
        private readonly List<StyleAndSettingsCases> supportWallpaperCases = new List<StyleAndSettingsCases>() { StyleAndSettingsCases.Case1, StyleAndSettingsCases.Case2, StyleAndSettingsCases.Case4, StyleAndSettingsCases.Case6 };
        private readonly List<StyleAndSettingsCases> supportShadowCases = new List<StyleAndSettingsCases>() { StyleAndSettingsCases.Case1, StyleAndSettingsCases.Case3, StyleAndSettingsCases.Case4, StyleAndSettingsCases.Case7 };
        private readonly List<StyleAndSettingsCases> supportCustomCases = new List<StyleAndSettingsCases>() { StyleAndSettingsCases.Case1, StyleAndSettingsCases.Case2, StyleAndSettingsCases.Case3, StyleAndSettingsCases.Case5 };

        private SettingControl()
        {
            // Registers for vconf changes of the auto brightness key; this runs once, when
            // Instance is first initialized.
            NotifyKeyChanged(VconfAutoBrightness, AutoBrightnessChangedCB, System.IntPtr.Zero);
        }
        public static SettingControl Instance { get; } = new SettingControl();

        public bool SetPictureSetting(SettingPictureModes mode, int value)
        {
            SaveFullScreen fullScreen; bool isLocalStorage;
            // While the valid full screen content is high contrast info content
            // (ScreenSettingsCases.Case2), every mode except brightness is refused without calling
            // ArtScreenAPI.
            if (mode != SettingPictureModes.Brightness && DataFullScreen.Instance.GetValidFullScreenInfo(out fullScreen, out isLocalStorage) && GetScreenSettingsCase(fullScreen.Content) == ScreenSettingsCases.Case2) return false;

            bool ret = ArtScreenAPI.SetPictureSetting(ConvertPictureSettingMode(mode), value);
            ArtLog.E($"ret : {ret}");

            // The ambient setting is posted whether or not ArtScreenAPI succeeded.
            AmbientSettingPostControl.Instance.PostAmbientSetting(false, false);

            return ret;
        }

        public StyleAndSettingsCases GetStyleAndSettingsCase(ContentBase content)
        {
            // Null content is treated as frame-only and gets the same result as content that uses
            // only a frame.
            if (content == null)
            {
                return StyleAndSettingsCases.Case7;
            }

            bool useWallPaper = content.UseWallPaper;
            bool useFrame = content.UseFrame;
            bool isSupportCustomSetting = IsSupportCustomSetting(content);
            bool isHighcontrastContent = GetScreenSettingsCase(content) == ScreenSettingsCases.Case2;
            ArtLog.E($"[{content.ContentName} | {content.ContentID}] use wallpaper ? {useWallPaper} , use frame ? {useFrame} , custom setting ? {isSupportCustomSetting} , info & highcontrast ? {isHighcontrastContent}");

            // High contrast info content ignores wallpaper and frame: it is Case5 with custom
            // setting support and Invalid_Highcontrast without it.
            if (isHighcontrastContent)
            {
                return isSupportCustomSetting ? StyleAndSettingsCases.Case5 : StyleAndSettingsCases.Invalid_Highcontrast;
            }
            else
            {
                // Order matters: checks go from most to fewest features and the first match wins.
                // Example: custom setting and frame but no wallpaper skips Case1 and Case2 and
                // returns Case3; wallpaper only returns Case6; none of the three gives
                // Invalid_NotSupport.
                if (isSupportCustomSetting && useWallPaper && useFrame)
                {
                    return StyleAndSettingsCases.Case1;
                }
                if (isSupportCustomSetting && useWallPaper)
                {
                    return StyleAndSettingsCases.Case2;
                }
                else if (isSupportCustomSetting && useFrame)
                {
                    return StyleAndSettingsCases.Case3;
                }
                else if (useWallPaper && useFrame)
                {
                    return StyleAndSettingsCases.Case4;
                }
                else if (isSupportCustomSetting)
                {
                    return StyleAndSettingsCases.Case5;
                }
                else if (useWallPaper)
                {
                    return StyleAndSettingsCases.Case6;
                }
                else if (useFrame)
                {
                    return StyleAndSettingsCases.Case7;
                }
                else
                {
                    return StyleAndSettingsCases.Invalid_NotSupport;
                }
            }
        }

        public bool IsSupportStyleAndSettingsCase(StyleAndSettingsCases styleAndSettingsCase)
        {
            return supportStyleAndSettingsCases.Contains(styleAndSettingsCase);
        }

        public bool IsSupportWallpaperCase(StyleAndSettingsCases styleAndSettingsCase)
        {
            return supportWallpaperCases.Contains(styleAndSettingsCase);
        }

        public bool IsSupportShadowCase(StyleAndSettingsCases styleAndSettingsCase)
        {
            return supportShadowCases.Contains(styleAndSettingsCase);
        }

        public bool IsSupportCustomSettingCase(StyleAndSettingsCases styleAndSettingsCase)
        {
            return supportCustomCases.Contains(styleAndSettingsCase);
        }

        public ScreenSettingsCases GetScreenSettingsCase(ContentBase content)
        {
            if (content == null)
            {
                return ScreenSettingsCases.Case1;
            }

            int highcontrast;
            // Case2 needs three things at once: a high contrast config value of exactly 1, content
            // that uses wallpaper, and a RootAttribute containing "info". Anything else, including
            // null content, gives Case1.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GENERAL_ACCESSIBILITY_HIGHCONTRAST, out highcontrast);
            if (highcontrast != 1)
            {
                ArtLog.E($"Highcontrast : off({highcontrast})");
                return ScreenSettingsCases.Case1;
            }

            bool useWallPaper = content.UseWallPaper;
            // A null RootAttribute counts as not info content; Contains is case-sensitive.
            bool isInfoContent = content.RootAttribute?.Contains("info") ?? false;
            ArtLog.E($"[{content.ContentName} | {content.ContentID}] use wallpaper ? {useWallPaper} , info content ? {isInfoContent}");

            if (useWallPaper)
            {
                if (isInfoContent)
                {
                    return ScreenSettingsCases.Case2;
                }
            }

            return ScreenSettingsCases.Case1;
        }

        public int GetPictureSetting(SettingPictureModes mode)
        {
            int value = 0;
            // The call's result is not checked; whatever is written to the out parameter is
            // returned as is.
            ArtScreenAPI.GetPictureSetting(ConvertPictureSettingMode(mode), out value);
            ArtLog.E($"ret : {value}");
            return value;
        }
        /// <summary>
        /// Passes the screen API's range straight through without checks.
        /// </summary>
        public void GetPictureSettingRange(SettingPictureModes mode, out int min, out int max)
        {
            ArtLog.E($"Get Picturesetting range ");
            ArtScreenAPI.GetPictureSettingRange(ConvertPictureSettingMode(mode), out min, out max);
            ArtLog.E($"[{mode.ToString()}] min : {min} , max : {max} ");
        }
        public void GetPictureSettingInfo(SettingPictureModes mode, out PictureSettingInfo info)
        {
            ArtLog.E($"Get Picturesetting Info ");
            int min = 0, max = 0, curValue = 0;
            ArtScreenAPI.GetPictureSettingRange(ConvertPictureSettingMode(mode), out min, out max);
            ArtScreenAPI.GetPictureSetting(ConvertPictureSettingMode(mode), out curValue);
            ArtLog.E($"[{mode.ToString()}] min : {min} , max : {max} , cur : {curValue}");

            // An out-of-range current value is replaced by the integer midpoint. Example: min 0,
            // max 100, current 150 gives 50; min 0, max 5 gives 2; min -10, max 10 sums to 0 and
            // gives 0.
            if(curValue < min || curValue > max)
            {
                curValue = (max + min) == 0 ? 0 : (max + min) / 2;
                ArtLog.E($"cur value is out of range. Set to default(middle) value !!! : {curValue}");
            }
            info = new PictureSettingInfo(mode, min, max, curValue);
        }

        /// <summary>
        /// Reads the content app's metadata, and the custom setting key must hold exactly "true". A
        /// missing app, a missing key, any other value or an exception all give false.
        /// </summary>
        private bool IsSupportCustomSetting(ContentBase content)
        {
            bool isSupport = false;
            if (content != null)
            {
                try
                {
                    // The using block disposes the ApplicationInfo after the metadata has been
                    // read.
                    using (ApplicationInfo pinfo = ApplicationManager.GetInstalledApplication(content.AppID))
                    {
                        if (pinfo == null)
                        {
                            ArtLog.E(content.AppID + " is not installed");
                        }
                        else
                        {
                            string metadata;
                            pinfo.Metadata.TryGetValue(CustomSettingMetaKey, out metadata);
                            if (metadata?.Equals("true") == true)
                            {
                                isSupport = true;
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    ArtLog.E(e.Message);
                }
            }
            ArtLog.E($"Is support custom setting : {isSupport}");
            return isSupport;
        }

        private ScreenManagerAmbientPictureSetting ConvertPictureSettingMode(SettingPictureModes mode)
        {
            switch (mode)
            {
                case SettingPictureModes.Brightness:
                    return ScreenManagerAmbientPictureSetting.GetBrightness;
                case SettingPictureModes.ColorTone:
                    return ScreenManagerAmbientPictureSetting.GetColorTone;
                case SettingPictureModes.Saturation:
                    return ScreenManagerAmbientPictureSetting.GetSaturation;
                case SettingPictureModes.Color_R:
                    return ScreenManagerAmbientPictureSetting.GetColorR;
                case SettingPictureModes.Color_G:
                    return ScreenManagerAmbientPictureSetting.GetColorG;
                case SettingPictureModes.Color_B:
                    return ScreenManagerAmbientPictureSetting.GetColorB;
                // Modes without a mapping fall back to brightness.
                default:
                    ArtLog.I("default case");
                    return ScreenManagerAmbientPictureSetting.GetBrightness;
            }
        }

        /// <summary>
        /// Vconf callback for the auto brightness key; it posts with the second argument true,
        /// unlike SetPictureSetting, which passes false.
        /// </summary>
        private void AutoBrightnessChangedCB(System.IntPtr node, System.IntPtr userData)
        {
            AmbientSettingPostControl.Instance.PostAmbientSetting(false, true);
        }
    }
}
