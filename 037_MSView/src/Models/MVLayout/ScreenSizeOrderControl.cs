/*
 * Keeps a left and a right column order of screens, plus each screen's orientation letter, and
 * rearranges them when one screen is sized up or down in the multi-view layout. UpdateOrder
 * rebuilds both columns from the current layout. A move happens when the screen count is three and
 * the next layout switches between a reverse and a non-reverse type, or when the count is neither
 * two nor three. In that case UpdateOrder moves one screen across columns, renumbers screens by
 * their new position, and raises an event per renumbered screen and a completion event. Two stacks
 * record earlier moves so that an opposite size event undoes the latest one first. A state machine
 * completion callback either ends the update and refocuses the resized screen or, for any other
 * request, clears all of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.ScreenOnScreen.StateMachine;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.ContextualMenu;
using MSView.Controls.Layout;
using MSView.Controls.ScreenSize;
using MSView.Controls.StateChange;
using MSView.Models.Layout;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.MVLayout;

namespace MSView.Models.MVLayout
{
    /// <summary>
    /// Single shared instance; the constructor only builds empty state, and Initialize must be
    /// called before state machine completions reach it.
    /// </summary>
    class ScreenSizeOrderControl : Singleton<ScreenSizeOrderControl>
    {
        /// <summary>
        /// Marker searched for in a LayoutSizeType member name to tell reverse layouts from the
        /// rest.
        /// </summary>
        private const string REVERSE = "REVERSE";
        /* When change this dictionary, must also change orientation callback in MVLayout */
        private static readonly Dictionary<ScreenRotationType, string> ScreenRotationMap = new Dictionary<ScreenRotationType, string>()
            { { ScreenRotationType.Invalid, "L"}, { ScreenRotationType.Landscape, "L" }, { ScreenRotationType.Portrait, "P" }};

        /// <summary>
        /// Raised by ModifyMovedScreenInfos with the screen's new position number as the first
        /// argument and its previous number as the second.
        /// </summary>
        public delegate void DelegateOnScreenSizeOrderChanged(ScreenInfo source, ScreenInfo destination);
        public delegate void DelegateOnScreenSizeOrderChangeComplete();

        // This event is sent when the screen order is change by base on screen size
        public event DelegateOnScreenSizeOrderChanged OnScreenSizeOrderScreenChanged = delegate { };

        // This event is sent when sent when the screen ordering is completed by screen size
        public event DelegateOnScreenSizeOrderChangeComplete OnScreenSizeOrderChangeComplete = delegate { };

        /// <summary>
        /// Screens in the left column from top to bottom; rebuilt from the current layout by
        /// InitOrderLists and then rearranged by MoveScreen.
        /// </summary>
        private List<ScreenInfo> leftColumnList;
        private List<ScreenInfo> rightColumnList;

        /// <summary>
        /// One orientation letter per screen, kept index-aligned with the matching column list so a
        /// move can carry the letter along.
        /// </summary>
        private List<string> leftOrientationList;
        private List<string> rightOrientationList;

        /// <summary>
        /// inStack holds screens pulled into the resized screen's column that did not undo an
        /// earlier move; a later SizeUp pops it first to send that screen back. outStack is the
        /// mirror for SizeDown. Both survive InitOrderLists and are emptied only by ClearData.
        /// </summary>
        private Stack<ScreenInfo> inStack;
        private Stack<ScreenInfo> outStack;

        enum MoveType
        {
            In,
            Out,
        }

        enum UpdateStatus
        {
            Done,
            Updating,
        }

        /// <summary>
        /// Column of the resized screen, set as a side effect of GetCurrentScreenColumnList and
        /// GetCurrentColumnOrientation and read by the two opposite-column getters, so a current
        /// getter must run first.
        /// </summary>
        private Column currentColumn;

        /// <summary>
        /// Screen whose size was last changed; a different screen in UpdateOrder discards all saved
        /// order and stacks. After a move it is renumbered to that screen's new position.
        /// </summary>
        private ScreenInfo prevScreen = ScreenInfo.Invalid;
        /// <summary>
        /// Screen most recently moved between columns; only stack entries equal to it get
        /// renumbered.
        /// </summary>
        private ScreenInfo movedScreen = ScreenInfo.Invalid;
        /// <summary>
        /// Set to Updating by UpdateOrder and back to Done by the completion callback or when no
        /// move is needed; while Updating, further UpdateOrder calls are dropped.
        /// </summary>
        private UpdateStatus status = UpdateStatus.Done;

        /// <summary>
        /// Builds the collections here so ClearData and the getters never see null lists, even
        /// before Initialize.
        /// </summary>
        public ScreenSizeOrderControl()
        {
            FSLogger.Info("Create");
            InitData();
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize");
            RegisterCallback();
        }

        /// <summary>
        /// Unsubscribes before clearing so no completion callback arrives after the state is
        /// emptied.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            UnregisterCallback();
            ClearData();
        }

        private void RegisterCallback()
        {
            StateMachineControl.GetInstance().OnCompleteStatus += OnCompleteStatusEvent;
        }

        private void UnregisterCallback()
        {
            StateMachineControl.GetInstance().OnCompleteStatus -= OnCompleteStatusEvent;
        }

        private void OnCompleteStatusEvent(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            // Only the post-condition phase of a transition matters; other phases leave the state
            // untouched.
            if (status != Status.PostCondition)
            {
                return;
            }

            // Any request that is not a screen size change resets columns, stacks and the
            // remembered screen, so the next size change starts from the layout's own order.
            if (!IsScreenSizeChangeCase(requestInfo.Action, requestInfo.Reason))
            {
                ClearData();
            }
            else
            {
                // After a size change completes, focus follows prevScreen, which
                // ModifyMovedScreenInfos renumbered if a move happened, and the update is marked
                // done. With no remembered screen, status is left as it was.
                if (prevScreen != ScreenInfo.Invalid)
                {
                    FocusControl.GetInstance().MoveFocus((MVScreenPosition)prevScreen);
                    this.status = UpdateStatus.Done;
                }
            }

            FSLogger.Error($"action : {requestInfo.Action}, reason : {requestInfo.Reason}");
        }

        private void InitData()
        {
            leftColumnList = new List<ScreenInfo>();
            rightColumnList = new List<ScreenInfo>();

            leftOrientationList = new List<string>();
            rightOrientationList = new List<string>();

            inStack = new Stack<ScreenInfo>();
            outStack = new Stack<ScreenInfo>();

            prevScreen = ScreenInfo.Invalid;
            movedScreen = ScreenInfo.Invalid;
            status = UpdateStatus.Done;
        }

        private void ClearData()
        {
            FSLogger.Error("ClearData");
            leftColumnList.Clear();
            rightColumnList.Clear();

            leftOrientationList.Clear();
            rightOrientationList.Clear();

            inStack.Clear();
            outStack.Clear();

            prevScreen = ScreenInfo.Invalid;
            movedScreen = ScreenInfo.Invalid;
            status = UpdateStatus.Done;
        }

        public void UpdateOrder(ScreenSizeEvent action, ScreenInfo screen, LayoutChangeAction layoutChangeAction)
        {
            // Re-entry guard: a second size event before the state machine reports completion is
            // dropped, not queued.
            if (status == UpdateStatus.Updating)
            {
                FSLogger.Error("updating...");
                return;
            }
            status = UpdateStatus.Updating;

            // Switching to another screen makes the saved stacks meaningless, so everything is
            // cleared and the new screen becomes the reference.
            if (prevScreen != screen)
            {
                FSLogger.Error($"screen size change screen is changed {prevScreen} -> {screen}");
                ClearData();
                prevScreen = screen;
                // ClearData resets status to Done, so it is set again to keep the guard on.
                status = UpdateStatus.Updating;
            }

            // Columns and orientations are rebuilt from the layout on every call; only the stacks,
            // prevScreen and movedScreen carry over.
            InitOrderLists();
            InitOrientations();

            // When no move is needed the update ends at once, no events are raised, and the
            // completion callback finds status already Done.
            if (!IsScreenMoveChangeCase(layoutChangeAction))
            {
                FSLogger.Error("skip move screen because it's not screen move case");
                status = UpdateStatus.Done;
                PrintDatas();
            }
            else
            {
                // The move must finish before renumbering, since renumbering reads the new column
                // contents and movedScreen.
                UpdateOrderByEvent(action, screen);
                ModifyMovedScreenInfos();
                PrintDatas();
            }
            
        }

        public List<ScreenInfo> GetOrderByScreenSize()
        {
            FSLogger.Error("GetOrderByScreenSize");
            // Left column from top to bottom followed by the right column, the same order
            // ModifyMovedScreenInfos uses to number screens.
            return leftColumnList.Concat(rightColumnList).ToList();
        }

        public string GetOrientations()
        {
            // One letter per screen, left column first; for example a left portrait screen and two
            // right landscape screens give "PLL". Both lists empty give an empty string.
            string orientation = string.Empty;
            leftOrientationList.ForEach(data => orientation += data);
            rightOrientationList.ForEach(data => orientation += data);

            return orientation;
        }

        public string GetOrientationsWithoutChangingOrder()
        {
            // Uses the focused screen as the resized one; a change of screen clears all saved
            // state, which also sets status to Done.
            var currentFocus = (ScreenInfo)FocusControl.GetInstance().GetCurrentFocus();
            if (prevScreen != currentFocus)
            {
                FSLogger.Error($"screen size change screen is changed {prevScreen} -> {currentFocus}");
                ClearData();
                prevScreen = currentFocus;
            }

            // Rebuilds from the layout without moving anything, so the result follows the layout's
            // order rather than any order set by UpdateOrder.
            InitOrderLists();
            InitOrientations();

            return GetOrientations();
        }

        /// <summary>
        /// Returns the live field list; callers that modify it change this object's state.
        /// </summary>
        public List<ScreenInfo> GetColumnList(Column column)
        {
            return column == Column.Left ? leftColumnList : rightColumnList;
        }

        public Column GetCurrentScreenColumn(ScreenInfo screen)
        {
            // Rebuilds the columns from the layout first; any screen not in the left column,
            // including Invalid, is reported as Right.
            InitOrderLists();
            return leftColumnList.Contains(screen) == true ? Column.Left : Column.Right;
        }

        /// <summary>
        /// Uses the columns as they stand, so after UpdateOrder it sees the moved order that
        /// GetCurrentScreenColumn would overwrite.
        /// </summary>
        public Column GetCurrentScreenColumnBeforeInitOrderLists(ScreenInfo screen)
        {
            FSLogger.Error($"GetCurrentScreenColumnBeforeInitOrderLists {screen}");
            return leftColumnList.Contains(screen) == true ? Column.Left : Column.Right;
        }

        public int GetScreenCountInColumn(Column column)
        {
            if (column == Column.Left)
            {
                return leftColumnList.Count;
            }
            return rightColumnList.Count;
        }

        public ScreenInfo GetLeftColumnTopScreenInfo()
        {
            // Invalid stands for an empty column.
            if (leftColumnList.Count <= 0)
            {
                return ScreenInfo.Invalid;
            }
            return leftColumnList.First();
        }

        public ScreenInfo GetRightColumnTopScreenInfo()
        {
            if (rightColumnList.Count <= 0)
            {
                return ScreenInfo.Invalid;
            }
            return rightColumnList.First();
        }

        public bool IsScreenTopPosition(ScreenInfo screen)
        {
            // Rebuilds the columns through GetCurrentScreenColumn; First throws
            // InvalidOperationException if the chosen column is empty, for example a screen absent
            // from both lists while the right column is empty.
            if (GetCurrentScreenColumn(screen) == Column.Left)
            {
                return leftColumnList.First() == screen;
            }
            return rightColumnList.First() == screen;
        }

        public bool IsScreenBottomPosition(ScreenInfo screen)
        {
            // Same column choice and empty-column behaviour as IsScreenTopPosition, checking the
            // bottom entry instead.
            if (GetCurrentScreenColumn(screen) == Column.Left)
            {
                return leftColumnList.Last() == screen;
            }
            return rightColumnList.Last() == screen;
        }

        /// <summary>
        /// Decides whether a size event moves a screen across columns: never with two screens; with
        /// three, only when the next layout switches between a reverse and a non-reverse type; with
        /// any other count, always.
        /// </summary>
        private bool IsScreenMoveChangeCase(LayoutChangeAction layoutChangeAction)
        {
            GetCurrentLayout(out MVLayoutStyleJson currentLayout);

            switch (currentLayout.ScreenCount)
            {
                case ScreenType.Screen2:
                    FSLogger.Error("It's 2screen case.");
                    return false;
                case ScreenType.Screen3:
                    // Asks for the layout this change leads to so both reverse flags can be
                    // compared; non-reverse to reverse means a move, reverse to reverse does not.
                    MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(layoutChangeAction, out MVLayoutStyleJson nextLayout);
                    LayoutSizeType nextLayoutType = nextLayout.LayoutSizeType;
                    FSLogger.Error($"3screen case, current : {currentLayout.LayoutSizeType}, next : {nextLayoutType}");

                    if (IsReverseLayout(currentLayout.LayoutSizeType) == IsReverseLayout(nextLayoutType))
                    {
                        FSLogger.Error("It's same layout type case.");
                        return false;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        private bool IsReverseLayout(LayoutSizeType type)
        {
            // Compares by the enum member's name, so the rule depends on how LayoutSizeType
            // members are named.
            return type.ToString().Contains(REVERSE);
        }

        private void GetCurrentLayout(out MVLayoutStyleJson currentLayout)
        {
            currentLayout = MVLayoutFactory.LayoutDataManager.CurrentLayout;
            // In Control mode the layout of the state the machine will return to is used instead
            // of the current one.
            if (currentLayout.LayoutMode == LayoutMode.Control)
            {
                currentLayout = StateMachineControl.GetInstance().ReturnStateFromControl.GetLayoutData();
            }
        }

        private void InitOrderLists()
        {
            leftColumnList.Clear();
            rightColumnList.Clear();

            GetCurrentLayout(out MVLayoutStyleJson currentLayout);
            // Only the first top-level group is read; its child count sets how many screens go in
            // the left column, and at least one group must exist or the index throws.
            List<MVLayoutJson> layouts = currentLayout.Layout.Layout[0].Layout;
            FSLogger.Error(String.IsNullOrEmpty(currentLayout.LayoutID) ? "" : currentLayout.LayoutID);
            // A group with no children still yields one left screen, ScreenInfo1.
            if (layouts.Count == 0)
            {
                FSLogger.Error("left : ScreenInfo1");
                InitColumnLists(new List<ScreenInfo>() { ScreenInfo.ScreenInfo1 }, currentLayout.ScreenCount);
            }
            else
            {
                List<ScreenInfo> layout = new List<ScreenInfo>();
                // Steps through consecutive ScreenInfo values, so the count cast to ScreenInfo
                // names the last left screen; two children give ScreenInfo1 and the value after
                // it.
                for (ScreenInfo idx = ScreenInfo.ScreenInfo1; idx <= (ScreenInfo)layouts.Count; idx++)
                {
                    FSLogger.Error($"left : {idx}");
                    layout.Add(idx);
                }
                InitColumnLists(layout, currentLayout.ScreenCount);
            }
        }

        private void InitColumnLists(List<ScreenInfo> left, ScreenType screenCount)
        {
            // Replaces the left list object rather than filling it. The right list, already
            // cleared by InitOrderLists, receives every value after the last left screen up to the
            // one numerically equal to the screen count.
            leftColumnList = left;

            for (ScreenInfo idx = left.Last() + 1; idx <= (ScreenInfo)screenCount; idx++)
            {
                FSLogger.Error($"right : {idx}");
                rightColumnList.Add(idx);
            }
        }

        private void InitOrientations()
        {
            leftOrientationList.Clear();
            rightOrientationList.Clear();

            GetCurrentLayout(out MVLayoutStyleJson currentLayout);
            // Every screen in both columns needs an entry here, and its rotation type must be a
            // key of ScreenRotationMap; otherwise the lookup throws KeyNotFoundException.
            Dictionary<ScreenInfo, MVScreenInfoJson> screenInfo = currentLayout.ScreenInfo;
            // Built only for the log line below; callers read the lists.
            string orientation = string.Empty;
            foreach (var idx in leftColumnList)
            {
                leftOrientationList.Add(ScreenRotationMap[screenInfo[idx].ScreenRotationType]);
                orientation += ScreenRotationMap[screenInfo[idx].ScreenRotationType];
            }

            foreach (var idx in rightColumnList)
            {
                rightOrientationList.Add(ScreenRotationMap[screenInfo[idx].ScreenRotationType]);
                orientation += ScreenRotationMap[screenInfo[idx].ScreenRotationType];
            }
            FSLogger.Error("current orientation : " + orientation);
        }

        private void ModifyMovedScreenInfos()
        {
            // Walks left then right, giving each screen the next position number after Invalid and
            // skipping screens already at their number. Example: left [S1, S3], right [S2] raises
            // (S2, S3) then (S3, S2).
            ScreenInfo now = ScreenInfo.Invalid;
            // The local copy lets this.prevScreen keep the old number for comparisons while the
            // new one is found; it is written back at the end.
            ScreenInfo prevScreen = this.prevScreen;

            foreach (var screenInfo in leftColumnList)
            {
                now++;

                if (screenInfo == now)
                {
                    continue;
                }
                // The resized screen is not renamed in the stacks; its new number becomes
                // prevScreen so focus can follow it.
                if (screenInfo == this.prevScreen)
                {
                    prevScreen = now;
                }
                else
                {
                    // Other renumbered screens have their stack entries renamed, which only takes
                    // effect for the screen just moved.
                    ModifyStackScreenInfos(screenInfo, now);
                }
                // Raised for the resized screen too, after any renaming.
                OnScreenSizeOrderScreenChanged.Invoke(now, screenInfo);
            }

            foreach (var screenInfo in rightColumnList)
            {
                now++;

                if (screenInfo == now)
                {
                    continue;
                }
                if (screenInfo == this.prevScreen)
                {
                    prevScreen = now;
                }
                else
                {
                    ModifyStackScreenInfos(screenInfo, now);
                }
                OnScreenSizeOrderScreenChanged.Invoke(now, screenInfo);
            }

            this.prevScreen = prevScreen;
            // Fires once per call, even when no screen changed number.
            OnScreenSizeOrderChangeComplete.Invoke();
        }

        private void ModifyStackScreenInfos(ScreenInfo currentScreen, ScreenInfo toModifyScreen)
        {
            ModifyStackScreenInfo(ref inStack, currentScreen, toModifyScreen);
            ModifyStackScreenInfo(ref outStack, currentScreen, toModifyScreen);
        }

        /// <summary>
        /// Pops every entry once and pushes them back in their original order; only entries equal
        /// to both currentScreen and the last moved screen are renamed.
        /// </summary>
        private void ModifyStackScreenInfo(ref Stack<ScreenInfo> stack, ScreenInfo currentScreen, ScreenInfo toModifyScreen)
        {
            // Count is taken up front so the loop pops each original entry once; a failed TryPop
            // ends it early.
            int count = stack.Count;
            Stack<ScreenInfo> popped = new Stack<ScreenInfo>();
            for (int i = 0; i < count; i++)
            {
                if (!stack.TryPop(out ScreenInfo screenInfo))
                {
                    break;
                }

                if (screenInfo == currentScreen)
                {
                    if (screenInfo == movedScreen)
                    {
                        FSLogger.Error($"modify {screenInfo} -> {toModifyScreen}");
                        screenInfo = toModifyScreen;
                    }
                }
                popped.Push(screenInfo);
            }
            while (popped.Count > 0)
            {
                stack.Push(popped.Pop());
            }
        }

        private void UpdateOrderByEvent(ScreenSizeEvent sizeEvent, ScreenInfo screen)
        {
            // SizeDown pulls a screen into the resized screen's column and SizeUp pushes one out.
            // Other values log and leave the columns unchanged, though UpdateOrder still runs
            // ModifyMovedScreenInfos afterwards.
            switch (sizeEvent)
            {
                case ScreenSizeEvent.SizeDown:
                    MoveScreen(MoveType.In, screen);
                    break;
                case ScreenSizeEvent.SizeUp:
                    MoveScreen(MoveType.Out, screen);
                    break;
                default:
                    FSLogger.Error("size event is wrong.");
                    break;
            }
        }

        private void MoveScreen(MoveType moveType, ScreenInfo currentScreen)
        {
            // The current getters must run before the opposite ones because they set
            // this.currentColumn, which the opposite getters read.
            List<ScreenInfo> currentColumn = GetCurrentScreenColumnList(currentScreen);
            List<ScreenInfo> oppositeColumn = GetOppositeColumnList(currentScreen);

            List<string> currentOrientation = GetCurrentColumnOrientation(currentScreen);
            List<string> oppositeOrientation = GetOppositeColumnOrientation(currentScreen);

            if (moveType == MoveType.Out)
            {
                // A screen brought in earlier goes back out first, undoing that move without
                // recording a new out move.
                if (inStack.TryPop(out ScreenInfo inScreen))
                {
                    DoOutScreen(ref currentColumn, ref oppositeColumn, ref currentOrientation, ref oppositeOrientation, inScreen);
                }
                else
                {
                    // With nothing to undo, a screen from the resized screen's own column is
                    // chosen, moved, and recorded so a later SizeDown can reverse it.
                    ScreenInfo outScreen = GetToOutScreenInCurrentColumn(currentColumn, currentScreen);
                    DoOutScreen(ref currentColumn, ref oppositeColumn, ref currentOrientation, ref oppositeOrientation, outScreen);
                    outStack.Push(outScreen);
                }
            }
            else
            {
                // Mirror of the Out case: a screen pushed out earlier is pulled back first.
                if (outStack.TryPop(out ScreenInfo outScreen))
                {
                    DoInScreen(ref currentColumn, ref oppositeColumn, ref currentOrientation, ref oppositeOrientation, outScreen);
                }
                else
                {
                    ScreenInfo inScreen = GetToInScreenInCurrentColumn(currentColumn, oppositeColumn, currentScreen);
                    DoInScreen(ref currentColumn, ref oppositeColumn, ref currentOrientation, ref oppositeOrientation, inScreen);
                    inStack.Push(inScreen);
                }
            }

            // The lists were edited in place; this writes them back to the fields according to the
            // column recorded during lookup.
            if (this.currentColumn == Column.Left)
            {
                leftColumnList = currentColumn;
                rightColumnList = oppositeColumn;

                leftOrientationList = currentOrientation;
                rightOrientationList = oppositeOrientation;
            }
            else
            {
                rightColumnList = currentColumn;
                leftColumnList = oppositeColumn;

                rightOrientationList = currentOrientation;
                leftOrientationList = oppositeOrientation;
            }
        }

        private void DoOutScreen(ref List<ScreenInfo> currentColumn, ref List<ScreenInfo> oppositeColumn,
            ref List<string> currentOrientation, ref List<string> oppositeOrientation, ScreenInfo outScreen)
        {
            // If the screen is not in the current column nothing moves and movedScreen keeps its
            // old value.
            int index = currentColumn.IndexOf(outScreen);
            if (index == -1)
            {
                FSLogger.Error($"something is wrong {outScreen}");
                return;
            }
            // A screen leaving from the top enters the opposite column at the top; from any other
            // place it goes to the bottom. Its orientation letter moves to the same place.
            if (index == 0)
            {
                oppositeColumn.Insert(0, outScreen);
                oppositeOrientation.Insert(0, currentOrientation[index]);
            }
            else
            {
                oppositeColumn.Add(outScreen);
                oppositeOrientation.Add(currentOrientation[index]);
            }

            // The orientation is removed at the index found before the insert, which still matches
            // because only the other column changed.
            currentColumn.Remove(outScreen);
            currentOrientation.RemoveAt(index);

            // Recorded so ModifyStackScreenInfo renames only this screen's stack entries.
            movedScreen = outScreen;
        }

        private void DoInScreen(ref List<ScreenInfo> currentColumn, ref List<ScreenInfo> oppositeColumn,
            ref List<string> currentOrientation, ref List<string> oppositeOrientation, ScreenInfo inScreen)
        {
            // Mirror of DoOutScreen: the screen is looked up in the opposite column and arrives at
            // the top of the current column only if it was at the top there.
            int index = oppositeColumn.IndexOf(inScreen);
            if (index == -1)
            {
                FSLogger.Error($"something is wrong {inScreen}");
                return;
            }
            if (index == 0)
            {
                currentColumn.Insert(0, inScreen);
                currentOrientation.Insert(0, oppositeOrientation[index]);
            }
            else
            {
                currentColumn.Add(inScreen);
                currentOrientation.Add(oppositeOrientation[index]);
            }

            oppositeColumn.Remove(inScreen);
            oppositeOrientation.RemoveAt(index);

            movedScreen = inScreen;
        }

        private List<string> GetCurrentColumnOrientation(ScreenInfo currentScreen)
        {
            if (leftColumnList.Contains(currentScreen))
            {
                currentColumn = Column.Left;
                return leftOrientationList;
            }

            currentColumn = Column.Right;
            return rightOrientationList;
        }

        private List<string> GetOppositeColumnOrientation(ScreenInfo currentScreen)
        {
            return currentColumn == Column.Left ? rightOrientationList : leftOrientationList;
        }

        private List<ScreenInfo> GetCurrentScreenColumnList(ScreenInfo currentScreen)
        {
            if (leftColumnList.Contains(currentScreen))
            {
                currentColumn = Column.Left;
                return leftColumnList;
            }

            currentColumn = Column.Right;
            return rightColumnList;
        }

        private List<ScreenInfo> GetOppositeColumnList(ScreenInfo currentScreen)
        {
            return currentColumn == Column.Left ? rightColumnList : leftColumnList;
        }

        private ScreenInfo GetToOutScreenInCurrentColumn(List<ScreenInfo> currentColumn, ScreenInfo currentScreen)
        {
            int currentIndex = currentColumn.IndexOf(currentScreen);
            if (currentIndex == -1)
            {
                FSLogger.Error("something is wrong.");
            }
            // The bottom screen goes out when more screens lie below the current one than above
            // it, otherwise the top one. With three screens, index 0 gives the bottom and indexes
            // 1 and 2 give the top. With one screen the resized screen itself is chosen, and a
            // screen not found (index -1) gets the bottom.
            int currentCount = currentColumn.Count - 1; // list index
            return currentCount - currentIndex > currentIndex ? GetBottomScreenInfo(currentColumn) : GetTopScreenInfo(currentColumn);
        }

        private ScreenInfo GetToInScreenInCurrentColumn(List<ScreenInfo> currentColumn, List<ScreenInfo> oppositeColumn, ScreenInfo currentScreen)
        {
            // With one screen in the column the opposite bottom comes in; with two or three, a
            // resized screen at the top pulls in the opposite top, otherwise the opposite bottom;
            // any other count takes the bottom.
            switch (currentColumn.Count)
            {
                case 1:
                    return GetBottomScreenInfo(oppositeColumn);
                case 2:
                case 3:
                    if (currentColumn.IndexOf(currentScreen) == 0)
                    {
                        return GetTopScreenInfo(oppositeColumn);
                    }
                    return GetBottomScreenInfo(oppositeColumn);
                default:
                    return GetBottomScreenInfo(oppositeColumn);
            }
        }

        private ScreenInfo GetTopScreenInfo(List<ScreenInfo> column)
        {
            // Invalid signals an empty column; the Do methods then find no index and move nothing.
            if (column.Count == 0)
            {
                FSLogger.Error("something is wrong");
                return ScreenInfo.Invalid;
            }
            return column[0];
        }

        private ScreenInfo GetBottomScreenInfo(List<ScreenInfo> column)
        {
            if (column.Count == 0)
            {
                FSLogger.Error("something is wrong");
                return ScreenInfo.Invalid;
            }
            return column.Last();
        }

        private bool IsScreenSizeChangeCase(string action, RequestReason reason)
        {
            // Only UpdateView requests qualify, and the action string must contain the name of
            // some ScreenSizeAction from ToSmall through ChangeOrder; the loop steps through that
            // range as consecutive values.
            if (reason != RequestReason.UpdateView)
            {
                return false;
            }

            for (ScreenSizeAction sizeAction = ScreenSizeAction.ToSmall; sizeAction <= ScreenSizeAction.ChangeOrder; sizeAction++)
            {
                if (action.Contains(sizeAction.ToString()))
                {
                    return true;
                }
            }

            return false;
        }

        private void PrintDatas()
        {
            // Logs both columns, both stacks from top down, the orientation string and prevScreen.
            leftColumnList.ForEach(data => FSLogger.Error($"left: {data}"));
            rightColumnList.ForEach(data => FSLogger.Error($"right: {data}"));

            foreach (var inData in inStack)
            {
                FSLogger.Error($"inStack: {inData}");
            }

            foreach (var outData in outStack)
            {
                FSLogger.Error($"outStack: {outData}");
            }

            string orientation = string.Empty;
            leftOrientationList.ForEach(data => orientation += data);
            rightOrientationList.ForEach(data => orientation += data);
            FSLogger.Error("orientation: " + orientation);

            FSLogger.Error($"prevScreen: {prevScreen}");
        }
    }
}
