/*
 * Builds and drives the vertical category sidebar of the TV home screen, and passes most page
 * lifecycle calls on to a CategoryController that owns the content area. CreateController builds
 * the view tree, wires a SideBarListBridge to the list and subscribes to logo and fullscreen-app
 * events; the other methods dereference the fields it sets, so it must complete first. Data
 * changes arrive through OnInsertTile, OnRemoveItem, OnUpdateItem and ResetViews, which edit the
 * bridge and then recompute the list's group gap. The last focused list position is kept in two
 * index fields, shifted on insert and remove, and reused when focus returns to the sidebar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;

using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.BPI;
using ViewEvent = Tizen.TV.Service.ViewPlugin.Page.ViewEvent;

using Tizen.Applications;
using FSPowerManager = Tizen.TV.Service.CoBA.Common.FSPowerManager;
using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// \addtogroup UIController
    /// @{

    /// <summary>
    /// 사이드바에서의 컨트롤 작업을 한다.
    /// </summary>
    /// 
    internal class HomeController : PageControllerBase
    {
        /// <summary>
        /// Adapter between the list and the tile data. It is created empty in CreateController and
        /// filled by ResetViews and OnInsertTile, and its callbacks point back into this
        /// controller.
        /// </summary>
        private SideBarListBridge bridge = null;
        /// <summary>
        /// Category list. Item views are looked up by (group, item), and GetLoadedItemView can
        /// return null for items without a loaded view, so every caller checks the cast result.
        /// </summary>
        private SideBarListV baseList = null;
        /// <summary>
        /// Root of the sidebar tree. It receives keyboard focus in SetFocusToSideBar and the
        /// background color chip in PageChanged, and it is the parent of dimLayout.
        /// </summary>
        private Layout sideBarLayout = null;

        /// <summary>
        /// Second parent handed to CreateController; the sidebar root is added to it and Hide fades
        /// its opacity.
        /// </summary>
        private Layout sidebarBGLayout = null;       //SideBarController이 가지고 있을 수도있다.
        /// <summary>
        /// First parent handed to CreateController; it is only passed on to the CategoryController
        /// as its content layout.
        /// </summary>
        private Layout contentBGLayout = null;       //PageController이 가지고 있을 수도있다.
        /// <summary>
        /// Created on the first dim request and reused while dimmed, then disposed and nulled when
        /// dimming ends.
        /// </summary>
        private Layout dimLayout = null;             //SideBar에서 모드에 따라 따로 그레이 혹은 이미지로 그릴 수도 있따.

        /// <summary>
        /// Container with no layout type that holds both the category layout and the touch dummy.
        /// </summary>
        private Layout sidebarBGFrame = null;             //Portrait 모드에서 SideBar가 가진 배경 프레임 
        /// <summary>
        /// Shown while titles are hidden and hidden while titles are shown. A primary mouse click
        /// on it while the sidebar is unfocused requests sidebar focus.
        /// </summary>
        private Layout touchDummyLayout = null;           //SideBar가 가진 배경 프레임 위에 올라오는 더미 (Portrait 모드에서만)
        /// <summary>
        /// Vertical stack holding the list first and the vendor logo slot after it.
        /// </summary>
        private Layout categoryLayout = null;

        /// <summary>
        /// Square slot whose side is the folded sidebar width; it hosts vendorTileView.
        /// </summary>
        private Layout vendorImageLayout = null;

        /// <summary>
        /// Created on the first logo bind and disposed when the view model has no logo.
        /// </summary>
        TileView vendorTileView = null;

        /// <summary>
        /// Picks ShowTitles or HideTitles after a reset or insert, and gates mouse Execute clicks
        /// in OnItemClickEvent.
        /// </summary>
        internal bool ShowTitle { get; set; } = false;

        private FullViewModel parentVM = null;
        private CategoryController categoryController = null;
        /// <summary>
        /// Remembered focus position, starting at (0, 0); used by SetFocusToSideBarItem and shifted
        /// by inserts and removals in the same group.
        /// </summary>
        private int lastFocusGroupIndex = 0;
        private int lastFocusItemIndex = 0;
        internal event global::System.Action<string> SetBGColorChip;
        /// <summary>
        /// Raised with (group, item) after a list focus change has been synced to the view model.
        /// </summary>
        internal event global::System.Action<int, int> ListFocusChanged;

        /// <summary>
        /// Built on the first Hide call and kept for reuse; OnDestroy disposes it.
        /// </summary>
        private FluxAnimation hideAnimation = null;
        /// <summary>
        /// Tracks whether the list currently holds focus according to its list events, so
        /// ListFocusGained and ListFocusLost run only on real transitions.
        /// </summary>
        private bool focused = false;

        /// <summary>
        /// Target height for group 0 that UpdateGroupGap fits the items into: 104 in portrait, 78
        /// otherwise. It is re-read there because the orientation can change after construction.
        /// </summary>
        private int DEFAULT_LIST_HEIGHT = CurrentState.PortraitMode ? 104 : 78;

        /// <summary>
        /// False until the first page load. The first load through OnItemClick calls
        /// LoadPage(false, true); later click loads use the power state instead.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Color preset from the last PageChanged, applied to system tiles inserted afterwards.
        /// </summary>
        private string lastSystemColorPreset = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// </remarks>
        public HomeController()
        {
        }

        /// <summary>
        /// Casts the view model and both parents; the two parents are the content and sidebar
        /// background layouts.
        /// </summary>
        internal override void CreateController(ListViewModel vm, object parent, object secendParent)
        {
            parentVM = vm as FullViewModel;
            contentBGLayout = parent as Layout;
            sidebarBGLayout = secendParent as Layout;

            // Returning here leaves the list, the bridge and the CategoryController unset, so
            // nothing is built and no event is subscribed.
            if (parentVM == null || sidebarBGLayout == null || contentBGLayout == null)
            {
                FSLogger.Exception(new Exception("parentVM == null || sidebarBGLayout == null || contentBGLayout == null !!!!"));
                return;
            }

            sideBarLayout = new Layout(LayoutTypes.VERTICAL);
            sideBarLayout.Name = "sideBarLayout";
            // The root is fixed at the folded width, while the frame, list and dummy inside it use
            // the extended width.
            sideBarLayout.UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.WINDOW_HEIGHT);
            sideBarLayout.LayoutParam.ItemGap = 0;
            sideBarLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            sideBarLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            sidebarBGLayout.Add(sideBarLayout);
            // Keeps the sidebar drawn above any other children of the sidebar background layout.
            sideBarLayout.RaiseToTop();

            sidebarBGFrame = new Layout(LayoutTypes.NONE);
            sidebarBGFrame.UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            sidebarBGFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            sidebarBGFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            sidebarBGFrame.LayoutParam.ItemGap = 0;
            sideBarLayout.Add(sidebarBGFrame);

            categoryLayout = new Layout(LayoutTypes.VERTICAL);
            categoryLayout.UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            categoryLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            categoryLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            categoryLayout.LayoutParam.ItemGap = 0;
            sidebarBGFrame.Add(categoryLayout);

            touchDummyLayout = new Layout(LayoutTypes.VERTICAL);
            touchDummyLayout.UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            touchDummyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            touchDummyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            touchDummyLayout.LayoutParam.ItemGap = 0;
            touchDummyLayout.TouchEvent += TouchDummyLayoutTouchEvent;
            touchDummyLayout.DispatchGestureEvents = false;

            // The dummy is added after categoryLayout and raised, so it sits above the list and
            // catches mouse clicks over it while it is shown.
            sidebarBGFrame.Add(touchDummyLayout);
            touchDummyLayout.RaiseToTop();


            //LIST BASE
            baseList = new SideBarListV("Category");
            baseList.UnitSize = new UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
            // Top margin is 22 in portrait and 14 otherwise; OnAngleChanged repeats the same
            // expression, so keep the two in step.
            baseList.UnitMargin = CurrentState.PortraitMode ? new Extents(0, 0, 22, 0) : new Extents(0, 0, 14, 0);
            baseList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.KEEP;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            baseList.DispatchGestureEvents = false;

            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.KeyEvent += OnKeyEvent;
            baseList.ListEvent += OnListEvent;

            categoryLayout.Add(baseList);


            // Starts with no groups and no items; ResetViews or OnInsertTile supply the real data.
            bridge = new SideBarListBridge(new List<List<TileViewModel>>(), new List<TileViewModel>());

            // These callbacks let the bridge ask this controller for a component's view model, the
            // total count and a component's index among non-composite items.
            bridge.GetTileViewModelByComponent = GetTileViewModelByComponent;
            bridge.GetTotalItemCount = GetTotalItemCount;
            bridge.GetFocusedItemIndex = GetFocusedItemIndex;

            // The bridge is attached only after its callbacks are assigned.
            baseList.SetBridge(bridge);

            //로고를 위한 레이아웃, 뷰, 이벤트 콜백
            vendorImageLayout = new Layout
            {
                UnitSize = new UnitSize(GUIDef.SIDEBAR_FOLDED_WIDTH, GUIDef.SIDEBAR_FOLDED_WIDTH),
                Focusable = false
            };
            vendorImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            vendorImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
            // Added after the list, so the logo sits below the list in the vertical stack.
            categoryLayout.Add(vendorImageLayout);

            //Category 영역
            categoryController = new CategoryController();
            // The CategoryController gets the same view model and the content layout, with no
            // second parent.
            categoryController.CreateController(parentVM, contentBGLayout, null);

            //사이드 배경 프레임 갱신 (포트 레이트 모드에서 리스트 위에 바를 위한)
            sidebarBGLayout.UpdateLayout();

            //그룹 갭 최초 갱신
            UpdateGroupGap();

            //레이아웃 KEEP으로 세팅한 경우에는 CATEGORY 사이즈 갱신이 이뤄지지 않아서 강제반영 - 불필요하게 보기는하지만 그렇게 처리함
            categoryLayout.UpdateLayout();

            //VendeorLogo 체인지 이벤트 처리
            parentVM.VendorLogoChangedEventHandler += OnVendorLogoChangedEventHandler;

            // Unsubscribed in OnDestroy together with the vendor logo handler; the handler can
            // mark the recent app as pending.
            AppContextExtension.FullscreenApplicationChanged += OnFullscreenApplicationChanged;
        }

        /// <summary>
        /// 터치 더미 이벤트 (Home UI에서 사이드바 아웃포커싱 영역에서 페이지로 포커싱 이동을 위한)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TouchDummyLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            //마우스 클릭 한 경우에만 진행
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                //아웃 포커스가 풀려 있는경우 클릭 이벤트가 들어오면 아웃 포커스로 이동
                if (!CurrentState.IsFocused(FocusType.Sidebar))
                {
                    // Acts only while the sidebar does not hold focus, and returns true so the
                    // click goes no further.
                    ViewEventHandler.GetInstance().SendViewEvent(Tizen.TV.Service.ViewPlugin.Page.ViewEvent.SetFocusToSideBar);
                    return true;
                }
            }

            // Clicks with other buttons, or any click while the sidebar is focused, are left
            // unhandled.
            return false;
        }

        /// <summary>
        /// 그룹갭을 갱신하기 위한 코드
        /// </summary>
        /// <remarks>
        /// 위치의 갭은 일정하게 두기 때문에 그룹갭을 조정하기 위해 호출을 수행한다.
        /// </remarks>
        private void UpdateGroupGap()
        {
            // With no groups there is nothing to measure; this is the case during
            // CreateController, when the bridge is still empty.
            if (bridge.GetGroupCount() < 1) return;

            int groupHeight = 0; //그룹높이
            int bottomMargin = 4;

            //그룹의 모든 요소 높이를 합산한다.
            for (int it = 0; it < bridge.GetItemCount(0); it++)
            {
                // Only group 0 is summed, and only items whose view is loaded count toward the
                // height.
                var data = baseList.GetLoadedItemView(0, it) as CategoryTileView;

                if (data != null)
                {
                    groupHeight += data.UnitSizeHeight;
                    continue;
                }

                var data2 = baseList.GetLoadedItemView(0, it) as SystemTileView;

                if (data2 != null)
                {
                    // System tiles also add the list's divider gap. Example: category tiles of 20
                    // and 20 and a system tile of 24 with divider 2 give groupHeight 66.
                    groupHeight += data2.UnitSizeHeight + baseList.ItemDividerGap;
                    continue;
                }
            }

            //Group Height + Bottom Margin 데이터만큼 List Height를 계산한다. 
            DEFAULT_LIST_HEIGHT = CurrentState.PortraitMode ? 104 : 78;

            // Whatever height is left after the items and the bottom margin becomes the gap.
            // Example, landscape: 78 - 66 - 4 = 8.
            int groupGap = DEFAULT_LIST_HEIGHT - groupHeight - bottomMargin;

            FSLogger.DebugC("GroupHeight = %d1, groupGap = %d2", groupHeight, groupGap);

            // A zero or negative result leaves the previous GroupGap in place.
            if (groupGap > 0)
            {
                // Relayout happens only when the gap actually changes.
                if (baseList.GroupGap != groupGap)
                {
                    baseList.GroupGap = groupGap;
                    baseList.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// SideBarList 속의 포커스 되었던 아이템으로 포커스 이동
        /// </summary>
        private void SetFocusToSideBarItem()
        {
            // Needs both the sidebar focus state and window focus; otherwise it only logs.
            if (!CurrentState.IsFocused(FocusType.Sidebar) || !CurrentState.WindowFocused)
            {
                FSLogger.ErrorC("Fail to focus to items of side bar.");
                return;
            }

            FSLogger.DebugC($"lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2"
                , lastFocusGroupIndex, lastFocusItemIndex
            );

            // If the remembered item has a loaded view, focus goes straight back to it.
            SideBarItemTileView view = baseList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) as SideBarItemTileView;
            if (view != null)
            {
                baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
            else
            {
                // It is possible this TileView can be created because of some operation.
                // So keep setting it focusable.
                ListViewModel.Position pos = parentVM.GetPosition(parentVM.GetFocusedTile());
                // Otherwise it falls back to the view model's focused tile position, and to (0, 0)
                // when that tile has no position, then focuses there.
                if (pos != null)
                {
                    lastFocusGroupIndex = pos.Group;
                    lastFocusItemIndex = pos.Item;
                }
                else
                {
                    // Set focus to the first item if there is no last focused item
                    lastFocusGroupIndex = 0;
                    lastFocusItemIndex = 0;
                }

                baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
                FSLogger.DebugC($"new - lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2"
                , lastFocusGroupIndex, lastFocusItemIndex
                );
            }
        }

        private void AttachWindowBelow(string appID)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(appID))
                {
                    FSLogger.InfoC("Attach window %s1", appID);

                    // FGroundLauchService will request SetFocus to target app if it is top app.
                    // Before that, have to change key pass mode.
                    Singleton.Resolve<FocusMessageManager>().SendMessage(appID, FocusMessageManager.MessageType.UnlockKeyPass, "AttachWindow");
                    ApplicationManager.AttachWindowBelow(GUIDef.NEXTHOME_APP_ID, appID);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        private void DetachWindow(string appID)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(appID))
                {
                    FSLogger.InfoC("Detach window %s1", appID);
                    ApplicationManager.DetachWindow(appID);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// Replaces only the data at the given index, passes the tile's Tile to the category area
        /// (null when tile is null), then recomputes the gap because item heights may change.
        /// </summary>
        public void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("Update item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);

            // Update it's data itself only
            bridge.Update(groupIndex, itemIndex, tile);

            // Update Category part
            categoryController.UpdateCategory(tile?.Tile);

            FSLogger.DebugC("Update item done");
            UpdateGroupGap();
        }

        public void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("Insert item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);
            // After inserting, the title visual is reapplied so the new view matches the current
            // expanded or folded state.
            bridge.InsertItem(groupIndex, itemIndex, tile);
            if (ShowTitle)
                ShowTitles(false);
            else
                HideTitles(false);
            UpdateGroupGap();
            // A newly inserted system tile gets the preset from the last PageChanged.
            SetSystemColorPreset(groupIndex, itemIndex);

            // Example: remembered (0, 3) with an insert at (0, 1) becomes (0, 4). An insert at (0,
            // 3) itself is not shifted, so the index then names the new item.
            if (lastFocusGroupIndex == groupIndex && lastFocusItemIndex > itemIndex)
            {
                FSLogger.InfoC("move focus %d1 ->%d2", lastFocusItemIndex, lastFocusItemIndex + 1);
                lastFocusItemIndex++;
            }
        }

        /// <summary>
        /// Recomputes the gap after removal and shifts the remembered index as OnInsertTile does,
        /// but downward.
        /// </summary>
        public void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("Remove item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex);
            bridge.Remove(groupIndex, itemIndex, true, true);
            UpdateGroupGap();

            // Example: remembered (0, 3) with a removal at (0, 1) becomes (0, 2). Removing (0, 3)
            // itself leaves the index unchanged.
            if (lastFocusGroupIndex == groupIndex && lastFocusItemIndex > itemIndex)
            {
                FSLogger.InfoC("move focus %d1 ->%d2", lastFocusItemIndex, lastFocusItemIndex - 1);
                lastFocusItemIndex--;
            }
        }

        //기본 클릭 이벤트는 (DOWN KEY) UP 키에서 발생한다.
        //롱클릭 이벤트는 (DOWN HOLD) UP 키 이전에 (DOWN 키) 발생한다.
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.DebugC("OnItemClickEvent Group = %d1, item = %d2, e.type = %s1", e.GroupIndex, e.ItemIndex, e.Type);

            // "Click" always opens the item. "Execute" and "LongPressExecute" are treated as mouse
            // input and open it only while titles are shown. Any other type is ignored.
            if (e.Type == "Click")
            {
                OnItemClick(e.GroupIndex, e.ItemIndex);
            }
            else if (e.Type == "Execute" || e.Type == "LongPressExecute")
            {
                //현재 입력 리모트 타입을 변경한다.
                KeyChecker.GetInstance().LastInputRemoteType = RemoteType.MOUSE;

                //마우스 입력이 있으면 타이틀이 띄워진 이후에만 진입이 가능하다.
                if (ShowTitle)
                {
                    OnItemClick(e.GroupIndex, e.ItemIndex);
                }
            }
        }

        internal override void OnMoveModeChanged(bool start)
        {
            categoryController.OnMoveModeChanged(start);
        }

        /// <summary>
        /// Only the sidebar's own dim layer is handled here; the category area is told about the
        /// dim state in both cases.
        /// </summary>
        internal override void OnDimStateChanged(bool isDim)
        {
            if (isDim)
            {
                // The layer is created once per dim period, and only if the sidebar tree exists.
                if (dimLayout == null && sideBarLayout != null) //한번 셋팅되면 다시 생성하지 않는다.
                {
                    dimLayout = new Layout(LayoutTypes.NONE);
                    dimLayout.ThemeBackgroundColorChip = "CC_Dim50";
                    // Copies the sidebar size, then fills to parent, centred on the parent through
                    // its pivot.
                    dimLayout.UnitSize = sideBarLayout.UnitSize;

                    dimLayout.PositionUsesPivotPoint = true;
                    dimLayout.ParentOrigin = ParentOrigin.Center;
                    dimLayout.PivotPoint = PivotPoint.Center;

                    dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

                    // Added as the last child and raised, so it covers the whole sidebar.
                    sideBarLayout.Add(dimLayout);
                    dimLayout.RaiseToTop();

                    dimLayout.UpdateLayout();
                }
            }
            else
            {
                //내려가는 경우만 삭제진행
                EraseUtil.DisposeAndErase(ref dimLayout); //dimLayout == null 일 수 있으며 dimLayout을 인수로 넘긴다.
            }

            categoryController.OnDimStateChanged(isDim);
        }

        /// <summary>
        /// 리스트뷰를 리인스턴스한다.
        /// </summary>
        /// <param name="needDefaultFocus">기본 포커스 필요 여부</param>
        /// <param name="defaultFocus">포커스 지정</param>
        public void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            // Rebuilds the list from the view model's current lists; the two parameters are not
            // read here.
            FSLogger.DebugC("ResetViews data=%s1", TileUtils.Describe(parentVM.GetDataList()));

            IReadOnlyList<IReadOnlyList<TileViewModel>> newData = parentVM.GetDataList();
            IReadOnlyList<TileViewModel> newGroup = parentVM.GetGroupList();

            //데이터 모드 수정
            bridge.Reset(newData, newGroup);

            //Show Title 상태에 따른 처리
            if (ShowTitle)
                ShowTitles(false);
            else
                HideTitles(false);

            //여러 오케이션스로 인해서 그룹갭을 갱신해줘야 한다.
            UpdateGroupGap();

            // Shows or rebinds the vendor logo from the view model, or destroys it when there is
            // none.
            UpdateVendorLogo();
        }

        internal override void OnShow(bool withAni = true, bool init = false)
        {
            // Initialises the IPC proxy for the selected page's app before showing, then shows the
            // category area without its init flag and requests the pillarbox for the selected
            // page.
            string viewId = Singleton<PresentationData>.GetInstance().GetAppID(CurrentStateManager.SelectedPageTile);
            Singleton<IPCManager>.GetInstance().ProxyInit(viewId);

            categoryController.OnShow(withAni, false);

            SetPillarBox(CurrentStateManager.SelectedPageTile?.ID);
        }

        internal override void LowMemory(bool lowMemory)
        {
            categoryController.LowMemory(lowMemory);
        }

        internal override void OnHide()
        {
            categoryController.OnHide();
        }

        /// <summary>
        /// Handling some actions when click event on ListView.
        /// </summary>
        /// <param name="groupIndex">Index of group.</param>
        /// <param name="itemIndex">Index of item.</param>
        public void OnItemClick(int groupIndex, int itemIndex, bool requestLoadPageforEdit = false)
        {
            //클릭 시점에 부스트 처리
            categoryController.BoostRequestByKey();

            // Opens an item: the type decides between a function call, a system tile action or
            // loading a page.
            TileViewModel item = parentVM.GetTileViewModel(groupIndex, itemIndex);

            // Covers both a missing view model and a blank type.
            if (string.IsNullOrWhiteSpace(item?.Type))
            {
                FSLogger.ErrorC("Type is null");
                return;
            }

            // A tile without an ID is compared as an empty string, so it is never the media
            // category.
            bool isMediaCategory = (item.Tile?.ID ?? "") == GUIDef.MEDIA_TILE_ID;

            FSLogger.DebugC("Type = %s1", item.Type);

            switch (item.Type)
            {
                // Function tiles are handled by the view model. If the current element declares a
                // positive loading time, a focus switch with the tile and that time is also
                // requested.
                case "SysGlobalFunc":
                case "MediaFunc":
                case "GlobalFunc":
                    parentVM.OnItemClick(groupIndex, itemIndex);

                    {
                        TileElement currElem = item.CurrentElement;
                        int loadingTime = currElem?.OnSelectLoadingTime ?? 0;

                        if (loadingTime > 0)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(
                                ViewEvent.SwitchingFocusRequested, new ViewEventArgs(item.Tile, loadingTime)
                            );
                        }
                    }
                    break;

                case "SysMultiLayer":
                    // canceled because multi-windows is removed
                    return;

                // System tiles are handled by the view model and then focus moves to the page,
                // without any page load.
                case "SystemTileView":
                    parentVM.OnItemClick(groupIndex, itemIndex);

                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToPage);
                    return;

                default:
                    // Page tiles: the recent-app state is checked first, and only for the media
                    // category.
                    UpdateShownWithRecentApp(isMediaCategory);

                    // The pillarbox request is sent only while the home UI is shown and the tile
                    // has an ID.
                    if (CurrentState.Shown && item.Tile?.ID != null)
                    {
                        SetPillarBox(item.Tile?.ID);
                    }

                    //Edenview.cs 에서 로직수행.
                    parentVM.OnItemClick(groupIndex, itemIndex);

                    if (!isMediaCategory)
                    {
                        //State for record-banner (Recent-Application)
                        CurrentState.WindowHintTvsState = "0";
                    }

                    //페이지를 불러온 이후에 전환효과를 줌 (페이지가 먼저 불려진 이후에 사이드바가 포커스를 뺐겨야 한다)
                    categoryController.Switch(item.Tile);

                    //클릭에 의한 이벤트 처리라면 Hide()와 Focus()를 처리하지 않는다.
                    if (isInitialized && !requestLoadPageforEdit)
                    {
                        // Later loads pass true unless the power state is STANDBY. The first load,
                        // and any edit-driven load, goes to the else branch, which also sets
                        // isInitialized.
                        FSPowerManager fSPowerManager = new FSPowerManager();
                        categoryController.LoadPage((fSPowerManager.PowerState() != FSPowerManager.State.STANDBY), false);
                    }
                    else
                    {
                        //HomeController 생성하면서 최초 타일뷰 이동
                        isInitialized = true;
                        //LOADING 화면과 부팅 화면을 처리하려면 false로 해주어야 한다.
                        categoryController.LoadPage(false, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Asks a separate pillarbox application to draw a background for three known category
        /// pages, when the platform feature is enabled.
        /// </summary>
        private void SetPillarBox(string id)
        {
            // exact resolution : 0, 1080 pillarbox : 1
            int isSupport = Config.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");

            // A configuration value of 0 means no pillarbox support, so no request is sent.
            if (isSupport == 0)
            {
                return;
            }

            string type = null;

            // Only the game, work and media category IDs map to a background type; any other ID,
            // including null, sends nothing.
            switch (id)
            {
                case "d/game.category":
                    type = "home-game";
                    break;
                case "d/work.category":
                    type = "home-work";
                    break;
                case "d/media.category":
                    type = "home-media";
                    break;
            }

            if (type != null)
            {
                // The launch request carries the background type and a no-raise flag; a failure is
                // logged and not rethrown.
                AppControl appControl = new AppControl
                {
                    ApplicationId = "com.quavilor.tv.pillarbox"
                };

                appControl.ExtraData.Add("BGType", type);
                appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");

                try
                {
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("%s1", e?.Message);
                }
            }
        }

        /// <summary>
        /// Acts only for the media category while the recent-app state is still NONE; the app ID is
        /// read from a vconf key.
        /// </summary>
        private void UpdateShownWithRecentApp(bool isMediaCategory)
        {
            if (CurrentState.ShownWithRecentApp != RecentAppSupportType.NONE || !isMediaCategory)
                return;

            string recentAppId = Vconf.GetString("memory/eden/recent_app_id");
            if (!string.IsNullOrEmpty(recentAppId))
            {
                bool isRunning = CommonApp.IsRunning(recentAppId);
                FSLogger.InfoC("RecentApp: %s1 isRunning: %s2", recentAppId, isRunning ? "T" : "F");

                RecentAppManager.Policy policy = RecentAppManager.GetInstance().GetPolicy();
                // The recent app is recorded only when the policy is ACCEPT and that app is
                // running; otherwise the reason is logged.
                if (policy != RecentAppManager.Policy.ACCEPT)
                {
                    FSLogger.InfoC("Not supported model. Policy: {%s1}", FSLogger.GetEnumName(policy));
                }
                else if (!isRunning)
                {
                    FSLogger.InfoC("Not running now");
                }
                else
                    CurrentState.ShownWithRecentApp = RecentAppManager.GetInstance().GetRecentAppInfo(recentAppId);
            }
        }

        internal override bool AutoFocus(Tile tile, bool withAni)
        {
            return categoryController.AutoFocus(tile, withAni);
        }

        /// <summary>
        /// Only key-down events are handled. Returning true consumes the key, and false lets the
        /// list process it.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                // profile debug
                FSLogger.DebugC("Key=%s1", e.Key.KeyPressedName);

                //스마트 리모트 또는 리니얼 리모트 중 어느 것이 입력되었는지 기록한다.
                if(e.Key.DeviceName.StartsWith("Smart"))
                {
                    // Device names starting with "Smart" are recorded as the smart remote; every
                    // other device counts as the linear remote.
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.SMART_REMOTE;
                }
                else
                {
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.LINEAR_REMOTE;
                }

                switch (e.Key.KeyPressedName)
                {
                    // Vertical keys are consumed here so the list does not move focus itself.
                    case "Up":    //"XF86Up" 
                    // Up and Down are swallowed here as well.
                    case "Down":  //"XF86Down" 
                        return true;

                    case "Left":    //"XF86Left"
                    case "Right":   //"XF86Right"
                        // Wheel-generated Left and Right fall through to return false, so the list
                        // handles them.
                        if (!TVKeyExtension.IsWheelEvent(e.Key))
                        {
                            bool isMediaCategory = CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID;
                            UpdateShownWithRecentApp(isMediaCategory);

                            // FocusToPage always returns true, so both horizontal keys are
                            // consumed even when neither points toward the page.
                            return FocusToPage(e.Key.KeyPressedName); //키이벤트를 여기서 처리하고 여기서 끝낸다.
                        }
                        break;

                    case "XF86Back":
                        // Back while the sidebar is focused hides any image toast and asks for the
                        // sidebar to be hidden.
                        if (CurrentState.IsFocused(FocusType.Sidebar))
                        {
                            Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideClicked);
                            return true;
                        }
                        break;

                    case "XF86Home":
                        if (CurrentState.IsFocused(FocusType.Sidebar))
                        {
                            Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                            // Home does the same as Back but passes true with the hide event.
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideClicked, true);
                            return true;
                        }
                        break;

                    case "XF86AndroidMenu":

                        if (CurrentState.IsFocused(FocusType.Sidebar))
                        {
                            // The menu key moves sidebar focus onto the settings tile.
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToSideBar, GUIDef.SETTING_TILE_ID);
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        internal override bool RequestMove(Tile tile, bool timeout)
        {
            return categoryController.RequestMove(tile, timeout);
        }

        internal override bool CancelMoveMode()
        {
            return categoryController.CancelMoveMode();
        }

        internal override bool RequestMenu(Tile tile)
        {
            return categoryController.RequestMenu(tile);
        }

        /// <summary>
        /// Which key points toward the page depends on the UI direction: Right in LTR, Left in RTL.
        /// </summary>
        private bool FocusToPage(string key)
        {
            if ((SystemProperty.Instance.UIDirection == UIDirection.RTL && key == "Left") ||
                (SystemProperty.Instance.UIDirection == UIDirection.LTR && key == "Right"))
            {
                //현재 시스템 타일에 포커스 상태인지 판단하여 클릭 시뮬레이션
                if (parentVM.FocusOnSystemTile())
                {
                    // With a system tile focused, a click is simulated on the list's focused
                    // index, and focus then moves to the page.
                    int group, idx;
                    baseList.GetFocusedItemIndex(out group, out idx);

                    // A -1 index means the list reports no focused item, so the click is skipped
                    // but the page still gets focus.
                    if (group != -1 && idx != -1)
                    {
                        parentVM.OnItemClick(group, idx);
                    }

                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToPage);
                }
                else
                {
                    // Any other tile just hides the sidebar.
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.HideClicked);
                }
            }

            // Returned even when the key pointed away from the page, so that key is swallowed too.
            return true;
        }

        internal override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            categoryController.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// The order matters: the window accepts focus, the sidebar state is announced, keyboard
        /// focus goes to the root layout, then to the remembered item.
        /// </summary>
        public void SetFocusToSideBar()
        {
            Window.Instance.SetAcceptFocus(true);

            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeSucceeded, new FocusState(FocusType.Sidebar));

            FocusManager.Instance.SetCurrentFocusView(sideBarLayout);

            //포커스 아이템으로 포커스 이동
            SetFocusToSideBarItem();

            // When the current input source is not "TV", the record-banner hint state is reset to
            // "0".
            if (!IsSetTVSource())
            {
                CurrentState.WindowHintTvsState = "0";
            }
        }
        /*
         * 키 핸들러수정으로 시스템 타일 액션 변경에 대응
         */
        public void SetFocusToSideBar(string focusTile)
        {
            FSLogger.DebugC($"focusTile = %s1", focusTile);

            // An empty tile ID takes the full path above. This overload sets neither window focus
            // nor the focused view.
            if (string.IsNullOrEmpty(focusTile))
            {
                SetFocusToSideBar();
            }
            else
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeSucceeded, new FocusState(FocusType.Sidebar));

                var pos = parentVM.GetPosition(parentVM.GetTile(focusTile));
                // Focus moves only when the tile has a position and a loaded view; otherwise only
                // the focus-state event has been sent.
                if (pos != null && baseList.GetLoadedItemView(pos.Group, pos.Item) != null)
                {
                    lastFocusGroupIndex = pos.Group;
                    lastFocusItemIndex = pos.Item;

                    FSLogger.DebugC($"lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2"
                        , lastFocusGroupIndex, lastFocusItemIndex
                    );


                    baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
                    var data = parentVM.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex);
                    if (data == null || data.Tile == null)
                    {
                        FSLogger.ErrorC($"Not found ViewModel by index (group=%d1, item=%d2)", lastFocusGroupIndex, lastFocusItemIndex);
                        return;
                    }

                    FSLogger.DebugC($"Focused Tile = %s1"
                        , data.Tile.ID
                    );

                    // Menu List의 Focus와 Tile의 Focus가 일치하지 않아 강제로 Home Item으로 Set 시켜줌.
                    parentVM.SetFocusedTile(data.Tile);
                    // As in ListFocusChange, listeners are told of the new position after the view
                    // model is synced.
                    ListFocusChanged.Invoke(lastFocusGroupIndex, lastFocusItemIndex);
                }
            }
        }

        /// <summary>
        /// When focus leaves for the page and not for the menu, remembers the selected page's
        /// position so a later return to the sidebar lands on it.
        /// </summary>
        public void SetFocusToPage(bool focusToMenu)
        {
            if (!focusToMenu && CurrentStateManager.SelectedPageTile != null)
            {
                ListViewModel.Position pos = parentVM.GetPosition(CurrentStateManager.SelectedPageTile);
                if (pos != null)
                {
                    lastFocusGroupIndex = pos.Group;
                    lastFocusItemIndex = pos.Item;
                }
            }
        }

        internal override void OnHighContrastChanged()
        {
            categoryController.OnHighContrastChanged();
        }

        public void SwitchPage(Tile tile, bool requestLoadPageforEdit = false)
        {
            if (tile == null)
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Debug($"isInitialized = {isInitialized}");

                // Only the first null call falls back to the default tile; it sets isInitialized,
                // so OnItemClick then takes the later-load branch.
                if (!isInitialized)
                {
                    isInitialized = true;
                    tile = parentVM.DefaultFocusTile();
                }

                if (tile == null)
                {
                    FSLogger.ErrorC($"tile is null");
                    return;
                }
            }

            FSLogger.DebugC($"tile = %s1", tile.ID);
            var pos = parentVM.GetPosition(tile);

            // The switch is made only for a tile with a loaded list view: focus is synced first,
            // then the page is opened.
            if (pos != null && baseList.GetLoadedItemView(pos.Group, pos.Item) != null)
            {
                FSLogger.DebugC($"%s1", pos?.ToString());

                ListFocusChange(pos.Group, pos.Item);
                OnItemClick(pos.Group, pos.Item, requestLoadPageforEdit);
            }

            FSLogger.DebugC("end...");
        }

        internal override void OnAngleChanged()
        {
            // Same portrait and landscape margins as in CreateController; the gap is recomputed
            // because the list height target changes with orientation.
            baseList.UnitMargin = CurrentState.PortraitMode ? new Extents(0, 0, 22, 0) : new Extents(0, 0, 14, 0);

            //각도가 변화됨에 따라 그룹갭을 정해주어야 한다. (애니메이션 수행 중 호출이 되므로 그룹갭에도 트랜지션 발생)
            UpdateGroupGap();

            categoryController.OnAngleChanged();
        }

        internal override void OnEnlargeChanged()
        {
            categoryController.OnEnlargeChanged();
        }

        internal TileViewModel GetTileViewModelByComponent(Component component)
        {
            // Converts the component's position in the list into a view model lookup.
            baseList.GetChildIndex(component, out int ix, out int iy);
            return parentVM.GetTileViewModel(ix, iy);
        }

        internal int GetTotalItemCount()
        {
            return parentVM.GetTotalCount();
        }

        //하드코딩. 입력대상이 되는 타일은 무조건 시스템 타일.
        internal int GetFocusedItemIndex(Component component)
        {
            int count = 0;
            var items = baseList.GetLoadedItems();
            foreach (var item in items)
            {
                if (item.ItemView.Equals(component))
                    break;
                if (!(item.ItemView is CompositeTileView)) count++;
            }
            return count;
        }

        internal void ShowTitles(bool withAni)
        {
            FSLogger.InfoC("ShowTitles");

            // Only item views that are loaded and are SideBarItemTileView get the focused visual.
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    var tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        tileView.UpdateFocusedVisual(withAni);
                    }
                }
            }

            //터치 이벤트 더미 (포트레이트 한정으로 아웃포커스시만 Show/Hide)
            touchDummyLayout.Hide();

            //포커스 애니메이션으로 인해 비율 오차가 생기는것 방지 요청
            baseList.UpdateLayout();
        }

        internal void HideTitles(bool withAni)
        {
            FSLogger.InfoC("HideTitles");

            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    var tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        // Loaded item views are switched back to the normal visual.
                        tileView.UpdateNormalVisual(withAni);
                    }
                }
            }

            //터치 이벤트 더미 (포트레이트 한정으로 아웃포커스시만 Show/Hide)
            touchDummyLayout.Show();
            // Raised again so the dummy stays above the list after other children change.
            touchDummyLayout.RaiseToTop();
        }

        internal void Hide()
        {
            FSLogger.DebugC("");

            // The fade to zero opacity on the sidebar background is built once, then stopped and
            // played again on each call.
            if (hideAnimation == null)
            {
                hideAnimation = new FluxAnimation(500);
                hideAnimation.AnimateTo(sidebarBGLayout, "Opacity", 0, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
            }

            hideAnimation.Stop();
            hideAnimation.Play();
        }

        protected virtual void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.DebugC($"OnLinearEvent EventType = %s1", FSLogger.GetEnumName(e.EventType));

            // param holds from-group, from-item, to-group and to-item, in that order; data[1] is
            // the target view.
            Component view = e.data[1] as Component;
            int fromGroupIx = e.param[0];
            int fromItemIx = e.param[1];
            int toGroupIx = e.param[2];
            int toItemIx = e.param[3];

            switch (e.EventType)
            {
                case ListBase.ListEventType.ListEventTypeFocusIndexChanged:
                    FSLogger.DebugC($"from: %d1, %d2 -> to: %d3, %d4", fromGroupIx, fromItemIx, toGroupIx, toItemIx);
                    // A valid target with a view counts as a focus change; otherwise focus is
                    // treated as lost, but only if it was held.
                    if (toGroupIx != -1 && toItemIx != -1 && view != null)
                    {
                        ListFocusChange(toGroupIx, toItemIx);
                    }
                    else
                    {
                        if (focused) ListFocusLost();
                    }
                    break;
                case ListBase.ListEventType.ListEventTypeFocusMoved:
                    // FocusMoved marks focus as lost, and FocusGained marks it as gained, each
                    // only on a real transition.
                    if (focused) ListFocusLost();
                    break;
                case ListBase.ListEventType.ListEventTypeFocusGained:
                    if (!focused) ListFocusGained();
                    break;
            }
        }

        internal void ListFocusLost()
        {
            // Resetting FirstFocus here, on loss, lets the bridge treat the next focus entry as a
            // first focus.
            focused = false;
            // 포커스 위치 찾을 때 사용하는 변수라서 FocusIndexChange 가 아니라 FocusMoved 에서 바로 Refresh해주기
            bridge.FirstFocus = true;
        }

        internal void ListFocusGained()
        {
            focused = true;
        }

        /// <summary>
        /// Announces sidebar focus, marks the list focused if needed, and stores the index even
        /// when no view model is found.
        /// </summary>
        internal void ListFocusChange(int groupIndex, int itemIndex)
        {
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChangeSucceeded, new FocusState(FocusType.Sidebar));

            if (!focused)
            {
                ListFocusGained();
            }

            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;

            var data = parentVM.GetTileViewModel(groupIndex, itemIndex);
            if (data == null || data.Tile == null)
            {
                FSLogger.ErrorC($"Not found ViewModel by index (group=%d1 item=%d2)"
                    , groupIndex, itemIndex
                );
                return;
            }

            FSLogger.DebugC($"Focused Tile = %s1"
                , data.Tile.ID
            );

            // Keeps the view model's focused tile in step with the list before listeners are told.
            parentVM.SetFocusedTile(data.Tile);

            ListFocusChanged.Invoke(groupIndex, itemIndex);
        }

        /// <summary>
        /// Unsubscribes both handlers first, then disposes what this controller created; the logo
        /// tile view is disposed before the layout that holds it.
        /// </summary>
        internal override void OnDestroy()
        {
            //vendor logo change event
            parentVM.VendorLogoChangedEventHandler -= OnVendorLogoChangedEventHandler;
            AppContextExtension.FullscreenApplicationChanged -= OnFullscreenApplicationChanged;

            EraseUtil.DisposeAndErase(ref dimLayout);

            DestroyVendorLogo();
            EraseUtil.DisposeAndErase(ref vendorImageLayout);

            EraseUtil.DisposeAndErase(ref touchDummyLayout);
            EraseUtil.DisposeAndErase(ref sidebarBGFrame);
            EraseUtil.DisposeAndEraseAni(ref hideAnimation);
        }

        internal void PageChanged(string colorChip, string selectedIcon = null, string systemColorPreset = null)
        {
            //사이드바 배경 색상 갱신
            if (!string.IsNullOrEmpty(colorChip) && sideBarLayout.ThemeBackgroundColorChip != colorChip)
            {
                // An unknown chip name falls back to the default chip; an empty or unchanged name
                // leaves the background alone.
                sideBarLayout.ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip(colorChip) ? colorChip : "CC_BG1198";

            }

            //페이지가 바뀜에 따라 모두 갱신:: [selected|reset|icon|system]
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    SideBarItemTileView tileView = baseList.GetLoadedItemView(i, j) as SideBarItemTileView;
                    if (tileView != null)
                    {
                        // Every loaded item view gets the selected icon and preset.
                        tileView.PageChanged(selectedIcon, systemColorPreset);
                    }
                }
            }
            // Stored so that system tiles inserted later get the same preset.
            lastSystemColorPreset = systemColorPreset;
        }

        internal void HidePageLoading()
        {
            categoryController.HideLoading();
        }

        internal void InitState()
        {
            categoryController.InitState();
        }

        /// <summary>
        /// 타일뷰 바인드 메소드로 프리셋을 주입할 수 없어
        /// 사이드바의 시스템 타일을 대상으로 업데이트을 한다.
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <param name="itemIndex"></param>
        private void SetSystemColorPreset(int groupIndex, int itemIndex)
        {
            //유효하지 않은 인덱스 - exception 방지
            if (groupIndex < 0 || itemIndex < 0)
                return;

            // Only a loaded system tile view at that index receives the preset.
            SystemTileView tileView = baseList.GetLoadedItemView(groupIndex, itemIndex) as SystemTileView;
            if (tileView != null)
            {
                tileView.PageChanged(null, lastSystemColorPreset);
            }
        }

        private void ShowVendorLogo(TileViewModel data)
        {
            // The logo view is created on first use and reused; data is rebound on every call.
            if (vendorTileView == null)
            {
                vendorTileView = new VendorLogoTileView("VendorLogoTileViewPreset");
                vendorImageLayout.Add(vendorTileView);
            }

            vendorTileView.BindData(data);
        }

        private void DestroyVendorLogo()
        {
            if (vendorTileView != null)
            {
                // Nulled after disposal so the next ShowVendorLogo creates a fresh view.
                vendorTileView.DisposeItem();
                vendorTileView = null;
            }
        }

        private void UpdateVendorLogo()
        {
            // Shows or rebinds the logo when the view model has one, and removes it when it has
            // none.
            TileViewModel vendorLogo = parentVM.GetVendorLogo();

            //vm 이 설정되어 있지 않은 경우
            if (vendorLogo == null)
            {
                DestroyVendorLogo();
                return;
            }

            ShowVendorLogo(vendorLogo);
        }

        private void OnVendorLogoChangedEventHandler(object sender, FullViewModel.SpecialTVMChangedEventArgs e)
        {
            FSLogger.DebugC("logo changed event %s1", FSLogger.GetEnumName(e.EventType));

            UpdateVendorLogo();
        }

        private void OnFullscreenApplicationChanged(object sender, FullscreenApplicationChangedEventArgs e)
        {
            string recentAppId = Vconf.GetString("memory/eden/recent_app_id");
            // Nothing happens unless the current show mode is OnWithVideo and a recent app ID is
            // saved.
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.OnWithVideo || string.IsNullOrEmpty(recentAppId))
            {
                //pass for UI
            }
            else
            {
                FSLogger.InfoC("CurrentFullscreenAppId : %s1, SavedRecentAppId : %s2", e.ApplicationId, recentAppId);

                // A fullscreen app that is neither a fixed application ID nor the saved recent app
                // sets the recent-app state to PENDING.
                if ((e.ApplicationId != "com.quavilor.tv.csfs") && (e.ApplicationId != recentAppId))
                {
                    //Pending On RecentApp.
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.PENDING;
                }
            }
        }

        //외부입력 참조 (getsource)
        private bool IsSetTVSource()
        {
            FSLogger.InfoC("Current source: %s1", Singleton<FSAVMuteControl>.GetInstance().CurrentSource);
            // True only when the current source string exists and equals "TV" exactly.
            return !String.IsNullOrEmpty(Singleton<FSAVMuteControl>.GetInstance().CurrentSource) && Singleton<FSAVMuteControl>.GetInstance().CurrentSource.Equals("TV");
        }
    }
}
