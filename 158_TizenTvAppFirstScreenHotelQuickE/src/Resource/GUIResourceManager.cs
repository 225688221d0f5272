/*
 * Maps each entry of a fixed set of UI image names to a file path string that other code can load.
 * GetImagePath switches on the requested entry and builds the path from one of four sources: this
 * application's own resource folder, the resource folders of other installed packages, the shared
 * common-resource set at small size, or a preset constant. Most animated icons resolve to JSON
 * sequence files held by the settings package, while the backgrounds and a few sequences come from
 * this application. The class keeps no state of its own, but the background case sets a flag on
 * ResourceUtility that stays set for later calls.
 */
using Tizen.Applications;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource
{
    internal class GUIResourceManager
    {
        /// <summary>
        /// Keys for every image the screens request. Each value has its own case in GetImagePath,
        /// and a value added without a case makes the method return an empty string.
        /// </summary>
        public enum Images
        {
            Background,
            LauncherBackground,
            Arrow,
            Add,
            Alarm,
            Language,
            SleepTimer,
            PictureMode,
            PictureSize,
            SoundMode,
            SoundOutput,
            SoundOutputFocused,
            Caption,
            GameMode,
            ColorTone,
            Automotion,
            AudioFormat,
            AITech,
            SubTitle,
            AudioLanguage,
            Pip,
            ColorSpace,
            ContrastEnhancer,
            AllSettings,
            PictureSetup,
            BTSpeakerList,
            InputDevice,
            MultiView,
            BTDeviceList
        }

        /// <summary>
        /// Returns the resolved path for the given key, or string.Empty when no case matches. Only
        /// the path text is built here, so whether the file exists is left to the caller that loads
        /// it.
        /// </summary>
        public static string GetImagePath(Images eResourceType)
        {
            Logger.Debug(string.Format("eResourceType: {0}", eResourceType));
            string strImagePath = string.Empty;
            switch (eResourceType)
            {
                case Images.Background:
                    // The flag is set before the path lookup and is never cleared here, so it
                    // stays true for every ResourceUtility call made after the first background
                    // request.
                    ResourceUtility.IsFlux = true;
                    strImagePath = ResourceUtility.GetResourcePath(Application.Current.ApplicationInfo.ApplicationId, "eden_b2b_full_bg.png");
                    break;

                case Images.LauncherBackground:
                    // Keyed by this application's own id, so the file is looked up in this app's
                    // resource area, as are the Add, Alarm and Language sequences below.
                    strImagePath = ResourceUtility.GetResourcePath(Application.Current.ApplicationInfo.ApplicationId, "eden_b2b_img_launcher.svg");
                    break;

                case Images.Arrow:
                    // Common resources are looked up by icon name and size rather than by package,
                    // here at the small size.
                    strImagePath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s", ResourceUtility.ResourceSizes.Small);
                    break;

                case Images.Add:
                    // The "sequence/" prefix is a subfolder of this app's resources that holds the
                    // animated JSON files.
                    strImagePath = ResourceUtility.GetResourcePath(Application.Current.ApplicationInfo.ApplicationId, "sequence/03_b2b_add.json");
                    break;

                case Images.Alarm:
                    strImagePath = ResourceUtility.GetResourcePath(Application.Current.ApplicationInfo.ApplicationId, "sequence/01_b2b_alarm.json");
                    break;

                case Images.Language:
                    strImagePath = ResourceUtility.GetResourcePath(Application.Current.ApplicationInfo.ApplicationId, "sequence/02_b2b_language.json");
                    break;

                case Images.SleepTimer:
                    // From here on, most entries point into the settings package by its id. These
                    // icons depend on that package being installed with exactly these file names,
                    // including the spaces and punctuation in them.
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/54_sleeptimer_On.json");
                    break;

                case Images.PictureMode:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/13_picturemode_Dynamic.json");
                    break;

                case Images.PictureSize:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/70_picture size_4;3.json");
                    break;

                case Images.SoundMode:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/21_soundmode_Standard.json");
                    break;

                case Images.SoundOutput:
                    // Routed through ResourceSettingHelper, which only asks for the common
                    // resource at small size, the same lookup the Arrow case makes directly. The
                    // focused variant below uses a different icon name.
                    strImagePath = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_tv");
                    break;

                case Images.SoundOutputFocused:
                    strImagePath = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv");
                    break;

                case Images.Caption:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/48_caption_On.json");
                    break;

                case Images.GameMode:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/56_gamemode_On.json");
                    break;

                case Images.ColorTone:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/62_color tone_cool.json");
                    break;

                case Images.Automotion:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/67_auto motion plus_on(auto).json");
                    break;

                case Images.AudioFormat:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/65_digital output_pcm.json");
                    break;

                case Images.AITech:
                    // Unlike its neighbours, this file is taken from a separate package and sits
                    // at that package's resource root with no subfolder.
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting.aitech", "91_AI_intelligence_off.json");
                    break;

                case Images.SubTitle:
                    // Resolves to the same file as Caption, so both keys show an identical icon.
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/48_caption_On.json");
                    break;

                case Images.AudioLanguage:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/47_audio language_Primary.json");
                    break;

                case Images.Pip:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/50_pip_On.json");
                    break;

                case Images.ColorSpace:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/76_color space_auto.json");
                    break;

                case Images.ContrastEnhancer:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/81_contrast enhancer_high.json");
                    break;

                case Images.AllSettings:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/92_Settings.json");
                    break;

                case Images.PictureSetup:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/151_picture_settings.json");
                    break;

                case Images.BTSpeakerList:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/150_bt_speaker_list.json");
                    break;

                case Images.InputDevice:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/159_input_device_manager.json");
                    break;

                case Images.MultiView:
                    // The constant is returned as it is, with no package or size lookup.
                    strImagePath = Constants.MULTI_SCREEN_LAUNCHER_ICONPATH;
                    break;

                case Images.BTDeviceList:
                    strImagePath = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.setting", "Eden QuickSetting/160_bt_connection.json");
                    break;
            }
            // Logs the final value, which is "" when the key had no case.
            Logger.Error("strImagePath: " + strImagePath);
            return strImagePath;
        }
    }
}
