/*
 * Builds a shortcut panel with a title, a source list and an app list side by side, and a channel
 * list with an antenna selector below them, each list held in an SCViewMgr. Init must run first,
 * because it creates the areas and lists that LateInit then fills from the data models, shows and
 * focuses. LateInit also subscribes to source-list changes, and OnPause hides the lists and
 * unsubscribes again. Events from the lists and the antenna view rewire up/down focus links, move
 * focus between the source and app rows at their edges, and are forwarded as a Terminated
 * ViewEvent. AddTTXMIX and ConfigData.RTL shift the layout.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Tizen;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using TTSService = Shortcut.Service.TtsService;
using Log = Shortcut.Service.Logger;
using SourceListApi = Tizen.TV.Service.SourceList;
using SCViewMgr = Shortcut.Views.SCViewMgr;
using TextResourcesShortcut;

namespace Shortcut.Views {
	class BaseView : Tizen.NUI.BaseComponents.View {

		/// <summary>
		/// These three strings are passed to each SCViewMgr and compared with the sender's Name in
		/// the event handlers to tell the lists apart.
		/// </summary>
		public static readonly string ViewChannel = "CHANNEL";
		public static readonly string ViewSource = "SOURCE";
		public static readonly string ViewApp = "APP";

		private static readonly string TitleApp = Resources.TV_SID_SHORTCUT_SERVICENAME_SHORTCUT;
		private static readonly string TitleSource = Resources.TV_SID_EDEN_SOURCES_KR_SHORCUT;
		private static readonly string TitleChannel = Resources.COM_SID_CHANNELS_KR_CH;
		private static readonly string TextErrMessage = Resources.TV_SID_SHORTCUT_CONFIGURE_FREQUENTLY_SHORTCUT_MSG;

		private View TitleArea;
		private View SourceArea; 
		private View ChannelArea;
		private View AppArea;
		private TextLabel Title;

		public static readonly string VCONF_APPFW_APPID = "memory/appfw/current_fullscreen_appid";
		public static readonly string VCONF_MULTISCREEN_INFO = " memory/multiscreen/info";
		/// <summary>
		/// Set to 1 by CheckBackgroundTvViewer and otherwise 0; it multiplies a 101-pixel shift
		/// between the source and app areas, so it must be set before the Add*View calls.
		/// </summary>
		private int AddTTXMIX=0;

		public class ViewEventArgs : EventArgs {
			public ViewEventArgs(ViewEventType ev) {
				EventType = ev;
			}

			public Object EventData { get; set; } 

			public ViewEventType EventType { get; set; }
		}

		public enum ViewEventType {
			Terminated,
		}

		private SCViewMgr ChannelView;
		private SCViewMgr SourceView;
		private SCViewMgr AppView;
		private AntennaView AntennaView;

		public event EventHandler<ViewEventArgs> ViewEvent;

		public BaseView() {
		}

		/// <summary>
		/// Drops the source-list callback registered in LateInit.
		/// </summary>
		~BaseView() {
			SourceListApi.SourceList.IgnoreSourceListChanged(SourceListChanged);
		}

		/// <summary>
		/// Creates the areas and empty lists only; the lists get their data in LateInit.
		/// </summary>
		public void Init() {
			CheckBackgroundTvViewer();

			AddTittleView();
			AddChannelView();
			AddSourceView();
			AddAppView();
		}

		/// <summary>
		/// Order matters: the channel list is filled before focus is chosen, and AntennaView is
		/// created before SetFocus because SetFocusDirection links to it.
		/// </summary>
		public void LateInit() {
			ChannelListChanged();

			ChannelView.AddErrMessage(TextErrMessage);

			if (AntennaView == null) AddAntennaView();

			// Fills the source list once by hand, then registers the same handler for later
			// changes; OnPause unregisters it, so each resume through LateInit registers it again.
			SourceListChanged(SourceListApi.SourceChangedEventType.DataChanged, IntPtr.Zero);
			SourceListApi.SourceList.NotifySourceListChanged(SourceListChanged);

			// Assigns rather than adds a delegate, so it replaces any earlier handler on the
			// shared service.
			Service.SourceService.Instance.currentSourceChanged = CurrentSourceChanged;


			if (ChannelView) ChannelView.Show();
			if (SourceView) SourceView.Show();
			if (AppView) AppView.Show();

			SetFocus();

			if(Data.ConfigData.TTS) SetVoiceText();

			KeyEvent += OnKeyEvent;
		}

		public void OnPause() {
			SourceListApi.SourceList.IgnoreSourceListChanged(SourceListChanged);

			FocusManager.Instance.ClearFocus();

			if (ChannelView) ChannelView.Hide();
			if (SourceView) SourceView.Hide();
			if (AppView) AppView.Hide();
		}

		/// <summary>
		/// A lastAppID of "org.tizen.tv-viewer" sets AddTTXMIX to 1; any other id leaves it
		/// unchanged.
		/// </summary>
		public void CheckBackgroundTvViewer() {
			string lastAppId = Model.LastAppData.Instance.lastAppID;
			Log.Info("current app id: " + lastAppId);
			if (lastAppId.Equals("org.tizen.tv-viewer"))  {
				AddTTXMIX = 1;
			}
		}

		/// <summary>
		/// With a valid channel view but no channel groups, focus goes to the first valid view of
		/// source, antenna and app, in that order; otherwise it goes to the channel list. Without a
		/// channel view, source is tried before app.
		/// </summary>
		private void SetFocus() {
			if (ChannelView) {
				if (ChannelView.GetBridge()?.GetGroupCount() == 0) {
					if (SourceView) FocusManager.Instance.SetCurrentFocusView(SourceView);
					else if (AntennaView) FocusManager.Instance.SetCurrentFocusView(AntennaView);
					else if (AppView) FocusManager.Instance.SetCurrentFocusView(AppView);
				} else {
					FocusManager.Instance.SetCurrentFocusView(ChannelView);
				}

				SetFocusDirection();
			} else if (SourceView) {
				FocusManager.Instance.SetCurrentFocusView(SourceView);
			} else if (AppView) {
				FocusManager.Instance.SetCurrentFocusView(AppView);
			}
		}

		/// <summary>
		/// Joins five parts with commas for a single TTS call; it reads SourceView and ChannelView,
		/// so both lists must exist.
		/// </summary>
		private void SetVoiceText() {

			string text = string.Format("{0},{1},{2},{3},{4}",
				TitleApp,
				SourceView.GetVoiceText(),
				Resources.COM_TV_SID_E_MANUAL,
				Resources.COM_TV_SID_SETTINGS,
				ChannelView.GetVoiceText()
				);

			Service.TtsService.Instance.Play(text);
		}

		private void AddTittleView() {
			TitleArea = new View() {
				Position2D = new Position2D(134, 30),
				Size2D = new Size2D(Size2D.Width-268, 84),
				Focusable = true
			};
			Add(TitleArea);
			AddTitle(TitleApp);
		}

		private void AddSourceView() {
			SourceArea = new View() {
				Position2D = new Position2D(0, 112),
				Size2D = new Size2D(1477 - AddTTXMIX *101, 166),
				Focusable = true
			};

			// In RTL the source area starts where the mirrored app area ends: 134 + 309 = 443, or
			// 544 when AddTTXMIX is 1, so it reaches x = 1920 in both cases.
			if (Data.ConfigData.RTL) SourceArea.Position2D = new Position2D(443 + AddTTXMIX *101, 112);

			Add(SourceArea);
			AddSource();
		}

		private void AddChannelView() {
			ChannelArea = new View() {
				Position2D = new Position2D(0, 300),
				Size2D = new Size2D(Size2D.Width, 434),
				Focusable = true
			};
			Add(ChannelArea);
			AddChannel();
		}

		private void AddAntennaView() {
			// Added to ChannelArea and lowered to the bottom of its siblings; it is the hub of the
			// up/down focus links built in SetFocusDirection.
			AntennaView = new AntennaView("C_Dropdown_WhiteDown") {
				Size2D = new Size2D(307, 80),
				Position2D = new Position2D(1479, 10),
				Name = "ANTENNA",
				Focusable = true
			};

			if (Data.ConfigData.RTL) AntennaView.Position2D = new Position2D(134, 10);

			AntennaView.AntennaEvent += OnAntennaEvent;
			ChannelArea.Add(AntennaView);
			AntennaView.LowerToBottom();
		}

		private void AddAppView() {
			AppArea = new View() {
				Position2D = new Position2D(1477 - AddTTXMIX *101, 115),
				Size2D = new Size2D(309 + AddTTXMIX *101, 166),
				Focusable = true
			};
			if (Data.ConfigData.RTL) AppArea.Position2D = new Position2D(134, 115);
			Add(AppArea);

			var App_splitter = new ImageView(Data.Resource.GetImageResource(Data.Resource.Name.sources_divider)) {
				HeightResizePolicy = ResizePolicyType.Fixed,
				WidthResizePolicy = ResizePolicyType.Fixed,
				Position2D = new Position2D(0, 32),
				Size2D = new Size2D(2, 134)
			};
			// In RTL the divider and shadow move to the area's far edge, 309 or 410 pixels in,
			// mirroring their left-side positions.
			if (Data.ConfigData.RTL) App_splitter.Position2D = new Position2D(307 + AddTTXMIX *101, 32);
			AppArea.Add(App_splitter);

			var App_Shadow = new ImageView(Data.Resource.GetImageResource(Data.Resource.Name.scrollshadow_que)) {
				HeightResizePolicy = ResizePolicyType.Fixed,
				WidthResizePolicy = ResizePolicyType.Fixed,
				Position2D = new Position2D(-35, 33),
				Size2D = new Size2D(35, 132)
			};
			if (Data.ConfigData.RTL) App_Shadow.Position2D = new Position2D(309 + AddTTXMIX *101, 33);
			AppArea.Add(App_Shadow);
			AddApp();
		}

		private void AddTitle(string title) {
			Title = new TextLabel(title) {
				HorizontalAlignment = HorizontalAlignment.Begin,
				VerticalAlignment = VerticalAlignment.Bottom,
				MatchSystemLanguageDirection = true,
				TextColor = Color.White,
				PointSize = 52,
				HeightResizePolicy = ResizePolicyType.FillToParent,
				WidthResizePolicy = ResizePolicyType.FillToParent,
			};

			// The outline map takes a colour and a width of 1; each PropertyValue is disposed once
			// Title.Outline has been assigned.
			using (var outline = new PropertyMap()) {
				var pixelDesity = new PropertyValue(1);
				using (var colorRGB = new Color(0.13f, 0.18f, 0.21f, 0.25f)) {
					using (var colorValue = new PropertyValue(colorRGB)) {
						outline.Add("color", colorValue);
					}
				}
				outline.Add("width", pixelDesity);
				Title.Outline = outline;

				pixelDesity.Dispose();
			}

			TitleArea.Add(Title);
		}

		private void AddSource() {
			var viewList = new List<object>();
			var attEx = new LinearView.Attributes {
				ListLeftPadding = 134, ListRightPadding = 10,
				ItemSpacing = 2, ItemTopPad = 50
			};

			// Starts with an empty list; SourceListChanged fills it later through ResetList.
			SourceView = new SCViewMgr(attEx, viewList, ViewSource) {
				Position2D =  new Position2D(0, 0),
				Size2D = new Size2D(1477 - AddTTXMIX * 101, 166),
				Focusable = true,
				StateBounceBackEnable = true,
				EditModeEnable = false,
				AppearAnimation =  LinearView.AppearAnimationType.Fade,
			};
			SourceView.AddTitle(TitleSource);
			SourceArea.Add(SourceView);
			SourceView.SCViewEvent += OnSCViewEvent;

			var sourceScrollBar = new ScrollBar("C_ScrollBar_WhiteH");
			// The bar starts at x = 134, the list's left padding, and is 1327 pixels wide, 101
			// less when AddTTXMIX is 1.
			sourceScrollBar.Size2D = new Size2D(1327 - AddTTXMIX * 101, 3);
			sourceScrollBar.Position = new Position(new Vector3(134.0f, 170.0f, 0.0f));
			sourceScrollBar.ThumbSize = new Size(new Vector3(20.0f, 3.0f, 0.0f));
			SourceView.AttachScrollBar(sourceScrollBar);
		}

		/// <summary>
		/// Only DataChanged rebuilds the list; other event types are ignored. The whole source list
		/// is rebuilt from the model each time.
		/// </summary>
		private void SourceListChanged(SourceListApi.SourceChangedEventType eventType, IntPtr userData) {
			if (eventType == SourceListApi.SourceChangedEventType.DataChanged) {
				List<object> viewlist = new List<object>();
				Model.SourceDataModel.GetList(viewlist);
				SourceView.ResetList(viewlist);
			}
		}

		/// <summary>
		/// A change of current source is handled the same way as a data change, by rebuilding the
		/// whole list.
		/// </summary>
		private void CurrentSourceChanged() {
			SourceListChanged(SourceListApi.SourceChangedEventType.DataChanged, IntPtr.Zero);
		}

		/// <summary>
		/// Migrates and reinitialises the channel data before reading it, then replaces the grouped
		/// list. It runs both in LateInit and after an antenna change.
		/// </summary>
		private void ChannelListChanged() {
			Model.ChannelDataModel.migrateChannel();
			Service.TvService.Instance.InitChannelList();

			List<List<object>> viewlist = new List<List<object>>();
			Model.ChannelDataModel.GetList(viewlist);

			ChannelView.ResetList(viewlist);
		}

		private void AddChannel() {
			var viewList = new List<List<object> >();
			var attEx = new LinearView.Attributes {
				ListLeftPadding = 134,
				ListRightPadding = 134,
				ItemSpacing = 2,
				ItemTopPad = 50,
				LeftArrowURL = Data.Resource.GetCommonResource(Data.Resource.Name.r_icon_xs_arrow_l),
				HighContrastLeftArrowURL = Data.Resource.GetCommonResource(Data.Resource.Name.r_icon_xs_arrow_l_b),
				RightArrowURL = Data.Resource.GetCommonResource(Data.Resource.Name.r_icon_xs_arrow_r),
				HighContrastRightArrowURL = Data.Resource.GetCommonResource(Data.Resource.Name.r_icon_xs_arrow_r_b),
				GroupSpacing = 2
			};
			// EditModeEnable is true only here, so only the channel list raises the move-mode
			// events handled in OnSCViewEvent.
			ChannelView = new SCViewMgr(attEx, viewList, ViewChannel) {
				Position2D =  new Position2D(0, 62),
				Size2D = new Size2D(1920, 350),
				Focusable = true,
				StateBounceBackEnable = true,
				EditModeEnable = true,
			};
			ChannelView.AddTitle(TitleChannel);
			ChannelArea.Add(ChannelView);
			ChannelView.SCViewEvent += OnSCViewEvent;

			var channelScrollBar = new ScrollBar("C_ScrollBar_WhiteH");
			channelScrollBar.Size2D = new Size2D(1652, 3);
			channelScrollBar.Position = new Position(new Vector3(134.0f, 358.0f, 0.0f));
			channelScrollBar.ThumbSize = new Size(new Vector3(20.0f, 3.0f, 0.0f));
			ChannelView.AttachScrollBar(channelScrollBar);
		}

		private void AddApp() {
			var viewList = new List<object>();
			Model.AppDataModel.GetList(viewList);
			// When AddTTXMIX is 0 the third app entry is dropped; RemoveAt throws if the model
			// returned fewer than three entries.
			if (AddTTXMIX == 0) {
				viewList.RemoveAt(2);
			}
			var attEx = new LinearView.Attributes {
				ListLeftPadding = 35, ListRightPadding = 10,
				ItemSpacing = 2, ItemTopPad = 48,
				BreathAniEnable = false, BounceAniEnable = false
			};
			AppView = new SCViewMgr(attEx, viewList, ViewApp) {
				Position2D =  new Position2D(2, 0),
				Size2D = new Size2D(309 + AddTTXMIX *101, 166),
				Focusable = true,
				StateBounceBackEnable = false,
				EditModeEnable = false,
			};
			AppView.AddTitle("");
			AppArea.Add(AppView);
			AppView.SCViewEvent += OnSCViewEvent;

			// Each time the app list gains focus, focus moves to its first position (0, 0).
			AppView.FocusGained += (object obj, EventArgs args) => {
				AppView.SetFocusTo(0, 0, true);
			};
		}

		/// <summary>
		/// With no argument it builds the normal links: source and app both go down to the antenna,
		/// the antenna goes up to app, and the antenna goes down to channels only when a channel
		/// group exists. Passing the channel view clears its up/down links while it is in move
		/// mode.
		/// </summary>
		private void SetFocusDirection(SCViewMgr view = null) {
			if (view == null) {
				if (ChannelView) {
					SourceView.UpFocusableView = null;
					SourceView.DownFocusableView = AntennaView;
					AppView.UpFocusableView = null;
					AppView.DownFocusableView = AntennaView;

					AntennaView.UpFocusableView = AppView;
					if (ChannelView.GetBridge()?.GetGroupCount() == 0) {
						AntennaView.DownFocusableView = null;
					} else {
						AntennaView.DownFocusableView = ChannelView;
						ChannelView.UpFocusableView = AntennaView;
						ChannelView.DownFocusableView = null;
					}
				} else {
					SourceView.UpFocusableView = null;
					SourceView.DownFocusableView = null;
					AppView.UpFocusableView = null;
					AppView.DownFocusableView = null;
				}
			} else if(view.Name == ViewChannel) {
				ChannelView.UpFocusableView = null;
				ChannelView.DownFocusableView = null;
			}
		}

		/// <summary>
		/// Each key press calls AppManager.Event; returning false leaves the key unconsumed.
		/// </summary>
		private bool OnKeyEvent(object source, View.KeyEventArgs e) {
			if (e.Key.State == Key.StateType.Down) {
				Service.AppManager.Event();
			}
			return false;
		}

		private void OnAntennaEvent(object obj, AntennaView.AntennaEventArgs e) {
			Log.Debug($"OnAntennaEvent: {e.EventType.ToString()}");
			switch (e.EventType) {
				case AntennaView.AntennaEventType.Terminated:
					ViewEventArgs viewArgs = new ViewEventArgs(ViewEventType.Terminated);
					ViewEvent?.Invoke(this, viewArgs);
					break;
				// A new antenna can change the channel groups, so the list is reloaded and the
				// antenna's down link is rebuilt for the new group count.
				case AntennaView.AntennaEventType.AntennaChanged:
					ChannelListChanged();
					SetFocusDirection();
					break;
			}
		}

		private void OnSCViewEvent(object obj, SCViewMgr.SCViewEventArgs e) {
			SCViewMgr view = obj as SCViewMgr;
			if (view != null) Log.Debug($"OnSCViewEvent ({view.Name}): {e.EventType.ToString()}");
			else Log.Debug($"OnSCViewEvent: {e.EventType.ToString()}");

			switch (e.EventType) {
				case SCViewMgr.SCViewEventType.MoveModeStarted:
					// view may be null here if the sender is not an SCViewMgr; SetFocusDirection
					// then rebuilds the normal links.
					SetFocusDirection(view);
					break;
				case SCViewMgr.SCViewEventType.MoveModeFinished:
				// Finishing or cancelling a move restores the links that MoveModeStarted cleared.
				case SCViewMgr.SCViewEventType.MoveModeCanceled:
					SetFocusDirection();
					break;
				case SCViewMgr.SCViewEventType.Terminated: {
						ViewEventArgs viewArgs = new ViewEventArgs(ViewEventType.Terminated);
						ViewEvent?.Invoke(this, viewArgs);
						break;
					}
				// In LTR the app list sits right of the source list, so leaving the app list
				// leftwards lands on the last source item, e.g. index 4 of 5. In RTL the sides
				// swap, and leaving the source list leftwards lands on the first app item.
				case SCViewMgr.SCViewEventType.ReachedLeft:
					if (Data.ConfigData.RTL) {
						if ((view != null) && (view.Name == ViewSource)) {
							FocusManager.Instance.SetCurrentFocusView(AppView);
							AppView.SetFocusTo(0, 0, true);
						}
					} else {
						if ((view != null) && (view.Name == ViewApp)) {
							SourceView.SetFocusTo(0, SourceView.GetItemCount(0) - 1, true);
							FocusManager.Instance.SetCurrentFocusView(SourceView);
						}
					}
					break;
				// Mirror of ReachedLeft: in LTR the source list's right edge leads into the app
				// list, and in RTL the app list's right edge leads back to the last source item.
				case SCViewMgr.SCViewEventType.ReachedRight:
					if (Data.ConfigData.RTL) {
						if ((view != null) && (view.Name == ViewApp)) {
							FocusManager.Instance.SetCurrentFocusView(SourceView);
							SourceView.SetFocusTo(0, SourceView.GetItemCount(0) - 1, true);
						}
					} else {
						if ((view != null) && (view.Name == ViewSource)) {
							FocusManager.Instance.SetCurrentFocusView(AppView);
							AppView.SetFocusTo(0, 0, true);
						}
					}
					break;
			}
		}
	}   
}
