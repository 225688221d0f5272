/*
 * Shows a home-screen video tile that plays the current source and, while focused, widens and
 * overlays a title, two subtitles and a progress bar, with an optional source logo. The entity's
 * UI JSON is parsed twice. UpdateView caches the texts, the logo type and the view size.
 * UpdateVideoController packs the extension's source settings into a HomeVideoSourceData and hands
 * it to a HomeVideoController. The controller reports source state changes back through
 * OnHomeVideoSourceStateChanged, which reruns Update on the main thread. Focus registers the media
 * control callback and shows the overlay, and unfocus undoes both.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.TVService.Types;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeVideoView : VPVideoView
    {

        /// <summary>
        /// CLASS_ID
        /// </summary>
        public static readonly string CLASS_ID = "HomeVideoPreview";

        /// <summary>
        /// Returned unchanged by Doxygen.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display current broadcast with detail information.";

        // Static Info view
        private static Layout infoBaseLayout = null;
        /// <summary>
        /// These overlay parts are static, so CreateInfoLayout builds them once and every instance
        /// of this class then reuses the same objects. Each instance re-adds infoBaseLayout to its
        /// own media when it shows the overlay and removes it when it hides it.
        /// </summary>
        private static Layout infoLayout = null;
        private static Layout textLayout = null;
        private static Layout subLayout = null;
        private static TextBox title = null;
        private static TextBox subtitle1 = null;
        private static TextBox subtitle2 = null;

        /// <summary>
        /// Thin strip along the bottom of infoLayout that holds progressBar.
        /// </summary>
        private static Layout progressLayout = null;

        /// <summary>
        /// Logo parts are per instance: ShowLogoLayout builds them anew on each call, and
        /// HideLogoLayout disposes them and sets the fields back to null.
        /// </summary>
        private Layout logoBaseLayout = null;
        private Layout logoLayout = null;
        private ImageBox sourceIcon = null;
        private UIPlate sourceBg = null;

        /// <summary>
        /// Set by UpdateLogo from the extension, and null whenever no icon URL is given.
        /// </summary>
        private string sourceIconUrl = null;

        /// <summary>
        /// Chosen by UpdateLogo and read by ShowLogoLayout, where None means no logo is drawn.
        /// </summary>
        private SourceType sourceType = SourceType.None;



        /// <summary>
        /// Last real state reported by the controller. It never holds Update, because that value
        /// only asks for a refresh and leaves the stored state as it was. GetViewDataForSourceState
        /// reads it to pick icons and messages.
        /// </summary>
        private HomeVideoSourceState sourceState = HomeVideoSourceState.None;

        // Animation
        private Timer showMorphingTimer = null;
        /// <summary>
        /// Set once the morph timer has resized media to the focused width. While it is true,
        /// UpdateView leaves the view size alone so a data refresh cannot shrink a focused tile.
        /// OnUnfocused clears it.
        /// </summary>
        private bool applyMorphing = false;

        /// <summary>
        /// Last parsed extension, overwritten by both UpdateView and UpdateVideoController.
        /// ShowInfoLayout later reads info_display and progress data from it.
        /// </summary>
        private VideoViewExtension extension = null;
        /// <summary>
        /// Texts are cached per instance and copied into the shared TextBoxes only in
        /// ShowInfoLayout, so the overlay shows the focused instance's own text.
        /// </summary>
        private string titleText;

        private string subtitle1Text;

        private string subtitle2Text;
        // Controller
        private HomeVideoController videoController = null;
        /// <summary>
        /// Wraps SetMediaControl. It is built in CreateHomeVideoController but registered with the
        /// controller only while the tile is focused.
        /// </summary>
        private VideoControlCallback videoControlCallback = null;
        /// <summary>
        /// Kept in a field so Destroy can null it. A state-change refresh queued from another
        /// thread checks it and returns without updating once the view is destroyed.
        /// </summary>
        private HomeVideoSourceStateChanged videoSourceStateChangedCallback = null;




        /// <summary>
        /// Selects the logo layout. UpdateLogo assigns None, STB, TV or TVPlus.
        /// </summary>
        private enum SourceType
        {
            None,
            STB,
            TV,
            TVPlus,
            ExternalSource,
        }



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="classId"></param>
        /// <param name="instanceId"></param>
        public VPHomeVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // Prefixes the label the base constructor set, so this class's log lines carry "Home"
            // in front.
            label = "Home" + label;
            FSLogger.DebugC($"[{label}]");
        }

        /// <summary>
        ///  This ViewPlugin is used to display current broadcast with detail information.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="instanceId"></param>
        /// <returns></returns>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            // Factory that always passes CLASS_ID as the class id. The new modifier hides the base
            // Alloc, so callers of this type get this subclass.
            return new VPHomeVideoView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Creates required child objects and attaches it to the layout.
        /// </summary>
        /// <param name="myView"></param>
        /// <param name="entity"></param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC($"[{label}] Create: {ClassID} - {InstanceID}");
            using (CheckTime checkTime = new CheckTime($"[{label}] Create"))
            {
                // The base setup runs first, because the steps below use media and MyFluxView,
                // which this class never assigns itself.
                base.Create(myView, entity);

                checkTime.Check("textTile creation start");
                // view
                myView.Add(media);
                checkTime.Check("textTile creation end");
                // focus line type
                FocusLine = FocusLineEffect.Wrap;
                // The controller must exist before UpdateView. UpdateView hands the source data to
                // it through videoController?.SetSourceData, and without a controller that data
                // would be silently skipped.
                CreateHomeVideoController();
                UpdateView(entity);
            }
        }

        /// <summary>
        /// Terminates the ViewPlugin, removing all children from the display list.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC($"[{label}]");
            // Callbacks are unregistered before the controller is disposed. Nulling
            // videoSourceStateChangedCallback makes any refresh already queued by
            // OnHomeVideoSourceStateChanged return early.
            videoController?.UnregisterVideoControlCallback();
            videoControlCallback = null;
            videoController?.UnregisterHomeVideoSourceStateChanged();
            videoSourceStateChangedCallback = null;
            videoController?.Dispose();
            // Timer cleanup is posted with urgent priority. The Tick handler is detached before
            // disposal so ShowMorphingTimerTick is no longer invoked for this view.
            FSEventManager.Send((o) =>
            {
                using (new CheckTime("Dispose"))
                {
                    if (showMorphingTimer != null)
                    {
                        showMorphingTimer.Tick -= ShowMorphingTimerTick;
                    }
                    EraseUtil.DisposeAndEraseTimer(ref showMorphingTimer);
                }
            }, null, FSEventManager.Priority.urgent);
            base.Destroy();
        }

        /// <summary>
        ///  Handles focused event
        /// </summary>
        /// <param name="notifyEvent"></param>
        public override void OnFocused(bool notifyEvent = true)
        {


            FSLogger.DebugC($"[{label}] {ClassID} - {InstanceID}");


            if (videoController != null)
            {
                // The media control callback is active only between focus and unfocus, and
                // OnUnfocused unregisters it.
                videoController.RegisterVideoControlCallback(videoControlCallback);
            }
            base.OnFocused(notifyEvent);
            // The overlay is shown right away only if the tile is already at least the focused
            // width. For example, with viewSize.Width 400 and a focused width of 600, it is left
            // to ShowMorphingTimerTick after the morph.
            if (viewSize.Width >= GetFocusedWidth())
                ShowInfoLayout(viewSize.Width);
            // title is null until some instance has run CreateInfoLayout, hence the
            // null-conditional call.
            title?.SetFocus();
            if (videoController != null)
            {
                videoController.OnFocused();
            }
            else
            {
                FSLogger.ErrorC($"videoController is null. [{label}] {ClassID} - {InstanceID}");
            }
        }

        /// <summary>
        ///  Handles unfocused event
        /// </summary>
        /// <param name="selected"></param>
        /// <param name="notifyEvent"></param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC($"[{label}] {ClassID} - {InstanceID} ");
            // Unfocus first stops a pending morph tick, so the tick cannot show the overlay again
            // after the overlay is removed here.
            CurrentState.SetWindowHintLimitFPS(false);
            showMorphingTimer?.Stop();
            HideInfoLayout();
            // Restores the normal width that ShowMorphingTimerTick widened to the focused width,
            // then relays out media.
            media.UnitSizeWidth = viewSize.Width;
            media.UpdateLayout();
            title?.KillFocus();
            // Clearing the flag lets UpdateView apply size changes again while unfocused.
            applyMorphing = false;
            if (videoController != null)
            {
                videoController.UnregisterVideoControlCallback();
            }
            base.OnUnfocused(selected, notifyEvent);
            if (videoController != null)
            {
                // The controller is told after the base handler has run, mirroring the order in
                // OnFocused.
                videoController.OnUnfocused();
            }
        }

        /// <summary>
        ///  Handles OnSelected event
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.DebugC($"[{label}] OnSelected {ClassID} - {InstanceID} ");
            base.OnSelected();
            if (videoController != null)
            {
                // The controller is told only after the base selection handling has finished.
                videoController.OnSelected();
            }
        }

        /// <summary>
        ///  Handles ShowWithMorphing event
        /// </summary>
        protected override void ShowWithMorphing()
        {
            FSLogger.InfoC("[" + label + "]-w[" + GetFocusedWidth() + "]");
            // Starts the media morph to the focused width and hides the focus line until the morph
            // settles. The timer is created lazily and reused. Stop then Start restarts its 300 ms
            // countdown, so repeated calls within that window lead to a single tick.
            media.ShowMainContentWithMorphing(GetFocusedWidth());
            FocusLineVisible = false;
            if (showMorphingTimer == null)
            {
                showMorphingTimer = new Timer(300);
                showMorphingTimer.Tick += ShowMorphingTimerTick;
            }
            showMorphingTimer.Stop();
            showMorphingTimer.Start();
        }

        /// <summary>
        ///  Handles ShowMorphingTimerTick event
        /// </summary>
        /// <returns></returns>
        private bool ShowMorphingTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.DebugC($"[{label}]");
            // The tile may have lost focus during the 300 ms wait. In that case only the overlay
            // is removed, and the size and focus line are left as they are.
            if (Focused == true)
            {
                FSLogger.InfoC($"[{label}]-w[{GetFocusedWidth()}]");
                // Fixes media at the focused width with the normal height, finishing the morph
                // that ShowWithMorphing started.
                media.UnitSize = new UnitSize(GetFocusedWidth(), viewSize.Height);
                media.UpdateLayout();
                ShowInfoLayout(GetFocusedWidth());
                applyMorphing = true;
                FocusLineVisible = true;
            }
            else
            {
                HideInfoLayout();
            }
            // Returning false stops the timer, so each Start yields exactly one tick.
            return false;
        }

        /// <summary>
        ///  Handles ShowMainContent event
        /// </summary>
        protected override void ShowMainContent()
        {
            FSLogger.DebugC($"[{label}]");
            base.ShowMainContent();
            // Once the main content is shown, the source logo is disposed.
            HideLogoLayout();
        }

        /// <summary>
        /// Create instance of HomeVideoController and set the callback functions.
        /// </summary>
        private void CreateHomeVideoController()
        {
            videoController = new HomeVideoController();
            // The state callback is registered at creation and stays until Destroy, unlike the
            // control callback, which follows focus.
            videoSourceStateChangedCallback = new HomeVideoSourceStateChanged(OnHomeVideoSourceStateChanged);
            videoController.RegisterHomeVideoSourceStateChanged(videoSourceStateChangedCallback);
            videoControlCallback = new VideoControlCallback(SetMediaControl);
        }

        /// <summary>
        /// Callback function that will be called when the video source status is changed.
        /// </summary>
        /// <param name="updatedSourceState">source state</param>
        private void OnHomeVideoSourceStateChanged(HomeVideoSourceState updatedSourceState)
        {
            FSLogger.ErrorC(FSLogger.GetEnumName(sourceState) + " -> " + FSLogger.GetEnumName(updatedSourceState));
            // Repeated states are ignored. Because Update is never stored, an incoming Update
            // never matches here and always gets through.
            if (sourceState == updatedSourceState)
                return;
            // Update keeps the stored state but still refreshes. For example, stored NoSignal plus
            // an incoming Update leaves NoSignal and redraws.
            sourceState = (updatedSourceState != HomeVideoSourceState.Update) ? updatedSourceState : sourceState;

            // Setting is stored but causes no redraw. The next different state triggers the
            // refresh.
            if (sourceState == HomeVideoSourceState.Setting)
            {
                return;
            }

            // Off the main thread, the refresh is posted instead of run in place, and the posted
            // lambda skips it if Destroy has already cleared the callback.
            if (!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send((o) =>
                {
                    if (videoSourceStateChangedCallback == null)
                        return;
                    Update(MyEntity);
                }, new FSEventManager.Object(null));
            }
            else
            {
                Update(MyEntity);
            }
        }

        /// <summary>
        /// update the view with current entity.
        /// </summary>
        /// <param name="entity">entityJson to update</param>
        private void UpdateView(Entity entity, bool sourceDataIsUpdated = false)
        {
            using (new CheckTime($"[{label}] UpdateView ({sourceDataIsUpdated})"))
            {
                // Missing title or subtitle keys become empty strings. A missing extension yields
                // null, which UpdateLogo treats as no logo.
                var data = JObject.Parse(entity?.CurrentElement?.UIJson);
                extension = data["extension"]?.ToObject<VideoViewExtension>();

                titleText = data["title"]?.ToString() ?? String.Empty;
                subtitle1Text = data["subtitle"]?.ToString() ?? String.Empty;
                subtitle2Text = data["subtitle2"]?.ToString() ?? String.Empty;

                UpdateLogo(extension);

                // The size is reapplied only when it differs and the tile is not in its morphed,
                // widened state.
                if (applyMorphing == false && MyFluxView.UnitSize != viewSize)
                {
                    // A size change is announced only when a previous nonzero width existed and
                    // the width changed. For example, 0 to 400 is the first layout and stays
                    // silent, and 400 to 600 notifies. A height-only change never notifies.
                    bool former = MyFluxView.UnitSize.Width != 0 && MyFluxView.UnitSize.Width != viewSize.Width;
                    MyFluxView.UnitSize = viewSize;
                    media.UnitSize = viewSize;
                    media.UpdateLayout();
                    if (former)
                    {
                        NotifySizeChanged();
                    }
                }
                // Update already called UpdateVideoController before the base update, so its call
                // passes true to avoid sending the same data twice.
                if (!sourceDataIsUpdated)
                {
                    UpdateVideoController(entity?.ID, entity);
                }
                FSLogger.DebugC($"[{label}] Done - [{viewSize.Width}x{viewSize.Height}]");
            }
        }

        /// <summary>
        /// update the HomeVideoController with current entity.
        /// </summary>
        /// <param name="id">entity id to update</param>
        /// <param name="entity">entityJson to update</param>
        private void UpdateVideoController(string id, Entity entity)
        {
            using (new CheckTime($"[{label}] UpdateVideoController"))
            {
                // Parses the JSON independently of UpdateView, so this method can run alone from
                // Update.
                JObject data = JObject.Parse(entity?.CurrentElement?.UIJson);
                extension = data["extension"]?.ToObject<VideoViewExtension>();

                // Numeric fields are cast straight to enums. The TV Plus antenna and service modes
                // are parsed case-insensitively from strings and become -1 when the source is not
                // TV Plus or the text does not parse. For example, is_tvplus false always gives
                // (AntennaMode)(-1).
                HomeVideoSourceData sourceData = new HomeVideoSourceData
                {
                    source = (Source)extension.source_type,
                    isTVPlus = extension.is_tvplus,
                    mbrIndex = (Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityIndex)extension.mbr_index,
                    action_play_url = extension.action_play_url,
                    TVPlusAntennaMode = (extension.is_tvplus) ? (Enum.TryParse<AntennaMode>(extension.tvplus_antenna_mode, true, out AntennaMode mode)) ? mode : (AntennaMode)(-1) : (AntennaMode)(-1),
                    TVPlusServiceMode = extension.is_tvplus ? (Enum.TryParse<ServiceMode>(extension.tvplus_service_mode, true, out ServiceMode serviceMode)) ? serviceMode : (ServiceMode)(-1) : (ServiceMode)(-1)
                };
                // action_type stays at its default when the string does not parse.
                if (Enum.TryParse<ActionType>(extension.action_type, true, out ActionType actionType))
                {
                    sourceData.action_type = actionType;
                }

                sourceData.sourceName = extension.source_name;
                sourceData.sourceIcon = extension.source_icon_path;

                sourceData.isRecent = extension.is_recent;

                sourceData.isLock = extension.is_lock;

                // bp_id comes from the top level of the JSON, not from the extension, and may be
                // null.
                videoController?.SetSourceData(id, data["bp_id"]?.ToString(), sourceData);


            }
        }

        /// <summary>
        ///  This method checks the lock state and if it is true, change icon with lock.
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="focusedIcon"></param>
        /// <param name="unfocusedIcon"></param>
        /// <param name="errorMsg"></param>
        protected override void GetViewDataForSourceState(VideoViewExtension extension, out string focusedIcon, out string unfocusedIcon, out string errorMsg)
        {
            // The lock check takes precedence over every source state. A locked tile shows the
            // lock icon with no message and turns isSetMedia off.
            bool Lock = GetLockState(extension);

            if (Lock == true)
            {
                focusedIcon = extension?.lock_focused_icon;
                unfocusedIcon = extension?.lock_focused_icon;
                errorMsg = null;
                isSetMedia = false;
                return;
            }
            // The error states supply an icon and an error title. NoSignalWithLoading and the
            // normal states supply only the default focused icon, and NoSignalWithLoading also
            // clears isSetMedia as the lock case does.
            switch (sourceState)
            {
                case HomeVideoSourceState.NoSignal:
                    focusedIcon = extension?.no_signal_focused_icon;
                    unfocusedIcon = extension?.no_signal_focused_icon;
                    errorMsg = extension?.no_signal_title;
                    break;
                case HomeVideoSourceState.NotSupport:
                    focusedIcon = extension?.not_supported_focused_icon;
                    unfocusedIcon = extension?.not_supported_focused_icon;
                    errorMsg = extension?.not_supported_title;
                    break;
                case HomeVideoSourceState.AudioChannel:
                    focusedIcon = extension?.audio_only_focused_icon;
                    unfocusedIcon = extension?.audio_only_focused_icon;
                    errorMsg = extension?.audio_only_title;
                    break;
                case HomeVideoSourceState.NoSignalWithLoading:
                    focusedIcon = extension?.default_focused_icon;
                    unfocusedIcon = null;
                    errorMsg = null;
                    isSetMedia = false;
                    break;
                case HomeVideoSourceState.None:
                case HomeVideoSourceState.SignalOk:
                default:
                    focusedIcon = extension?.default_focused_icon;
                    unfocusedIcon = null;
                    errorMsg = null;
                    break;
            }
        }

        /// <summary>
        /// Get extension and check if model is locked and return the lock state.
        /// </summary>
        /// <param name="extension"> Extension data structure </param>
        /// <returns> return the lock state, if this tile source is locked true; otherwise return false </returns>
        protected override bool GetLockState(VideoViewExtension extension)
        {
            // The controller's lock state wins. The extension-based base check is used only while
            // no controller exists, that is before Create.
            return (videoController != null) ? videoController.GetLockState() : base.GetLockState(extension);
        }

        /// <summary>
        ///  This method creates info layout once and updates size and texts.
        /// </summary>
        /// <param name="infoLayoutWidth"></param>
        private void CreateInfoLayout(int infoLayoutWidth)
        {
            // Built only once: infoBaseLayout at bottom-left holds infoLayout with its background,
            // which holds textLayout and progressLayout. textLayout holds title and subLayout, and
            // subLayout holds subtitle1 and subtitle2 side by side.
            if (infoBaseLayout == null)
            {
                infoBaseLayout = new Layout(LayoutTypes.LayoutFrame)
                {
                    UnitSize = new UnitSize(infoLayoutWidth, viewSize.Height),
                    Name = "VideoInfoBaseLayout"
                };
                infoBaseLayout.LayoutParam.Align = Aligns.BottomLeft;
                // create main infoLayout
                infoLayout = new Layout(LayoutTypes.LayoutFrame)
                {
                    ThemeBackgroundColorChip = ColorChip.CC_BG230,
                    Name = "VideoInfoLayout"
                };
                infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                infoLayout.LayoutParam.ItemGap = 0;

                infoBaseLayout.Add(infoLayout); //Can set infoLayout

                // create textLayout
                textLayout = new Layout(LayoutTypes.LayoutFrame);
                textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                textLayout.LayoutParam.Align = Aligns.HORIZENTAL_CENTER;
                textLayout.LayoutParam.ItemGap = 0;

                infoLayout.Add(textLayout);

                // create progressbar
                progressLayout = new Layout(LayoutTypes.LayoutLinear)
                {
                    Name = "VideoProgressLayout"
                };
                progressLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                progressLayout.LayoutParam.Align = Aligns.Bottom;
                progressLayout.UnitSizeHeight = Constant.F2;
                infoLayout.Add(progressLayout);

                // Touch and tap input are turned off so the bar only displays progress, with
                // values from 0 to 100.
                progressBar = new ProgressBarStack("C_ProgressBarStack_01")
                {
                    UnitSizeHeight = Constant.F1,
                    MinValue = Constant.MIN_VALUE_0,
                    MaxValue = 100,
                };
                progressBar.InputEnabler[InputEnabler.INPUT_TOUCH] = false;
                progressBar.InputEnabler[InputEnabler.INPUT_TAP] = false;
                progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                progressLayout.Add(progressBar);


                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = ColorChip.CC_Basic1100,
                    TextWeight = Constant.BOLD,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    OverflowOption = 4,
                    AutoScrollLoopDelay = 1.0f,
                };
                title.InputEnabler[InputEnabler.INPUT_TOUCH] = false;
                title.InputEnabler[InputEnabler.INPUT_TAP] = false;
                textLayout.Add(title);


                subLayout = new Layout(LayoutTypes.LayoutLinear)
                {
                    Name = "VideoSubTitleLayout"
                };
                // The one-unit gap between the subtitles also enters the width calculation for
                // subtitle2 in ShowInfoLayout.
                subLayout.LayoutParam.ItemGap = 1;
                textLayout.Add(subLayout);

                subtitle1 = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = ColorChip.CC_Basic180,
                    TextWeight = Constant.MEDIUM,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    OverflowOption = 3,
                };
                subtitle1.InputEnabler[InputEnabler.INPUT_TOUCH] = false;
                subtitle1.InputEnabler[InputEnabler.INPUT_TAP] = false;
                subLayout.Add(subtitle1);

                subtitle2 = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = ColorChip.CC_Basic1100,
                    TextWeight = Constant.BOLD,
                    HorizontalAlign = HorizontalAlignment.Begin,
                };
                subtitle2.InputEnabler[InputEnabler.INPUT_TOUCH] = false;
                subtitle2.InputEnabler[InputEnabler.INPUT_TAP] = false;
                subLayout.Add(subtitle2);

            }
            FSLogger.InfoC("ShowInfoLayout");
            // The shared overlay is attached to this instance's media on each call, whether or not
            // it was just built. HideInfoLayout detaches it again.
            media.Add(infoBaseLayout);
        }

        /// <summary>
        ///  This method creates and shows info layout
        /// </summary>
        /// <param name="infoLayoutWidth"></param>
        private void ShowInfoLayout(int infoLayoutWidth)
        {
            // Only an explicit false hides the overlay. A null extension makes the comparison
            // false, so the overlay is still shown.
            if (extension?.info_display == false)
            {
                HideInfoLayout();
                return;
            }

            // Sizes and texts are reapplied on every call, because the shared widgets may last
            // have been set up by another instance, at another width or orientation.
            CreateInfoLayout(infoLayoutWidth);

            infoBaseLayout.UnitSize = new UnitSize(infoLayoutWidth, viewSize.Height);
            progressBar.UnitSizeWidth = infoLayoutWidth;

            infoLayout.UnitSizeHeight = PortraitMode ? Constant.F9 : Constant.F10;
            textLayout.UnitSizeHeight = PortraitMode ? Constant.F7 : Constant.F8;
            title.UnitSize = PortraitMode ? new UnitSize(Constant.F33, Constant.F4) : new UnitSize(Constant.F32, Constant.F4);
            title.PointSize = PortraitMode ? Constant.F16 : Constant.T20;
            title.Text = titleText;
            subLayout.UnitSize = PortraitMode ? new UnitSize(Constant.F33, Constant.F3) : new UnitSize(Constant.F32, Constant.F4);

            subtitle1.UnitSizeHeight = PortraitMode ? Constant.F3 : Constant.F4;
            subtitle1.PointSize = PortraitMode ? Constant.F12 : Constant.T16;
            subtitle1.Text = subtitle1Text;

            // subtitle2 takes the space left after subtitle1 and the gap. For example, a subLayout
            // 32 wide with subtitle1 10 wide and a gap of 1 gives 21.
            int leftSubTextWidth = subLayout.UnitSizeWidth - subtitle1.UnitSizeWidth - subLayout.LayoutParam.ItemGap;
            subtitle2.UnitSize = PortraitMode ? new UnitSize(leftSubTextWidth, Constant.F3) : new UnitSize(leftSubTextWidth, Constant.F4);
            subtitle2.PointSize = PortraitMode ? Constant.F12 : Constant.T16;
            subtitle2.Text = subtitle2Text;
            textLayout.LayoutParam.Padding.Left = PortraitMode ? Constant.F2 : Constant.F3;

            FSLogger.DebugC($"[{label}] title={title.Text}, subtitle1={subtitle1.Text}, subtitle2={subtitle2.Text}");

            // The subtitle row is hidden when both subtitles are blank, leaving only the title.
            if (String.IsNullOrWhiteSpace(subtitle1.Text) && String.IsNullOrWhiteSpace(subtitle2.Text))
            {
                subLayout.Hide();
            }
            else
            {
                subLayout.Show();
                subLayout.UpdateLayout();
            }

            // Progress comes from the extension, then the parent layout is relaid out before its
            // children.
            UpdateProgress(extension);
            infoBaseLayout.UpdateLayout();
            textLayout.UpdateLayout();
            progressBar.UpdateLayout();
        }

        /// <summary>
        ///  This method creates and hides info layout
        /// </summary>
        private void HideInfoLayout()
        {
            // Removal happens only if the overlay was ever built, and it affects only this
            // instance's media.
            if (infoBaseLayout != null)
            {
                FSLogger.InfoC("HideInfoLayout");
                media.Remove(infoBaseLayout);
            }
        }

        /// <summary>
        ///  This method cretes and shows logo layout.
        /// </summary>
        private void ShowLogoLayout()
        {
            // Without an icon URL, UpdateLogo sets None and no logo parts are created.
            if (sourceType == SourceType.None)
            {
                return;
            }

            // The base layout fills media, and logoLayout, sized to its children, sits at its
            // bottom-right.
            logoBaseLayout = new Layout(LayoutTypes.LayoutFrame)
            {
                UnitSize = viewSize,
            };
            logoBaseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            logoBaseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            logoBaseLayout.LayoutParam.Align = Aligns.TopLeft;
            media.Add(logoBaseLayout);
            logoLayout = new Layout(LayoutTypes.LAYOUT_FLEX);
            logoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            logoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            logoLayout.LayoutParam.Align = Aligns.BottomRight;
            logoBaseLayout.Add(logoLayout);

            // Only TV logos get a round plate as a background behind the icon.
            if (sourceType == SourceType.TV)
            {
                sourceBg = new UIPlate()
                {
                    PlateType = "Round",
                    UnitSize = new UnitSize(Constant.F5, Constant.F5),
                    Shadow1Enable = false,
                    Shadow2Enable = false,
                    ThemeBackgroundColorChip = ColorChip.CC_BG1100
                };
                logoLayout.Add(sourceBg);
            }
            switch (sourceType)
            {
                case SourceType.None:
                    break;
                case SourceType.STB:
                case SourceType.TV:
                    logoBaseLayout.LayoutParam.Padding.Left = Constant.F1;
                    logoBaseLayout.LayoutParam.Padding.Top = Constant.F1;
                    sourceIcon = new ImageBox()
                    {
                        UnitSize = new UnitSize(Constant.F5, Constant.F5),
                        ResourceUrl = sourceIconUrl
                    };
                    sourceIcon.InputEnabler[InputEnabler.INPUT_TOUCH] = false;
                    sourceIcon.InputEnabler[InputEnabler.INPUT_TAP] = false;
                    // For TV the icon goes inside the plate created above. Otherwise it is added
                    // to logoLayout directly.
                    if (sourceBg != null)
                    {
                        sourceBg.Add(sourceIcon);
                    }
                    else
                    {
                        logoLayout.Add(sourceIcon);
                    }
                    break;
                case SourceType.TVPlus:
                    logoBaseLayout.LayoutParam.Padding.Left = Constant.F2;
                    logoBaseLayout.LayoutParam.Padding.Top = Constant.F2;
                    // TV Plus uses a wide rectangular icon of 12 by 3 units with larger padding,
                    // instead of a 5 by 5 square.
                    sourceIcon = new ImageBox()
                    {
                        UnitSize = new UnitSize(Constant.F12, Constant.F3),
                        ResourceUrl = sourceIconUrl
                    };
                    logoLayout.Add(sourceIcon);
                    break;
                default:
                    break;
            }
            logoBaseLayout.UpdateLayout();
        }

        /// <summary>
        ///  This function hides the basic logo image and destroys it
        /// </summary>
        private void HideLogoLayout()
        {
            // Children are disposed before their parents, and the whole step is skipped when no
            // logo was built.
            if (logoBaseLayout != null)
            {
                EraseUtil.DisposeAndEraseComponent(ref sourceIcon);
                EraseUtil.DisposeAndEraseComponent(ref sourceBg);
                EraseUtil.DisposeAndEraseLayout(ref logoLayout);
                EraseUtil.DisposeAndEraseLayout(ref logoBaseLayout);
            }
        }

        /// <summary>
        ///  This updates logo
        /// </summary>
        /// <param name="extension"> Extension data structure </param>
        private void UpdateLogo(VideoViewExtension extension)
        {
            // A null extension or a blank icon URL clears both the logo type and the URL.
            if (extension == null || String.IsNullOrWhiteSpace(extension.source_icon_url))
            {
                sourceType = SourceType.None;
                sourceIconUrl = null;
                return;
            }

            sourceIconUrl = extension.source_icon_url;
            // icon_type "rect" gives TVPlus. Otherwise icon_fit true gives STB and false gives TV,
            // so for example a "round" icon with icon_fit false becomes TV.
            sourceType = (extension.icon_type == "rect") ? SourceType.TVPlus : (extension.icon_fit ? SourceType.STB : SourceType.TV);
        }

        /// <summary>
        ///  This method updates with current entity and compares to the previous one before.
        /// </summary>
        /// <param name="entity"></param>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC($"[{label}] {ClassID} - {InstanceID}");
            // The controller is updated first, then the base, then the view. The view is passed
            // true so it does not call UpdateVideoController again.
            UpdateVideoController(entity?.ID, entity);
            base.Update(entity);
            UpdateView(entity, true);
        }


        /// <summary>
        /// Doxygen for VPHomeVideoView
        /// </summary>
        /// <returns>string</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
