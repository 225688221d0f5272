/*
 * Computes the order of the five ScreenInfo slots to use after a layout change. GetOrder branches
 * on the LayoutChangeAction, the layout's ScreenCount, LayoutSizeType and LayoutMode, and the
 * CommonConfig flags, then hands off to one of several builders. Most builders start from the
 * ascending order 1 to 5 and then swap entries or move some of them to the end. Others read shared
 * singleton state: empty screens from ScreenListManager, landscape-only screens from
 * VirtualScreenContext, size order from ScreenSizeOrderControl and switch order from
 * ScreenSwitchControl. GetDefaultOrder builds a new list on each call, so in-place swaps never
 * leak into later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MSView.Common;
using MSView.Controls;
using MSView.Controls.Screen;
using MSView.Controls.VirtualScreen;
using Tizen.TV.Service.CoBA.Common;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;
using ContextualMenu = MSView.Controls.ContextualMenu;
using ScreenSwitch = MSView.Controls.ScreenSwitch;

namespace MSView.Models.MVLayout
{
    // MVLayoutStyle을 기반으로 screen info의 순서를 계산한다.
    public static class MVLayoutScreenOrderMap
    {
        /// <summary>
        /// Dispatches on the action; each case returns a complete list, and actions with no case
        /// fall to either the size-change check or the default order.
        /// </summary>
        public static List<ScreenInfo> GetOrder(MVLayoutStyleJson layout, LayoutChangeAction action)
        {
            FSLogger.Error($"GetOrder {layout.LayoutID} : {action}");

            switch (action)
            {
                case LayoutChangeAction.Screen1_Remove:
                    {
                        // The Remove cases move the removed slot to the end and keep the rest in
                        // ascending order. ScreenCount is passed along but only appears in the
                        // log.
                        return GetRemoveScreenOrder(ScreenInfo.ScreenInfo1, (int)layout.ScreenCount);
                    }
                case LayoutChangeAction.Screen2_Remove:
                    {
                        return GetRemoveScreenOrder(ScreenInfo.ScreenInfo2, (int)layout.ScreenCount);
                    }
                case LayoutChangeAction.Screen3_Remove:
                    {
                        return GetRemoveScreenOrder(ScreenInfo.ScreenInfo3, (int)layout.ScreenCount);
                    }
                case LayoutChangeAction.Screen4_Remove:
                    {
                        return GetRemoveScreenOrder(ScreenInfo.ScreenInfo4, (int)layout.ScreenCount);
                    }
                case LayoutChangeAction.Screen5_Remove:
                    {
                        // Removing screen 5 leaves the ascending order unchanged, since slot 5 is
                        // already last.
                        return GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen2_Switch:
                    {
                        // Switching is applied only for DEFAULT or ONEBIG size types. For example,
                        // Screen3_Switch gives [3,2,1,4,5]; any other size type keeps 1 to 5.
                        return (layout.LayoutSizeType == LayoutSizeType.DEFAULT 
                            || layout.LayoutSizeType == LayoutSizeType.ONEBIG) ? GetSwitchScreenOrder(ScreenInfo.ScreenInfo2) : GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen3_Switch:
                    {
                        return (layout.LayoutSizeType == LayoutSizeType.DEFAULT
                            || layout.LayoutSizeType == LayoutSizeType.ONEBIG) ? GetSwitchScreenOrder(ScreenInfo.ScreenInfo3) : GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen4_Switch:
                    {
                        return (layout.LayoutSizeType == LayoutSizeType.DEFAULT
                            || layout.LayoutSizeType == LayoutSizeType.ONEBIG) ? GetSwitchScreenOrder(ScreenInfo.ScreenInfo4) : GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen5_Switch:
                    {
                        // With ONEBIG, screen 5 moves to the front as in the other switch cases.
                        // Otherwise screens 2 and 5 trade places: [1,5,3,4,2].
                        return layout.LayoutSizeType == LayoutSizeType.ONEBIG ? GetSwitchScreenOrder(ScreenInfo.ScreenInfo5) : GetScreen5SwitchOrder();
                    }
                case LayoutChangeAction.Device_Rotate:
                    {
                        // Ultra-wide layouts use the simpler empty-screens-last order. Other modes
                        // also depend on rotation and screen count.
                        return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideDeviceRotateScreenOrder(layout): GetDeviceRotateOrder(layout);
                    }
                case LayoutChangeAction.Screen1_ToBottom:
                    {
                        // Outside ultra-wide mode, this swaps slots 1 and 2 of the default order,
                        // giving [2,1,3,4,5].
                        return  layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) : GetScreenSwitchOrder(
                            GetDefaultOrder(), ScreenInfo.ScreenInfo1, ScreenInfo.ScreenInfo2);
                    }
                case LayoutChangeAction.Screen2_ToBottom:
                    {
                         // The game-screen-monitor flag changes the partner: it swaps 2 with 1,
                         // while other devices swap 2 with 3, giving [1,3,2,4,5].
                         return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) 
                                       : CommonConfig.IsGameScreenMonitor ? GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo2, ScreenInfo.ScreenInfo1) 
                                       : GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo2, ScreenInfo.ScreenInfo3);
                    }
                case LayoutChangeAction.Screen3_ToBottom:
                     {
                         // Outside ultra-wide mode, only the game-screen monitor reorders here,
                         // swapping 3 with 2; other devices keep 1 to 5.
                         return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) 
                                       : CommonConfig.IsGameScreenMonitor ?  GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo3, ScreenInfo.ScreenInfo2) 
                                       : GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen1_ToTop:
                    {
                        // Moving screen 1 up changes the order only on the game-screen monitor,
                        // where slots 1 and 2 swap.
                        return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) 
                        : CommonConfig.IsGameScreenMonitor ? GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo1, ScreenInfo.ScreenInfo2) : GetDefaultOrder();
                    }
                case LayoutChangeAction.Screen2_ToTop:
                    {
                        // The mirror image of Screen2_ToBottom: the game-screen monitor swaps 2
                        // with 3, and other devices swap 2 with 1.
                        return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) 
                                    :CommonConfig.IsGameScreenMonitor ? GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo2, ScreenInfo.ScreenInfo3) : GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo2, ScreenInfo.ScreenInfo1);
                    }
                case LayoutChangeAction.Screen3_ToTop:
                    {
                        return layout.LayoutMode == MVLayout.LayoutMode.UltraWide ? GetUltraWideChangePositionScreenOrder(layout, action) : GetScreenSwitchOrder(GetDefaultOrder(), ScreenInfo.ScreenInfo3, ScreenInfo.ScreenInfo2);
                    }
                // Both switch actions take the full order kept by ScreenSwitchControl unchanged.
                case LayoutChangeAction.Screen_Switch:
                case LayoutChangeAction.Column_Switch:
                    {
                        return GetScreenSwitchOrder();
                    }
                default:
                    {
                        // Any other action counts as a size change when its name contains the name
                        // of a ScreenSizeAction value.
                        if (IsScreenSizeChangeCase(action))
                        {
                            return GetScreenSizeOrder();
                        }
                        else
                        {
                            return GetDefaultOrder();
                        }
                    }
            }
        }

        /// <summary>
        /// Returns a new list on every call; callers such as GetScreenSwitchOrder change it in
        /// place.
        /// </summary>
        public static List<ScreenInfo> GetDefaultOrder()
        {
            FSLogger.Error("Return GetDefaultOrder()");
            return new List<ScreenInfo>
            {
                ScreenInfo.ScreenInfo1,
                ScreenInfo.ScreenInfo2,
                ScreenInfo.ScreenInfo3,
                ScreenInfo.ScreenInfo4,
                ScreenInfo.ScreenInfo5
            };
        }
        /// <summary>
        /// Swaps the positions of the two given entries in the passed list and returns that same
        /// list.
        /// </summary>
        private static List<ScreenInfo> GetScreenSwitchOrder(List<ScreenInfo> list, ScreenInfo from, ScreenInfo to)
        {
            CommonUtil.Swap(list, list.FindIndex(item => item.Equals(from)), list.FindIndex(item => item.Equals(to)));
            return list;
        }

        private static List<ScreenInfo> GetScreen5SwitchOrder()
        {
            FSLogger.Error("Return GetScreen5SwitchOrder()");
            return new List<ScreenInfo>
            {
                ScreenInfo.ScreenInfo1,
                ScreenInfo.ScreenInfo5,
                ScreenInfo.ScreenInfo3,
                ScreenInfo.ScreenInfo4,
                ScreenInfo.ScreenInfo2
            };
        }
        /// <summary>
        /// Puts toFirst at the front, then walks ScreenInfo2 to ScreenInfo5 by enum increment and
        /// writes ScreenInfo1 into toFirst's old place. For example, toFirst = ScreenInfo4 yields
        /// [4,2,3,1,5].
        /// </summary>
        private static List<ScreenInfo> GetSwitchScreenOrder(ScreenInfo toFirst)
        {
            FSLogger.Error($"Return GetSwitchScreenOrder() {toFirst}");
            List<ScreenInfo> screenInfoList = new List<ScreenInfo>();
            screenInfoList.Add(toFirst);

            for (ScreenInfo screenInfo = ScreenInfo.ScreenInfo2; screenInfo <= ScreenInfo.ScreenInfo5; screenInfo++)
            {
                if (screenInfo == toFirst)
                {
                    screenInfoList.Add(ScreenInfo.ScreenInfo1);
                    continue;
                }
                screenInfoList.Add(screenInfo);
            }
            return screenInfoList;
        }

        /// <summary>
        /// Builds the ascending order without the removed slot and appends it last. For example,
        /// removing ScreenInfo2 gives [1,3,4,5,2].
        /// </summary>
        private static List<ScreenInfo> GetRemoveScreenOrder(ScreenInfo removedScreen, int maxScreenCount)
        {
            List<ScreenInfo> screenInfoList = new List<ScreenInfo>();
            // The cast value appears only in the log below and does not affect the result.
            ScreenInfo lastScreenInfo = (ScreenInfo)maxScreenCount;
            FSLogger.Error($"Return GetRemoveScreenOrder() {removedScreen}, Max: [{maxScreenCount}] {lastScreenInfo}");

            for (ScreenInfo screenInfo = ScreenInfo.ScreenInfo1; screenInfo <= ScreenInfo.ScreenInfo5; screenInfo++)
            {
                if (screenInfo == removedScreen)
                {
                    continue;
                }
                screenInfoList.Add(screenInfo);
            }

            screenInfoList.Add(removedScreen);
            return screenInfoList;
        }

        /// <summary>
        /// In landscape with more than three screens, occupied slots come first and empty ones
        /// after, each group in ascending order; for example, with 2 and 4 empty the result is
        /// [1,3,5,2,4]. Every other case starts from the default order. Unless NumOfViews is 2,
        /// each landscape-only screen is then moved to the end in the order the list is enumerated.
        /// </summary>
        private static List<ScreenInfo> GetDeviceRotateOrder(MVLayoutStyleJson layout)
        {
            List<ScreenInfo> screenInfoList = new List<ScreenInfo>();
          
            if (layout.RotationType == DeviceRotationType.Landscape
                && (int)layout.ScreenCount > (int)ScreenType.Screen3)
            {

                List<ScreenInfo> screenInfoList2 = new List<ScreenInfo>();
                for (ScreenInfo screenInfo = ScreenInfo.ScreenInfo1; screenInfo <= ScreenInfo.ScreenInfo5; screenInfo++)
                {
                    // ScreenInfo is cast to MVScreenPosition to ask ScreenListManager whether that
                    // slot is empty.
                    if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty((MVScreenPosition)screenInfo))
                    {
                        screenInfoList2.Add(screenInfo);
                        continue;
                    }
                    screenInfoList.Add(screenInfo);
                }
                screenInfoList.AddRange(screenInfoList2);
            }
            else
            {
                screenInfoList = GetDefaultOrder();
            }

            if (CommonConfig.NumOfViews != 2)
            {
                foreach (var item in Singleton<VirtualScreenContext>.GetInstance().GetLandScapeOnlyList().OrEmptyIfNull())
                {
                    // Remove followed by Add moves the entry to the tail instead of duplicating
                    // it.
                    screenInfoList.Remove((ScreenInfo)item.Value);
                    screenInfoList.Add((ScreenInfo)item.Value);
                }
            }
            return screenInfoList;
        }

        /// <summary>
        /// Same occupied-first, empty-last split as the landscape case, applied unconditionally.
        /// Note that here screenInfoList collects the empty slots and screenInfoList2 the occupied
        /// ones.
        /// </summary>
        private static List<ScreenInfo> GetUltraWideDeviceRotateScreenOrder(MVLayoutStyleJson layout)
        {
            List<ScreenInfo> screenInfoList = new List<ScreenInfo>();
            List<ScreenInfo> screenInfoList2 = new List<ScreenInfo>();
            for (ScreenInfo screenInfo = ScreenInfo.ScreenInfo1; screenInfo <= ScreenInfo.ScreenInfo5; screenInfo++)
            {
                if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty((MVScreenPosition)screenInfo))
                {
                    screenInfoList.Add(screenInfo);
                    continue;
                }
                screenInfoList2.Add(screenInfo);
            }
            screenInfoList2.AddRange(screenInfoList);
            return screenInfoList2;
        }

        /// <summary>
        /// Two-screen ultra-wide layouts keep the ascending order; anything larger goes through the
        /// three-screen rules.
        /// </summary>
        private static List<ScreenInfo> GetUltraWideChangePositionScreenOrder(MVLayoutStyleJson layout, LayoutChangeAction action)
        {
            List<ScreenInfo> screenInfoList = GetDefaultOrder();
            UltraWidePositionType positionType = layout.UltraWidePosition;
            if (layout.ScreenCount == ScreenType.Screen2)
            {
                return screenInfoList;
            }
            return Get3ScreenUltraWideChangePositionScreenOrder(screenInfoList, positionType, action);
        }

        private static List<ScreenInfo> Get3ScreenUltraWideChangePositionScreenOrder(List<ScreenInfo> order, UltraWidePositionType positionType, LayoutChangeAction action)
        {
            // The game-screen monitor has its own rule set, which depends on the ultra-wide
            // position.
            if (CommonConfig.IsGameScreenMonitor)
            {
                return Get3ScreenUltraWideChangePositionScreenOrderForARK(order, positionType, action);
            }

            switch (action)
            {
                // Both actions swap slots 2 and 3, giving [1,3,2,4,5]; every other action keeps
                // the order it was given.
                case LayoutChangeAction.Screen3_ToTop:
                case LayoutChangeAction.Screen2_ToBottom:
                    {
                        CommonUtil.Swap(order, order.FindIndex(item => item.Equals(ScreenInfo.ScreenInfo2)), order.FindIndex(item => item.Equals(ScreenInfo.ScreenInfo3)));
                        break;
                    }
            }
            return order;
        }

        /// <summary>
        /// In the middle position nothing moves. At top or bottom, only Screen2_ToTop and
        /// Screen3_ToBottom swap slots 2 and 3.
        /// </summary>
        private static List<ScreenInfo> Get3ScreenUltraWideChangePositionScreenOrderForARK(List<ScreenInfo> order, UltraWidePositionType positionType, LayoutChangeAction action)
        {
            if (positionType == UltraWidePositionType.Middle)
            {
                return order;
            }

            if (action == LayoutChangeAction.Screen2_ToTop || action == LayoutChangeAction.Screen3_ToBottom)
            {
                CommonUtil.Swap(order, order.FindIndex(item => item.Equals(ScreenInfo.ScreenInfo2)), order.FindIndex(item => item.Equals(ScreenInfo.ScreenInfo3)));
                return order;
            }
            else
            {
                return order;
            }
        }

        /// <summary>
        /// Takes the size-based order and pads it with enum values from Count + 1 up to
        /// ScreenInfo5. For example, a returned list of three entries gets the values from 4 upward
        /// added. The list is only complete if the returned entries are exactly the slots below
        /// that starting value.
        /// </summary>
        private static List<ScreenInfo> GetScreenSizeOrder()
        {
            List<ScreenInfo> screenInfoList = Singleton<ScreenSizeOrderControl>.GetInstance().GetOrderByScreenSize();

            int i = screenInfoList.Count + 1;
            for (ScreenInfo screenInfo = (ScreenInfo)i; screenInfo <= ScreenInfo.ScreenInfo5; screenInfo++)
            {
                screenInfoList.Add(screenInfo);
            }

            return screenInfoList;
        }

        /// <summary>
        /// Loops over ScreenSizeAction values from ToSmall to ToXSmall inclusive and matches by
        /// case-sensitive substring of the enum names, so an action name containing "ToSmall"
        /// counts as a size change.
        /// </summary>
        private static bool IsScreenSizeChangeCase(LayoutChangeAction action)
        {
            for (ContextualMenu.ScreenSizeAction sizeAction = ContextualMenu.ScreenSizeAction.ToSmall; sizeAction <= ContextualMenu.ScreenSizeAction.ToXSmall; sizeAction++)
            {
                if (action.ToString().Contains(sizeAction.ToString()))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// The returned list comes straight from ScreenSwitchControl; this method builds no order
        /// of its own.
        /// </summary>
        private static List<ScreenInfo> GetScreenSwitchOrder()
        {
            return Singleton<ScreenSwitch.ScreenSwitchControl>.GetInstance().GetScreenSwitchFullOrder();
        }
    }
}
