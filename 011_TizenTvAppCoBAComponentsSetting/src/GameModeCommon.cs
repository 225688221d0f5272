/*
 * Static helpers that decide how the game mode menu reacts when game mode cannot be used, and
 * whether auto game mode applies to the current input. ShowDisableInfomation is the gate callers
 * check before opening game mode settings. It returns false when any of the three game mode menu
 * flags is enabled; otherwise it shows a message and returns true. The message depends on service
 * readiness, the picture mode on non-TV sources, whether the source is an external device, and the
 * Avoc game mode. FlagSupportAutoMode combines a config value with HDBT port settings that are
 * read once and cached in nullable fields.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    // Inside this namespace Source names the component namespace Tizen.Tv.App.CoBA.Components.Source.
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;
    public sealed class GameModeCommon
    {
        /// <summary>
        /// Sources counted as external devices for the popup message: the generic external input
        /// and the four HDMI inputs in both normal and PC variants. TV and every other source fall
        /// outside it.
        /// </summary>
        private static readonly List<Source> ExternalDeviceSupportSourceList = new List<Source>(new[]
        {
            Source.EXTERNAL,
            Source.HDMI1,
            Source.HDMI2,
            Source.HDMI3,
            Source.HDMI4,
            Source.HDMI1_PC,
            Source.HDMI2_PC,
            Source.HDMI3_PC,
            Source.HDMI4_PC,
        });

        /// <summary>
        /// Reads the current saved game mode through Avocd inside a CheckDeadlock scope, and
        /// returns true only when the call returns 0 and the mode is cloud. A non-zero return, any
        /// other mode or a logged exception gives false.
        /// </summary>
        private static bool IsCloudGame()
        {
            using (new CheckDeadlock("CurrentGameMode"))
            {
                try
                {
                    Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee ret = Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee.AVOC_GAMEMODE_UNKNOWN;
                    if (Tizen.TV.System.Avoc.Avocd.AvocGetGameMode(Tizen.TV.System.Avoc.LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT, out ret) == 0)
                    {
                        if (ret == Tizen.TV.System.Avoc.LibavocEnum.AvocGameModee.AVOC_GAMEMODE_CLOUD)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }

        /// <summary>
        /// Tests whether CurrentSource is in the list above, which chooses between the
        /// no-external-device message and the other two.
        /// </summary>
        private static bool IsCurrentSourceExternalDevice()
        {
            if (ExternalDeviceSupportSourceList.Contains(CompSettingCommon.CurrentSource()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the user has been told game mode is unavailable, so the caller should
        /// stop; false means at least one flag is enabled and the caller may proceed. A flag whose
        /// query fails is treated like a disabled one, and the next flag is checked.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            if (Settings.FlagServiceReady())
            {
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE, out bool GameModeEnable))
                {
                    if (GameModeEnable)
                    {                        
                        return false;
                    }
                }

                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_AUTO, out bool GameModeAutoEability))
                {
                    if (GameModeAutoEability)
                    {
                        return false;
                    }
                }

                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_SETTING, out bool GameModeSettingEability))
                {
                    if (GameModeSettingEability)
                    {                        
                        return false;
                    }
                }
            }
            else
            {
                // When the settings service is not ready, the generic disable message is shown at
                // once and no flag or source check runs.
                CompSettingCommon.ShowDisableMessage();

                return true;
            }

            try
            {
                using (new CheckDeadlock("Check See Color"))
                {
                    Source currentSource = Source.INVALID;

                    IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();

                    bool isTerminated = false;

                    // When the TV service reports it has terminated, the source query is skipped
                    // and currentSource stays INVALID, which still counts as not TV below.
                    serviceUtility.IsTvsTerminated(ref isTerminated);

                    if (!isTerminated)
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.MAIN, 0))
                        {
                            sourceControl.GetCurrentSourceInfo(ref currentSource);
                        }
                    }

                    FSLogger.Debug("currentSource: %s", currentSource);

                    // On any non-TV source, including INVALID, a VT picture mode shows the generic
                    // disable message instead of the game mode popup. Exceptions here are logged
                    // and fall through to the popup.
                    if (currentSource != Source.TV)
                    {
                        Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee avocPictureMode;

                        Picture.GetCurrentPictureMode(out avocPictureMode);

                        FSLogger.Debug("avocPictureMode: %s", avocPictureMode);

                        if (avocPictureMode == Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODE_VT)
                        {
                            CompSettingCommon.ShowDisableMessage();
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            List<MessageBox.Button> buttons;
            string message = ResourceGameMode.Text(ResourceGameMode.TextType.Msg_Disabled);
            // Text is chosen in order: no external device when the source is outside the list,
            // else cloud game when IsCloudGame is true, else plain disabled. For example, an HDMI2
            // source with cloud gaming gets the cloud game text.
            if (IsCurrentSourceExternalDevice() == false)
            {
                message = ResourceGameMode.Text(ResourceGameMode.TextType.Msg_Disabled_NoExternalDevice);
            }
            else if (IsCloudGame())
            {
                message = ResourceGameMode.Text(ResourceGameMode.TextType.Msg_Disabled_CloudGame);
            }

            // The popup has one OK button with a null action and no dimming, and the method then
            // returns true.
            buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourceGameMode.Text(ResourceGameMode.TextType.Ok), null)
            };

            string title = ResourceGameMode.Text(ResourceGameMode.TextType.Title_GameMode);

            MessageBox popup = new MessageBox(title, message, buttons, 0, DimType.NoDim);

            popup.Show();

            return true;
        }

        /// <summary>
        /// Auto mode is supported only when the GameMode config int reads successfully and is
        /// non-zero, and the current source is an HDMI input not used as the HDBT port. A failed
        /// read, a value of 0, any other source or an exception gives false.
        /// </summary>
        public static bool FlagSupportAutoMode()
        {
            if (false == FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GameMode, out int gameMode))
            {
                FSLogger.Debug("Get IntKey.GameMode is failed");
                return false;
            }

            FSLogger.Debug("gameMode, 0 do not support Auto, 1,2,3 support Auto: %d", gameMode);

            if (gameMode == 0)
            {
                return false;
            }

            try
            {
                Source source = CompSettingCommon.CurrentSource();

                // HDMI1 to HDMI4 map to HDBT ports 1 to 4, and HDMI1_PC to HDMI4_PC map to ports 5
                // to 8. With HDBT support on and port 6, HDMI2_PC gives false while HDMI2 gives
                // true; with port -1 every HDMI source gives true.
                switch (source)
                {
                    case Source.HDMI1:
                        if (IsSupportHdbtSource && HdbtPortNumber == 1)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 1");
                            return false;
                        }
                        return true;

                    case Source.HDMI2:
                        if (IsSupportHdbtSource && HdbtPortNumber == 2)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 2");
                            return false;
                        }
                        return true;

                    case Source.HDMI3:
                        if (IsSupportHdbtSource && HdbtPortNumber == 3)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 3");
                            return false;
                        }
                        return true;

                    case Source.HDMI4:
                        if (IsSupportHdbtSource && HdbtPortNumber == 4)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 4");
                            return false;
                        }
                        return true;

                    case Source.HDMI1_PC:
                        if (IsSupportHdbtSource && HdbtPortNumber == 5)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 5");
                            return false;
                        }
                        return true;

                    case Source.HDMI2_PC:
                        if (IsSupportHdbtSource && HdbtPortNumber == 6)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 6");
                            return false;
                        }
                        return true;

                    case Source.HDMI3_PC:
                        if (IsSupportHdbtSource && HdbtPortNumber == 7)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 7");
                            return false;
                        }
                        return true;

                    case Source.HDMI4_PC:
                        if (IsSupportHdbtSource && HdbtPortNumber == 8)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 8");
                            return false;
                        }
                        return true;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Cached HDBT support flag, where null means not read yet. A read that throws leaves it
        /// null, logs the error and returns false, so the next access tries again.
        /// </summary>
        private static bool? isSupportHdbtSource = null;
        public static bool IsSupportHdbtSource
        {
            get
            {
                try
                {
                    if (isSupportHdbtSource == null)
                    {
                        isSupportHdbtSource = system_info.GetCustomBoolean("com.quavilor/featureconf/hdbt_source_support");
                    }

                    FSLogger.Error("isSupportHdbtSource: %s", isSupportHdbtSource == true ? "T" : "F");

                    return (bool)isSupportHdbtSource;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return false;
            }
        }

        /// <summary>
        /// Cached HDBT port number, null until the first successful read. On an exception the
        /// getter returns -1, which matches no HDMI case above, and the next access reads it again.
        /// </summary>
        private static int? hdbtPortNumber = null;
        public static int HdbtPortNumber
        {
            get
            {
                try
                {
                    if (hdbtPortNumber == null)
                    {
                        hdbtPortNumber = system_info.GetCustomInt("com.quavilor/featureconf/hdmi_port_for_hdbt");
                    }
                    FSLogger.Error("hdbtPortNumber: %d", hdbtPortNumber ?? -1);
                    return (int)hdbtPortNumber;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return -1;
            }
        }
    }
}
