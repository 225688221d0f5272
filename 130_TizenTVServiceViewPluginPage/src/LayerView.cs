/*
 * Provides the base view for one layer of a multi-layer page: it observes a MultiLayerViewModel
 * and sends each model notification to virtual hooks that subclasses override. It keeps the last
 * focus position (group, item, offset). SwapIn and ResetViews restore that position from the view
 * model, SwapOut clears it, and RequestCreate uses it as the starting point for tile creation
 * requests. UpdateParent attaches the layer background layout (layerBg) to a parent layout and
 * records the layer count. OnRelayout then applies style data, such as scroll type and background
 * colour chip, to that parent. layerBg is dereferenced by UpdateParent and SetDim(true) but is not
 * assigned here, so it must be set before either runs.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.Framework.Pattern;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    using Tizen.TV.Service.CoBA2.BPI;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using static Tizen.TV.FLUX.Component.ScrollView;
	using System;

    internal class LayerView : PageViewBase
    {
        public delegate void ParentUpdateLayoutDelegator(bool withAni);

        /// <summary>
        /// Source of data, groups, root tile and saved positions; the constructor registers this
        /// view as its observer, so OnNotify receives its change events.
        /// </summary>
        protected MultiLayerViewModel vm;

        /// <summary>
        /// Replaced only in content by UpdateLayerStyleData; until OnRelayout runs it holds the
        /// defaults from a freshly constructed LayerViewStyleData.
        /// </summary>
        public LayerViewStyleData StyleData { get; protected set; }

        /// <summary>
        /// Budget that RequestCreate decrements for each visited item; reaching zero ends the item
        /// loop it is in.
        /// </summary>
        const int NUM_OF_CREATE_REQUEST = 5;
        /// <summary>
        /// Prefix for debug log lines.
        /// </summary>
        protected string tag = "LayerBase";

        public LayerView.ParentUpdateLayoutDelegator ParentUpdateLayout = null;
        /// <summary>
        /// Passed with the root tile to StyleData.Update; null by default.
        /// </summary>
        public string ForcedLayerStyle { get; set; } = null;

        /// <summary>
        /// Last focus position. SetFocus updates group and item, LoadPosition replaces all three
        /// from the view model, SwapOut resets them to 0, and RequestCreate starts scanning from
        /// group and item.
        /// </summary>
        protected int lastFocusItemIndex = 0;
        protected int lastFocusGroupIndex = 0;
        protected int lastFocusOffset = 0;

        /// <summary>
        /// -1 after construction and after SwapOut; UpdateParent compares it with the incoming
        /// count to decide whether layerBg must be re-added, and GetLayerCount returns it.
        /// </summary>
        protected int layerCount = -1;
        /// <summary>
        /// Last visibility reported through NotifyVisibilityChange; only a change from this value
        /// triggers show or hide work.
        /// </summary>
        protected bool isVisible = false;
        /// <summary>
        /// One of the three flags ORed by GetUrgentLayer.
        /// </summary>
        public bool Focused { get; protected set; } = false;
        public bool ForcedUrgent = false;

        // 초기 최초 생성인지 판단하기 위한 값 isInitState (기존에는 패딩쪽에서 쓰기 위한 값이였다.)
        protected bool isInitState = true;

        protected Layout dimLayout = null;
        protected Layout parentLayout = null;
        protected Layout layerBg = null;
        protected Layout upperLayerLayout = null;

        protected bool DisableList = false;

        /// <summary>
        /// Registers as observer before StyleData exists, so style values stay at their defaults
        /// until UpdateLayerStyleData runs.
        /// </summary>
        public LayerView(MultiLayerViewModel vm)
        {
            this.vm = vm;
            this.vm.AddObserver(this);

            StyleData = new LayerViewStyleData();
        }

        /// <summary>
        /// 포커스를 이동할 수 있으면 리턴값은 true를 반환하며 포커스를 이동하였고 이동할 수 없으면 false를 반환하며 포커스 이동 실패.
        /// </summary>
        /// <returns></returns>
        internal virtual bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            // The base implementation never moves focus: it only clears the init flag and reports
            // failure. An override that skips the base call leaves isInitState unchanged for
            // GetInitState.
            isInitState = false;
            return false;
        }

        /// <summary>
        /// When the view model has no LastPosition, the current fields are wrapped in a Position
        /// and written back unchanged. After SwapOut, for example, a null LastPosition yields group
        /// 0, item 0, offset 0.
        /// </summary>
        private void LoadPosition()
        {
            ListViewModel.Position pos = this.vm.LastPosition;
            if (pos == null)
            {
                pos = new ListViewModel.Position(this.lastFocusGroupIndex, this.lastFocusItemIndex, this.lastFocusOffset);
            }

            this.lastFocusItemIndex = pos.Item;
            this.lastFocusGroupIndex = pos.Group;
            this.lastFocusOffset = pos.Offset;

            FSLogger.Info($"lastFocusGroupIndex = {lastFocusGroupIndex}, lastFocusItemIndex = {lastFocusItemIndex}, lastFocusOffset = {lastFocusOffset}");
        }

        /// <summary>
        /// SwapIn과 관련된 처리를 처리한다.
        /// SwapIn시 마지막 Focus 위치를 가지고 온다.
        /// </summary>
        internal virtual void SwapIn()
        {
            using (var checkTime = new CheckTime($"ContentLayerBaseView SwapIn"))
            {
                LoadPosition();
            }
        }

        /// <summary>
        /// Builds a new Position from the three fields on each call, so callers get a snapshot, not
        /// live state.
        /// </summary>
        public virtual ListViewModel.Position GetListPosition()
        {
            return new ListViewModel.Position(this.lastFocusGroupIndex, this.lastFocusItemIndex, this.lastFocusOffset);
        }

        /// <summary>
        /// SwapOut과 관련된 처리를 처리한다.
        /// </summary>
        internal virtual void SwapOut()
        {
            // Resetting to -1 makes the next UpdateParent re-add layerBg even to the same parent,
            // unless that call also passes -1.
            this.layerCount = -1;

            // Clear Pos
            this.lastFocusItemIndex = 0;
            this.lastFocusGroupIndex = 0;
            this.lastFocusOffset = 0;
            parentLayout = null;
            upperLayerLayout = null;
        }

        /// <summary>
        /// Consumes only a key-down of "Up" by returning true, which stops further NUI key
        /// handling; other keys, key-up events and events without a Key fall through with false.
        /// </summary>
        private bool OnTopListKeyEvent(object sender, View.KeyEventArgs e)
        {
            if(e.Key != null)
            {
                if(e.Key.State == Tizen.NUI.Key.StateType.Down)
                {
                    if(e.Key.KeyPressedName == "Up")
                    {
                        FSLogger.Debug("Top list receive Up key");
                        return true;
                    }
                }
            }

            return false;
        }


        public override void CreateViews(object parent)
        {
            FSLogger.Debug($"{this.tag}.CreateViews");
            // The parent must be a Layout; anything else, including null, is logged as an error
            // and CreateLayerView is not called.
            this.parentLayout = parent as Layout;

            if (this.parentLayout == null)
            {
                FSLogger.Error("parent view is null");
            }
            else
            {
                CreateLayerView();
            }
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.Debug($"{this.tag}.OnNotify {args.ToString()}");

            // Maps each model event type to its hook. Data rebuilds through ResetViews with its
            // defaults (default focus on, no focus tile). Types not listed are ignored.
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Update:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.Remove:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.Insert:
                    OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.InsertGroup:
                    OnInsertGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.RemoveGroup:
                    OnRemoveGroup(args.GroupIndex);
                    break;
                case PageEventArgs.PageEventType.UpdateGroup:
                    OnUpdateGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.Data:
                    ResetViews();
                    break;
                case PageEventArgs.PageEventType.CancelRequestMove:
                    OnCancelRequestMove();
                    break;
                default:
                    break;
            }
        }

        protected virtual void OnCancelRequestMove() { }

        protected virtual void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile) { }
        protected virtual void OnInsertGroup(int groupIndex, TileViewModel tile) { }
        protected virtual void OnRemoveGroup(int groupIndex) { }
        protected virtual void OnUpdateGroup(int groupIndex, TileViewModel tile) { }
        protected virtual void OnRemoveItem(int groupIndex, int itemIndex) { }
        protected virtual void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile) { }
        public virtual void NeedUpdateLayout(bool enable) { }
        public virtual Component BaseComponent() { return null; }
        public virtual void SetMorphingWidth() { }

        internal virtual int GetFocusedItemPositionX()
        {
            return 0;
        }

        protected virtual void CreateLayerView() { }


        /// <summary>
        /// Base version only logs. The data list is read for the log before the null check, so vm
        /// must be set even when parentTile is null.
        /// </summary>
        public virtual void SetLayerProperty(Tile parentTile)
        {
            FSLogger.Debug($"{tag}.SetBackground data=" + TileUtils.Describe(vm.GetDataList()));

            if (parentTile == null)
            {
                return;
            }

            FSLogger.Debug($"{tag}.SetBackground done");
        }

        /// <summary>
        /// Sends creation requests for placeholder tiles near the saved focus. Groups are scanned
        /// from lastFocusGroupIndex, and items in each group from lastFocusItemIndex. Only tiles
        /// with a non-blank ID and Dummy set are requested. Example: item index 2 in a group of 10
        /// visits items 2 to 6, then the budget reaches zero and that group's loop stops.
        /// </summary>
        public virtual void RequestCreate()
        {
            var data = vm.GetDataList();
            var groups = vm.GetGroupList();

            int count = NUM_OF_CREATE_REQUEST;

            // Volatile mode is offered only to the first visited item and never for
            // EditModeListLayerView.
            bool useVolatileMode = !(this is EditModeListLayerView);

            for (int groupIndex = this.lastFocusGroupIndex; groupIndex < groups.Count; groupIndex++)
            {
                for (int oldRow = this.lastFocusItemIndex; oldRow < data[groupIndex].Count; oldRow++)
                {
                    // The null-conditional chain skips null entries or tiles instead of throwing;
                    // whitespace IDs count as blank.
                    if (string.IsNullOrWhiteSpace(data[groupIndex][oldRow]?.Tile?.ID) == false
                        && data[groupIndex][oldRow].Tile.Dummy == true)
                    {
                        RequestManager.GetInstance().RequestCreate(data[groupIndex][oldRow].Tile.ID, data[groupIndex][oldRow].Tile.Parent, useVolatileMode, GetUrgentLayer());
                    }

                    // Cleared after the first visited item even when that item needed no request.
                    useVolatileMode = false;

                    count--;
                    if(count == 0)
                    {
                        break;
                    }
                }
		    }
        }

        public virtual void PaddingChanged()
        {
        }

        /// <summary>
        /// Base version ignores both arguments and only reloads the saved focus position.
        /// </summary>
        public virtual void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            LoadPosition();
        }

        public override Tile GetFocusedTile()
        {
            return null;
        }

        public override void OnHide()
        {
            FSLogger.Debug($"{tag}.OnHide");
        }

        /// <summary>
        /// 레이어가 보여지면 불리는 함수
        /// </summary>
        /// <param name="withAni"></param>
        public override void OnShow(bool withAni = false)
        {
            FSLogger.Debug($"{tag}.OnShow, withAni = {withAni}");
        }

        public Tile GetRootTile()
        {
            // Returns null when no view model is set.
            return vm?.GetRoot();
        }

        internal virtual void OnEnlargeChanged() { }

        internal virtual void OnHighContrastChanged() { }

        internal virtual void OnHideAfterAnimation()
        {
            FSLogger.Debug($"{tag}.OnHideAfterAnimation");
        }

        /// <summary>
        /// 화면에 나갔다가 다시 들어왔을때 처리하기 위한 함수
        /// </summary>
        internal virtual void ResetLayerList()
        {
            // Marks the layer as freshly entered; GetInitState reports true until TrySetFocus
            // (base) clears it again.
            FSLogger.Debug($"{tag}.ResetLayerList");

            isInitState = true;
        }

        /// <summary>
        /// 화면이 다시 그려져야 될때 불리는 함수 OnHide 후에 다시 불릴수 있음.
        /// </summary>
        internal virtual void OnRelayout()
        {
            // Style data is refreshed first, so scroll type and colour chip are applied and a
            // SetLayerProperty override reads the updated StyleData.
            UpdateLayerStyleData();
            SetLayerProperty(vm.GetRoot());
        }

        /// <summary>
        /// Dim 레이어를 설정 및 처리
        /// </summary>
        /// <param name="isDim"></param>
        internal virtual void SetDim(bool isDim)
        {
            // Creates the overlay only once and only when a parent layout exists; repeated true
            // calls are no-ops. The overlay copies layerBg's size, so layerBg must not be null
            // here. Passing false disposes the overlay and clears the field, so a later true call
            // creates a new one.
            if (isDim == true)
            {
                if (this.dimLayout == null && this.parentLayout != null)
                {
                    this.dimLayout = new Layout(LayoutTypes.Frame)
                    {
                        ThemeBackgroundColorChip = "CC_Dim50",
                        UnitSize = this.layerBg.UnitSize,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                    };

                    (this.dimLayout.LayoutParam as LayoutItemParam).WidthResizePolicy = ResizePolicyTypes.Fill;
                    (this.dimLayout.LayoutParam as LayoutItemParam).HeightResizePolicy = ResizePolicyTypes.Fill;

                    // Added last and raised to top so the dim covers the layer's other children in
                    // the parent.
                    this.parentLayout.Add(this.dimLayout);
                    this.dimLayout.RaiseToTop();
                    this.dimLayout.UpdateLayout();
                }
            }
            else
            {
                EraseUtil.DisposeAndErase(ref this.dimLayout);
            }
        }

        /// <summary>
        /// 레이어의 카운트를 가지고 옴 0부터 시작.
        /// </summary>
        /// <returns></returns>
        internal int GetLayerCount()
        {
            return layerCount;
        }

        /// <summary>
        /// 초기 상태 확인용
        /// </summary>
        /// <returns></returns>
        internal bool GetInitState()
        {
            FSLogger.Info($"isInitState {isInitState}");
            return isInitState;
        }

        /// <summary>
        /// ParentView Visible 상태에서 셀 Visible 상태를 변경하는 부분으로 변경이 되면 OnShow, OnHide를 호출
        /// </summary>
        /// <param name="visible"></param>
        internal virtual bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // Returns true only when the visibility actually changed. The given tile is shown or
            // hidden first, then every group tile of the view model.
            if (this.isVisible != visible)
            {
                this.isVisible = visible;
                if (this.isVisible == true)
                {
                    tile?.InvokeShow();
                }
                else
                {
                    tile?.InvokeHide();
                }

                NotifyVisibilityChangeToSection(this.isVisible);
                return true;
            }

            return false;
        }

        /// <summary>
        /// On hide, each group with a ViewPluginEntity has its pending child requests cancelled
        /// before its tile is hidden; on show, groups are only shown.
        /// </summary>
        private void NotifyVisibilityChangeToSection(bool isVisible)
        {
            var groups = vm?.GetGroupList();

            if (groups != null)
            {
                foreach (var group in groups)
                {
                    FSLogger.Debug($"{group.Tile?.ID} VisibilityChange : {isVisible}");

                    if (isVisible == true)
                    {
                        group.Tile?.InvokeShow();
                    }
                    else
                    {
                        if (group.Tile?.ViewPluginEntity != null)
                        {
                            RequestManager.GetInstance().RequestChild(group.Tile?.ViewPluginEntity, RequestType.Cancel, false);
                        }
                        group.Tile?.InvokeHide();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels pending child requests for every group that has a ViewPluginEntity. It does so
        /// only for layers whose type is not the edit-mode type and only while the current state is
        /// shown. Unlike the hide path, it does not hide any tile.
        /// </summary>
        internal void RequestCancel()
        {
            if(GetLayerType() != EditModeListLayerView.TYPE)
            {
                if(CurrentState.Shown)
                {
                    var groups = vm?.GetGroupList();

                    if(groups != null)
                    {
                        foreach (var group in groups)
                        {
                            FSLogger.Debug(group.Tile?.ID ?? "");

                            if (group.Tile?.ViewPluginEntity != null)
                            {
                                RequestManager.GetInstance().RequestChild(group.Tile?.ViewPluginEntity, RequestType.Cancel, false);
                            }
                        }
                    }
                }
            }
        }

        internal virtual bool GetTileVisible(Tile tile)
        {
            return false;
        }

        /// <summary>
        /// 인스턴스는 그대로, View만 갱신하는 reload
        /// </summary>
        internal virtual void ReloadView() { }

        /// <summary>
        /// 부모를 변경해서 붙이기 위한 함수
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="count">레이어의 카운트</param>
        internal void UpdateParent(object parent, object upperParent, int count)
        {
            // Three cases. A non-null parent with a new count or a different layout moves layerBg
            // there: for example, count 1 to 2 under the same parent removes layerBg and adds it
            // again. The same parent and count leaves it in place. A null or non-Layout parent
            // detaches it. The upper layout and count are stored in every case; the "fit" scroll
            // type reads the upper layout.
            using (var checkTime = new CheckTime($"UpdateParent"))
            {
                Layout parentLayout = parent as Layout;

                if (parentLayout != null && (layerCount != count || this.parentLayout != parentLayout))
                {
                    FSLogger.Debug("Updateparent " + count.ToString());
                    this.layerBg.Unparent();

                    this.parentLayout = parentLayout;

                    this.parentLayout.Add(this.layerBg);
                }
                else if (parentLayout == null)
                {
                    this.layerBg.Unparent();
                    this.parentLayout = null;
                }

                upperLayerLayout = upperParent as Layout;

                this.layerCount = count;
            }
        }

        internal virtual bool HasFocus()
        {
            return false;
        }

        #region get count

        /// <summary>
        /// 전체 타일 갯수 구하기
        /// </summary>
        /// <returns></returns>
        internal int GetTotalChildCount()
        {
            // The three count getters return 0 when no view model is set.
            return vm?.GetTotalChildCount() ?? 0;
        }

        /// <summary>
        /// GetVisibleChildCount() Visibility = true인 아이템 개수
        /// </summary>
        /// <returns></returns>
        internal int GetVisibleChildCount(int groupIndex)
        {
            return vm?.GetVisibleChildCount(groupIndex) ?? 0;
        }

        /// <summary>
        /// child의 갯수 구하기
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        internal int GetChildCount(int groupIndex)
        {
            return vm?.GetChildCount(groupIndex) ?? 0;
        }

        #endregion
        internal virtual string GetLayerType()
        {
            return VPGUIConfig.DEFAULT_LAYER_TYPE;
        }

        public void SetViewRecycler(Recycler<TileView> recycler)
        {
        }

        /// <summary>
        /// Disposes the dim overlay and the background layout and clears both fields; dimLayout
        /// uses the plain erase helper, layerBg the layout-specific one.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.Debug("OnDestroy");

            EraseUtil.DisposeAndErase(ref dimLayout);

            EraseUtil.DisposeAndEraseLayout(ref layerBg);
        }

        public override void Start() { }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate) { }

        public override void Stop(bool keepVM)
        {

        }

        /// <summary>
        /// Returns false when curr has no position in the view model. Otherwise it stores group and
        /// item, but not the offset. With the window unfocused it returns true without moving
        /// focus; with it focused the result comes from TrySetFocus, which is false in the base
        /// class. defaultFocus and withAni are not used here.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni = true)
        {
            ListViewModel.Position pos = vm.GetPosition(curr);
            if (pos != null)
            {
                FSLogger.Info($"TrySetFocus Group(Tile focusTile, bool withAnimation) {pos.Group}, Item {pos.Item}");

                this.lastFocusGroupIndex = pos.Group;
                this.lastFocusItemIndex = pos.Item;

                if (CurrentState.WindowFocused == true)
                {
                    return TrySetFocus(SetFocusType.AutoFocus);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        protected bool GetUrgentLayer()
        {
            // A layer counts as urgent when its style requests it, when it holds focus, or when
            // ForcedUrgent is set; RequestCreate passes this with each request.
            return (this.StyleData.UrgentLayer || this.Focused) || this.ForcedUrgent;
        }

        public override void OnStateChanged(string state, object param1, object param2 = null) { }

        /// <summary>
        /// Both follow-up steps read the parent layout, so they have no effect before CreateViews
        /// or UpdateParent supplies one.
        /// </summary>
        protected virtual void UpdateLayerStyleData()
        {
            // layer style
            StyleData.Update(vm.GetRoot(), this.ForcedLayerStyle);

            UpdateBackgroundScrollType();
            UpdateBackgroundColorChip();
        }

        /// <summary>
        /// Applies only when the parent is a ContentLayerBackgroundLayout. Its LayerHeight is
        /// always set. "offset", "top" and "bottom" map directly to a scroll type, "fit" follows
        /// the upper layer, and any other string leaves the scroll type as it was.
        /// </summary>
        public virtual void UpdateBackgroundScrollType()
        {
            if (this.parentLayout is ContentLayerBackgroundLayout bgView)
            {
                bgView.LayerHeight = StyleData.LayerHeight;

                FSLogger.Debug($"layerHeight = {StyleData.LayerHeight}, layerScrollType = {StyleData.ScrollType}");

                // 1. layer_info.pageinfo에 ScrollView 적용 가능
                if (StyleData.ScrollType == "offset")
                {
                    SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Blocks, StyleData.ScrollOffset);
                }
                else if (StyleData.ScrollType == "top")
                {
                    SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Top);
                }
                else if (StyleData.ScrollType == "bottom")
                {
                    SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Bottom);
                }
                else if (StyleData.ScrollType == "fit")
                {
                    if (upperLayerLayout is ContentLayerBackgroundLayout upperLayer)
                    {
                        // Top and Bottom are copied from the upper layer. Blocks places this layer
                        // just below it, and None or any other type changes nothing.
                        ScrollItemLayout.ScrollTypes upperScrollType = upperLayer.ScrollType;

                        switch (upperScrollType)
                        {
                            case ScrollItemLayout.ScrollTypes.Top:
                                SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Top);
                                break;
                            case ScrollItemLayout.ScrollTypes.Bottom:
                                SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Bottom);
                                break;
                            case ScrollItemLayout.ScrollTypes.Blocks:
                                // Example: an upper offset of 100 and height of 300 give 400. With
                                // this layer 500 tall the sum is 900; if that reaches
                                // WINDOW_UNIT_HEIGHT the layer is pinned to Bottom, otherwise it
                                // scrolls as Blocks at 400. A null UnitOffset counts as 0.
                                float offsetY = (upperLayer.UnitOffset?.Height ?? 0) + upperLayer.LayerHeight;

                                // 컨텐츠의 높이가 화면높이보다 높고 현재 Offset이 아래에 있으면 scroll type을 bottom으로

                                if (offsetY + StyleData.LayerHeight >= VPGUIConfig.WINDOW_UNIT_HEIGHT)
                                {
                                    SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Bottom);
                                }
                                else
                                {
                                    SetScrollType(bgView, ScrollItemLayout.ScrollTypes.Blocks, offsetY);
                                }
                                break;
                            case ScrollItemLayout.ScrollTypes.None:
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes only the values that differ and calls UpdateLayout only when something changed.
        /// Top and Bottom pass the default offset 0, which resets any previous block offset. A null
        /// UnitOffset compares as 0, so offset 0 leaves it null.
        /// </summary>
        private void SetScrollType(ContentLayerBackgroundLayout bgView, ScrollItemLayout.ScrollTypes scrollType, float offset = 0f)
        {
            if(bgView == null)
            {
                return;
            }

            bool isChanged = false;

            if (bgView.ScrollType != scrollType)
            {
                bgView.ScrollType = scrollType;
                isChanged = true;
            }

            FSLogger.Debug($"bgView.ScrollType = {bgView.ScrollType} UnitOffset.Height  = {bgView.UnitOffset?.Height}");

            if ((bgView.UnitOffset?.Height ?? 0) != offset)
            {
                bgView.UnitOffset = new Vector2(0, offset);
                isChanged = true;
            }

            if (isChanged)
            {
                bgView.UpdateLayout();
            }
        }

        /// <summary>
        /// Copies the style's colour chip to the parent only when a parent exists and the chip
        /// differs; returns whether it was written.
        /// </summary>
        private bool UpdateBackgroundColorChip()
        {
            if (this.parentLayout != null && this.parentLayout.ThemeBackgroundColorChip != StyleData.BGColorChip)
            {
                this.parentLayout.ThemeBackgroundColorChip = StyleData.BGColorChip;
                return true;
            }

            return false;
        }

        public virtual void SetDisableList(bool isDisable) { }
    }
}
