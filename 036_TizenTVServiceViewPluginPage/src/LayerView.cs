/*
 * Base view for one layer (row) of a page. It observes a MultiLayerViewModel, remembers the last
 * focused group, item and offset, and attaches its background layout (layerBg) to whatever parent
 * layout the owner assigns. Most list behaviour is left to virtual hooks that do nothing here, and
 * OnNotify routes model events to those hooks; SwapIn and SwapOut restore or reset the remembered
 * focus position. UpdateParent must run before the layer can report focus through FocusGained,
 * because layerCount stays -1 until then. SetDim overlays a dim layout on the parent and turns a
 * primary touch on it into a fed Back key, throttled by a 300 ms timer.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Subclasses supply the real views through CreateLayerView and the On* hooks; the base
    /// versions either do nothing or return false, null or 0, so callers cannot rely on them to do
    /// work.
    /// </summary>
    public class LayerView : PageViewBase
    {
        /// <summary>
        /// Model this view observes: Start registers it and Stop unregisters it. LoadPosition,
        /// SetFocus and UpdateLayerStyleData use vm without a null check, so they need a non-null
        /// model.
        /// </summary>
        protected MultiLayerViewModel vm;
        public delegate void ParentUpdateLayoutDelegator(bool withAni);

        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or call it
        /// directly, unlike the events declared below.
        /// </summary>
        public LayerView.ParentUpdateLayoutDelegator ParentUpdateLayout = null;
        public LayerViewStyleData StyleData { get; protected set; }
        protected string LogTag;
        /// <summary>
        /// Counter shared by all instances; each new LayerView takes the current value as its
        /// Serial and then increments it, so the first instance gets 0, the next 1, and so on.
        /// </summary>
        private static int lastSerial;
        private const int NUM_OF_CREATE_REQUEST = 5;
        /// <summary>
        /// To access from LayerView<Component> 
        /// </summary>
        internal readonly int Serial = lastSerial++;

        public bool Focused { get; protected set; } = false;
        public bool DisplayedOnScreen { get; protected set; } = false;
        public bool SyncRow { get; set; } = false;
        public string ForcedLayerStyle { get; set; } = null;
        /// <summary>
        /// Each read builds a new FocusState object, and MenuFocusState below does the same.
        /// </summary>
        protected virtual FocusState FocusState => new FocusState(FocusType.FocusOnLayer);
        protected virtual FocusState MenuFocusState => new FocusState(FocusType.FocusOnMenu);
        /// <summary>
        /// Raised by LayerFocusGained with layerCount, which is the index passed to the last
        /// UpdateParent.
        /// </summary>
        public event Action<int> FocusGained = null;
        /// <summary>
        /// Raised from UpdateLayerStyleData with layerCount, layer height, scroll type and scroll
        /// offset taken from StyleData.
        /// </summary>
        public event Action<int, int, string, float> UpdateBackgroundOffset = null;

        protected string tag = "LayerBase";
        /// <summary>
        /// Dim overlay and its touch-catching child. Both exist only from SetDim(true), called
        /// while a parent is set, until SetDim(false) or OnDestroy.
        /// </summary>
        protected Layout dimLayout = null;
        protected Layout touchLayout = null;
        /// <summary>
        /// Layout that layerBg sits in; CreateViews or UpdateParent set it and SwapOut clears it.
        /// </summary>
        protected Layout parentLayout = null;
        protected Layout layerBg = null;
        /// <summary>
        /// Throttles the Back key fed from touches on the dim overlay; it is created on the first
        /// press.
        /// </summary>
        private Timer keyTimer = null;
        /// <summary>
        /// Index of this layer among its siblings, as passed to UpdateParent; -1 means not placed,
        /// and in that state LayerFocusGained raises nothing.
        /// </summary>
        protected int layerCount = -1;

        /// <summary>
        /// True until TrySetFocus runs; ResetLayerList sets it back to true.
        /// </summary>
        protected bool isInitState = true;

        protected int LastFocusItemIndex { get; private set; } = 0;
        protected int LastFocusGroupIndex { get; private set; } = 0;

        protected int LastFocusOffset { get; private set; } = 0;

        /// <summary>
        /// When set, GetUrgentLayer returns true whatever the style or focus state.
        /// </summary>
        public bool ForcedUrgent = false;
        // section number
        private int sectionCount = 1;

        /// <summary>
        /// Serial is already assigned by its field initializer, so LogTag can use it here. Start
        /// runs before StyleData is created, so an override of Start must not touch StyleData.
        /// Style is loaded from the root tile only when a model with a root exists; otherwise
        /// StyleData keeps its defaults.
        /// </summary>
        public LayerView(MultiLayerViewModel vm)
        {
            LogTag = string.Format("[LayerView_{0}]", Serial);
            FSLogger.DebugC("%s1.ctor", LogTag);
            this.vm = vm;

            Start();

            StyleData = new LayerViewStyleData();
            if (vm?.GetRoot() != null)
            {
                StyleData.Update(vm.GetRoot(), ForcedLayerStyle);
            }
        }

        /// <summary>
        /// The base version only marks the layer as past its initial state and reports failure;
        /// SetFocus returns this result when the window is focused.
        /// </summary>
        internal virtual bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            isInitState = false;
            return false;
        }

        /// <summary>
        /// Prefers the position saved in the model; without one it re-applies the current values,
        /// so the indices stay as they are. After SwapOut those values are 0,0,0, so a layer
        /// swapped back in with no saved position starts at group 0, item 0.
        /// </summary>
        private void LoadPosition()
        {
            ListViewModel.Position lastPosition;
            if (vm.LastPosition == null)
            {
                lastPosition = new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
            }
            else
            {
                lastPosition = vm.LastPosition;
            }
            SetLastFocusIndex(lastPosition.Group, lastPosition.Item, lastPosition.Offset);
            FSLogger.InfoC("lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2, lastFocusOffset = %d3", LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }
        #region interface
        internal virtual void SwapIn()
        {
            using (new CheckTime("ContentLayerBaseView SwapIn"))
            {
                // Restores the remembered focus position when the layer is brought back.
                LoadPosition();
            }
        }
        public virtual ListViewModel.Position GetListPosition()
        {
            // Returns a new Position snapshot of the current focus indices on each call.
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }
        internal virtual void SwapOut()
        {
            // Forgets placement and focus. A layerCount of -1 stops FocusGained until UpdateParent
            // runs again, and parentLayout is dropped without unparenting layerBg.
            layerCount = -1;
            SetLastFocusIndex(0, 0, 0);
            parentLayout = null;
        }

        private bool OnTopListKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only a pressed Up key is reported as handled by returning true; any other key, or
            // any release, returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    FSLogger.DebugC("Top list receive Up key");
                    return true;
                }
            }
            return false;
        }
        public override void CreateViews(object parent)
        {
            FSLogger.DebugC("%s1.CreateViews", tag);

            // Needs a Layout parent. Any other object, or null, leaves parentLayout null, logs an
            // error and skips CreateLayerView.
            parentLayout = parent as Layout;
            if (parentLayout == null)
            {
                FSLogger.ErrorC("parent view is null");
                return;
            }
            CreateLayerView();
        }
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify %s2", tag, args.ToString());
            // Maps each page event type to its hook, and types not listed are ignored. ResetChild
            // calls ResetViews with its defaults, which in the base only reloads the saved
            // position.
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
                case PageEventArgs.PageEventType.ResetChild:
                    ResetViews();
                    break;
                case PageEventArgs.PageEventType.CancelRequestMove:
                    OnCancelRequestMove();
                    break;
            }
        }
        #endregion
        public virtual void ControlBridge(bool bind)
        {
        }
        protected virtual void OnCancelRequestMove()
        {
        }
        protected virtual void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
        }
        protected virtual void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
        }
        protected virtual void OnRemoveGroup(int groupIndex)
        {
        }
        protected virtual void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
        }
        protected virtual void OnRemoveItem(int groupIndex, int itemIndex)
        {
        }
        protected virtual void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
        }
        public virtual void NeedUpdateLayout(bool enable)
        {
        }
        public virtual Component BaseComponent()
        {
            return null;
        }
        public virtual void SetMorphingWidth()
        {
        }

        internal virtual int GetFocusedItemPositionX()
        {
            return 0;
        }
        protected virtual void CreateLayerView()
        {

        }
        internal virtual void ListFocusChange(int groupIndex, int itemIndex)
        {
            // Forwards the group and item indices to FocusChanged subscribers; with no subscribers
            // nothing happens.
            FocusChanged?.Invoke(groupIndex, itemIndex);
        }
        internal virtual void LayerFocusGained()
        {
            // Example: after UpdateParent(parent, 2), subscribers receive 2; after SwapOut,
            // layerCount is -1 and nothing is raised.
            if (layerCount >= 0)
            {
                FocusGained?.Invoke(layerCount);
            }
        }

        internal virtual void LongPressEnd()
        {

        }
        protected virtual void ItemClick(int groupIndex, int itemIndex)
        {
            // Raises OnItemClicked with the group and item indices.
            OnItemClicked?.Invoke(groupIndex, itemIndex);
        }
        #region Event 
        public event Action<int, int> FocusChanged;
        public event Action<int, int> OnItemClicked;

        #endregion Event 

        #region LayerInterface
        public virtual void UnSelected()
        {
        }
        public virtual void OnSelected()
        {
        }
        public virtual UnitPosition GetSelectedItemPosition()
        {
            return null;
        }
        public virtual void SetLayerProperty(Tile parentTile)
        {
            // Logs the model data, then refreshes the style data, but only for a non-null parent
            // tile; parentTile is not read for anything else here.
            FSLogger.DebugC("%s1.SetBackground data=%s2", tag, TileUtils.Describe(vm.GetDataList()));

            if (parentTile == null)
            {
                return;
            }
            UpdateLayerStyleData();

            FSLogger.DebugC("%s1.SetBackground done", tag);
        }
        public virtual void PaddingChanged()
        {
        }
        public virtual void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            // The parameters are ignored in the base. It only reloads the focus position, from the
            // model or from the current values.
            LoadPosition();
        }
        #endregion LayerInterface

        public override Tile GetFocusedTile()
        {
            return null;
        }

        public override void OnHide()
        {
            FSLogger.DebugC("%s1.OnHide", tag);
        }

        public override void OnShow(bool withAni = false)
        {
            FSLogger.DebugC("%s1.OnShow, withAni = %s2", tag, withAni ? "T" : "F");
        }

        public Tile GetRootTile()
        {
            // Null when there is no model.
            return vm?.GetRoot();
        }
        #region ThemeCB
        internal virtual void OnEnlargeChanged()
        {
            // Enlarge and high-contrast theme changes both trigger a full restyle through
            // OnRelayout.
            OnRelayout();
        }

        internal virtual void OnHighContrastChanged()
        {
            OnRelayout();
        }

        internal virtual void OnHideAfterAnimation()
        {
            FSLogger.DebugC("%s1.OnHideAfterAnimation", tag);
        }

        internal virtual void ResetLayerList()
        {
            FSLogger.DebugC("%s1.ResetLayerList", tag);

            // Returns the layer to its initial state, so GetInitState reports true again until the
            // next TrySetFocus.
            isInitState = true;
        }

        #endregion
        internal virtual void OnRelayout()
        {
            // Recomputes style data, then applies layer properties. SetLayerProperty repeats the
            // style update when the root tile is non-null, so UpdateBackgroundOffset is raised
            // twice in that case.
            UpdateLayerStyleData();
            SetLayerProperty(vm.GetRoot());
        }

        /// <summary>
        /// Called from 
        /// 1. ContentLayerView when focus moved to this row
        /// 2. ActivationView when all BaseView's background needs being updated
        /// </summary>
        /// <param name="isDim"></param>
        internal virtual void SetDim(bool isDim)
        {
            // Dimming again does nothing while a dimLayout already exists, and nothing happens
            // before a parent is set. layerBg.UnitSize is read, so layerBg must be set before
            // dimming.
            if (isDim)
            {
                if (dimLayout == null && parentLayout != null)
                {
                    dimLayout = new Layout(LayoutTypes.LayoutAbsolute)
                    {
                        ThemeBackgroundColorChip = "CC_Dim50",
                        UnitSize = layerBg.UnitSize,  // true by default but try in case of somethings happened. 
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                    };
                    dimLayout.DispatchTouchEvents = false;
                    dimLayout.DispatchGestureEvents = false;
                    dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Stretch;
                    dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Stretch;
                    parentLayout.Add(dimLayout);
                    // Raised after being added, so the dim layout sits above the parent's other
                    // children, including layerBg.
                    dimLayout.RaiseToTop();
                    dimLayout.UpdateLayout();

                    // touchLayout is built only together with a new dimLayout and lives as its
                    // child, stretched to the same size, so touches on the dimmed area reach
                    // TouchLayoutTouchEvent.
                    if (touchLayout == null)
                    {
                        touchLayout = new Layout(LayoutTypes.LayoutNone)
                        {
                            UnitSize = layerBg.UnitSize,  // true by default but try in case of somethings happened. 
                            PositionUsesPivotPoint = true,
                            ParentOrigin = ParentOrigin.Center,
                            PivotPoint = PivotPoint.Center,
                        };
                        touchLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Stretch;
                        touchLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Stretch;

                        touchLayout.TouchEvent += TouchLayoutTouchEvent;

                        dimLayout.Add(touchLayout);
                        touchLayout.UpdateLayout();
                    }
                }
            }
            else
            {
                // Undimming disposes both layouts, removing the touch handler before its layout
                // goes. The timer is dropped too, so the next dimmed touch starts with a fresh
                // timer.
                EraseUtil.DisposeAndErase(ref dimLayout);
                if (touchLayout != null)
                {
                    touchLayout.TouchEvent -= TouchLayoutTouchEvent;
                }
                EraseUtil.DisposeAndErase(ref touchLayout);
                EraseUtil.DisposeAndEraseTimer(ref keyTimer);
            }
        }
        /// <summary>
        /// Preview/Activation launch에서 사용되는 touch layout는 화면에 출력된 move mode에서 touch를 이상하게 받는 경우가 생겨
        /// Touch Event에서 Back key를 강제로 보냄.
        /// 하지만, Activation launch 화면에서 touch를 잘못 받는 경우, touch event가 여러번 발생하여 key event가 여러번 전달되어
        /// 그것을 방지하기 위해 timer를 이용함, 두번째 touch event는 300ms 이후에 받는다고 가정
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool TouchLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only primary-button presses are acted on, but every touch is consumed because the
            // method always returns true. Example: presses at 0 ms and 100 ms feed one Back key,
            // and a press at 400 ms, after the timer has stopped, feeds another.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    if (keyTimer == null)
                    {
                        keyTimer = new Timer(300);
                        // Returning false from Tick stops the timer after it fires once, so
                        // IsRunning is true only in the 300 ms after the last start.
                        keyTimer.Tick += (keySource, keyEvent) => { return false; };
                    }
                    if (!keyTimer.IsRunning())
                    {
                        // Only a Down key event named XF86Back is injected into the window.
                        Key sendEvent = new Key();
                        sendEvent.State = Key.StateType.Down;
                        sendEvent.KeyPressedName = "XF86Back";

                        Window.Instance.FeedKey(sendEvent);
                    }
                    // Started on every press, including presses that fed no key.
                    keyTimer.Start();
                }
            }
            return true;
        }

        internal int GetLayerCount()
        {
            return layerCount;
        }

        internal bool GetInitState()
        {
            FSLogger.InfoC("isInitState %s1", isInitState ? "T" : "F");
            return isInitState;
        }

        /// <summary>
        /// Returns true only when the row's visibility actually flips; the row tile and every group
        /// tile are then shown or hidden. A call with an unchanged value returns false, but if the
        /// model now has more groups than sectionCount, every group is notified again with the
        /// current state. Example: sectionCount 1, a model with 3 groups, visibility unchanged:
        /// sectionCount becomes 3 and all 3 group tiles get the event, and the next such call does
        /// nothing. With no model the count is -1, so that branch never runs.
        /// </summary>
        internal virtual bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // "row section count from model tree"
            int modelSectionCount = vm?.GetGroupList()?.Count ?? -1;

            if (DisplayedOnScreen != visible)
            {
                DisplayedOnScreen = visible;
                if (DisplayedOnScreen)
                {
                    tile?.InvokeShow();
                }
                else
                {
                    tile?.InvokeHide();
                }

                // Applying ShowHide to section in ContentLayerView 
                NotifyVisibilityChangeToSection(DisplayedOnScreen);

                return true;
            }
            else
            {
                // In this timing, row visibilty state isn't changed. 
                // It means VisibilityChange event is called from other section. 
                // So, check count of section here to prevent missing section event. 
                // This resolves the case that first section stays invisible because it notify event before updating sectionCount to its count
                // To solve, use 'sectionCount' as count of sections registed to ListLayer. 
                if (sectionCount < modelSectionCount)
                {
                    // sectionCount only grows here, so a later drop in the group count triggers
                    // nothing.
                    sectionCount = modelSectionCount;
                    NotifyVisibilityChangeToSection(DisplayedOnScreen);
                }
                return false; ;
            }
        }

        /// <summary>
        /// Applying ShowHide to section
        /// </summary>
        /// <param name="isVisible"></param>
        private void NotifyVisibilityChangeToSection(bool isVisible)
        {
            // Returns quietly when there is no model, no group list, or an empty list. Groups
            // whose Tile is null are skipped through the null-conditional calls.
            var groupList = vm?.GetGroupList();

            if (groupList != null && groupList.Count > 0)
            {
                foreach (var group in groupList)
                {
                    FSLogger.DebugC("%s1 VisibilityChange : %s2", group.Tile?.ID, (isVisible ? "T" : "F"));
                    if (isVisible)
                    {
                        group.Tile?.InvokeShow();
                    }
                    else
                    {
                        group.Tile?.InvokeHide();
                    }
                }
            }
        }

        internal virtual void ReloadView()
        {
        }

        internal void UpdateParent(object parent, int count)
        {
            // layerBg is reparented only when the target is a Layout and either the index or the
            // parent differs. Example: with layerCount 2 under layout A, UpdateParent(A, 2)
            // changes nothing, while UpdateParent(A, 3) unparents layerBg and adds it to A again.
            // A null or non-Layout parent detaches layerBg and clears parentLayout. In every case
            // layerCount ends up equal to count, and layerBg must be non-null.
            using (new CheckTime("UpdateParent"))
            {
                Layout layout = parent as Layout;
                if (layout != null && (layerCount != count || parentLayout != layout))
                {
                    FSLogger.DebugC("Updateparent %d1", count);
                    // change parent as tile
                    ContentLayerBackgroundLayout layoutBg = layout as ContentLayerBackgroundLayout;
                    if (layoutBg != null)
                    {
                        // to prevent camera flash crash, update layout parnet to match with layerBg parent layout
                        // Parent updated in LayerView.SwapIn() before show, ListLayer.SwapIn() after showing the background 
                        try
                        {
                            // Removes the background's current ChildLayout only when it differs
                            // from layerBg and has a non-blank name that FindChildByName resolves.
                            // Errors are logged, and the assignment below still runs.
                            var capturingLayer = layoutBg.ChildLayout;
                            if (capturingLayer != null && capturingLayer != layerBg)
                            {
                                FSLogger.InfoC("Find RemoveChild %s1", capturingLayer.Name);
                                if (!string.IsNullOrWhiteSpace(capturingLayer.Name) && layoutBg.FindChildByName(capturingLayer.Name) is View find)
                                {
                                    layoutBg.Remove(find);
                                    FSLogger.InfoC("RemoveChild - END %s1", find.Name);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("RemoveChild Exception, %s1", e.Message);
                        }
                        // capturing layer is designated to this layer in here, when the parent layout is switched
                        // capturing layer is designated in parentLayout in ContentLayerListView.SwithcParentLayout(), when the projection mode is changed and the list is updated
                        layoutBg.ChildLayout = layerBg;
                    }

                    // Unparenting first takes layerBg out of its previous parent before it is
                    // added to the new one.
                    layerBg.Unparent();
                    parentLayout = layout;
                    parentLayout.Add(layerBg);
                }
                else if (layout == null)
                {
                    layerBg.Unparent();
                    parentLayout = null;
                }
                layerCount = count;
            }
        }

        internal virtual bool HasFocus()
        {
            return false;
        }
        internal int GetTotalChildCount()
        {
            // 0 when there is no model; GetVisibleChildCount below does the same.
            return vm?.GetTotalChildCount() ?? 0;
        }
        internal int GetVisibleChildCount(int groupIndex)
        {
            return vm?.GetVisibleChildCount(groupIndex) ?? 0;
        }
        internal virtual string GetLayerType()
        {
            return VPGUIConfig.DEFAULT_LAYER_TYPE;
        }
        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");

            // Stops observing the model first. Then the dim, touch, timer and background objects
            // are disposed inside the callback passed to FSEventManager.Send, with the touch
            // handler removed before its layout.
            Stop(false);
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                EraseUtil.DisposeAndErase(ref dimLayout);
                if (touchLayout != null)
                {
                    touchLayout.TouchEvent -= TouchLayoutTouchEvent;
                }
                EraseUtil.DisposeAndErase(ref touchLayout);
                EraseUtil.DisposeAndEraseTimer(ref keyTimer);
                EraseUtil.DisposeAndEraseLayout(ref layerBg);
            });
        }



        protected void SetLastFocusIndex(int groupIndex, int itemIndex, int offset)
        {
            // All writes to the three LastFocus properties go through here, because their setters
            // are private.
            FSLogger.InfoC("%s1.SetLastFocusIndex[%d1x%d2]", tag, groupIndex, itemIndex);

            LastFocusGroupIndex = groupIndex;
            LastFocusItemIndex = itemIndex;
            LastFocusOffset = offset;
        }
        public virtual void ScrollStarted()
        {
        }
        public virtual void ScrollFinished()
        {
        }
        public override void Start()
        {
            // Registers this view as a model observer. The constructor calls this, so the view is
            // registered from construction on.
            if (vm != null)
            {
                vm?.AddObserver(this);
            }
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
        }
        public override void Stop(bool keepVM = false)
        {
            // keepVM is not read here; the model is unregistered whenever one is present.
            if (vm != null)
            {
                vm?.RemoveObserver(this);
            }
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni = false)
        {
            // Finds the tile's group and item in the model and records them, keeping the current
            // offset. Returns false if the tile is not found. If it is found but the window is
            // unfocused, it returns true with only the position recorded.
            ListViewModel.Position listPosition = vm.GetPosition(curr);
            if (listPosition != null)
            {
                FSLogger.InfoC("TrySetFocus Group(Tile focusTile, bool withAnimation) %d1, Item %d2", listPosition.Group, listPosition.Item);
                SetLastFocusIndex(listPosition.Group, listPosition.Item, LastFocusOffset);
                if (CurrentState.WindowFocused)
                {
                    return TrySetFocus(SetFocusType.AutoFocus);
                }

                return true;
            }
            return false;
        }

        protected bool GetUrgentLayer()
        {
            // Example: a non-urgent style on an unfocused layer is still urgent when ForcedUrgent
            // is set.
            return StyleData.UrgentLayer || Focused || ForcedUrgent;
        }
        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
        }

        protected virtual void UpdateLayerStyleData()
        {
            StyleData.Update(vm.GetRoot(), ForcedLayerStyle);

            // IsWebAppRow is reset first, so a row whose style no longer contains "webappline"
            // stops being flagged; the match is case-sensitive. The event below carries
            // layerCount, which is -1 if the layer has not been placed.
            vm.IsWebAppRow = false;      // web app row check and initialization
            if (!string.IsNullOrWhiteSpace(StyleData.LayerStyle) && StyleData.LayerStyle.Contains("webappline"))
            {
                vm.IsWebAppRow = true;
            }

            UpdateBackgroundOffset?.Invoke(layerCount, StyleData.LayerHeight, StyleData.ScrollType, StyleData.ScrollOffset);
            UpdateBackgroundColorChip();
        }

        /// <summary>
        /// Collage 등의 layout dim는 데이터에 영향을 받음
        /// </summary>
        /// <returns></returns>
        private bool UpdateBackgroundColorChip()
        {
            // Writes the colour chip only when it differs and returns whether it changed; without
            // a parent it returns false.
            if (parentLayout != null && parentLayout.ThemeBackgroundColorChip != StyleData.BGColorChip)
            {
                parentLayout.ThemeBackgroundColorChip = StyleData.BGColorChip;
                return true;
            }
            return false;
        }
        public virtual bool TryStartMoveMode(int focusedLayerCount)
        {
            return false;
        }
        public override bool RequestMenu(Tile tile)
        {
            return false;
        }
        /// <summary>
        /// send request to ContentLayerListView (DefaultContentListView)
        /// DefaultContentListView will find the parent layer and call RequestMove with the view model corresponding to the DefaultContentListView.
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            // The base layer refuses every move request.
            return false;
        }

        public override bool CancelMoveMode()
        {
            return false;
        }
    }
}
