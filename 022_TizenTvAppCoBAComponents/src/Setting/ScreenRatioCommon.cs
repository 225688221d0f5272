/*
 * Static helpers that decide whether screen ratio can be offered and show a toast when it cannot.
 * IsScreenRatioAvailable applies its checks in order: game mode not Off, TV viewer status
 * containing "resume", then the current input recognised as PC by its display name or its source
 * device type. Any exception in these steps yields false. The static source list is shared by all
 * callers and refilled on every check.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BIZArea.ViewCategory;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System.Avoc;
using Tizen.TV.Service.SourceList;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ScreenRatioCommon
    {
        /// <summary>
        /// Overwritten by each availability check, so it holds only the most recent call's sources.
        /// </summary>
        private static List<SourceItem> sourceList = new List<SourceItem>();

        public static void ShowDisableMessage()
        {
            string str = ResourceScreenRatio.Text(ResourceScreenRatio.TextType.NOT_SUPPORT_MESSAGE);
            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(str));
        }
        /// <summary>
        /// Return true if popup is not available, else return false
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            // Returns true only when the toast was shown, so callers can stop their own handling.
            if (IsScreenRatioAvailable())
            {
                return false;
            }
            ShowDisableMessage();
            return true;

        }
        public static bool IsScreenRatioAvailable()
        {
            try
            {
                // The cheap checks run first; the source and TV service queries only happen once
                // game mode and viewer state pass.
                bool gameItemEnable = GetGameItemEnable();
                if (!gameItemEnable)
                {
                    FSLogger.Error($"[Screen Ratio] GetGameItemEnable : {gameItemEnable}");
                    return false;
                    }

                // TVViewer에서만 호출
                gameItemEnable = IsTVviewerResumed();
                if (!gameItemEnable)
                {
                    FSLogger.Error($"[Screen Ratio] TVViewerResumed : {gameItemEnable}");
                    return false;
                }
                // The source lookup runs inside a CheckDeadlock scope that is disposed on every
                // exit, including the early returns below.
                using (new CheckDeadlock("Check See Color"))
                {
                    sourceList.Clear();
                    Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceList);
                    foreach (SourceItem mode in sourceList)
                    {
                        FSLogger.Info($"[Screen Ratio] detectedName/sourceType/editName: {mode.detectedName}, {mode.sourceType}, {mode.editName}");
                    }
                    // If the TV service reports it is terminated, this initial value is never
                    // replaced and is still used for the name match and the device type lookup.
                    Source curTvsInput = unchecked((Source)(-1));
                    IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                    bool tvsIsTerminated = false;
                    serviceUtility.IsTvsTerminated(ref tvsIsTerminated);
                    if (!tvsIsTerminated)
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Live))
                        {
                            sourceControl.GetCurrentSourceInfo(ref curTvsInput);
                        }
                    }
                    string curDevice = "";
                    // The loop does not break, so when several entries share the source type the
                    // last one wins; an empty editName falls back to detectedName, e.g. editName
                    // "" and detectedName "HDMI PC" gives "HDMI PC".
                    foreach (SourceItem mode in sourceList)
                    {
                        if (mode.sourceType == (int)curTvsInput)
                        {
                            curDevice = mode.editName == String.Empty ? mode.detectedName : mode.editName;
                        }
                    }
                    FSLogger.Info("[Screen Ratio] detected device name " + curDevice);
                    //현재 PC 소스면 트루 리턴
                    if (curDevice != null && curDevice.Contains("PC"))
                    {
                        return true;
                    }
                    int nDeviceType;
                    // Reached only when the name test fails, as a second way to recognise the
                    // source.
                    Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType((int)curTvsInput, out nDeviceType, -2);
                    FSLogger.Info($"[Screen Ratio] deviceType TVS = {nDeviceType}");
                    //PC(9) 소스면 true 리턴
                    if (nDeviceType == 9) 
                    {
                        return true;
                    }
                }
                FSLogger.Error($"[Screen Ratio] Source is not PC Source!");
                return false;
            }
            catch (Exception e)
            {
                // Any failure in the Avoc, config, source list or TV service calls is logged and
                // treated as unavailable.
                FSLogger.Exception(e);
                return false;
            }
        }

        public static bool GetGameItemEnable()
        {
            Avocd.AvocGetGameMode(AvocSaveTypee.Current_System_Setting, out AvocGameModee gameMode);
            FSLogger.Debug($"[Screen Ratio]  GameMode: {gameMode}");
            // Every game mode value except Off counts as enabled.
            bool gameEnable = gameMode != AvocGameModee.Off;
            return gameEnable;
        }

        public static bool IsTVviewerResumed()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SCREEN_SAVER_TVVIEWER_STATUS, out string TVViewStatus);
            FSLogger.Info("TVViewStatus : " + TVViewStatus);
            // A substring match, so any status text containing "resume" passes.
            if (!TVViewStatus.Contains("resume"))
            {
                FSLogger.Info("TVViewer is not actived!");
                return false;
            }
            return true;
        }
    }
}
