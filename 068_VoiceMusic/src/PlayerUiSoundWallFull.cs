/*
 * Builds and runs the full-screen sound wall player screen. It keeps a hidden tree of views: album
 * art or an equalizer animation, the source icon and name, title, artist, position text, a
 * progress bar and two button groups. The owner passes a PlayerUiArg to UpdateContent, which
 * refreshes the button states and then every field, and calls Show or Hide to toggle the main
 * layout. Button executes, wheel and Return keys, grabbed remote keys, focus changes and pointer
 * state all become GuiEventArgs tagged SoundWallFull and raised through guiEvent. High contrast,
 * the first-run toast, the wheel guide and the TTS text follow the same stored PlayerUiArg, and
 * Destroy removes the constructor's subscriptions and frees the views, children before containers.
 */
using System;
using System.IO;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using VoiceMusic;

namespace VoiceMusic
{
    /// <summary>
    /// Player screen derived from PlayerUiParent. Its overrides (Show, Hide, UpdateContent,
    /// RegisterKey, UnregisterKey, RestoreFocus, updateTimingInfo, getTts, OnContrastChanged,
    /// Destroy) are what its owner calls. Every other member only builds, refreshes or tears down
    /// the views behind them.
    /// </summary>
    class PlayerUiSoundWallFull : PlayerUiParent
    {
		/// <summary>
		/// Null until the first UpdateContent. Code that can run before that, such as
		/// updateEqualizerIcon, updatePausePlayButtonIcon and checkForWheelGuide, checks for null
		/// first.
		/// </summary>
		private PlayerUiArg		m_playerUiArg			= null;				// Information to be displayed on the UI.
		/// <summary>
		/// Read once in createScene and replaced by OnContrastChanged. updateButtonsIcons and
		/// updatePausePlayButtonIcon choose their icon paths from this value.
		/// </summary>
		private bool			m_bHighContrast			= false;

		private Layout			m_layout				= null;				// fullscreen layout
		/// <summary>
		/// Created only when WheelGuide.IsGuideNeeded returned true during createScene, otherwise
		/// it stays null. checkForWheelGuide hands this view to WheelGuide.Show.
		/// </summary>
		private Layout			m_layout1Vup			= null;				// wheel guide area
		private Layout			m_layout1V				= null;				// whole main UI

        private Layout			m_layout1V1H			= null;				// Equalizer + DeviceInfo + MediaInfo + PositionInfo
        private Layout			m_albumArtLayout		= null;				//   Equalizer layout
        private FrameImageBox	m_equalizerImage		= null;
		/// <summary>
		/// True while the album art slot shows the built-in default image. OnContrastChanged uses
		/// it so it swaps only the default image for its high contrast form and never replaces a
		/// real cover.
		/// </summary>
		private bool			m_bAlbumArtImageDefault	= true;
		private ImageBox		m_albumArtImage			= null;

		private Layout			m_infoVerticalLayout	= null;				//   Device info + Media info + PositionInfo layout
		private Layout			m_devInfoLayout			= null;				//     Device info layout
		private ImageBox		m_deviceImage			= null;				//      Device image
		private TextBox			m_deviceName			= null;				//      Device name
		private Layout			m_mediaInfoLayout		= null;				//     Media info layout
		private TextBox			m_titleTextBox			= null;				//      Media title
		private TextBox			m_artistTextBox			= null;				//      Media artist
		private Layout			m_playingTimeLayout		= null;				//     Track position info layout
		private TextBox			m_currentPosTextBox		= null;				//      Current track position
		private TextBox			m_durationTextBox		= null;				//      Track position duration

		private Layout			m_layout1V2H			= null;				// ProgressBar
		private ProgressBarWide	m_progressBar			= null;

		private Layout			m_layout1V3H			= null;				// Button group
        private Layout			m_layoutPlaybackButton	= null;				//   Playback button group
        private ButtonBasicIcon	m_buttonPrev			= null;				//     Previous Button
        private Tooltip			m_tooltipPrev			= null;
        private ButtonBasicIcon	m_buttonPausePlay		= null;				//     PausePlay button
        private Tooltip			m_tooltipPausePlay		= null;
        private ButtonBasicIcon	m_buttonNext			= null;				//     Next button
        private Tooltip			m_tooltipNext			= null;
        private Layout			m_layoutButtonGroupSpace = null;			//   space between the two button groups
        private Layout			m_layoutOtherButton		= null;				//   Other button group
        private ButtonBasicIcon m_buttonPictureOff		= null;				//     Picture off button
        private Tooltip			m_tooltipPictureOff		= null;
        private ButtonBasicIcon m_buttonMiniMode		= null;				//     MiniMode button
        private Tooltip			m_tooltipMiniMode		= null;
		private ButtonBasicIcon m_buttonExit			= null;				//     Exit button
        private Tooltip			m_tooltipExit			= null;

		private PopupToast		m_firstRunPopup			= null;   // popup shown at the first run
		/// <summary>
		/// Starts with a zero interval. ShowFirstRunPopup sets the real interval before Start, and
		/// the Tick handler destroys the first-run toast.
		/// </summary>
		private Timer			m_firstRunPopupTimer	= new Timer(0);
		/// <summary>
		/// Last accessibility text that was built, and what getTts returns. updateTtsInfo rewrites
		/// it without speaking; updateTtsInfoButton rewrites it and speaks it.
		/// </summary>
		private string			m_ttsContent			= "";
        /// <summary>
        /// True between Show and Hide. checkForWheelGuide reads it so the guide only appears over a
        /// visible UI.
        /// </summary>
        private bool			m_bShown				= false;
        /// <summary>
        /// Raised by RestoreFocus only for the length of its focus move, so OnFocusGained does not
        /// rebuild or speak the button TTS for that move.
        /// </summary>
        private bool			m_bFocusChangeTtsIgnored= false;
		/// <summary>
		/// Makes RegisterKey and UnregisterKey act at most once each in turn. Keys are grabbed and
		/// the window handler attached only once, and released only if they were taken.
		/// </summary>
		private bool			m_bKeyAndEventRegistered= false;
		private FluxApplication	application				= null;
		/// <summary>
		/// Single outlet for everything this screen reports. SendEvent raises it only when a
		/// subscriber exists.
		/// </summary>
		public  event EventHandler<GuiEventArgs> guiEvent;


		/// <summary>
		/// The timer handler is attached before the scene exists, so ShowFirstRunPopup later only
		/// sets the interval and starts it. createScene leaves the main UI hidden; the owner still
		/// has to call UpdateContent and Show.
		/// </summary>
		public PlayerUiSoundWallFull()
        {
            Log.Debug(Main.LogTag, "");
			m_firstRunPopupTimer.Tick += FirstRunPopupTimer_Tick;

			createScene();

			// If the current application is not a FluxApplication the cast gives null. In that
			// case the pause and resume hooks are skipped and the equalizer keeps its state in the
			// background.
			application = Tizen.Applications.Application.Current as FluxApplication;
			if (application != null)
			{
				application.Paused += OnAppPaused;
				application.Resumed += OnAppResumed;
			}

			// Pointer info is enabled so OnPointerStateChange gets raised. Destroy disables it and
			// removes the handler again.
			CursorMgrUtilExtension.Instance.EnableMouseInfo = true;
			CursorMgrUtilExtension.Instance.PointerStateChange += OnPointerStateChange;
        }


        /// <summary>
        /// Undoes the constructor. The toast wrapper is hidden, the app and pointer hooks are
        /// removed, then destroyScene frees every view before base.Destroy runs. Keys grabbed by
        /// RegisterKey are not released here; that takes UnregisterKey.
        /// </summary>
        public override void Destroy()
        {
            Log.Info(Main.LogTag, "");
			ToastPopupWrapper.Hide();

			if (application != null)
			{
				application.Paused -= OnAppPaused;
				application.Resumed -= OnAppResumed;
			}

			CursorMgrUtilExtension.Instance.EnableMouseInfo = false;
			CursorMgrUtilExtension.Instance.PointerStateChange -= OnPointerStateChange;

			destroyScene();
			base.Destroy();
        }

        /// <summary>
        /// Returns a new list on every call, so RegisterKey and UnregisterKey grab and release
        /// exactly the same eleven keys. Navigation, Back and the four color keys are grabbed in
        /// Exclusive mode. Power, Home and Ambient are grabbed in Shared mode.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, TVKeyGrabModes>> getKeyGrabList()
        {
            Log.Info(Main.LogTag, "Prepare Key list : Left, Right, Return, XF86Back");

			return new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, TVKeyGrabModes>>
					{
						System.Collections.Generic.KeyValuePair.Create("Left", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("Right", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("Return", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("XF86Back", TVKeyGrabModes.Exclusive),

						System.Collections.Generic.KeyValuePair.Create("XF86Red", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("XF86Green", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("XF86Yellow", TVKeyGrabModes.Exclusive),
						System.Collections.Generic.KeyValuePair.Create("XF86Blue", TVKeyGrabModes.Exclusive),

						System.Collections.Generic.KeyValuePair.Create("XF86PowerOff", TVKeyGrabModes.Shared),
						System.Collections.Generic.KeyValuePair.Create("XF86Home", TVKeyGrabModes.Shared),
						System.Collections.Generic.KeyValuePair.Create("XF86Ambient", TVKeyGrabModes.Shared),
					};
		}

        public override void RegisterKey()
        {
			// After the first call, repeated calls do nothing until UnregisterKey clears the flag.
			// This way OnWindowKeyEvent is never attached twice and the same keys are never
			// grabbed twice.
			Log.Debug(Main.LogTag, "m_bKeyAndEventRegistered:" + m_bKeyAndEventRegistered.ToString());
			if (m_bKeyAndEventRegistered == false)
			{
				Window.Instance.GrabKeyList(getKeyGrabList());
				Window.Instance.KeyEvent += OnWindowKeyEvent;
				m_bKeyAndEventRegistered = true;
			}
		}

		/// <summary>
		/// Ungrabs the list that RegisterKey grabbed and detaches the window handler. Does nothing
		/// if nothing is currently registered.
		/// </summary>
		public override void UnregisterKey()
        {
			Log.Debug(Main.LogTag, "m_bKeyAndEventRegistered:" + m_bKeyAndEventRegistered.ToString());
			if (m_bKeyAndEventRegistered == true)
			{
				Window.Instance.UnGrabKeyList(getKeyGrabList());
				Window.Instance.KeyEvent -= OnWindowKeyEvent;
				m_bKeyAndEventRegistered = false;
			}
		}


		/// <summary>
		/// Returns without doing anything if the scene was never built. The first-run toast is
		/// tried before the layout appears. The mini mode button is checked again on every showing.
		/// m_bShown is set before checkForWheelGuide because that check refuses to show the guide
		/// on a hidden UI.
		/// </summary>
		public override void Show()
        {
            Log.Debug(Main.LogTag, "");
			if (m_layout1V == null)
				return;

			ShowFirstRunPopup();

			m_layout1V.Show();
			m_layout.UpdateLayout();

			m_bShown = true;

			CheckAndShowMiniModeButton();
			// Show reads m_playerUiArg here, which may still be null before the first
			// UpdateContent.
			updateEqualizerIcon();
			checkForWheelGuide();
		}

		/// <summary>
		/// Hides only the main UI and clears m_bShown. The fullscreen layout, the wheel guide area
		/// and the first-run toast are left as they are.
		/// </summary>
		public override void Hide()
        {
            Log.Debug(Main.LogTag, "");
			m_layout1V.Hide();
			m_bShown = false;
		}


		/// <summary>
		/// Builds the toast only while Dbg.NewToastPopupAlreadyShown is false, or on every call in
		/// UI debug mode. The for(;;) loop runs at most once and is left by break. It works as a
		/// block that is abandoned early when a toast already exists, so two toasts are never
		/// stacked.
		/// </summary>
		private void ShowFirstRunPopup()
		{
			Log.Debug(Main.LogTag, "Dbg.NewToastPopupAlreadyShown:" + Dbg.NewToastPopupAlreadyShown.ToString());
			if (Dbg.NewToastPopupAlreadyShown == false || Dbg.UiDebugMode == true)
			{
				for(;;)
				{
					if (m_firstRunPopup != null) break;

					// The toast is centred on the window's default layer, not placed in the player
					// layout. Layout is refreshed both before and after the message text is set.
					m_firstRunPopup = new PopupToast("P_PopupToast_03");
					m_firstRunPopup.UnitSizeWidth = 112;
					m_firstRunPopup.PositionUsesPivotPoint = true;
					m_firstRunPopup.ParentOrigin = ParentOrigin.Center;
					m_firstRunPopup.PivotPoint = PivotPoint.Center;
					m_firstRunPopup.Name = "SoundWall First Run popup";
					Window.Instance.GetDefaultLayer().Add(m_firstRunPopup);
					m_firstRunPopup.UpdateLayout();
					m_firstRunPopup.MessageText = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_SOUNDWALL_CAMAR_ENJOY_REACT_TRY_MENU;
					m_firstRunPopup.UpdateLayout();

					// Set as soon as the toast is built, so a later Show skips it even if this
					// screen is destroyed before the timer fires.
					Dbg.NewToastPopupAlreadyShown = true;

					// FirstRunPopupTimer_Tick destroys the toast once this interval has elapsed.
					uint firstRunPopupShowingTimeMS = 3000; //3 sec.
					if (Dbg.UiDebugMode == true)
						firstRunPopupShowingTimeMS = 10000; //10 sec.
					m_firstRunPopupTimer.Interval = firstRunPopupShowingTimeMS;
					m_firstRunPopupTimer.Start();
					break;
				}
			}
		}


		/// <summary>
		/// Order matters. Button states are refreshed from the new argument first, then the
		/// argument is stored, because updateContent and every helper under it read m_playerUiArg
		/// rather than a parameter. ButtonVisibilityUpdate dereferences the argument, so it has to
		/// be non-null.
		/// </summary>
		public override void UpdateContent(PlayerUiArg playerUiArg)
		{
			Log.Info(Main.LogTag, "");
			ButtonStatesUpdate(playerUiArg);
			m_playerUiArg = playerUiArg;
			updateContent(m_playerUiArg);
		}

		/// <summary>
		/// Builds the whole tree once; a second call returns early because m_layout1V already
		/// exists. The fullscreen layout is attached to the root layout first, and the optional
		/// wheel guide area goes above the main UI. The three rows are created empty, filled by the
		/// create*Section helpers, and only then added to m_layout1V from top to bottom. The result
		/// is left hidden for Show.
		/// </summary>
		private void createScene()
        {
			Log.Info(Main.LogTag, "start");
			if (m_layout1V != null)
			{
				Log.Info(Main.LogTag, "view alredy created, finish");
				return;
			}

			m_bHighContrast = UIUtils.IsHighContrast();
			Log.Info(Main.LogTag, "m_bHighContrast:" + m_bHighContrast.ToString());

			//----- layout and graphic composition -----
			/*
             * Fullscreen Layout
             *  WheelGuide Layout (only if the guide is needed)
             *  Main UI(m_layout1V)
             *   1stLayoutH (Equalizer + DeviceInfo + MediaInfo + PositionInfo)
             *    Equalizer Layout
             *     AlbumArt / Equalizer
             *    Info layout
             *     DeviceInfo
             *     Media info
             *      TitleText
             *      ArtistText
             *     PositionInfo
             *   2ndLayoutH (ProgressBar)
             *   3rdLayoutH (Button group)
             *    LayoutPlaybackButton
             *     PrevButton
             *     PausePlayButton
             *     NextButton
             *    ButtonGroupSpace
             *    LayoutOtherButton
             *     PictureOffButton
             *     MiniModeButton
             *     ExitButton
             */

			//----- Fullscreen Layout -----
			m_layout = new Layout(LayoutTypes.Vertical);
			// Debug-only tint. Every layout and widget below repeats this line so its bounds can
			// be seen when Dbg.UiDebugShowLayout is set.
			if (Dbg.UiDebugShowLayout == true) m_layout.BackgroundColor = new Color(0.6f, 0.3f, 0.3f, 0.4f);
			m_layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentHeight;
			m_layout.LayoutParam.Align = Aligns.Top | Aligns.CenterHorizontally;
			m_layout.LayoutParam.ExpandWidthToUIArea = true;

			RootLayout rootLayout = UICommon.GetRootLayout();
			rootLayout.Add(m_layout);
			rootLayout.UpdateLayout();
			m_layout.UpdateLayout();

			//----- WheelGuide Layout -----
			if (WheelGuide.IsGuideNeeded() == true)
			{
				// Added to m_layout before m_layout1V, so in the vertical fullscreen layout the
				// guide area sits above the main UI.
				m_layout1Vup = new Layout(LayoutTypes.Vertical);					// 0=vertical
				m_layout1Vup.Name = "SoundWall WheelGuide";
				m_layout1Vup.UnitSizeHeight = 41;
				if (Dbg.UiDebugShowLayout == true) m_layout1Vup.BackgroundColor = new Color(0.4f, 0.2f, 0.1f, 0.4f);
				m_layout1Vup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
				m_layout1Vup.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
				m_layout1Vup.LayoutParam.Rearrange = RearrangeRules.Horizontal;
				{
					m_layout1Vup.LayoutParam.Padding.Bottom = 3;
					m_layout1Vup.LayoutParam.Padding.Left = 4;
					m_layout1Vup.LayoutParam.Padding.Right = 4;
					m_layout1Vup.LayoutParam.ItemGap = 0;
					m_layout1Vup.LayoutParam.Align = Aligns.CenterVertical;
				}
				m_layout.Add(m_layout1Vup);
			}

			//----- Main UI -----
			m_layout1V = new Layout(LayoutTypes.Vertical);					// 0=vertical
			m_layout1V.Name = "SoundWall Full UI";
			// The height of 41 units is the top padding 2 plus the three rows below: 23 + 3 + 13 =
			// 39, and 39 + 2 = 41.
			m_layout1V.UnitSizeHeight = 41;
			if (Dbg.UiDebugShowLayout == true) m_layout1V.BackgroundColor = new Color(0.3f, 0.1f, 0.1f, 0.4f);
			m_layout1V.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_layout1V.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_layout1V.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			{
				m_layout1V.LayoutParam.Padding.Top = 2;
				m_layout1V.LayoutParam.Padding.Left = 5;
				m_layout1V.LayoutParam.Padding.Right = 5;
				m_layout1V.LayoutParam.ItemGap = 0;

				// background image
				m_layout1V.BackgroundImage = UIUtils.getResourceFullPath("/Flux/SoundWall/Resource/musicwall_palyer_bg.png");
			}
			m_layout.Add(m_layout1V);

			//----- 1stLayoutH (Equalizer + DeviceInfo + MediaInfo + PositionInfo) -----
			m_layout1V1H = new Layout(LayoutTypes.Horizontal);						// 1=horizontal
			// The height of 23 matches the 20 by 23 album art column and the info column placed
			// beside it.
			m_layout1V1H.UnitSizeHeight = 23;
			if (Dbg.UiDebugShowLayout == true) m_layout1V1H.BackgroundColor = new Color(0.3f, 0.6f, 0.4f, 0.3f);
			m_layout1V1H.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_layout1V1H.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_layout1V1H.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			{
				m_layout1V1H.LayoutParam.Padding.Left = 10;
				m_layout1V1H.LayoutParam.Padding.Right = 10;
				m_layout1V1H.LayoutParam.ItemGap = 5;
			}

			//---------------------------
			m_layout1V2H = new Layout(LayoutTypes.Vertical);						// 0=vertical
			// Three units hold the 1-unit progress bar plus the 2-unit bottom padding.
			m_layout1V2H.UnitSizeHeight = 3;
			if (Dbg.UiDebugShowLayout == true) m_layout1V2H.BackgroundColor = new Color(0.1f, 0.1f, 0.1f, 0.6f);
			m_layout1V2H.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_layout1V2H.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_layout1V2H.LayoutParam.Align = Aligns.BottomCenter;
			{
				m_layout1V2H.LayoutParam.Padding.Left = 10;
				m_layout1V2H.LayoutParam.Padding.Right = 10;
				m_layout1V2H.LayoutParam.Padding.Bottom = 2;
				m_layout1V2H.LayoutParam.ItemGap = 0;
			}

			//---------------------------
			m_layout1V3H = new Layout(LayoutTypes.Horizontal);						// 1=horizontal
			// Thirteen units of height hold the 9-unit-high buttons and their groups.
			m_layout1V3H.UnitSizeHeight = 13;
			if (Dbg.UiDebugShowLayout == true) m_layout1V3H.BackgroundColor = new Color(0.2f, 0.2f, 0.3f, 0.6f);
			m_layout1V3H.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_layout1V3H.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_layout1V3H.LayoutParam.Align = Aligns.Right;
			{
				m_layout1V3H.LayoutParam.Padding.Right = 10;
				m_layout1V3H.LayoutParam.Padding.Left = 10;
				m_layout1V3H.LayoutParam.Padding.Bottom = 0;
				m_layout1V3H.LayoutParam.ItemGap = 0;
				m_layout1V3H.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			}

			//----- Device info -----
			Log.Debug(Main.LogTag, "");
			// All three section builders must run after the three row layouts exist, because each
			// adds its views straight into m_layout1V1H, m_layout1V2H or m_layout1V3H.
			createInfoSection();

			//----- Button group -----
			createButtonSection();

			//----- Progress Bar -----
			createProgressSection();

			// add devInfo and mediaInfo + button to main UI
			m_layout1V.Add(m_layout1V1H);
			m_layout1V.Add(m_layout1V2H);
			m_layout1V.Add(m_layout1V3H);

			// The tree is laid out once all rows are attached. The main UI is then hidden until
			// Show.
			m_layout.UpdateLayout();

			m_layout1V.Hide();

			Log.Info(Main.LogTag, "finish");
		}

        /// <summary>
        /// Album art and the equalizer animation share the same 20 by 20 spot inside a 20 by 23
        /// column, and both start hidden. updateAlbumArtInfo later shows exactly one of them: the
        /// art when there is no media, the animation otherwise. Called before the info column is
        /// created, so the column becomes the first item of the row.
        /// </summary>
        private void createEqualizerSection()
        {
			Log.Info(Main.LogTag, "");

			m_albumArtLayout = new Layout(LayoutTypes.Vertical);
			m_albumArtLayout.UnitSize = new UnitSize(20, 23);
			if (Dbg.UiDebugShowLayout == true) m_albumArtLayout.BackgroundColor = new Color(0.4f, 0.2f, 0.2f, 0.2f);
			m_albumArtLayout.LayoutParam.Padding.Top = 1;
			m_layout1V1H.Add(m_albumArtLayout);

			Log.Info(Main.LogTag, "");
			// album art
			m_albumArtImage = new ImageBox();
			m_albumArtImage.UnitSize = new UnitSize(20, 20);
			if (Dbg.UiDebugShowLayout == true) m_albumArtImage.BackgroundColor = new Color(0.2f, 0.7f, 0.2f, 0.7f);
			m_albumArtImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_albumArtImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_albumArtLayout.Add(m_albumArtImage);
			m_albumArtImage.Hide();

			// equalizer
			m_equalizerImage = new FrameImageBox();
			m_equalizerImage.UnitSize = new UnitSize(20, 20);
			if (Dbg.UiDebugShowLayout == true) m_equalizerImage.BackgroundColor = new Color(0.9f, 0.2f, 0.2f, 0.3f);
			m_equalizerImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_equalizerImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			// The animation is loaded from a JSON frame file. updateEqualizerIcon plays or pauses
			// it, and OnAppPaused stops it.
			m_equalizerImage.JsonFilePath = UIUtils.getResourceFullPath("/Flux/ic_s_equalizer.json");
			m_equalizerImage.LoopCount = -1;
			m_albumArtLayout.Add(m_equalizerImage);
			m_equalizerImage.Hide();

			m_albumArtLayout.UpdateLayout();
			Log.Info(Main.LogTag, "");
		}

		/// <summary>
		/// Adds the source row as the first item of m_infoVerticalLayout, so that layout must
		/// already exist. The row is a 4-unit icon plus a 50-unit name, 54 units wide in total.
		/// updateCpLogoInfo fills in the icon path and the name text.
		/// </summary>
		private void createDeviceInfoSection()
        {
			Log.Info(Main.LogTag, "");
			//---------------------------------------------------------
			// device info
			m_devInfoLayout = new Layout(LayoutTypes.Horizontal);
			m_devInfoLayout.UnitSize = new UnitSize(54, 4);
			if (Dbg.UiDebugShowLayout == true) m_devInfoLayout.BackgroundColor = new Color(0.2f, 0.4f, 0.2f, 0.2f);
			m_devInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_devInfoLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_infoVerticalLayout.Add(m_devInfoLayout);

			// device image
			m_deviceImage = new ImageBox();
			m_deviceImage.UnitSize = new UnitSize(4, 4);
			if (Dbg.UiDebugShowLayout == true) m_deviceImage.BackgroundColor = new Color(0.4f, 0.7f, 0.4f, 0.2f);
			m_deviceImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_deviceImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;

			// device name
			m_deviceName = new TextBox("C_TextBoxSingleLine_01");
			m_deviceName.UnitSize  = new UnitSize(50, 4);
			if (Dbg.UiDebugShowLayout == true) m_deviceName.BackgroundColor = new Color(0.4f, 0.7f, 0.4f, 0.2f);
			m_deviceName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
			m_deviceName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_deviceName.PointSize = 16;
			m_deviceName.ThemeColor["TextColor"].ColorPreset = "CP_Info150";
			m_deviceName.TextWeight = "QuavilorOneUI_400";
			m_deviceName.Opacity = 0.5f;
			m_deviceName.OutStrokeWidth = 1.0f;
			m_deviceName.VerticalAlign = VerticalAlignment.Center;

			m_devInfoLayout.Add(m_deviceImage);
			m_devInfoLayout.Add(m_deviceName);
		}

		/// <summary>
		/// Adds the current position and duration texts as the last item of the info column. Both
		/// start empty and updateTimingInfo writes them. The current position box is held to its
		/// 5-unit size, while the duration box resizes relative to its parent.
		/// </summary>
		private void createPositionInfoSection()
		{
			Log.Info(Main.LogTag, "");
			//---------------------------------------------------------
			m_playingTimeLayout = new Layout(LayoutTypes.Horizontal);
			m_playingTimeLayout.UnitSize = new UnitSize(184, 5);
			if (Dbg.UiDebugShowLayout == true) m_playingTimeLayout.BackgroundColor = new Color(0.3f, 0.3f, 0.3f, 0.2f);
			m_playingTimeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_playingTimeLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			{
				m_playingTimeLayout.LayoutParam.ItemGap = 0;
			}
			m_infoVerticalLayout.Add(m_playingTimeLayout);

			// current position
			m_currentPosTextBox = new TextBox("C_TextBoxSingleLine_01");
			m_currentPosTextBox.UnitSize  = new UnitSize(5, 4);
			if (Dbg.UiDebugShowLayout == true) m_currentPosTextBox.BackgroundColor = new Color(0.4f, 0.2f, 0.6f, 0.5f);
			m_currentPosTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_currentPosTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_currentPosTextBox.PointSize = 20;
			m_currentPosTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Point1100";
			m_currentPosTextBox.TextWeight = "QuavilorOneUI_400";
			m_currentPosTextBox.Opacity = 0.8f;
			m_currentPosTextBox.OutStrokeWidth = 1.0f;
			m_currentPosTextBox.VerticalAlign = VerticalAlignment.Center;
			m_currentPosTextBox.OverflowOption = 3;
			m_playingTimeLayout.Add(m_currentPosTextBox);

			// duration
			m_durationTextBox = new TextBox("C_TextBoxSingleLine_01");
			m_durationTextBox.UnitSize  = new UnitSize(5, 4);
			if (Dbg.UiDebugShowLayout == true) m_durationTextBox.BackgroundColor = new Color(0.4f, 0.2f, 0.6f, 0.5f);
			m_durationTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
			m_durationTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_durationTextBox.PointSize = 20;
			m_durationTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info150";
			m_durationTextBox.TextWeight = "QuavilorOneUI_400";
			m_durationTextBox.Opacity = 0.5f;
			m_durationTextBox.OutStrokeWidth = 1.0f;
			m_durationTextBox.VerticalAlign = VerticalAlignment.Center;
			m_playingTimeLayout.Add(m_durationTextBox);
		}

		/// <summary>
		/// Builds the left half of the first row. The equalizer slot comes first, then a vertical
		/// column that stacks device info, title and artist, and position in the order of the calls
		/// below. The heights of those three parts, 4, 14 and 5, add up to the column's 23.
		/// </summary>
		private void createInfoSection()
        {
			Log.Info(Main.LogTag, "");
			//----- equalizer -----
			createEqualizerSection();

			//----- device info -----
			m_infoVerticalLayout = new Layout(LayoutTypes.Vertical);
			m_infoVerticalLayout.UnitSizeHeight = 23;
			if (Dbg.UiDebugShowLayout == true) m_infoVerticalLayout.BackgroundColor = new Color(0.1f, 0.3f, 0.3f, 0.3f);
			m_infoVerticalLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
			m_infoVerticalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_infoVerticalLayout.LayoutParam.Padding.Bottom = 1;
			m_infoVerticalLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_infoVerticalLayout.LayoutParam.ItemGap = 0;
			m_layout1V1H.Add(m_infoVerticalLayout);

			//----------------------------------------- device info, media info and position
			createDeviceInfoSection();

			//---------------------------------------------------------
			m_mediaInfoLayout = new Layout(LayoutTypes.Vertical);
			// Fourteen units: 10 for the title and 4 for the artist below it.
			m_mediaInfoLayout.UnitSizeHeight = 14;
			if (Dbg.UiDebugShowLayout == true) m_mediaInfoLayout.BackgroundColor = new Color(0.2f, 0.4f, 0.5f, 0.3f);
			m_mediaInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_mediaInfoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_mediaInfoLayout.LayoutParam.ItemGap = 0;
			m_mediaInfoLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_infoVerticalLayout.Add(m_mediaInfoLayout);

			// title text
			m_titleTextBox = new TextBox("C_TextBoxSingleLine_01");
			m_titleTextBox.UnitSizeHeight = 10;
			if (Dbg.UiDebugShowLayout == true) m_titleTextBox.BackgroundColor = new Color(0.2f, 0.3f, 0.4f, 0.3f);
			m_titleTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_titleTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_titleTextBox.OutStrokeWidth = 1.0f;
			m_titleTextBox.PointSize = 56;
			m_titleTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
			m_titleTextBox.TextWeight = "QuavilorOneUI_200";
			m_titleTextBox.Opacity = 0.9f;
			m_titleTextBox.AutoScrollLoopDelay = 2.0f;
			m_titleTextBox.OverflowOption = 5;
			m_mediaInfoLayout.Add(m_titleTextBox);

			// artist text
			m_artistTextBox = new TextBox("C_TextBoxSingleLine_01");
			m_artistTextBox.UnitSizeHeight = 4;
			if (Dbg.UiDebugShowLayout == true) m_artistTextBox.BackgroundColor = new Color(0.5f, 0.4f, 0.1f, 0.3f);
			m_artistTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_artistTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
			m_artistTextBox.OutStrokeWidth = 1.0f;
			m_artistTextBox.PointSize = 20;
			m_artistTextBox.ThemeColor["TextColor"].ColorPreset = "CP_Info150";
			m_artistTextBox.TextWeight = "QuavilorOneUI_400";
			m_artistTextBox.Opacity = 0.5f;
			m_artistTextBox.AutoScrollLoopDelay = 2.0f;
			m_artistTextBox.OverflowOption = 5;
			m_mediaInfoLayout.Add(m_artistTextBox);

			//----------------------------------------- position
			createPositionInfoSection();
		}

		/// <summary>
		/// Creates the button through the ref parameter, so the caller's field is set, adds it to
		/// the given layout and wires the shared handlers. Those handlers tell buttons apart only
		/// by comparing the sender with these fields. Buttons start non-focusable;
		/// ButtonVisibilityUpdate decides later which ones may take focus.
		/// </summary>
		private void createAndRegisterButton(Layout layout, ref ButtonBasicIcon button, string btnName, int btnWidth, int btnHeight)
		{
			button = new ButtonBasicIcon("C_ButtonBasicIcon_01");
			button.Name = btnName;
			button.UnitSize = new UnitSize(btnWidth, btnHeight);
			button.Focusable = false;
			button.KeyEvent += OnKeyEvent;
			button.FocusGained += OnFocusGained;
			button.Execute += OnExecute;
			layout.Add(button);
		}


		/// <summary>
		/// Fills the bottom row with two fixed-width groups separated by a spacer. Each group is
		/// butUi * 3 + 2 = 9 * 3 + 2 = 29 units wide and holds three 9-unit buttons. Playback
		/// tooltips always point down. The mini mode and Exit tooltips point right in RTL and left
		/// otherwise. Icons are set at the end through updateButtonsIcons, using the contrast flag
		/// read in createScene.
		/// </summary>
		private void createButtonSection()
        {
			
			Log.Info(Main.LogTag, "");      

			UIDirection uiDirection = SystemProperty.Instance.UIDirection;

			/*
             * m_layout1V3H
             *	m_layoutPlaybackButton
             *		m_buttonPrev
             *		m_buttonPausePlay
             *		m_buttonNext
             *	m_layoutButtonGroupSpace
             *	m_layoutOtherButton
             *		m_buttonPictureOff
             *		m_buttonMiniMode
             *		m_buttonExit
             */

			int butUi = 9;
			int BtnLyoH = 9;
			//--------------------------------------------------
			// button group
			m_layoutPlaybackButton = new Layout(LayoutTypes.Horizontal);
			m_layoutPlaybackButton.UnitSize = new UnitSize(butUi * 3 + 2, BtnLyoH);
			if (Dbg.UiDebugShowLayout == true) m_layoutPlaybackButton.BackgroundColor = new Color(0.8f, 0.2f, 0.3f, 0.4f);
			m_layoutPlaybackButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_layoutPlaybackButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_layoutPlaybackButton.LayoutParam.EnableRTL = false;
			m_layoutPlaybackButton.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_layout1V3H.Add(m_layoutPlaybackButton);

			//------------------------------ button 1 prev
			// prev button
			createAndRegisterButton(m_layoutPlaybackButton, ref m_buttonPrev, "PreviousButton", butUi, BtnLyoH);
			UIUtils.CreateAndRegisterTooltip(m_buttonPrev, ref m_tooltipPrev, VoiceAssistantMusicTextResources.TextResources.Resources.SID_PREVIOUS_VOICE, Tooltip.ArrowImagePosition.Bottom);

			//------------------------------ button 2 play/pause
			// pause button
			createAndRegisterButton(m_layoutPlaybackButton, ref m_buttonPausePlay, "PausePlayButton", butUi, BtnLyoH);
			UIUtils.CreateAndRegisterTooltip(m_buttonPausePlay, ref m_tooltipPausePlay, VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_PLAY_PAUSE, Tooltip.ArrowImagePosition.Bottom);

			//------------------------------ button 3 next
			// next button
			createAndRegisterButton(m_layoutPlaybackButton, ref m_buttonNext, "NextButton", butUi, BtnLyoH);
			UIUtils.CreateAndRegisterTooltip(m_buttonNext, ref m_tooltipNext, VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_NEXT_ABBR_8, Tooltip.ArrowImagePosition.Bottom);

			//------------------------------layoutButtonGroupSpace
			m_layoutButtonGroupSpace = new Layout(LayoutTypes.Horizontal);
			// The spacer is 61 units wide but may shrink to 16 because it sizes relative to its
			// parent. The right-aligned group after it keeps its full 29 units.
			m_layoutButtonGroupSpace.UnitSize = new UnitSize(61, BtnLyoH);
			m_layoutButtonGroupSpace.MinimumUnitSize = new UnitSize(16, BtnLyoH);
			m_layoutButtonGroupSpace.MaximumUnitSize = new UnitSize(61, BtnLyoH);
			if (Dbg.UiDebugShowLayout == true) m_layoutButtonGroupSpace.BackgroundColor = new Color(0.3f, 0.5f, 0.5f, 0.4f);
			m_layoutButtonGroupSpace.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
			m_layoutButtonGroupSpace.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_layout1V3H.Add(m_layoutButtonGroupSpace);

			//------------------------------ button 4 PictureOff
			//--------------------------------------------------
			// button group
			m_layoutOtherButton = new Layout(LayoutTypes.Horizontal);
			m_layoutOtherButton.UnitSize = new UnitSize(butUi * 3 + 2, BtnLyoH);
			if (Dbg.UiDebugShowLayout == true) m_layoutOtherButton.BackgroundColor = new Color(0.2f, 0.3f, 0.7f, 0.7f);
			m_layoutOtherButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_layoutOtherButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.LimitSizeToParent;
			m_layoutOtherButton.LayoutParam.Align = Aligns.Right;
			m_layoutOtherButton.LayoutParam.Rearrange = RearrangeRules.Horizontal;
			m_layout1V3H.Add(m_layoutOtherButton);
			
			// picture off button
			createAndRegisterButton(m_layoutOtherButton, ref m_buttonPictureOff, "PictureOffButton", butUi, BtnLyoH);
			UIUtils.CreateAndRegisterTooltip(m_buttonPictureOff, ref m_tooltipPictureOff, VoiceAssistantMusicTextResources.TextResources.Resources.SID_PICTURE_OFF, Tooltip.ArrowImagePosition.Bottom);

			//------------------------------ button 5 MiniMode
			createAndRegisterButton(m_layoutOtherButton, ref m_buttonMiniMode, "MiniModeButton", butUi, BtnLyoH);
			// Called as soon as the mini mode button exists, because it reads m_buttonMiniMode and
			// lays out m_layoutOtherButton.
			CheckAndShowMiniModeButton();
			UIUtils.CreateAndRegisterTooltip(m_buttonMiniMode, ref m_tooltipMiniMode, UIUtils.getSoundWallMiniModeButtonTooltip(), (uiDirection == UIDirection.RIGHT_TO_LEFT) ? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Left);

			//------------------------------ button 6 Exit
			createAndRegisterButton(m_layoutOtherButton, ref m_buttonExit, "ExitButton", butUi, BtnLyoH);
			// Exit is the only button made focusable at creation, and ButtonVisibilityUpdate never
			// changes it. So focus has a target before the first UpdateContent and while the other
			// buttons are disabled for no media.
			m_buttonExit.Focusable = true;
			UIUtils.CreateAndRegisterTooltip(m_buttonExit, ref m_tooltipExit, UIUtils.getSoundWallExitButtonTooltip(), (uiDirection == UIDirection.RIGHT_TO_LEFT) ? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Left);

			//------------------------------
			updateButtonsIcons();
		}

		/// <summary>
		/// The button is visible only when the ambient API reports both support and accepted terms;
		/// either debug flag forces it visible. For example, support true with terms not agreed
		/// gives hidden, unless Dbg.MiniModeButtonAlwaysAvailable or Dbg.SoundWallAllButtonsEnabled
		/// is set. The group layout is refreshed afterwards so the change is laid out.
		/// </summary>
		private void CheckAndShowMiniModeButton()
		{
			bool bMiniModeVisible = true;

			// check if support ambient
			bool bSupportAmbient = AmbientModeApi.IsSupportAmbient();
			if (bSupportAmbient == false)
			{
				bMiniModeVisible = false;
			}

			// check if you agree to ambient submode
			bool bTermAndConditionAgreed = AmbientModeApi.IsTermAndConditionAgreed();
			if (bTermAndConditionAgreed == false)
			{
				bMiniModeVisible = false;
			}

			if (Dbg.SoundWallAllButtonsEnabled == true || Dbg.MiniModeButtonAlwaysAvailable == true)
			{
				bMiniModeVisible = true;
			}
			Log.Info(Main.LogTag, "bSupportAmbient:" + bSupportAmbient.ToString() + "  bTermAndConditionAgreed:" + bTermAndConditionAgreed.ToString() +
								"  Dbg.SoundWallAllButtonsEnabled:" + Dbg.SoundWallAllButtonsEnabled.ToString() + "  bMiniModeVisible:" + bMiniModeVisible.ToString());

			if (bMiniModeVisible == true)
			{
				m_buttonMiniMode.Show();
			}
			else
			{
				m_buttonMiniMode.Hide();
			}

			m_layoutOtherButton.UpdateLayout();
		}

		/// <summary>
		/// Reads only its argument, because UpdateContent calls it before m_playerUiArg is
		/// replaced.
		/// </summary>
		private void ButtonStatesUpdate(PlayerUiArg playerUiArg)
		{
			ButtonVisibilityUpdate(playerUiArg);
		}

		/// <summary>
		/// Changes Disabled and Focusable, not Show or Hide. With no media and the all-buttons
		/// debug flag off, the five non-Exit buttons become disabled and unfocusable, which leaves
		/// Exit as the only button that can take focus. In every other case all five are enabled
		/// and focusable.
		/// </summary>
		private void ButtonVisibilityUpdate(PlayerUiArg playerUiArg)
		{
			Log.Debug(Main.LogTag, "playerUiArg.IsNoMediaUi:" + playerUiArg.IsNoMediaUi.ToString() + "  Dbg.SoundWallAllButtonsEnabled:" + Dbg.SoundWallAllButtonsEnabled.ToString());
			if (playerUiArg.IsNoMediaUi == true && Dbg.SoundWallAllButtonsEnabled == false)
			{
				m_buttonPrev.Disabled = true;
				m_buttonPrev.Focusable = false;
				m_buttonPausePlay.Disabled = true;
				m_buttonPausePlay.Focusable = false;
				m_buttonNext.Disabled = true;
				m_buttonNext.Focusable = false;
				m_buttonPictureOff.Disabled = true;
				m_buttonPictureOff.Focusable = false;
				m_buttonMiniMode.Disabled = true;
				m_buttonMiniMode.Focusable = false;
			}
			else
			{
				m_buttonPrev.Disabled = false;
				m_buttonPrev.Focusable = true;
				m_buttonPausePlay.Disabled = false;
				m_buttonPausePlay.Focusable = true;
				m_buttonNext.Disabled = false;
				m_buttonNext.Focusable = true;
				m_buttonPictureOff.Disabled = false;
				m_buttonPictureOff.Focusable = true;
				m_buttonMiniMode.Disabled = false;
				m_buttonMiniMode.Focusable = true;
			}
		}

		/// <summary>
		/// The bar uses a 0 to 1000 scale, so updateTimingInfo can turn a fraction into an integer.
		/// It starts full, the same state updateTimingInfo uses when no valid position is known.
		/// </summary>
		private void createProgressSection()
        {
			Log.Info(Main.LogTag, "");
            m_progressBar = new ProgressBarWide("C_ProgressBarWide_01");
			m_progressBar.UnitSize = new UnitSize(209, 1);
			m_progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentWidth;
			m_progressBar.MaxValue = 1000;
			m_progressBar.CurrentValue = m_progressBar.MaxValue;
			m_layout1V2H.Add(m_progressBar);
		}


		/// <summary>
		/// The timer is stopped and unhooked first, so its Tick cannot run against views that are
		/// being freed. Views go before their containers: the sections first, then the three rows,
		/// the main UI, the guide area and the fullscreen layout, and last the toast and the wheel
		/// guide.
		/// </summary>
		private void destroyScene()
        {
			Log.Info(Main.LogTag, "start");
			m_firstRunPopupTimer.Stop();
			m_firstRunPopupTimer.Tick -= FirstRunPopupTimer_Tick;

			destroyInfoSection();
			destroyButtonSection();
			destroyProgressSection();

			UIUtils.destroyView(ref m_layout1V1H);
			UIUtils.destroyView(ref m_layout1V2H);
			UIUtils.destroyView(ref m_layout1V3H);
			UIUtils.destroyView(ref m_layout1V);
			UIUtils.destroyView(ref m_layout1Vup);
			UIUtils.destroyView(ref m_layout);
			UIUtils.destroyView(ref m_firstRunPopup);
			WheelGuide.Hide();

			Log.Info(Main.LogTag, "finish");
        }

		private void destroyDeviceInfoSection()
		{
			UIUtils.destroyView(ref m_deviceImage);
			UIUtils.destroyView(ref m_deviceName);
			UIUtils.destroyView(ref m_devInfoLayout);
		}
		private void destroyPositionInfoSection()
		{
			UIUtils.destroyView(ref m_currentPosTextBox);
			UIUtils.destroyView(ref m_durationTextBox);
			UIUtils.destroyView(ref m_playingTimeLayout);
		}
		/// <summary>
		/// Frees the info side in the order it was built, each container after the views it holds.
		/// </summary>
		private void destroyInfoSection()
		{
			Log.Info(Main.LogTag, "");
			UIUtils.destroyView(ref m_albumArtImage);
			UIUtils.destroyView(ref m_equalizerImage);
			UIUtils.destroyView(ref m_albumArtLayout);
			destroyDeviceInfoSection();
			UIUtils.destroyView(ref m_titleTextBox);
			UIUtils.destroyView(ref m_artistTextBox);
			UIUtils.destroyView(ref m_mediaInfoLayout);
			destroyPositionInfoSection();
			UIUtils.destroyView(ref m_infoVerticalLayout);
		}
		/// <summary>
		/// Each tooltip is destroyed while its button still exists, because UIUtils.destroyTooltip
		/// is given the button as well. The group layouts are freed after their buttons.
		/// </summary>
		private void destroyButtonSection()
        {
			Log.Info(Main.LogTag, "");
			UIUtils.destroyTooltip(m_buttonPrev, ref m_tooltipPrev);
			UIUtils.destroyView(ref m_buttonPrev);
			UIUtils.destroyTooltip(m_buttonPausePlay, ref m_tooltipPausePlay);
			UIUtils.destroyView(ref m_buttonPausePlay);
			UIUtils.destroyTooltip(m_buttonNext, ref m_tooltipNext);
			UIUtils.destroyView(ref m_buttonNext);

			UIUtils.destroyView(ref m_layoutPlaybackButton);
			UIUtils.destroyView(ref m_layoutButtonGroupSpace);

			UIUtils.destroyTooltip(m_buttonPictureOff, ref m_tooltipPictureOff);
			UIUtils.destroyView(ref m_buttonPictureOff);

			UIUtils.destroyTooltip(m_buttonMiniMode, ref m_tooltipMiniMode);
			UIUtils.destroyView(ref m_buttonMiniMode);

			UIUtils.destroyTooltip(m_buttonExit, ref m_tooltipExit);
			UIUtils.destroyView(ref m_buttonExit);

			UIUtils.destroyView(ref m_layoutOtherButton);
		}

		private void destroyProgressSection()
        {
			Log.Info(Main.LogTag, "");
			UIUtils.destroyView(ref m_progressBar);
		}

		/// <summary>
		/// Handles keys that reach a focused button, on key-down only. From a wheel device, Left
		/// and Right send Previous or Next and report user activity. Return from any device runs
		/// the focused button through ButtonExecute. Returning true consumes the key. Any other
		/// key, a key release or a logged exception returns false and leaves the key unconsumed.
		/// </summary>
		private bool OnKeyEvent(object sender, View.KeyEventArgs kea)
		{
			try
			{
				Log.Debug(Main.LogTag, "Key.State:" + kea.Key.State.ToString() + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);
				if (kea.Key.State == Key.StateType.Down)
				{
					if (WheelDevice.IsWheel(kea))
					{
						if (kea.Key.KeyPressedName == "Left")
						{
							SendEvent(GuiEventArgs.ButtonEnum.Previous);
							SendEventUserActivity();
							return true;
						}
						if (kea.Key.KeyPressedName == "Right")
						{
							SendEvent(GuiEventArgs.ButtonEnum.Next);
							SendEventUserActivity();
							return true;
						}
					}
					if (kea.Key.KeyPressedName == "Return")
					{
						//sender is focused button by return key
						return ButtonExecute(sender);
					}
				}
			}
			catch(Exception e)
			{
				Log.Error(Main.LogTag, "exception:" + e);
			}
			return false;
		}

		/// <summary>
		/// Matches the sender against the button fields by reference and raises the matching event.
		/// Returns false for anything that is not one of the six buttons. Previous, Play/Pause and
		/// Next also report user activity.
		/// </summary>
		private bool ButtonExecute(object sender)
		{
			var senderButton = sender as ButtonBasicIcon;
			if (senderButton == null)
				return false;

			if (senderButton == m_buttonPrev)
			{
				Log.Debug(Main.LogTag, "buttonPrev pressed");
				SendEvent(GuiEventArgs.ButtonEnum.Previous);
				SendEventUserActivity();
				return true;
			}

			if (senderButton == m_buttonPausePlay)
			{
				Log.Debug(Main.LogTag, "buttonPausePlay pressed");
				// Sends Pause while PLAYING and Play while PAUSED. Any other state sends no
				// playback event, but user activity is still reported below.
				if (m_playerUiArg.PlayerState == "PLAYING")
				{
					SendEvent(GuiEventArgs.ButtonEnum.Pause);
				}
				else if (m_playerUiArg.PlayerState == "PAUSED")
				{
					SendEvent(GuiEventArgs.ButtonEnum.Play);
				}
				SendEventUserActivity();
				return true;
			}

			if (senderButton == m_buttonNext)
			{
				Log.Debug(Main.LogTag, "buttonNext pressed");
				SendEvent(GuiEventArgs.ButtonEnum.Next);
				SendEventUserActivity();
				return true;
			}

			if (senderButton == m_buttonPictureOff)
			{
				Log.Debug(Main.LogTag, "buttonPictureOff pressed");
				SendEvent(GuiEventArgs.ButtonEnum.PictureOff);
				// no user activity, keep display sleep
				return true;
			}

			if (senderButton == m_buttonMiniMode)
			{
				Log.Debug(Main.LogTag, "buttonMiniMode pressed");
				// Like Picture off and Exit, mini mode sends no user activity event.
				SendEvent(GuiEventArgs.ButtonEnum.SoundWallMini);
				return true;
			}

			if (senderButton == m_buttonExit)
			{
				Log.Debug(Main.LogTag, "buttonExit pressed");
				SendEvent(GuiEventArgs.ButtonEnum.Exit);
				//no userActivity, since app goes back to player or terminates
				return true;
			}

			return false;
		}

		/// <summary>
		/// Any focus change counts as user activity. The button TTS is refreshed and spoken unless
		/// RestoreFocus is moving the focus. Exceptions are logged and not rethrown from the
		/// handler.
		/// </summary>
		private void OnFocusGained(object sender, EventArgs ea)
		{
			Log.Debug(Main.LogTag, "Reason for restart window timeout");
			try
			{
				SendEventUserActivity();
				if (m_bFocusChangeTtsIgnored == false)
				{
					updateTtsInfoButton();
				}
			}
			catch (Exception e)
			{
				Log.Error(Main.LogTag, "exception:" + e);
			}
		}

		/// <summary>
		/// Runs the same dispatch as the Return key and ignores whether the sender was recognised.
		/// </summary>
		private void OnExecute(object sender, Component.ExecuteEventArgs ea)
		{
			try
			{
				Log.Info(Main.LogTag, "");
				ButtonExecute(sender);
			}
			catch (Exception e)
			{
				Log.Error(Main.LogTag, "exception:" + e);
			}
		}

		/// <summary>
		/// Focuses Play/Pause, or Exit when Play/Pause is disabled by the no-media state. The TTS
		/// flag is raised only around the focus call, so this move does not replace the summary
		/// built by updateTtsInfo. When Dbg.IgnoreFocusManager is set, nothing happens.
		/// </summary>
		public override void RestoreFocus()
		{
			Log.Debug(Main.LogTag, "");
			if (Dbg.IgnoreFocusManager == true)
			{
				Log.Debug(Main.LogTag, "Dbg.IgnoreFocusManager:" + Dbg.IgnoreFocusManager.ToString());
				return;
			}

			m_bFocusChangeTtsIgnored = true;
			if (m_buttonPausePlay.Disabled == true)
			{
				FocusManager.Instance.SetCurrentFocusView(m_buttonExit);
			}
			else
			{
				FocusManager.Instance.SetCurrentFocusView(m_buttonPausePlay);
			}
			m_bFocusChangeTtsIgnored = false;
		}

		/// <summary>
		/// Receives the grabbed keys at window level, on key-down only. Back raises Back, the four
		/// color keys only show a not-available toast, and Home and Ambient are forwarded. Left,
		/// Right and Return are handled by OnKeyEvent on the focused button instead, and power has
		/// no branch here.
		/// </summary>
		private void OnWindowKeyEvent(object sender, Window.KeyEventArgs kea)
        {
			try
			{
				Log.Info(Main.LogTag, "Key.State:" + kea.Key.State.ToString() + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);
				if (kea.Key.State == Key.StateType.Down)
				{
					if (kea.Key.KeyPressedName == "XF86Back")
					{
						Log.Info(Main.LogTag, "(Handle for show ExitPopup) Key.State:" + kea.Key.State.ToString() + "  Key.KeyPressedName:" + kea.Key.KeyPressedName);
						SendEvent(GuiEventArgs.ButtonEnum.Back);
					}
					else if (kea.Key.KeyPressedName == "XF86Red" || kea.Key.KeyPressedName == "XF86Green" || kea.Key.KeyPressedName == "XF86Yellow" || kea.Key.KeyPressedName == "XF86Blue")
					{
						ToastPopupWrapper.ShowNotAvailable();
					}
					else if (kea.Key.KeyPressedName == "XF86Home")
					{
						SendEvent(GuiEventArgs.ButtonEnum.Home);
					}
					else if (kea.Key.KeyPressedName == "XF86Ambient")
					{
						SendEvent(GuiEventArgs.ButtonEnum.Ambient);
					}
				}
			}
			catch(Exception e)
			{
				Log.Error(Main.LogTag, "exception:" + e);
			}
		}

		/// <summary>
		/// Refreshes each region from m_playerUiArg in a fixed order: source, album art, play
		/// state, title, artist, timing, and last the TTS summary. When called from UpdateContent,
		/// the parameter and the field are the same object.
		/// </summary>
		private void updateContent(PlayerUiArg playerUiArg)
        {
			Log.Info(Main.LogTag, "start");
			Tizen.Tracer.TraceValue(0, "[VOICE_PERF][PlayerUiSoundWall.cs] updateContent");
			Log.Debug(Main.LogTag, "playerUiArg.CpId:" + playerUiArg.CpId.ToString() +
							"  m_playerUiArg.PlayerState:" + m_playerUiArg.PlayerState);
			updateCpLogoInfo();
			updateAlbumArtInfo();
			updatePlayState();

			Log.Debug(Main.LogTag, "playerUiArg.UiTitle:" + playerUiArg.UiTitle +
				"   playerUiArg.UiArtist:" + playerUiArg.UiArtistSoundWall);
			updateTitleInfo(playerUiArg);
			updateArtistInfo(playerUiArg);
			updateTimingInfo();
			updateTtsInfo();
			Log.Info(Main.LogTag, "finished");
		}

		/// <summary>
		/// The icon path is assigned only when it differs, so the same image is not set again on
		/// every update. The name text is assigned every time.
		/// </summary>
		private void updateCpLogoInfo()
        {
			// device logo image
			if (m_deviceImage.BackgroundImage != m_playerUiArg.CpIconPath)
			{
				m_deviceImage.BackgroundImage = m_playerUiArg.CpIconPath;
			}

			// device name
			Log.Debug(Main.LogTag, "SoundMirroringDeviceName:" + m_playerUiArg.SoundMirroringDeviceName);

			m_deviceName.Text = m_playerUiArg.SoundMirroringDeviceName;
		}

		/// <summary>
		/// With no media the column is dimmed to 0.3 and the still album art is shown. With media
		/// it is fully opaque and the animated equalizer takes the slot. The art source is the
		/// given URL; when that is null or empty it is the default image, normal or high contrast.
		/// m_bAlbumArtImageDefault records which case was taken, for OnContrastChanged.
		/// </summary>
		private void updateAlbumArtInfo()
		{
			Log.Debug(Main.LogTag, "");
			if (m_playerUiArg.IsNoMediaUi == true)
			{
				m_albumArtLayout.Opacity = 0.3f;
			}
			else
			{
				m_albumArtLayout.Opacity = 1.0f;
			}

			if (m_playerUiArg.IsNoMediaUi == true)
			{
				m_albumArtImage.Show();
				m_equalizerImage.Hide();
			}
			else
			{
				m_albumArtImage.Hide();
				m_equalizerImage.Show();
			}

			string albumArtUrl = "";
			if (String.IsNullOrEmpty(m_playerUiArg.AlbumArtUrl) == true)
			{
				// Contrast is read fresh here instead of from m_bHighContrast.
				bool bHighContrast = UIUtils.IsHighContrast();
				Log.Info(Main.LogTag, "bHighContrast:" + bHighContrast.ToString());
				albumArtUrl = UIUtils.SelectByHighContrast(bHighContrast,
					UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),
					UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg"));
				m_bAlbumArtImageDefault = true;
			}
			else
			{
				albumArtUrl = m_playerUiArg.AlbumArtUrl;
				m_bAlbumArtImageDefault = false;
			}
			if (m_albumArtImage.BackgroundImage != albumArtUrl)
			{
				m_albumArtImage.BackgroundImage = albumArtUrl;
			}
		}

		/// <summary>
		/// Plays the animation only when the state is exactly PLAYING. A missing argument or any
		/// other state, PAUSED included, pauses it. Show, OnAppResumed and updatePlayState all
		/// route through here.
		/// </summary>
		private void updateEqualizerIcon()
		{
			if (m_playerUiArg != null && m_playerUiArg.PlayerState == "PLAYING")
			{
				m_equalizerImage.Play();
			}
			else
			{
				m_equalizerImage.Pause();
			}
		}

		/// <summary>
		/// Brings the animation and the Play/Pause icon in line with the state. On PLAYING it also
		/// gives the wheel guide a chance to appear.
		/// </summary>
		private void updatePlayState()
		{
			updateEqualizerIcon();
			updatePausePlayButtonIcon();
			if (m_playerUiArg.PlayerState == "PLAYING")
			{
				m_equalizerImage.Play();
				checkForWheelGuide();
			}
		}

		/// <summary>
		/// Shows the guide in m_layout1Vup only when content has arrived, the UI is visible, the
		/// state is PLAYING and WheelGuide still reports the guide as needed. Each display
		/// increments the guide counter, so calls from Show and from every PLAYING update each
		/// count separately.
		/// </summary>
		private void checkForWheelGuide()
		{
			if (m_playerUiArg == null)
			{
				//initial UpdateContent was not yet called
				return;
			}

			//wheelguide should been shown, only for visible UI
			if (m_bShown == false)
			{
				return;
			}

			if (m_playerUiArg.PlayerState == "PLAYING" && WheelGuide.IsGuideNeeded() == true)
			{
				WheelGuide.IncGuideDisplayCounter();
				WheelGuide.Show(m_layout1Vup);
			}
		}

		/// <summary>
		/// The title box shows UiTitle and the artist box shows UiArtistSoundWall, not another
		/// artist field. Both are written only when their text changes.
		/// </summary>
		private void updateTitleInfo(PlayerUiArg playerUiArg)
		{
			if (m_titleTextBox.Text != playerUiArg.UiTitle)
			{
				m_titleTextBox.Text = playerUiArg.UiTitle;
			}
		}

		private void updateArtistInfo(PlayerUiArg playerUiArg)
		{
			if (m_artistTextBox.Text != playerUiArg.UiArtistSoundWall)
			{
				m_artistTextBox.Text = playerUiArg.UiArtistSoundWall;
			}
		}

		/// <summary>
		/// Reads m_playerUiArg, so UpdateContent must have run first; being public, it can refresh
		/// the position without a full update. There are three cases. With no media, the bar is set
		/// to 0 and both texts are cleared. With a non-negative position and a positive duration,
		/// the bar and texts are filled. Otherwise the bar is drawn full and both texts are
		/// cleared.
		/// </summary>
		public override void updateTimingInfo()
		{
			float percentage = 0.0f;
			if (m_playerUiArg.IsNoMediaUi == true)
			{
				// no position info without media
				m_progressBar.CurrentValue = 0;
				m_currentPosTextBox.Text = "";
				m_durationTextBox.Text = "";
			}
			else if (m_playerUiArg.CurrentPosition >= 0 && m_playerUiArg.Duration > 0)
			{
				// Example: position 30000 of duration 120000 gives 0.25 and a bar value of 250 out
				// of 1000. Position 130000 of 120000 gives about 1.083, which is clamped to 1.0,
				// so the bar value is 1000.
				percentage = (float)m_playerUiArg.CurrentPosition / (float)m_playerUiArg.Duration;
				if (percentage > 1)
				{
					percentage = 1.0f;
				}
				m_progressBar.CurrentValue = (int)(percentage * m_progressBar.MaxValue);

				String strCurTime = UIUtils.LongTimeToString(m_playerUiArg.CurrentPosition);
				String strTotalTime = UIUtils.LongTimeToString(m_playerUiArg.Duration);
				Log.Debug(Main.LogTag, "current:" + strCurTime +
									"  total:" + strTotalTime + "  (%):" + percentage.ToString("P1"));

				// The separator belongs to the duration box: "/ " in front of the total in RTL, "
				// /" after it otherwise. The current time ends with a non-breaking space.
				char non_breaking_space = '\u00a0';
				m_currentPosTextBox.Text = strCurTime + non_breaking_space;
				if (Tizen.TV.FLUX.SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT)
					m_durationTextBox.Text = "/ " + strTotalTime;
				else
					m_durationTextBox.Text = strTotalTime + " /";
			}
			else
			{
				m_progressBar.CurrentValue = m_progressBar.MaxValue;

				m_currentPosTextBox.Text = "";
				m_durationTextBox.Text = "";
			}

			// The position row is laid out again because both text widths may have changed.
			m_playingTimeLayout.UpdateLayout();
		}

		/// <summary>
		/// Builds the comma-joined screen summary that getTts returns; it is stored, not spoken.
		/// While the first-run toast still exists, the welcome text comes first, or Enjoy! when
		/// that resource is empty. With no media it lists the sound wall title, the
		/// play-from-mobile hint, the Exit tooltip and the button word. In any other state it lists
		/// the sound wall title, the track Title and getTtsInfoForCurrentButton.
		/// </summary>
		private void updateTtsInfo()
		{
			string MainUiBoxA11yStr = "";
			string strWelcome = VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_SOUNDWALL_CAMAR_ENJOY_REACT_TRY_MENU;
			if (String.IsNullOrEmpty(strWelcome) == true)
			{
				strWelcome = "Enjoy!";
			}
			if (m_playerUiArg.IsNoMediaUi == true)
			{
				Log.Debug(Main.LogTag, "IsNoMediaUi");

				if (m_firstRunPopup != null)
				{ 
	                MainUiBoxA11yStr += strWelcome;
	                MainUiBoxA11yStr += ",";
				}

				MainUiBoxA11yStr += UIUtils.GetSoundWallTitleStr();
                MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += VoiceAssistantMusicTextResources.TextResources.Resources.TV_SID_PLAY_MUSIC_YOUR_MOBILE_DEVICE;
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += UIUtils.getSoundWallExitButtonTooltip();
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += VoiceAssistantMusicTextResources.TextResources.Resources.COM_TV_SID_BUTTON;
			}
			else if (m_playerUiArg.PlayerState == "PAUSED")
			{
				Log.Debug(Main.LogTag, ".PAUSED");

				if (m_firstRunPopup != null)
				{
					MainUiBoxA11yStr += strWelcome;
					MainUiBoxA11yStr += ",";
				}

				MainUiBoxA11yStr += UIUtils.GetSoundWallTitleStr();
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += m_playerUiArg.Title;
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += getTtsInfoForCurrentButton();
			}
			else
			{
				Log.Debug(Main.LogTag, " .PLAYING or other");

				if (m_firstRunPopup != null)
				{
					MainUiBoxA11yStr += strWelcome;
					MainUiBoxA11yStr += ",";
				}

				MainUiBoxA11yStr += UIUtils.GetSoundWallTitleStr();
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += m_playerUiArg.Title;
				MainUiBoxA11yStr += ",";
				MainUiBoxA11yStr += getTtsInfoForCurrentButton();
			}

			if (m_ttsContent != MainUiBoxA11yStr)
			{
				m_ttsContent = MainUiBoxA11yStr;
			}
		}

		/// <summary>
		/// Replaces the stored summary with the focused button text alone and speaks it, but only
		/// when it changed, so focusing the same button twice is silent. From then on getTts
		/// returns only the button text until the next updateTtsInfo.
		/// </summary>
		public void updateTtsInfoButton()
		{
			string tts = getTtsInfoForCurrentButton();
			if (m_ttsContent != tts)
			{
				m_ttsContent = tts;
				UIUtils.playTTS(m_ttsContent); // inform changed button's tts info
			}
		}

		/// <summary>
		/// Checks focus in the order Previous, Play/Pause, Next, Picture off, Mini mode, Exit. With
		/// nothing focused, it names the button RestoreFocus would pick: Exit when Play/Pause is
		/// disabled, Play/Pause otherwise. The result always ends with a comma and the localized
		/// button word.
		/// </summary>
		private string getTtsInfoForCurrentButton()
		{
			string tts = "";
			if (m_buttonPrev.HasFocus() == true)
			{
				tts += VoiceAssistantMusicTextResources.TextResources.Resources.SID_PREVIOUS_VOICE; //Previous
			}
			else if (m_buttonPausePlay.HasFocus() == true)
			{
				tts += VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_PLAY_PAUSE; //Play Pause
			}
			else if (m_buttonNext.HasFocus() == true)
			{
				tts += VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_NEXT_ABBR_8; //Next
			}
			else if (m_buttonPictureOff.HasFocus() == true)
			{
				tts += VoiceAssistantMusicTextResources.TextResources.Resources.SID_PICTURE_OFF; //Turn off picture
			}
			else if (m_buttonMiniMode.HasFocus() == true)
			{
				tts += UIUtils.getSoundWallMiniModeButtonTooltip();
			}
			else if (m_buttonExit.HasFocus() == true)
			{
				tts += UIUtils.getSoundWallExitButtonTooltip();
			}
			else if (m_buttonPausePlay.Disabled == true)
			{
				tts += UIUtils.getSoundWallExitButtonTooltip();
			}
			else
			{
				tts += VoiceAssistantMusicTextResources.TextResources.Resources.COM_SID_PLAY_PAUSE;
			}
			tts += ",";
			tts += VoiceAssistantMusicTextResources.TextResources.Resources.COM_TV_SID_BUTTON; //Button
			return tts;
		}

        public override string getTts()
        {
            // Returns whichever text was written last: the full summary from updateTtsInfo or the
            // button text from updateTtsInfoButton.
            return m_ttsContent;
        }

        /// <summary>
        /// Only the default album art is swapped; a real cover URL is left alone. All button icons
        /// are then chosen again from the new flag.
        /// </summary>
        public override void OnContrastChanged(bool bHighContrast)
        {
            Log.Debug(Main.LogTag, "");
			m_bHighContrast = bHighContrast;

			if (m_bAlbumArtImageDefault == true)
			{
				m_albumArtImage.BackgroundImage = UIUtils.SelectByHighContrast(bHighContrast,
					UIUtils.getResourceFullPath("/Flux/tvmusic_album_default.svg"),
					UIUtils.getResourceFullPath("/Flux/tvmusic_album_default_highcontrast.svg"));
			}
			updateButtonsIcons();
		}

		/// <summary>
		/// Picture off and mini mode pass the same path for both contrast modes, so only Previous,
		/// Play/Pause, Next and Exit change with contrast. Play/Pause goes through
		/// updatePausePlayButtonIcon because its icon also depends on the player state.
		/// </summary>
		private void updateButtonsIcons()
        {
            m_buttonPrev.IconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX/i_icon_function_pre.svg"),
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX_HighContrast/i_icon_function_pre.svg"));
            updatePausePlayButtonIcon();
            m_buttonNext.IconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX/i_icon_function_next.svg"),
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX_HighContrast/i_icon_function_next.svg"));
            m_buttonPictureOff.IconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
				UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_icon_screenoff.svg"),
				UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_icon_screenoff.svg"));
            m_buttonMiniMode.IconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
				UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_icon_mini.svg"),
				UIUtils.getResourceFullPath("/Flux/SoundWall/soundwall_icon_mini.svg"));
			m_buttonExit.IconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX/i_icon_function_close.svg"),
				UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX_HighContrast/i_icon_function_close.svg"));
		}

		/// <summary>
		/// Shows the pause icon while PLAYING and the play icon otherwise, including before any
		/// content has arrived. The URL is written only when it changes.
		/// </summary>
		private void updatePausePlayButtonIcon()
		{
			string iconResourceURL = "";
			if (m_playerUiArg != null && m_playerUiArg.PlayerState == "PLAYING")
			{
				iconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
					UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX/i_icon_function_pause.svg"),
					UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX_HighContrast/i_icon_function_pause.svg"));
			}
			else
			{
				iconResourceURL = UIUtils.SelectByHighContrast(m_bHighContrast,
					UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX/i_icon_function_play.svg"),
					UIUtils.getResourceFullPath("/Flux/PLATFORM/PRINCIPLE/FLUX_HighContrast/i_icon_function_play.svg"));
			}
			if (m_buttonPausePlay.IconResourceURL != iconResourceURL)
			{
				m_buttonPausePlay.IconResourceURL = iconResourceURL;
			}
		}

		/// <summary>
		/// Destroys the toast once its interval has elapsed. Returning false stops the timer, so it
		/// fires once per Start. Exceptions are logged and not rethrown from the callback.
		/// </summary>
		private bool FirstRunPopupTimer_Tick(object source, Timer.TickEventArgs a)
		{
			Log.Debug(Main.LogTag, "");
			try
			{
				UIUtils.destroyView(ref m_firstRunPopup);
			}
			catch (Exception e)
			{
				Log.Error(Main.LogTag, "exception:" + e);
			}
			return false;
		}

		/// <summary>
		/// Sends an event that carries only the user activity flag and no button. It goes out
		/// separately from any button event sent just before it.
		/// </summary>
		private void SendEventUserActivity()
		{
			GuiEventArgs ea = new GuiEventArgs();
			ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallFull;
			ea.UserActivity = true;
			SendEvent(ea);
		}

		/// <summary>
		/// Wraps a button value in an event tagged with this screen's type. Where user activity is
		/// wanted, SendEventUserActivity is called separately.
		/// </summary>
		private void SendEvent(GuiEventArgs.ButtonEnum button)
		{
			GuiEventArgs ea = new GuiEventArgs();
			ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallFull;
			ea.Button = button;
			SendEvent(ea);
		}

		private void SendEvent(GuiEventArgs ea)
		{
			Log.Info(Main.LogTag, "");
			if (guiEvent != null)
			{
				guiEvent(this, ea);
			}
		}

		/// <summary>
		/// Stops the animation with the Pause end action while the app is paused. OnAppResumed
		/// restarts it only if the state is still PLAYING.
		/// </summary>
		private void OnAppPaused(object sender, EventArgs e)
		{
			Log.Info(Main.LogTag, "");
			m_equalizerImage.Stop(FrameImageBox.EndActions.Pause);
		}

		private void OnAppResumed(object sender, EventArgs e)
		{
			Log.Info(Main.LogTag, "");
			updateEqualizerIcon();
		}

		/// <summary>
		/// A state of 1 reports the cursor as visible; every other value, not just 0, reports it as
		/// invisible.
		/// </summary>
		private void OnPointerStateChange(int state)
		{
			Log.Info(Main.LogTag, "state:" + state.ToString());
			GuiEventArgs ea;
			if (state == 1)
			{
				ea = new GuiEventArgs();
				ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallFull;
				ea.MouseCursorState = GuiEventArgs.MouseCursorStateE.Visible;
				SendEvent(ea);
			}
			else
			{
				ea = new GuiEventArgs();
				ea.GuiType = GuiEventArgs.GuiTypeEnum.SoundWallFull;
				ea.MouseCursorState = GuiEventArgs.MouseCursorStateE.Invisible;
				SendEvent(ea);
			}
		}
	}
}
