/*
 * Builds a multi-view launch request from the layout in MMOContext and the per-screen items in
 * AppSourceSelectPageContext, then hands it to MVLauncher. If the device's rotation state does not
 * match the layout's orientation, it first asks AutoRotationControl to rotate. The launch then
 * happens when the rotation-change event arrives, and the handler unsubscribes itself. Exceptions
 * from the launch call are logged, not passed on to callers.
 */
using System;
using MultiViewSetupApp.Controls;
using MultiViewSetupApp.UI.AppSourceSelectPage;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.Utils
{
    internal class MultiViewLauncher : Singleton<MultiViewLauncher>
    {
        public const string LAUNCH_BY_KEY = "LaunchBy";
        public const string LAUNCH_BY_VALUE = "MVSetupApp";
        public const string LAUNCH_DATA_KEY = "LaunchData";
        public const string LAUNCHBY_PRESET = "PRESET";
        public const string LAUNCHBY_MMO = "MMO";
        public const string FOURSCREEN_EVEN_LAUNCH_STYLE = "FourScreen_LandScape_None_None";

        /// <summary>
        /// Catches and logs any exception, so a failed launch gives the caller no signal.
        /// </summary>
        public void Launch(MVLaunchData launchData)
        {
            try
            {
                FSLogger.Error("Launch " + launchData.launchby + " : " + launchData.style);
                MVLauncher.LaunchMultiView(launchData);
            }
            catch (Exception e)
            {
                FSLogger.Error("SendLaunchRequest Exception: " + e.ToString());
            }
        }

        public void Launch()
        {
            // The rotating path returns without launching. OnChangeRotationState does the launch
            // once the rotation is reported.
            if (IsNeedToRotateScreen())
            {
                FSLogger.Error("Rotate device before launch MultiView");
                Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
                Singleton<AutoRotationControl>.GetInstance().SendRotationVirtualKey();
            }
            else
            {
                Launch(MakeMVLaunchData());
            }
        }

        private bool IsNeedToRotateScreen()
        {
            var rotation = Singleton<AutoRotationControl>.GetInstance().GetRotationState();
            var layout = Singleton<MMOContext>.GetInstance().SelectedMMOLayout;

            FSLogger.Error($"IsNeedToRotateScreen Screen:{rotation} LaunchData:{layout}");

            // Any state other than Portrait counts as landscape. Rotation is needed exactly when
            // the layout orientation and the device state differ, for example a portrait layout on
            // a non-portrait device.
            if (rotation == RotationState.Portrait)
            {
                return (layout.IsPortraitLayout() ? false : true);
            }
            else
            {
                return (layout.IsPortraitLayout() ? true : false);
            }
        }

        private MVLaunchData MakeMVLaunchData()
        {
            MVLaunchData launchData = new MVLaunchData();
            launchData.launchby = LAUNCHBY_MMO;
            launchData.style = Singleton<MMOContext>.GetInstance().SelectedMMOLayout.ToString();
            launchData.changedName = Singleton<MMOContext>.GetInstance().ChangedName;
            // Elapsed time since MMOContext.StartTime, in whatever unit CurrentUTC returns,
            // truncated to uint.
            launchData.runTime = (uint)(FSLogger.CurrentUTC() - Singleton<MMOContext>.GetInstance().StartTime);
            launchData.callerId = Singleton<MMOContext>.GetInstance().CallerId;
            FSLogger.Error($"MakeMVLaunchData : By:{launchData.launchby}, Style:{launchData.style}, ChangedName:{launchData.changedName}, Runtime:{launchData.runTime}");

            var maxScreen = Singleton<MMOContext>.GetInstance().SelectedMMOLayout.MaxScreen();
            // The nested checks add screens 1 up to maxScreen. maxScreen 3 adds SCREEN_01 to
            // SCREEN_03, and anything below 2 adds no custom apps. Each screen maps to the launch
            // position with the same number.
            if (maxScreen >= 2)
            {
                MakeCustomLaunchData(MVScreenPosition.SCREEN_01, MVScreenPosition.SCREEN_01, ref launchData);
                MakeCustomLaunchData(MVScreenPosition.SCREEN_02, MVScreenPosition.SCREEN_02, ref launchData);
                if (maxScreen >= 3)
                {
                    MakeCustomLaunchData(MVScreenPosition.SCREEN_03, MVScreenPosition.SCREEN_03, ref launchData);
                    if (maxScreen >= 4)
                    {
                        MakeCustomLaunchData(MVScreenPosition.SCREEN_04, MVScreenPosition.SCREEN_04, ref launchData);
                        if (maxScreen >= 5)
                        {
                            MakeCustomLaunchData(MVScreenPosition.SCREEN_05, MVScreenPosition.SCREEN_05, ref launchData);
                        }
                    }
                }
            }

            return launchData;
        }

        private static void MakeCustomLaunchData(MVScreenPosition pos, MVScreenPosition screen, ref MVLaunchData launchData)
        {
            var manager = Singleton<AppSourceSelectPageContext>.GetInstance();
            var itemData = manager.GetItemInScreen(screen);
            FSLogger.Error($"{pos} : {itemData.appID}");
            var mmoLaunchData = new MVLaunchAppInfo(pos, itemData.appID);
            // Empty screens, and items whose MVLaunchAppInfo has no source_info, are skipped and
            // never added to the launch data.
            if (itemData.itemType != ItemType.NONE)
            {
                if (mmoLaunchData.source_info != null)
                {
                    //SCREEN_MIRRORING App Id should be changed
                    if (itemData.itemType == ItemType.MOBILE && itemData as MobileItemData is MobileItemData mobileItemData)
                    {
                        // The mirroring target is the device id kept in MMOContext, not the item's
                        // own app id.
                        mmoLaunchData.source_info.app_id = Singleton<MMOContext>.GetInstance().SelectedMobileID;
                        FSLogger.Error("Screen Mirroring Launch with TargetID " + mobileItemData.deviceID);
                    }
                    // Input sources carry their app id and source type, so the target switches to
                    // that source.
                    if (itemData.itemType == ItemType.SOURCE && itemData as SourceItemData is SourceItemData sourceItemData)
                    {
                        mmoLaunchData.source_info.app_id = sourceItemData.appID;
                        mmoLaunchData.source_info.change_source = sourceItemData.sourceType.ToString();
                    }
                    if (itemData.itemType == ItemType.PC && itemData as PCItemData is PCItemData pcItemData)
                    {
                        mmoLaunchData.launchParams.Add(MMOConfig.LAUNCH_PARAM_MIRRORING_APP, pcItemData.title);
                    }
                    launchData.AddCustomApp(mmoLaunchData);
                }
            }
        }

        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            FSLogger.Error($"OnChangeRotationState {CurrentStateSensorAPI}");
            Launch(MakeMVLaunchData());
            // The handler unsubscribes after its first call, so later rotations do not relaunch.
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
        }

    }
}
