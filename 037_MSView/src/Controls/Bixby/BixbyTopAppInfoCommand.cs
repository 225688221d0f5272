/*
 * Answers a Bixby request about which app is on top in each multi-view zone. Execute reads the
 * optional screen position and app id parameters and captures the current focus and audio focus
 * once. It then reports every zone when neither parameter is given, one resolved zone when a
 * position is given, or every zone whose top app is a TV viewer with the requested id. Each
 * reported zone becomes one JSON object with its zone name, top app ids, source type, focus flags
 * and whether that source is backed by a set-top box activity. An empty result is returned as
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.Mobile;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Mbr;
using Tizen.Bixby;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using MSView.Common;
using HybridcastSource = Tizen.TV.Broadcast.Hybridcast.Types.Source;

namespace MSView.Controls.Bixby
{
    class BixbyTopAppInfoCommand : BixbyCommandBase
    {
        /// <summary>
        /// Gives the zone name written into each response; GetUserRespone indexes this directly, so
        /// callers must only pass positions 1 to 5, never NONE.
        /// </summary>
        private static readonly Dictionary<MVScreenPosition, string> ScreenPositionConvertZoneName = new Dictionary<MVScreenPosition, string>
        {
            {MVScreenPosition.MV_SCREEN_POSITION_1, "Zone1"},
            {MVScreenPosition.MV_SCREEN_POSITION_2, "Zone2"},
            {MVScreenPosition.MV_SCREEN_POSITION_3, "Zone3"},
            {MVScreenPosition.MV_SCREEN_POSITION_4, "Zone4"},
            {MVScreenPosition.MV_SCREEN_POSITION_5, "Zone5"}
        };

        public override string Execute(ActionRequestEventArgs e)
        {
            FSLogger.Error("Execute");

            MVState curMvState = Singleton<StateMachineControl>.GetInstance().GetCurMVState();

            string screenPosition = string.Empty;
            string appId = string.Empty;
            // If Parameters is null both values stay empty, which selects the report-all-zones
            // branch.
            e.Parameters?.TryGetItem(BIXBY_PARAM_SCREENPOSITION, out screenPosition);
            e.Parameters?.TryGetItem(BIXBY_PARAM_APP_ID, out appId);

            FSLogger.Error(screenPosition ?? "");
            FSLogger.Error(appId ?? "");

            JArray userRespone = new JArray();

            // Focus and audio focus are read once, so every zone in one response is compared
            // against the same snapshot.
            MVScreenPosition curFocus = Singleton<FocusControl>.GetInstance().GetCurrentFocus();
            MVScreenPosition curAudioFocus = Singleton<ResourceCenterControl>.GetInstance().GetCurrentAudioFocus();

            // 두 개의 파라메타 모두 없는 경우.
            if (string.IsNullOrEmpty(screenPosition) && string.IsNullOrEmpty(appId))
            {
                // 지역 범위에 대해서 Json 만든다.
                // 상단 App id가 일치하는 것 중 알려진 source를 포함하고 있으면 resource가 있는것.
                for (MVScreenPosition curZone = MVScreenPosition.MV_SCREEN_POSITION_1; (int)curZone <= curMvState.GetScreenCount(); curZone++)
                {
                    // Zones are walked upward from position 1 while the zone's integer value does
                    // not exceed the current screen count.
                    userRespone.Add(GetUserRespone(curZone, curZone == curFocus, curZone == curAudioFocus, GetSTBSource(curZone)));
                }

                return GetResultJson(userRespone);
            }

            // 두 개의 파라메타 중 screen position이 있는 경우.
            MVScreenPosition targetZonePosition = MVScreenPosition.MV_SCREEN_POSITION_NONE;
            // When both parameters are present, the screen position wins and the app id is
            // ignored.
            if (string.IsNullOrEmpty(screenPosition) == false)
            {
                targetZonePosition = GetTVViewerScreenPosition(curMvState, screenPosition);
                // A position that resolves to NONE, or to a zone beyond the current screen count,
                // adds nothing and so produces the failure JSON.
                if (targetZonePosition != MVScreenPosition.MV_SCREEN_POSITION_NONE && (int)targetZonePosition <= curMvState.GetScreenCount())
                {
                    userRespone.Add(GetUserRespone(targetZonePosition,
                        targetZonePosition == curFocus,
                        targetZonePosition == curAudioFocus,
                        GetSTBSource(targetZonePosition)));
                }
                return GetResultJson(userRespone);
            }
            else if (string.IsNullOrEmpty(appId) == false)
            {
                // 상단 App id가 일치하는 것 중 알려진 source를 포함하고 있으면 resource가 있는것.
                for (MVScreenPosition curZone = MVScreenPosition.MV_SCREEN_POSITION_1; (int)curZone <= curMvState.GetScreenCount(); curZone++)
                {
                    // Only zones whose top app is in the TV viewer list and matches the
                    // requested app id are reported.
                    string curAppId = Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(curZone)?.CurTopApp.AppID;
                    // Zones with no top app info give a null id here, and only TV viewer apps with
                    // exactly the requested id are reported.
                    if (MVConfig.TvViewerList.Contains(curAppId) && curAppId == appId)
                    {
                        userRespone.Add(GetUserRespone(curZone,
                            curZone == curFocus,
                            curZone == curAudioFocus,
                            GetSTBSource(curZone)));
                    }
                }
            }
            return GetResultJson(userRespone);
        }

        /// <summary>
        /// Wraps the zone objects under "user_response" in a success message, or returns failure
        /// when no zone qualified.
        /// </summary>
        private string GetResultJson(JArray userRespone)
        {
            if (userRespone.Count != 0)
            {
                var jsonParam = new Dictionary<string, JArray> { { "user_response", userRespone } };
                return MakeSuccessJsonWithExtraData(jsonParam);
            }
            else
            {
                return MakeFailureJson("FAILURE");
            }
        }

        /// <summary>
        /// Resolves a spoken position against the current layout. In an LS layout "big" is position
        /// 1 and "small" is position 2, and any other layout swaps them. "left" and "right" resolve
        /// only on a two-screen landscape layout and give NONE otherwise. Zone names map directly,
        /// and an unknown value gives NONE.
        /// </summary>
        private MVScreenPosition GetTVViewerScreenPosition(MVState curState, string screenPosition)
        {
            switch (screenPosition)
            {
                case BIXBY_VALUE_BIG:
                    return curState.GetLayoutSizeType() == LayoutSizeType.LS ? MVScreenPosition.MV_SCREEN_POSITION_1 : MVScreenPosition.MV_SCREEN_POSITION_2;
                case BIXBY_VALUE_SMALL:
                    return curState.GetLayoutSizeType() == LayoutSizeType.LS ? MVScreenPosition.MV_SCREEN_POSITION_2 : MVScreenPosition.MV_SCREEN_POSITION_1;
                case BIXBY_VALUE_LEFT:
                    return curState.GetScreenType() == ScreenType.Screen2
                        && curState.GetDeviceRotationType() == DeviceRotationType.Landscape ? MVScreenPosition.MV_SCREEN_POSITION_1 : MVScreenPosition.MV_SCREEN_POSITION_NONE;
                case BIXBY_VALUE_RIGHT:
                    return curState.GetScreenType() == ScreenType.Screen2
                        && curState.GetDeviceRotationType() == DeviceRotationType.Landscape ? MVScreenPosition.MV_SCREEN_POSITION_2 : MVScreenPosition.MV_SCREEN_POSITION_NONE;
                case BIXBY_VALUE_ZONE1:
                    return MVScreenPosition.MV_SCREEN_POSITION_1;
                case BIXBY_VALUE_ZONE2:
                    return MVScreenPosition.MV_SCREEN_POSITION_2;
                case BIXBY_VALUE_ZONE3:
                    return MVScreenPosition.MV_SCREEN_POSITION_3;
                case BIXBY_VALUE_ZONE4:
                    return MVScreenPosition.MV_SCREEN_POSITION_4;
                case BIXBY_VALUE_ZONE5:
                    return MVScreenPosition.MV_SCREEN_POSITION_5;
                default:
                    return MVScreenPosition.MV_SCREEN_POSITION_NONE;
            }
        }

        /// <summary>
        /// True only when the zone's top app is in the TV viewer list and its source type resolves
        /// to a set-top box activity.
        /// </summary>
        private bool GetSTBSource(MVScreenPosition zonePosition)
        {
            bool result = false;
            if (MVConfig.TvViewerList.Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zonePosition)?.CurTopApp.AppID))
            {
                result = GetSTBSourceInfo(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zonePosition)?.CurTopApp.SourceType);
            }

            return result;
        }

        
        /// <summary>
        /// Any zone without top app info gets null app id, store id and source type values in its
        /// JSON object instead of failing.
        /// </summary>
        private JObject GetUserRespone(MVScreenPosition zonePosition, bool focused, bool audioFocused, bool stbSource)
        {
            JObject jo = new JObject
            {
                { BIXBY_PARAM_SCREENPOSITION, ScreenPositionConvertZoneName[zonePosition] },
                { BIXBY_PARAM_APP_ID, Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zonePosition)?.CurTopApp.AppID },
                { "storeId", Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zonePosition)?.CurTopApp.StoreID },
                { "strSourceType", Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(zonePosition)?.CurTopApp.SourceType},
                { "bFocused", focused },
                { "bAudioFocused", audioFocused },
                { "bSTBSource", stbSource }
            };

            return jo;
        }

        /// <summary>
        /// Parses the source type name into a Hybridcast Source value and asks Mbr for its set-top
        /// box activity. A null or unrecognised name throws inside the try block and gives false,
        /// as does a null activity unit.
        /// </summary>
        private bool GetSTBSourceInfo(string source)
        {
            try
            {
                HybridcastSource MbrSource = (HybridcastSource)Enum.Parse(typeof(HybridcastSource), source.ToString());
                ActivityInfoUnit unit = null;
                // Convert.ToInt32 passes the enum's underlying integer value to Mbr.
                Mbr.GetActivityInfoBySourceForStb(Convert.ToInt32(MbrSource), out unit);
                if (unit == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }
    }
}
