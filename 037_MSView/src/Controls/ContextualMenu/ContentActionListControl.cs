/*
 * Works out which contextual-menu actions the focused multi-view screen offers, from the current
 * layout's action list: PIP actions, the nearest size-up and size-down steps, and layout-change
 * actions. It also reports remote-PC, ultra-wide and saved PIP position state.
 * GetTwoStepScreenSizeActions refreshes the shared actionList and currentScreen. GetPIPActionList,
 * IsSupportScreenSwitch and GetParsedLayoutChangeAction only read that cached state, so their
 * answers follow the screen passed to the latest GetTwoStepScreenSizeActions call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MSView.Common;
using MSView.Controls.MVLayout;
using MSView.Models.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.ContextualMenu
{
    /// <summary>
    /// This would manage ActionList of CMS and SMS
    /// </summary>
    internal class ContentActionListControl : Singleton<ContentActionListControl>
    {
        /// <summary>
        /// Only UpdateActionList sets these two fields; until it runs, actionList is empty and
        /// currentScreen holds the enum's default value.
        /// </summary>
        private MVScreenPosition currentScreen;
        private List<string> actionList = new List<string>();

        public List<string> GetPIPActionList()
        {
            FSLogger.Error("GetPIPActionList");
            List<string> actions = new List<string>();

            // Smart-monitor panels that are not 16:9 get no PIP actions, and neither does the
            // ultra-wide layout.
            if (CommonConfig.IsSmartMonitorSupport && !(ResolutionConfig.PanelResolutionRatioType == ResolutionRatioType.Ratio_16_9))
            {
                FSLogger.Error("there is no pip action list because it's smart monitor");
                return actions;
            }
            else if (IsUltraWideMode())
            {
                FSLogger.Error("ultra wide mode doesn't support pip mode.");
                return actions;
            }

            // An entry such as the current screen name plus "_ToPIP" means the screen can only
            // enter PIP, so ToPIP is offered alone.
            if (actionList.Contains(GetCurrentScreenName() + "_" + PIPAction.ToPIP.ToString()))
            {
                actions.Add(PIPAction.ToPIP.ToString());
                return actions;
            }

            // Otherwise every PIPAction from ChangePosition through Swap is offered in enum order,
            // which relies on those values being consecutive.
            for (PIPAction action = PIPAction.ChangePosition; action <= (PIPAction.Swap); action++)
            {
                actions.Add(action.ToString());
            }

            return actions;
        }

        public bool GetTwoStepScreenSizeActions(MVScreenPosition curentFocusedScreen, out ScreenSizeAction upAction, out ScreenSizeAction downAction)
        {
            UpdateActionList(curentFocusedScreen);

            List<ScreenSizeAction> sizeActions = GetScreenSizeActionList();
            ScreenSizeType sizeType = Singleton<Controls.StateChange.StateMachineControl>.GetInstance().GetCurMVState().GetScreenSizeType(curentFocusedScreen);

            FSLogger.Error(string.Format("current screen : {0}, screen size type : {1}", curentFocusedScreen, sizeType));

            // Up keeps the smallest action above the current size and down keeps the largest one
            // not above it. For example, with size level 2 and action levels 1, 3 and 4, up
            // becomes 3 and down becomes 1, provided the invalid starting values compare outside
            // that range.
            upAction = ScreenSizeAction.UpInvalid;
            downAction = ScreenSizeAction.DownInvalid;

            foreach (ScreenSizeAction action in sizeActions)
            {
                if (IsSizeUpActionCase(action, sizeType))
                {
                    if (upAction > action)
                    {
                        upAction = action;
                    }
                }
                else
                {
                    if (downAction < action)
                    {
                        downAction = action;
                    }
                }
            }

            // False only when neither output moved off its starting sentinel.
            if (upAction == ScreenSizeAction.UpInvalid && downAction == ScreenSizeAction.DownInvalid)
            {
                return false;
            }

            return true;
        }

        public bool IsSupportScreenSwitch()
        {
            return actionList.Contains(LayoutChangeAction.Screen_Switch.ToString());
        }

        public LayoutChangeAction GetParsedLayoutChangeAction(ScreenSizeAction action)
        {
            LayoutChangeAction layoutAction;

            // Uses the enum name, for example Screen1 gives "Screen1_" plus the action name; a
            // name with no matching LayoutChangeAction yields Invalid.
            if (Enum.TryParse(currentScreen.ToString() + "_" + action.ToString(), out layoutAction))
            {
                return layoutAction;
            }

            return LayoutChangeAction.Invalid;
        }

        private void UpdateActionList(MVScreenPosition currentScreen)
        {
            FSLogger.Error(string.Format("UpdateActionList current action list {0}", currentScreen));

            // The list is cleared before it is rebuilt, so no entries from an earlier layout
            // remain.
            actionList.Clear();

            foreach (LayoutChangeAction action in MVLayoutFactory.LayoutDataManager.GetActionList())
            {
                string actionString = action.ToString();
                FSLogger.Error(actionString ?? "");
                actionList.Add(actionString);
            }

            this.currentScreen = currentScreen;
        }

        private List<ScreenSizeAction> GetScreenSizeActionList()
        {
            FSLogger.Error("GetScreenSizeActionList");

            List<ScreenSizeAction> sizeActions = new List<ScreenSizeAction>();

            // A PIP layout offers no size actions.
            if (MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode == LayoutMode.PIP)
            {
                return sizeActions;
            }

            foreach (string action in actionList)
            {
                // If the current screen is empty, every entry is skipped and the result is an
                // empty list.
                if (Singleton<Controls.Screen.ScreenListManager>.GetInstance().IsScreenEmpty(currentScreen))
                {
                    continue;
                }

                ScreenSizeAction sizeAction;
                // An entry counts only if it contains the current screen name and the text after
                // its first eight characters names a ScreenSizeAction.
                if (action.Contains(GetCurrentScreenName()) && IsScreenSizeAction(action, out sizeAction))
                {
                    sizeActions.Add(sizeAction);
                }
            }

            return sizeActions;
        }

        private string GetCurrentScreenName()
        {
            // Uses the numeric value of the position, not its enum name.
            return "Screen" + ((int)currentScreen).ToString();
        }

        private bool IsScreenSizeAction(string action, out ScreenSizeAction convertedAction)
        {
            foreach (ScreenSizeAction sizeAction in Enum.GetValues(typeof(ScreenSizeAction)))
            {
                // Substring(8) drops an eight-character prefix such as "Screen1_". An entry
                // shorter than eight characters would throw ArgumentOutOfRangeException here.
                if (sizeAction.ToString() == action.Substring(8))
                {
                    convertedAction = sizeAction;
                    return true;
                }
            }

            // DownInvalid serves as the not-found value.
            convertedAction = ScreenSizeAction.DownInvalid;

            return false;
        }

        private bool IsSizeUpActionCase(ScreenSizeAction action, ScreenSizeType type)
        {
            // Compares the raw integers of two different enums, so this depends on
            // ScreenSizeAction and ScreenSizeType sharing one numeric scale.
            return GetScreenSizeActionLevel(action) > GetScreenSizeTypeLevel(type);
        }

        private int GetScreenSizeActionLevel(ScreenSizeAction action)
        {
            return (int)action;
        }

        private int GetScreenSizeTypeLevel(ScreenSizeType type)
        {
            return (int)type;
        }

        public bool IsContainedRemotePC()
        {
            // Walks the positions from Screen1 to Screen2 in enum order. A screen with no top-app
            // info passes a null AppID to Contains.
            for (MVScreenPosition screen = MVScreenPosition.Screen1; screen <= MVScreenPosition.Screen2; screen++)
            {
                if (ContentActionConstants.RemotePCAppList.Contains(Singleton<Controls.Screen.ScreenListManager>.GetInstance().GetTopAppInfo(screen)?.CurTopApp.AppID))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsUltraWideMode()
        {
            return MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode == LayoutMode.UltraWide;
        }

        public void CheckSavedPIPPositionType(out PIPPositionType positionType, out bool needSettingMode)
        {
            string savedPos;
            PIPPositionType savedPosition;

            // The saved value is used only if the read succeeds, it parses as a PIPPositionType,
            // and it is not None. Otherwise the default is TopLeft with needSettingMode set to
            // true.
            if (UIDataStorage.GetUIDataFromStorage(UIDataStorage.KEY_PIP_POSITION, out savedPos, true) == UIDataStorage.ParseStatus.Success &&
                Enum.TryParse(savedPos, out savedPosition) &&
                savedPosition != PIPPositionType.None)
            {
                FSLogger.Error(string.Format("CheckSavedPIPPositionType {0}", savedPosition));

                positionType = savedPosition;
                needSettingMode = false;
                return;
            }

            FSLogger.Error("CheckSavedPIPPositionType first time so go to default");
            positionType = PIPPositionType.TopLeft;
            needSettingMode = true;
        }
    }
}
