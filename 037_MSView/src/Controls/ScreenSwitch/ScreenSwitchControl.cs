/*
 * Works out and carries out focus-driven screen moves in a two-column multiview layout. It keeps
 * cached copies of the screen order and orientation lists (full, first column, second column),
 * refilled from ScreenColumnManager whenever that manager raises OnColumnDataUpdated. ScreenSwitch
 * picks among a column swap, a screen switch steered by remembered focus, a focus-map move, and an
 * ultra-wide position toggle, and sends the chosen change to StateChangeFacade. Two remembered
 * screens, lastFocusScreen and lastSwitchedScreen, carry state between successive calls and steer
 * later choices. SwapScreen and SwapColumn update the cached lists in place, and SwapColumn
 * reports the padded full order through OnColumnSwitched.
 */
using MSView.Controls.Layout;
using MSView.Common;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using static MSView.Controls.Screen.ScreenColumnManager;
using static MSView.Models.Screen.Screen;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Controls.ScreenSwitch
{
    class ScreenSwitchControl : Singleton<ScreenSwitchControl>
    {
        public delegate void DelegateOnMoveChanged(List<ScreenInfo> reorderedList);

        /// <summary>
        /// Starts with an empty handler, so Invoke in SwapColumn works even when nothing has
        /// subscribed.
        /// </summary>
        public event DelegateOnMoveChanged OnColumnSwitched = (List<ScreenInfo> e) => { };

        /// <summary>
        /// Screen position list by z order
        /// </summary>
        private List<ScreenInfo> orderList;

        /// <summary>
        /// Screen position list by column1
        /// </summary>
        private List<ScreenInfo> firstColumnList;

        /// <summary>
        /// Screen position list by column2
        /// </summary>
        private List<ScreenInfo> secondColumnList;

        /// <summary>
        /// Screen orientation list by z order
        /// </summary>
        private List<string> orientationList;

        /// <summary>
        /// Screen orientation list by column1
        /// </summary>
        private List<string> firstOrientationList;

        /// <summary>
        /// Screen orientation list by column2
        /// </summary>
        private List<string> secondOrientationList;

        /// <summary>
        /// Check if user already focus against screen position.
        /// </summary>
        private ScreenInfo lastFocusScreen;

        /// <summary>
        /// Check if user switch already opposit column proirity screen.
        /// </summary>
        private ScreenInfo lastSwitchedScreen;

        /// <summary>
        /// All lists start empty and both remembered screens start Invalid, so calls made before
        /// the first column-data update see empty columns and no remembered focus.
        /// </summary>
        public ScreenSwitchControl()
        {
            FSLogger.Error("Create");

            orderList = new List<ScreenInfo>();
            firstColumnList = new List<ScreenInfo>();
            secondColumnList = new List<ScreenInfo>();
            orientationList = new List<string>();
            firstOrientationList = new List<string>();
            secondOrientationList = new List<string>();
            lastFocusScreen = ScreenInfo.Invalid;
            lastSwitchedScreen = ScreenInfo.Invalid;
        }

        /// <summary>
        /// Only subscribes; the lists stay empty until ScreenColumnManager raises
        /// OnColumnDataUpdated.
        /// </summary>
        public void Initialize()
        {
            RegisterCallback();
        }

        /// <summary>
        /// Clears cached lists and remembered screens before unsubscribing, so no stale data
        /// survives into a later Initialize.
        /// </summary>
        public void Terminate()
        {
            ClearData();
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            ScreenColumnManager.GetInstance().OnColumnDataUpdated += OnColumnDataUpdateCompleted;
        }

        private void UnregisterCallback()
        {
            ScreenColumnManager.GetInstance().OnColumnDataUpdated -= OnColumnDataUpdateCompleted;
        }

        /// <summary>
        /// Every column-data update replaces all six cached lists, but lastFocusScreen and
        /// lastSwitchedScreen are kept.
        /// </summary>
        private void OnColumnDataUpdateCompleted()
        {
            InitData();
        }

        public void ScreenSwitch(MVState currentState, ScreenInfo currentScreen, ScreenSwitchDirection direction)
        {
            FSLogger.Error(string.Format("ScreenSwitch {0}, {1}", direction, lastFocusScreen));

            // Left and Right take the column path only outside ultra-wide mode; Up and Down in
            // ultra-wide mode toggle the wide screen between top and bottom instead of moving
            // focus.
            switch (direction)
            {
                case ScreenSwitchDirection.Left:
                    if (currentState.IsUltraWideMode())
                    {
                        ScreenSwitchCheckingDefaultFocus(MVLayoutFocusChangeEvent.Left, currentState, currentScreen);
                    }
                    else if (IsColumnSwapCase(currentState, secondColumnList, firstColumnList, currentScreen))
                    {
                        ScreenSwitchByColumn(currentScreen, direction);
                    }
                    else
                    {
                        ScreenSwitchCheckingLastFocus(firstColumnList, MVLayoutFocusChangeEvent.Left, currentState, currentScreen);
                    }
                    break;

                case ScreenSwitchDirection.Right:
                    if (currentState.IsUltraWideMode())
                    {
                        ScreenSwitchCheckingDefaultFocus(MVLayoutFocusChangeEvent.Right, currentState, currentScreen);
                    }
                    else if (IsColumnSwapCase(currentState, firstColumnList, secondColumnList, currentScreen))
                    {
                        ScreenSwitchByColumn(currentScreen, direction);
                    }
                    else
                    {
                        ScreenSwitchCheckingLastFocus(secondColumnList, MVLayoutFocusChangeEvent.Right, currentState, currentScreen);
                    }
                    break;

                case ScreenSwitchDirection.Up:
                    if (currentState.IsUltraWideMode())
                    {
                        SwitchUltraWideScreenPosition(currentState);
                    }
                    else
                    {
                        ScreenSwitchCheckingDefaultFocus(MVLayoutFocusChangeEvent.Up, currentState, currentScreen);
                    }
                    break;

                case ScreenSwitchDirection.Down:
                    if (currentState.IsUltraWideMode())
                    {
                        SwitchUltraWideScreenPosition(currentState);
                    }
                    else
                    {
                        ScreenSwitchCheckingDefaultFocus(MVLayoutFocusChangeEvent.Down, currentState, currentScreen);
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets both remembered screens, so the next horizontal move again goes through the
        /// column-swap checks and, failing those, the focus map.
        /// </summary>
        public void ClearLastFocusScreen()
        {
            lastFocusScreen = ScreenInfo.Invalid;
            lastSwitchedScreen = ScreenInfo.Invalid;
        }

        private void ClearData()
        {
            FSLogger.Error("ClearData");

            orderList.Clear();
            firstColumnList.Clear();
            secondColumnList.Clear();
            orientationList.Clear();
            firstOrientationList.Clear();
            secondOrientationList.Clear();
            lastFocusScreen = ScreenInfo.Invalid;
            lastSwitchedScreen = ScreenInfo.Invalid;
        }

        /// <summary>
        /// Initialize contents when screen is changed
        /// </summary>
        private void InitData()
        {
            // Each call takes fresh list references from the manager, so SwapScreen and SwapColumn
            // changes only last until the next update.
            orderList = ScreenColumnManager.GetInstance().GetOrderList(DataType.Full);
            firstColumnList = ScreenColumnManager.GetInstance().GetOrderList(DataType.First);
            secondColumnList = ScreenColumnManager.GetInstance().GetOrderList(DataType.Second);
            orientationList = ScreenColumnManager.GetInstance().GetOrientationList(DataType.Full);
            firstOrientationList = ScreenColumnManager.GetInstance().GetOrientationList(DataType.First);
            secondOrientationList = ScreenColumnManager.GetInstance().GetOrientationList(DataType.Second);
        }

        /// <summary>
        /// Provides the list of switchable multiview direction with the given screen
        /// </summary>
        /// <param name="srcScreen">screen to check</param>
        /// <returns>The switchable multiview direction list of the given screen</returns>
        public List<ScreenSwitchDirection> GetScreenSwitchDirectionList(ScreenInfo srcScreen, MVState currentState)
        {
            FSLogger.Error(string.Format("GetScreenSwitchDirectionList {0}", srcScreen));

            List<ScreenSwitchDirection> resultList = new List<ScreenSwitchDirection>();

            if (currentState.IsUltraWideMode() == false)
            {
                if (firstColumnList.Contains(srcScreen))
                {
                    resultList.Add(ScreenSwitchDirection.Right);
                    AddVerticalScreenSwitchDirection(ref resultList, firstColumnList, srcScreen);
                }
                else if (secondColumnList.Contains(srcScreen))
                {
                    resultList.Add(ScreenSwitchDirection.Left);
                    AddVerticalScreenSwitchDirection(ref resultList, secondColumnList, srcScreen);
                }
            }
            else
            {
                // In ultra-wide mode the columns act as rows: with position type Bottom the second
                // column is the bottom row, otherwise the first column is.
                List<ScreenInfo> bottomList = currentState.GetUltraWidePositionType() == UltraWidePositionType.Bottom ? secondColumnList : firstColumnList;
                List<ScreenInfo> topList = currentState.GetUltraWidePositionType() == UltraWidePositionType.Bottom ? firstColumnList : secondColumnList;

                if (bottomList.Contains(srcScreen))
                {
                    // Compared by numeric value, so only the screen whose number equals the
                    // ultra-wide position loses the vertical direction.
                    if ((int)currentState.GetUltraWideScreenPosition() != (int)srcScreen) //Skip Down key if this is Ultra Wide screen
                    {
                        resultList.Add(ScreenSwitchDirection.Down);
                    }
                    // Left/Right within the row are decided by the same index rule that columns
                    // use for Up/Down.
                    AddHorizontalScreenSwitchDirection(ref resultList, bottomList, srcScreen);
                }
                else if (topList.Contains(srcScreen))
                {
                    if ((int)currentState.GetUltraWideScreenPosition() != (int)srcScreen) //Skip Up key if this is Ultra Wide screen
                    {
                        resultList.Add(ScreenSwitchDirection.Up);
                    }
                    AddHorizontalScreenSwitchDirection(ref resultList, topList, srcScreen);
                }
            }

            resultList.ForEach(direction => FSLogger.Error(string.Format("{0}", direction)));

            return resultList;
        }

        /// <summary>
        /// Only called with a screen already found in columnList, so srcIndex is never -1 here.
        /// Example: a column of three gives Down for index 0, Up for index 2 and both for index 1;
        /// a one-screen column adds nothing.
        /// </summary>
        private void AddVerticalScreenSwitchDirection(ref List<ScreenSwitchDirection> directionList, List<ScreenInfo> columnList, ScreenInfo srcScreen)
        {
            if (columnList.Count == 1) return;

            int srcIndex = columnList.FindIndex(screen => screen == srcScreen);

            if (srcIndex == 0)
            {
                directionList.Add(ScreenSwitchDirection.Down);
            }
            else if (srcIndex == columnList.Count() - 1)
            {
                directionList.Add(ScreenSwitchDirection.Up);
            }
            else
            {
                directionList.Add(ScreenSwitchDirection.Down);
                directionList.Add(ScreenSwitchDirection.Up);
            }
        }

        /// <summary>
        /// Same index rule as the vertical case, mapped to Right for the first entry, Left for the
        /// last and both in between.
        /// </summary>
        private void AddHorizontalScreenSwitchDirection(ref List<ScreenSwitchDirection> directionList, List<ScreenInfo> columnList, ScreenInfo srcScreen)
        {
            if (columnList.Count == 1) return;

            int srcIndex = columnList.FindIndex(screen => screen == srcScreen);

            if (srcIndex == 0)
            {
                directionList.Add(ScreenSwitchDirection.Right);
            }
            else if (srcIndex == columnList.Count() - 1)
            {
                directionList.Add(ScreenSwitchDirection.Left);
            }
            else
            {
                directionList.Add(ScreenSwitchDirection.Right);
                directionList.Add(ScreenSwitchDirection.Left);
            }
        }

        private void ScreenSwitchCheckingDefaultFocus(MVLayoutFocusChangeEvent direction, MVState currentState, ScreenInfo currentScreen)
        {
            // The focus map chooses the destination from the state, the current screen and the
            // direction, with the screen and direction cast to the map's types.
            MVLayoutFocus destScreen = MVLayoutFocusMap.GetInstance().GetNextFocus(currentState, (MVLayoutFocus)currentScreen, (int)direction);

            StateChangeFacade.GetInstance().ChangeScreenSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)destScreen);
        }

        private void ScreenSwitchCheckingLastFocus(List<ScreenInfo> columnList, MVLayoutFocusChangeEvent direction, MVState currentState, ScreenInfo currentScreen)
        {
            // A remembered switched screen in the target column wins: focus goes back to it and
            // the memory is cleared, while lastFocusScreen stays as it was.
            if (lastSwitchedScreen != ScreenInfo.Invalid && columnList.Contains(lastSwitchedScreen))
            {
                StateChangeFacade.GetInstance().ChangeScreenSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)lastSwitchedScreen);
                lastSwitchedScreen = ScreenInfo.Invalid;
            }
            else
            {
                // Otherwise the remembered focus is used if it sits in the target column, and the
                // focus map decides only when it does not.
                if (columnList.Contains(lastFocusScreen))
                {
                    StateChangeFacade.GetInstance().ChangeScreenSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)lastFocusScreen);
                }
                else
                {
                    MVLayoutFocus nextScreen = MVLayoutFocusMap.GetInstance().GetNextFocus(currentState, (MVLayoutFocus)currentScreen, (int)direction);
                    StateChangeFacade.GetInstance().ChangeScreenSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)nextScreen);
                }

                // Both memories now hold the screen the move started from. Because
                // lastSwitchedScreen is no longer Invalid, IsColumnSwapCase returns false on the
                // next horizontal move, so that move comes back here.
                lastFocusScreen = currentScreen;
                lastSwitchedScreen = currentScreen;
            }
        }

        /// <summary>
        /// The destination is the position the current screen will hold once the columns trade
        /// places.
        /// </summary>
        private void ScreenSwitchByColumn(ScreenInfo currentScreen, ScreenSwitchDirection direction)
        {
            if (direction == ScreenSwitchDirection.Left)
            {
                int currentNum = secondColumnList.FindIndex(screen => screen == currentScreen);
                // Example: first [1,2], second [3]; Left from 3 (index 0) gives position 1,
                // matching the order [3,1,2] after the swap.
                ScreenInfo destinationScreen = (ScreenInfo)(currentNum + 1);
                StateChangeFacade.GetInstance().ChangeColumnSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)destinationScreen);
            }
            else if (direction == ScreenSwitchDirection.Right)
            {
                int currentNum = firstColumnList.FindIndex(screen => screen == currentScreen);
                // Example: first [1,2], second [3]; Right from 1 (index 0) gives 0+1+1 = 2, which
                // is where screen 1 sits in the swapped order [3,1,2].
                ScreenInfo destinationScreen = (ScreenInfo)(currentNum + 1 + secondColumnList.Count());
                StateChangeFacade.GetInstance().ChangeColumnSwitch((MVScreenPosition)currentScreen, (MVScreenPosition)destinationScreen);
            }
        }

        public List<ScreenInfo> GetScreenSwitchFullOrder()
        {
            // A copy of orderList, padded with the positions after the shown screens up to
            // position 5; orderList itself keeps only the shown screens.
            List<ScreenInfo> newScreenOrder = new List<ScreenInfo>(orderList);
            // Example: with three shown screens the loop adds positions 4 and 5; with five or more
            // it adds nothing.
            for (ScreenInfo screen = (ScreenInfo)(newScreenOrder.Count + 1); (int)screen <= 5; screen++)
            {
                newScreenOrder.Add(screen);
            }
            newScreenOrder.ForEach(screen => FSLogger.Error(string.Format("{0}", screen)));
            return newScreenOrder;
        }

        /// <summary>
        /// Joins the orientation strings in z order with no separator; an empty list gives an empty
        /// string.
        /// </summary>
        public string GetOrientations()
        {
            string result = string.Empty;
            foreach (string orientation in orientationList)
            {
                result += orientation;
            }
            return result;
        }

        public void SwapScreen(ScreenInfo source, ScreenInfo destination)
        {
            FSLogger.Error(string.Format("SwapScreen {0} {1}", source, destination));

            //update order list
            int sourceIndex = orderList.FindIndex(item => item.Equals(source));
            int destinationIndex = orderList.FindIndex(item => item.Equals(destination));

            // The same two indices go to both lists, which keeps orientationList aligned with
            // orderList entry for entry.
            orderList.Swap(sourceIndex, destinationIndex);
            orientationList.Swap(sourceIndex, destinationIndex);
        }

        public void SwapColumn()
        {
            FSLogger.Error("SwapColumn");

            // Only the list references trade places; the lists' contents are not copied.
            List<ScreenInfo> tempColumn = firstColumnList;
            firstColumnList = secondColumnList;
            secondColumnList = tempColumn;

            List<string> tempOrientationColumn = firstOrientationList;
            firstOrientationList = secondOrientationList;
            secondOrientationList = tempOrientationColumn;

            //update order list
            orderList = firstColumnList.Concat(secondColumnList).ToList();
            orientationList = firstOrientationList.Concat(secondOrientationList).ToList();

            // Subscribers receive the padded order from GetScreenSwitchFullOrder, not the bare
            // orderList.
            OnColumnSwitched.Invoke(GetScreenSwitchFullOrder());
        }

        /// <summary>
        /// Toggles between Top and Bottom; for any other position type nothing is requested.
        /// </summary>
        private void SwitchUltraWideScreenPosition(MVState curState)
        {
            if (curState.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                ChangeUltraWidePosition(UltraWidePositionType.Bottom);
            }
            else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom)
            {
                ChangeUltraWidePosition(UltraWidePositionType.Top);
            }
        }

        private void ChangeUltraWidePosition(UltraWidePositionType type)
        {
            ChangeLayoutResult result = StateChangeFacade.GetInstance().ChangeUltraWidePosition(type);

            // When the facade does not report success, a change to Viewing mode is requested.
            if (result != ChangeLayoutResult.Success)
            {
                ModeControl.GetInstance().RequestChangeMode(MVMode.Viewing, null);
            }
        }

        /// <summary>
        /// Check swap case by conditions ; current screen position, current column.
        /// </summary>
        /// <param name="currentColumn"></param>
        /// <param name="oppositeColumn"></param>
        /// <param name="currentScreen"></param>
        /// <returns>true : column swap, false : screen swap</returns>
        private bool IsColumnSwapCase(MVState currentState, List<ScreenInfo> currentColumn, List<ScreenInfo> oppositeColumn, ScreenInfo currentScreen)
        {
            // Any remembered switched screen forces a screen swap, so a column swap happens only
            // when no switch is pending.
            if (lastSwitchedScreen != ScreenInfo.Invalid)
            {
                FSLogger.Error("app swap case because last switched screen is not invalid.");
                return false;
            }

            /// if current row has only one screen, we'll do the column swap
            if (currentColumn.Count() == 1)
            {
                FSLogger.Error("current column has one screen. so column swap.");
                return true;
            }

            // Beyond this point the opposite column holds a single screen, and its rotation and
            // content type decide the result.
            if (oppositeColumn.Count() > 1)
            {
                FSLogger.Error("opposite column has more than one screen. so app swap.");
                return false;
            }

            ScreenInfo screenInOppositeColumn = oppositeColumn.First();
            // The rotation is read from the current layout's screen data, indexed by the opposite
            // column's only screen.
            if (MVLayoutFactory.LayoutDataManager.CurrentLayout.ScreenInfo[screenInOppositeColumn].ScreenRotationType == ScreenRotationType.Portrait)
            {
                FSLogger.Error("opposite column has one screen and portrait. so column swap.");
                return true;
            }

            if (ScreenManager.GetInstance().GetContentType((MVScreenPosition)screenInOppositeColumn) == ScreenContentType.Mobile)
            {
                FSLogger.Error("opposite column has one screen and mobile. so column swap.");
                return true;
            }

            FSLogger.Error("app swap case");
            return false;
        }
    }
}
