/*
 * Keeps the current multi-view layout split into two ordered columns of screens, each with a
 * parallel list of "L"/"P" orientation codes. After Initialize subscribes to state-machine
 * completion, each post-condition rebuilds the columns from the current layout JSON and raises
 * OnColumnDataUpdated. Single-screen and full-screen layouts leave the previous data untouched.
 * Width queries read unit widths from the screen view data and combine them per column. The
 * constructor creates empty lists, so the getters never return null, even before Initialize.
 */
using System;
using System.Collections.Generic;
using MSView.Models.MVLayout;
using MSView.Views.MVLayout;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.Layout;
using System.Linq;
using MSView.Controls.MVLayout;
using Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Controls.StateChange;

using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
namespace MSView.Controls.Screen
{
    internal class ScreenColumnManager : Singleton<ScreenColumnManager>
    {
        /// <summary>
        /// Maps rotation to the orientation code stored per screen; Invalid falls back to "L", the
        /// same as Landscape.
        /// </summary>
        private static readonly Dictionary<ScreenRotationType, string> ScreenRotationMap = new Dictionary<ScreenRotationType, string>()
        {
            { ScreenRotationType.Invalid, "L" },
            { ScreenRotationType.Landscape, "L" },
            { ScreenRotationType.Portrait, "P" }
        };

        public delegate void DelegateColumnDataUpdated();

        /// <summary>
        /// Starts with an empty handler so UpdateData can raise it without a null check.
        /// </summary>
        public event DelegateColumnDataUpdated OnColumnDataUpdated = delegate { };

        /// <summary>
        /// Concatenation of the first column then the second, rebuilt on every update; each
        /// orientation list below stays index-aligned with its screen list.
        /// </summary>
        private List<ScreenInfo> orderList;
        private List<ScreenInfo> firstColumnList;
        private List<ScreenInfo> secondColumnList;

        private List<string> orientationList;
        private List<string> firstOrientationList;
        private List<string> secondOrientationList;

        /// <summary>
        /// Vertical unless the layout is UltraWide with the bottom position, which gives
        /// Horizontal.
        /// </summary>
        private LayoutColumnType columnType;

        public ScreenColumnManager()
        {
            InitData();
        }

        public void Initialize()
        {
            RegisterCallback();
        }

        public void Terminate()
        {
            ClearData();
            UnregisterCallback();
        }

        /// <summary>
        /// Returns the live field; UpdateData replaces these lists with new instances, so a list
        /// obtained earlier does not see later updates.
        /// </summary>
        public List<ScreenInfo> GetOrderList(DataType type = DataType.Full)
        {
            if(type == DataType.First)
            {
                return firstColumnList;
            }
            else if(type == DataType.Second)
            {
                return secondColumnList;
            }
            else
            {
                return orderList;
            }

        }
        public List<string> GetOrientationList(DataType type = DataType.Full)
        {
            if (type == DataType.First)
            {
                return firstOrientationList;
            }
            else if (type == DataType.Second)
            {
                return secondOrientationList;
            }
            else
            {
                return orientationList;
            }
        }

        /// <summary>
        /// The width of the column holding the screen is the largest UnitSizeWidth among its
        /// screens, e.g. widths 2 and 3 give 3; an empty column gives 0.
        /// </summary>
        public int GetColumnMaxWidth(ScreenInfo screen)
        {
            int spare = 0;

            var column = GetCurrentScreenColumn(screen);
            foreach (var t in column)
            {
                var screenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(t);
                if (spare < screenView.UnitSizeWidth)
                {
                    spare = screenView.UnitSizeWidth;
                }
            }

            return spare;
        }

        /// <summary>
        /// Sums the widest entry of each non-empty column, e.g. a first-column maximum of 2 and a
        /// second-column maximum of 3 give 5; two empty columns give 0.
        /// </summary>
        public int GetLayoutRealTotalWidth()
        {
            int total = 0;
            if (firstColumnList.Count() > 0)
            {
                total += GetColumnMaxWidth(firstColumnList.First());
            }

            if (secondColumnList.Count() > 0)
            {
                total += GetColumnMaxWidth(secondColumnList.First());
            }

            return total;
        }

        public LayoutColumnType GetLayoutColumnType()
        {
            return columnType;
        }

        private void RegisterCallback()
        {
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus += OnCompletedStatus;
        }
        private void UnregisterCallback()
        {
            Singleton<StateMachineControl>.GetInstance().OnCompleteStatus -= OnCompletedStatus;
        }
        private void InitData()
        {
            orderList = new List<ScreenInfo>();
            firstColumnList = new List<ScreenInfo>();
            secondColumnList = new List<ScreenInfo>();
            orientationList = new List<string>();
            firstOrientationList = new List<string>();
            secondOrientationList = new List<string>();
            columnType = LayoutColumnType.Vertical;
        }

        private void ClearData()
        {
            orderList.Clear();
            firstColumnList.Clear();
            secondColumnList.Clear();
            orientationList.Clear();
            firstOrientationList.Clear();
            secondOrientationList.Clear();
            columnType = LayoutColumnType.Vertical;
        }

        private void OnCompletedStatus(MVState src, MVState dest, Status status, RequestInfo requestInfo)
        {
            // Only the post-condition stage of a completed state change triggers a rebuild; other
            // stages are ignored.
            if (status != Status.PostCondition)
            {
                return;
            }

            var layout = MVLayoutFactory.LayoutDataManager.CurrentLayout;
            if(layout.ScreenCount == ScreenType.Screen1 || layout.IsFullScreenLayout())
            {
                // Returning here also skips ClearData, so column data from the last multi-screen
                // layout stays readable.
                return;
            }

            UpdateData();
        }

        private void UpdateData()
        {
            // Must run first: UpdateScreens appends to the orientation lists without resetting
            // them, so without this clear they would grow across updates.
            ClearData();

            var layout = MVLayoutFactory.LayoutDataManager.CurrentLayout;
            // For an UltraWide bottom layout, the JSON's first panel becomes the second column and
            // its second panel the first. Otherwise the panels map in order. Both branches read
            // indexes 0 and 1, so the layout needs at least two top-level panels.
            if(layout.LayoutMode == LayoutMode.UltraWide && layout.UltraWidePosition == UltraWidePositionType.Bottom )
            {
                UpdateScreens(layout.Layout.Layout[0], ref secondColumnList, ref secondOrientationList);
                UpdateScreens(layout.Layout.Layout[1], ref firstColumnList, ref firstOrientationList);
                columnType = LayoutColumnType.Horizontal;
            }
            else
            { 
                UpdateScreens(layout.Layout.Layout[0], ref firstColumnList, ref firstOrientationList);
                UpdateScreens(layout.Layout.Layout[1], ref secondColumnList, ref secondOrientationList);
                columnType = LayoutColumnType.Vertical;
            }

            // The order and orientation lists are built only after both columns are filled, and
            // listeners are then notified once.
            orderList = firstColumnList.Concat(secondColumnList).ToList();

            orientationList = firstOrientationList.Concat(secondOrientationList).ToList();

            OnColumnDataUpdated();
        }

        /// <summary>
        /// Fills one column from a layout panel: a leaf panel with no children adds its own screen,
        /// otherwise each child adds its screen in JSON order. A name that does not parse as
        /// ScreenInfo is skipped together with its orientation, which keeps both lists aligned.
        /// </summary>
        private void UpdateScreens(MVLayoutJson layout, ref List<ScreenInfo> columnList, ref List<string> orientations)
        {
            // Assigning through the ref points the field at a fresh instance, while the
            // orientation list is appended to instead.
            columnList = new List<ScreenInfo>();
            var layoutstyle = MVLayoutFactory.LayoutDataManager.CurrentLayout;

            FSLogger.Error(layoutstyle.LayoutID??"");

            if (layout.Layout.Count == 0)
            {
                if (Enum.TryParse<ScreenInfo>(layout.Screen, out var screen))
                {
                    FSLogger.Error($"screen : {screen}");
                    columnList.Add(screen);
                    // The orientation comes from the current layout's per-screen rotation,
                    // translated through ScreenRotationMap.
                    orientations.Add(ScreenRotationMap[layoutstyle.ScreenInfo[screen].ScreenRotationType]);
                }
            }
            else
            {
                foreach (var screenPanel in layout.Layout)
                {
                    if (Enum.TryParse<ScreenInfo>(screenPanel.Screen, out var screen))
                    {
                        FSLogger.Error($"screen : {screen}");
                        columnList.Add(screen);
                        orientations.Add(ScreenRotationMap[layoutstyle.ScreenInfo[screen].ScreenRotationType]);
                    }
                }
            }

        }

        /// <summary>
        /// Membership in the second column is checked first; any other screen, including one in
        /// neither column, maps to the first column.
        /// </summary>
        private List<ScreenInfo> GetCurrentScreenColumn(ScreenInfo screen)
        {
            if(secondColumnList.Contains(screen))
            {
                return secondColumnList;
            }

            return firstColumnList;
        }
    }
}
