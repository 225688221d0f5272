/*
 * Hosts one screen of a multi-screen layout: a RelativeLayout cell that holds a virtual-screen
 * component and overlay sub-views (focus guide line, sound banner, description, sound
 * distribution, contextual menu, add/delete guide). These are added and removed in answer to
 * events from its MVScreenViewController. The constructor builds the controller and component and
 * queues InitializeViews. Initialize and Terminate, RegisterHandler and UnRegisterHandler, and
 * DisposeAll and Dispose are paired lifecycle steps. SetToAssigned and SetToReserved move the view
 * between a layout slot and the reserved layer and store the original size and rotation that the
 * description guide reads later. Unit-size changes are pushed to ParentLayout for focus movement,
 * and held back while an animation plays.
 */
using System;

using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.FLUX.Component;
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Models;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace MSView.Views.MVLayout
{
    public partial class MVScreenView : Layout
    {
        /// <summary>
        /// The original position and size come from the layout model in SetToAssigned.
        /// ShowDescriptionView and ChangeDescriptionScreenSize read originalSize.
        /// </summary>
        private MVScreenInfoPositionJson originalPosition;
        private MVScreenInfoSizeJson originalSize;
        /// <summary>
        /// The zone size returned by ScreenSizeManager in SetToAssigned. It is the source of
        /// UnitSizeWidth and UnitSizeHeight and is passed to the description guide.
        /// </summary>
        private MVScreenInfoSizeJson convertSize;

        private MVScreenViewController viewController;
        /// <summary>
        /// Invalid until SetToAssigned runs. Only Portrait changes how the description guide is
        /// sized.
        /// </summary>
        private ScreenRotationType originalRotationType;

        private MVScreenSoundBannerView soundBannerView;
        private MVScreenFocusView focusView;
        private MVScreenDescriptionView descriptionView;
        private MVScreenSoundDistributionView soundDistributionView;
        private MVScreenContextualMenuView contextualMenuView;
        private MVScreenAddDeleteGuideView addDeleteGuideView;

        /// <summary>
        /// Created in the constructor and set to null by DisposeAll. Methods other than DisposeAll
        /// use it directly, so they must run before DisposeAll.
        /// </summary>
        private VirtualScreenComponent vsComponent;
        private TapGestureDetector tapGestureDetector;
        /// <summary>
        /// Makes InitializeViews run its body once, even though both the constructor's queued call
        /// and Initialize call it.
        /// </summary>
        private bool isInitializeViewsDone = false;

        /// <summary>
        /// This is used to support focus move between the screens.
        /// </summary>
        public Layout ParentLayout { get; set; }
        /// <summary>
        /// Null when there is no view controller.
        /// </summary>
        public IMVScreenViewVSModel VSViewModel { get { return viewController?.GetVSModel(); } }

        /// <summary>
        /// Sound Banner View Positioning by setVolumeGuidePosition.
        /// </summary>
        public VolumeGuidePositionType SoundBannerViewPosition { get; set; } = VolumeGuidePositionType.InsideTopCenter;
        /// <summary>
        /// Menu Positioning by setMenuPosition.
        /// Default is InsideBottom(Bottom Center).
        /// </summary>
        public MenuPositionType MenuPosition { get; set; } = MenuPositionType.InsideBottom;


        public MVScreenView(ScreenInfo screenInfo, MSView.Controls.Screen.EnumVSName vsName, int rscID) : base(LayoutTypes.RelativeLayout)
        {
            Name = "[" + vsName.ToString() + "]";

            BackgroundColor = Color.Transparent;
            LayoutParam.Align = Aligns.Center;

            originalPosition = new MVScreenInfoPositionJson();
            originalSize = new MVScreenInfoSizeJson();
            originalRotationType = ScreenRotationType.Invalid;

            viewController = new MVScreenViewController(screenInfo, vsName, rscID);
            // Queued on FSEventManager instead of called inline. Because of the
            // isInitializeViewsDone guard, a later call from Initialize does nothing if this has
            // already run.
            FSEventManager.Send(o =>
            {
                InitializeViews();
            }, null, FSEventManager.Priority.Imidiately);

            // Needs the controller created just above, since the component is bound to the VSID of
            // the controller's model.
            vsComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", viewController.GetVSModel().VSID, MVLayoutConfig.VSComponentStateName, false);
            vsComponent.Name = String.Format("VSComponent{0}", (int)screenInfo);
            // Removed only in DisposeAll, not in UnRegisterHandler.
            vsComponent.SizeChangedFinished += OnSizeChanged;

            vsComponent.PointingBehavior = PointingBehaviorMode.Allow;
            vsComponent.InputEnabler["Touch"] = true;
            vsComponent.InputEnabler["Tap"] = true;
            vsComponent.InputEnabler["TouchLongPress"] = true;

            vsComponent.AutoUpdateLayoutWindowResized = false;
            // Starts from the pixel-shift config value. Initialize and Terminate switch it on and
            // off when that config is set.
            vsComponent.ScreenSaverEnabled = CommonConfig.IsMenuItemPixelShiftSupport;
            vsComponent.InnerLineVisible = false;

            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.SetMaximumTapsRequired(2);

            // The component is added as the first child before the first UpdateLayout.
            AddDefaultViews();
            UpdateLayout();
        }

        /// <summary>
        /// The size handler is detached before Unparent and Dispose. The null check turns a second
        /// call into a no-op.
        /// </summary>
        internal void DisposeAll()
        {
            FSLogger.Error("DisposeApp");
            if (vsComponent != null)
            {
                vsComponent.SizeChangedFinished -= OnSizeChanged;
                vsComponent.Unparent();
                vsComponent.Dispose();
                vsComponent = null;
            }
        }
        /// <summary>
        /// The controller is initialised before the sub-views. Each call adds another
        /// AnimationFinished subscription, so it must be paired with Terminate.
        /// </summary>
        internal void Initialize()
        {
            viewController.Initialize();
            InitializeViews();

            if(CommonConfig.IsMenuItemPixelShiftSupport)
            {
                vsComponent.ScreenSaverEnabled = true;
            }
            VirtualScreenComponentManager.Instance.AnimationFinished += OnFinishedAnimation;
        }

        internal void Terminate()
        {
            if (CommonConfig.IsMenuItemPixelShiftSupport)
            {
                vsComponent.ScreenSaverEnabled = false;
            }

            VirtualScreenComponentManager.Instance.AnimationFinished -= OnFinishedAnimation;
        }

        /// <summary>
        /// The controller registers its own handlers before this view subscribes to its events. The
        /// tap detector is attached to the component before its Detected handler is added. Each
        /// call adds another set of handlers, so pair it with UnRegisterHandler.
        /// </summary>
        internal void RegisterHandler()
        {
            viewController.RegisterHandler();
            viewController.FocusViewEvent += OnFocusViewEvent;
            viewController.SoundBannerViewEvent += OnSoundBannerViewEvent;
            viewController.ContextualMenuViewEvent += OnContextualMenuViewEvent;
            viewController.SoundDistributionEvent += OnSoundDistributionViewEvent;
            viewController.DescriptionViewEvent += OnDescriptionViewEvent;
            viewController.HideScreenSaverViewEvent += OnHideScreenSaverViewEvent;
            viewController.PlayAnimationEvent += OnPlayAnimationEvent;
            viewController.LayoutSyncUpdateDoneEvent += OnLayoutSyncUpdateDoneEvent;
            viewController.HighContrastEvent += OnHighContrastEvent;
            viewController.AddDeleteGuideViewEvent += OnAddDeleteGuideViewEvent;

            vsComponent.LongPressExecute += OnMouseLongEvent;
            tapGestureDetector.Attach(vsComponent);
            tapGestureDetector.Detected += OnMouseDetected;
        }

        /// <summary>
        /// Unsubscribes in the reverse role of RegisterHandler: the view's handlers are removed
        /// before the controller unregisters, and the detector is detached from every view.
        /// </summary>
        internal void UnRegisterHandler()
        {
            viewController.FocusViewEvent -= OnFocusViewEvent;
            viewController.SoundBannerViewEvent -= OnSoundBannerViewEvent;
            viewController.ContextualMenuViewEvent -= OnContextualMenuViewEvent;
            viewController.SoundDistributionEvent -= OnSoundDistributionViewEvent;
            viewController.DescriptionViewEvent -= OnDescriptionViewEvent;
            viewController.HideScreenSaverViewEvent -= OnHideScreenSaverViewEvent;
            viewController.PlayAnimationEvent -= OnPlayAnimationEvent;
            viewController.LayoutSyncUpdateDoneEvent -= OnLayoutSyncUpdateDoneEvent;
            viewController.HighContrastEvent -= OnHighContrastEvent;
            viewController.AddDeleteGuideViewEvent -= OnAddDeleteGuideViewEvent;
            viewController.UnRegisterHandler();

            vsComponent.LongPressExecute -= OnMouseLongEvent;
            tapGestureDetector.Detected -= OnMouseDetected;
            tapGestureDetector.DetachAll();
        }

        private void InitializeViews()
        {
            FSLogger.Info("InitializeViews START");
            if (isInitializeViewsDone == true)
            {
                return;
            }
            // Each sub-view is created only if still null, so a view created earlier (such as
            // descriptionView from ShowDescriptionView) is kept.
            if (soundBannerView == null)
            {
                // The banner takes the screen position current at creation. Later changes reach it
                // through UpdateScreenPosition.
                soundBannerView = new MVScreenSoundBannerView(viewController.MyPosition);
            }
            if (soundDistributionView == null)
            {
                soundDistributionView = new MVScreenSoundDistributionView();
            }
            if (focusView == null)
            {
                focusView = new MVScreenFocusView();
            }
            if (contextualMenuView == null)
            {
                // The contextual menu comes from the factory property rather than being
                // constructed here.
                contextualMenuView = MVScreenViewFactory.ContexutalMenuView;
            }
            if (descriptionView == null)
            {
                descriptionView = new MVScreenDescriptionView();
            }
            if (addDeleteGuideView == null)
            {
                addDeleteGuideView = new MVScreenAddDeleteGuideView();
            }

            isInitializeViewsDone = true;
            FSLogger.Info("InitializeViews END");
        }

        private void UpdateScreenPosition(MVScreenPosition screenInfo)
        {
            // The null check covers SetToAssigned or SetToReserved running before the banner has
            // been created.
            soundBannerView?.UpdatePosition(screenInfo);
        }

        private void OnSizeChanged(object sender, ContainerComponent.SizeChangedFinishedArgs e)
        {
            FSLogger.Error(String.Format("Screen[{0}] SizeChanged {1} : {2} : Current [{3}:{4}]",
                viewController.GetScreenInfo(), e.UnitSize.Width, e.UnitSize.Height, UnitSizeWidth, UnitSizeHeight));
            // Acts only on a real change: if the current size is 2x1 and the event reports 2x1,
            // nothing happens. During an animation the new size is stored but the parent layout is
            // not updated.
            if(UnitSizeWidth != e.UnitSize.Width || UnitSizeHeight != e.UnitSize.Height)
            {
                UnitSizeWidth = e.UnitSize.Width;
                UnitSizeHeight = e.UnitSize.Height;
                if(isPlayingAnimation == false)
                {
                    UpdateParentLayout();
                }
            }
        }

        /// <summary>
        /// Does nothing while ParentLayout is null, which SetToReserved sets.
        /// </summary>
        private void UpdateParentLayout()
        {
            // This is to support focus move between the screens.
            if(ParentLayout != null)
            {
                // The parent is kept one unit larger in each direction: a 2x1 screen makes the
                // parent 3x2. The grandparent is then laid out again if it is a Layout.
                ParentLayout.UnitSizeWidth = UnitSizeWidth + 1; // For focus tab UI
                ParentLayout.UnitSizeHeight = UnitSizeHeight + 1;   // For focus tab UI
                FSLogger.Error(String.Format("ParentLayout w:[{0}] h:[{1}]", ParentLayout.UnitSizeWidth, ParentLayout.UnitSizeHeight));
                ParentLayout.UpdateLayout();

                Layout parent = ParentLayout.GetParent() as Layout;
                if(parent != null)
                {
                    parent.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Raises, in order, ParentLayout within its parent, then the grandparent within its own
        /// parent, and finally this view within ParentLayout. Without a ParentLayout, only this
        /// view is raised.
        /// </summary>
        private void RaiseCurrentParentLayout()
        {
            if (ParentLayout != null)
            {
                ParentLayout.RaiseToTop();
                Layout parent = ParentLayout.GetParent() as Layout;
                if (parent != null)
                {
                    parent.RaiseToTop();
                }
            }
            RaiseToTop();
        }

        /// <summary>
        /// An empty screen reads out the description guide text, and any other screen reads out the
        /// volume level. A null sub-view adds nothing, because concatenating null yields an empty
        /// string.
        /// </summary>
        internal string GetTTSString()
        {
            string str = "";
            if (Singleton<ScreenListManager>.GetInstance().IsScreenEmpty(viewController.MyPosition))
            {
                str += descriptionView?.GetGuideText();
            }
            else
            {
                str += soundBannerView?.GetVolumeLevel();
            }
            return str;
        }

        private void AddDefaultViews()
        {
            Add(vsComponent);
        }

        /// <summary>
        /// Dispose calls this. Several of the Hide methods use their sub-view without a null check,
        /// so InitializeViews must have run first.
        /// </summary>
        public void HideSubViews()
        {
            HideFocusGuideLine();
            HideSoundBannerView();
            HideDescriptionView();
            HideSoundDistributionView();
            HideContextualMenuView();
            HideAddDeleteGuideView();
        }

        public void SetToAssigned(ScreenInfo screenInfo, MVLayoutStyleJson model)
        {
            // model.ScreenInfo must contain screenInfo.
            MVScreenInfoJson screenModel = model.ScreenInfo[screenInfo];
            originalPosition = screenModel.position;
            originalSize = screenModel.size;
            originalRotationType = screenModel.ScreenRotationType;
            FSLogger.Error(String.Format("SetToAssigned[{0}] [{1}] : [{2}, {3}] : [{4}, {5}]",
                screenInfo, Name, screenModel.position.X, screenModel.position.Y, screenModel.size.Width, screenModel.size.Height));
            SoundBannerViewPosition = VolumeGuidePosition.GetPosition(model, screenInfo);
            MenuPosition = MenuGuidePosition.GetPosition(model, screenInfo);
            // The controller's screen info is updated before UpdateScreenPosition, because
            // MyPosition is read from the controller.
            viewController.UpdateScreenInfo(screenInfo);
            UpdateScreenPosition(viewController.MyPosition);

            Singleton<ScreenSizeManager>.GetInstance().GetZoneSize(screenInfo, model, out convertSize);
            // The unit size comes from the converted zone size, not from the original model size
            // stored above.
            UnitSizeWidth = (int)convertSize.Width;
            UnitSizeHeight = (int)convertSize.Height;
            viewController.UpdateDescriptionView();

            FSLogger.Error(String.Format("SetToAssigned[{0}] [{1}] END: [{2}, {3}] : [{4}, {5}]",
                screenInfo, Name, screenModel.position.X, screenModel.position.Y, UnitSizeWidth, UnitSizeHeight));
        }

        /// <summary>
        /// Parks the view in the reserved layer as a one-unit-wide cell at column (int)screenInfo.
        /// It is two units tall when terminating and one unit otherwise.
        /// </summary>
        public void SetToReserved(ScreenInfo screenInfo, bool isTerminate = false)
        {
            FSLogger.Error(String.Format("SetToReserved[{0}] [{1}] : {2}, {3}",
                screenInfo, Name, originalSize.Width, originalSize.Height));

            viewController.UpdateScreenInfo(screenInfo);
            UpdateScreenPosition(viewController.MyPosition);
            UnitPositionX = (int)screenInfo;
            UnitPositionY = 0;
            if (isTerminate)
            {
                UnitSizeWidth = 1;
                UnitSizeHeight = 2;
            }
            else
            {
                UnitSizeWidth = 1;
                UnitSizeHeight = 1;
            }

            vsComponent.Size = new Size(1.0f, 1.0f);
            // The component shrinks to 1x1 and sits at X = 2 × screen index, so screens 0, 1 and 2
            // land at X 0, 2 and 4.
            vsComponent.Position = new Position((int)screenInfo * 2, 0.0f, 0.0f);
            // With ParentLayout cleared, later size changes do not touch the slot this view left.
            ParentLayout = null;
            // This view is added to the Reserved layer, then hidden after the final UpdateLayout.
            Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Reserved).Add(this);
            MVScreenViewFactory.ContexutalMenuView.Terminate();
            UpdateLayout();
            Hide();
        }

        /// <summary>
        /// Unlike OnSizeChanged, this updates the parent even while an animation is playing.
        /// </summary>
        public void ChangeScreenSize(int width, int height)
        {
            FSLogger.Error(String.Format("[{0}] ChangeScreenSize : {1}, {2}", viewController.GetScreenInfo(), width, height));
            UnitSizeWidth = width;
            UnitSizeHeight = height;
            UpdateParentLayout();   // for focus move between the screens.
        }

        public void SetVSComponentRaiseToTop()
        {
            FSLogger.Error(String.Format("[{0}] SetVSComponentRaiseToTop START", viewController.GetScreenInfo()));
            vsComponent.RaiseToTop();   // When screen orientation is changed, need to RaiseToTop again.
            FSLogger.Error(String.Format("[{0}] SetVSComponentRaiseToTop END", viewController.GetScreenInfo()));
        }

        private void OnMouseLongEvent(object sender, Component.LongPressExecuteEventArgs e)
        {
            viewController.ChangeControlModeOnByMouseEvent();
        }

        /// <summary>
        /// A single tap from any source other than the touchpad counts as a click. A double tap
        /// from any source switches control mode. A single touchpad tap is ignored.
        /// </summary>
        private void OnMouseDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            var detectedView = e.View;
            if (detectedView != null)
            {
                FSLogger.Error(String.Format("[{0}", e.TapGesture.NumberOfTaps));
                if (e.TapGesture.NumberOfTaps == 1 && e.TapGesture.SourceData != (Gesture.SourceDataType)(Tizen.TV.NUI.Control.SourceDataType.TouchPad))
                {
                    viewController.MouseClickEvent();
                }
                else if(e.TapGesture.NumberOfTaps == 2)
                {
                    viewController.ChangeControlModeOnByMouseEvent();
                }
            }
        }

        private void OnHideScreenSaverViewEvent()
        {
            FSLogger.Error(String.Format("[{0}] OnHideScreenSaverViewEvent", viewController.GetScreenInfo()));
            vsComponent.HideScreenSaver();
        }

        private void OnDescriptionViewEvent(MVScreenSubViewEvent eventType, DescriptionGuideType contentType)
        {
            FSLogger.Error(String.Format("[{0}] OnDescriptionViewEvent Type:{1}, ScreenContentType:{2}", viewController.MyPosition, eventType, contentType));
            if (eventType == MVScreenSubViewEvent.Show)
            {
                ShowDescriptionView(contentType);
            }
            else if (eventType == MVScreenSubViewEvent.Hide)
            {
                HideDescriptionView();
            }
        }

        /// <summary>
        /// Returns early while an animation plays, so the guide is never shown mid-move. The view
        /// is created on demand, and its portrait width is adjusted before it is added and shown.
        /// </summary>
        private void ShowDescriptionView(DescriptionGuideType type)
        {
            FSLogger.Error(String.Format("[{0}] ShowDescriptionView", viewController.MyPosition));
            if(isPlayingAnimation)
            {
                FSLogger.Error("Skip to show while playing animation");
                return;
            }

            if (descriptionView == null)
            {
                descriptionView = new MVScreenDescriptionView();
            }

            if(originalRotationType == ScreenRotationType.Portrait)
            {
                FSLogger.Error(String.Format("[{0}] ShowDescriptionView : It's Portrait screen. Change screen width for description guide.", viewController.MyPosition));
                ChangeDescriptionScreenSize();
            }
            AddView(descriptionView);
            descriptionView.ShowDescriptionGuide(viewController.MyPosition, type, originalSize, convertSize);
            UpdateLayout();
        }

        /// <summary>
        /// Changes the width only when the original size is below 64x59 and the receive zone is
        /// 1920x1080. For example, an original 30x45 gives width 45 / 9 × 16 = 80, while the height
        /// keeps the current UnitSizeHeight. In any other case nothing changes.
        /// </summary>
        private void ChangeDescriptionScreenSize()
        {
            int receiveZoneWidth, receiveZoneHeight;

            Singleton<ScreenSizeManager>.GetInstance().GetReceiveZoneSize(viewController.MyPosition, out receiveZoneWidth, out receiveZoneHeight);
            if (originalSize.Width < 64 && originalSize.Height < 59 && receiveZoneWidth == 1920 && receiveZoneHeight == 1080)
            {
                int decriptionScreenWidth = (int)(originalSize.Height / 9.0f * 16.0f);
                FSLogger.Error(String.Format("[{0}] GetDecriptionScreenWidth : Change width {1} -> {2}", viewController.MyPosition, originalSize.Width, decriptionScreenWidth));
                ChangeScreenSize(decriptionScreenWidth, UnitSizeHeight);
            }
        }

        private void HideDescriptionView()
        {
            FSLogger.Error(String.Format("[{0}] HideDescriptionView", viewController.MyPosition));
            // The null check allows hiding before the view has ever been created.
            if (descriptionView != null)
            {
                descriptionView.HideDescriptionGuide();
                Remove(descriptionView);
            }
        }

        /// <summary>
        /// Show starts the time-in guide line and, when pixel shift is supported, hides the screen
        /// saver. Update starts the time-out line. Any other event type hides the line.
        /// </summary>
        private void OnFocusViewEvent(MVScreenSubViewEvent eventType)
        {
            FSLogger.Error(String.Format("[{0}] OnFocusViewEvent - Type{1}", viewController.MyPosition, eventType));
            if (eventType == MVScreenSubViewEvent.Show)
            {
                TimeInFocusGuideLine();
                if(CommonConfig.IsMenuItemPixelShiftSupport)
                {
                    vsComponent.HideScreenSaver();
                }
            }
            else if (eventType == MVScreenSubViewEvent.Update)
            {
                TimeOutFocusGuideLine();
            }
            else
            {
                HideFocusGuideLine();
            }
        }

        private void TimeInFocusGuideLine()
        {
            FSLogger.Error(String.Format("[{0}] TimeInFocusGuideLine [{1}]", viewController.MyPosition, Name));
            AddView(focusView);
            focusView.TimeInFocusGuideLine();
            // Raising the guide line keeps it above overlays that were added earlier.
            focusView.RaiseToTop();
            UpdateLayout();
        }

        private void HideFocusGuideLine()
        {
            FSLogger.Error(String.Format("[{0}] HideFocusGuideLine [{1}]", viewController.GetScreenInfo(), Name));
            focusView.HideFocusGuideLine();
            Remove(focusView);
        }

        private void TimeOutFocusGuideLine()
        {
            FSLogger.Error(String.Format("[{0}] TimeOutFocusGuideLine [{1}]", viewController.GetScreenInfo(), Name));
            // The time-out guide is skipped during an animation, while the time-in guide is not.
            if (isPlayingAnimation)
            {
                FSLogger.Error("Skip to time-out focus guide line.");
                return;
            }

            AddView(focusView);
            focusView.TimeOutFocusGuideLine();
            UpdateLayout();
        }

        private void OnSoundBannerViewEvent(SoundBannerData soundBannerData, MVScreenSubViewEvent eventType,
            SoundBannerConstants.UpdateReason updateReason, bool justShow)
        {
            FSLogger.Error(String.Format("[{0}] OnSoundBannerViewEvent - Screen:{1}, Type{2}", viewController.MyPosition, soundBannerData?.CurrentScreen, eventType));
            // When justShow is true, the banner is shown again without new data. Event types other
            // than Show, Hide and Update are ignored.
            if (eventType == MVScreenSubViewEvent.Show)
            {
                if(justShow == true)
                {
                    JustShowSoundBannerView();
                }
                else
                {
                    ShowSoundBannerView(soundBannerData);
                }
            }
            else if (eventType == MVScreenSubViewEvent.Hide)
            {
                HideSoundBannerView();
            }
            else if (eventType == MVScreenSubViewEvent.Update)
            {
                UpdateSoundBannerView(soundBannerData, updateReason);
            }
        }

        private void ShowSoundBannerView(SoundBannerData soundBannerData)
        {
            FSLogger.Error(String.Format("[{0}] ShowSoundBannerView {1} {2}", viewController.MyPosition, Name, SoundBannerViewPosition));
            AddView(soundBannerView);
            // The banner is positioned before ShowView, using the value set by SetToAssigned.
            soundBannerView.UpdateSoundBannerPosition(SoundBannerViewPosition);
            soundBannerView.ShowView(soundBannerData);
            UpdateLayout();
        }

        private void HideSoundBannerView()
        {
            FSLogger.Error(String.Format("[{0}] HideSoundBannerView {1} {2}", viewController.MyPosition, Name, SoundBannerViewPosition));
            // The banner is removed from the layout before HideView, the reverse of the order used
            // for the other sub-views.
            Remove(soundBannerView);
            soundBannerView.HideView();
        }

        private void UpdateSoundBannerView(SoundBannerData soundBannerData, SoundBannerConstants.UpdateReason updateReason)
        {
            FSLogger.Error(String.Format("[{0}] UpdateSoundBannerView {1} {2}", viewController.MyPosition, Name, SoundBannerViewPosition));
            soundBannerView.Update(soundBannerData, updateReason);
        }

        private void JustShowSoundBannerView()
        {
            FSLogger.Error(String.Format("[{0}] JustShowSoundBannerView {1} {2} visibility : {3}", viewController.MyPosition, Name, SoundBannerViewPosition, soundBannerView.Visibility));
            AddView(soundBannerView);
            soundBannerView.ShowView();
            UpdateLayout();
        }

        private void OnSoundDistributionViewEvent(MVScreenSubViewEvent eventType, SoundDistributionViewType soundDistributionType = SoundDistributionViewType.Guide, int data = 0)
        {
            FSLogger.Error(String.Format("[{0}] OnSoundDistributionViewEvent - Type{1}", viewController.MyPosition, eventType));
            // Any event other than Show or Hide is treated as a volume update, with data as the
            // volume.
            if (eventType == MVScreenSubViewEvent.Show)
            {
                ShowSoundDistributionView(soundDistributionType);
            }
            else if (eventType == MVScreenSubViewEvent.Hide)
            {
                HideSoundDistributionView();
            }
            else
            {
                UpdateSoundDistributionVolume(soundDistributionType, data);
            }
        }

        private void ShowSoundDistributionView(SoundDistributionViewType type)
        {
            AddView(soundDistributionView);
            soundDistributionView.ShowSoundDistributionView(type, viewController.GetScreenInfo());
            UpdateLayout();
        }

        private void HideSoundDistributionView()
        {
            soundDistributionView.HideAll();
            Remove(soundDistributionView);
        }

        private void UpdateSoundDistributionVolume(SoundDistributionViewType soundDistributionType, int volume)
        {
            soundDistributionView.UpdateVolume(soundDistributionType, volume);
            UpdateLayout();
        }

        private void OnContextualMenuViewEvent(MVScreenSubViewEvent eventType, MVState state)
        {
            FSLogger.Error(String.Format("[{0}] OnContextualMenuViewEvent - Type{1}", viewController.MyPosition, eventType));
            // Only Show and Hide are handled.
            if (eventType == MVScreenSubViewEvent.Show)
            {
                ShowContextualMenuView(state);
            }
            else if (eventType == MVScreenSubViewEvent.Hide)
            {
                HideContextualMenuView();
            }
        }

        private void ShowContextualMenuView(MVState currentState)
        {
            FSLogger.Error(String.Format("[{0}] ShowContextualMenuView [{1}]", viewController.MyPosition, Name));
            AddView(contextualMenuView);
            // The menu controls are updated before the menu is shown, and it is then laid out with
            // this screen's unit size and MenuPosition.
            contextualMenuView.UpdateContextualMenuControls(viewController.GetScreenInfo(), currentState);
            contextualMenuView.ShowContextualMenuView();
            contextualMenuView.UpdateContextualMenu(viewController.GetScreenInfo(), currentState, UnitSizeWidth, UnitSizeHeight, MenuPosition);
            contextualMenuView.RaiseToTop();

            // For sizes the menu reports as a raise case, the whole chain from ParentLayout up is
            // raised too. Focus then moves to the menu.
            if (contextualMenuView.IsRaiseTopCase(UnitSizeWidth, UnitSizeHeight))
            {
                RaiseCurrentParentLayout();
            }
            FocusManager.Instance.SetCurrentFocusView(contextualMenuView);
            UpdateLayout();
        }

        private void HideContextualMenuView()
        {
            FSLogger.Error(String.Format("[{0}] HideContextualMenuView [{1}]", viewController.GetScreenInfo(), Name));
            // A menu that is not a child of this view, checked by name, is still hidden but is not
            // removed and does not trigger a relayout.
            if (FindChildByName(contextualMenuView.Name) == null)
            {
                FSLogger.Error("ContextualMenuView is not included in the parent view.");
                contextualMenuView.HideContextualMenuView();
                return;
            }

            Remove(contextualMenuView);
            contextualMenuView.HideContextualMenuView();
            UpdateLayout();
        }

        private void DisposeContextualMenuView(DisposeTypes type)
        {
            contextualMenuView.DisposeAll(type);
        }

        private void OnAddDeleteGuideViewEvent(MVScreenSubViewEvent eventType, string iconPath)
        {
            FSLogger.Error(String.Format("[{0}] OnAddDeleteGuideViewEvent - Type{1}", viewController.MyPosition, eventType));
            if (eventType == MVScreenSubViewEvent.Show)
            {
                ShowAddDeleteGuideView(iconPath);
            }
            else
            {
                HideAddDeleteGuideView();
            }
        }

        private void ShowAddDeleteGuideView(string iconPath)
        {
            AddView(addDeleteGuideView);
            addDeleteGuideView.ShowView(iconPath);
            UpdateLayout();
        }

        private void HideAddDeleteGuideView()
        {
            addDeleteGuideView.HideView();
            Remove(addDeleteGuideView);
        }

        private void DisposeAddDeleteGuideView(DisposeTypes type)
        {
            addDeleteGuideView.DisposeAll(type);
        }

        private void OnHighContrastEvent(bool highContrast)
        {
            FSLogger.Error(String.Format("[{0}] OnHighContrastEvent [{1}],[{2}]", viewController.GetScreenInfo(), Name, highContrast));
            UpdateViewsHighContrast(highContrast);
        }

        /// <summary>
        /// Only the sound distribution view and the focus view react to high contrast.
        /// </summary>
        private void UpdateViewsHighContrast(bool highContrast)
        {
            soundDistributionView.UpdateSoundDistributionGuideView(highContrast, viewController.GetScreenInfo());
            focusView.UpdateFocusGuideLine(highContrast);
        }

        /// <summary>
        /// Sub-views are hidden and removed before the menu and the guide are disposed and the base
        /// view is released.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(String.Format("Dispose {0} {1}", Name, type));
            HideSubViews();

            DisposeContextualMenuView(type);
            DisposeAddDeleteGuideView(type);

            base.Dispose(type);
        }

        private void AddView(View view)
        {
            // Duplicates are detected by Name, not by reference, so repeated Show events never add
            // the same sub-view twice. A different view with the same Name would also be skipped.
            if(FindChildByName(view.Name) != null)
            {
                FSLogger.Error(view.Name + " is already added.");
            }
            else
                Add(view);
        }
    }
}
