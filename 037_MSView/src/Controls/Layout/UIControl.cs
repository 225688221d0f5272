/*
 * Coordinates the multiview UI layer: it makes the main window transparent and builds the PIP and
 * setting views, then reacts to screen-count, mode-change, state-machine completion and notice
 * events with toasts, notice overlays, guides, screen dimming and setting views. The lifecycle
 * order matters: PreInitialize builds the window and views, Initialize registers the callbacks and
 * sets firstInitCheck, PostInit sets initDone, and Resume does real work only after PostInit and
 * one earlier Resume. Terminate unregisters the callbacks and clears initDone and
 * firstResumeAfterLaunch. Guide and notice views are created on first use and reused, and how
 * often each guide has been shown is stored in vconf keys and capped at 5.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using Tizen.NUI;
using MSView.UI.PIPSettingState;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using MSView.Views;
using MSView.Views.Setting;
using MSView.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Models.VirtualScreeen.VSInfo;
using Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Controls.KPI;
using MSView.Models.Screen;
using MSView.Views.PopupState;
using MSView.UI.InitialGuide;
using MSView.Controls.Screen;
using MSView.TextResource;
using MSView.UI.Notice;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using MSView.Views.WheelGuide;
using MSView.Controls.Mobile;
using MSView.Controls.Common;
using MSView.UI.ControlModeGuide;
using MSView.Controls.VirtualScreen;
using Tizen.TV.System;
using MSView.Controls.System;
namespace MSView.Controls.Layout
{
	public class UIControl : Singleton<UIControl>
	{
	    /// <summary>The one instance (Singleton.GetInstance), as callers name it.</summary>
	    public static UIControl Instance => GetInstance();

		private Window rootWindow;
		private PIPSettingState PIPSettingView;
		private SettingViewFactory settingViewFactory;
		private MVState curState;
		/// <summary>
		/// Set by PostInit and cleared by Terminate; while false, Resume only records that a resume
		/// happened.
		/// </summary>
		private bool initDone = false;
		/// <summary>
		/// Set once by Initialize; no guide is shown before it, and Terminate does not clear it.
		/// </summary>
		private bool firstInitCheck = false;
		/// <summary>
		/// Cached copy of the stored initial-guide count; once it reaches 5, ShowInitialGuide stops
		/// reading vconf.
		/// </summary>
		private int initialGuideCount = 0;
		/// <summary>
		/// Cached copy of the stored wheel-guide count, used the same way as initialGuideCount.
		/// </summary>
		private int wheelGuideCount = 0;
		private InitialGuideView initialGuideView = null;
		private WheelGuideView wheelGuideView = null;
		private NoticeView noticeView = null;
		private ControlModeGuideView controlModeGuideView = null;
		/// <summary>
		/// Lets Resume skip the first resume after launch, including one that arrives before
		/// PostInit.
		/// </summary>
		private bool firstResumeAfterLaunch = false;
		/// <summary>
		/// Pending source-change notice; CheckSourceChange shows it once and resets it to Invalid.
		/// </summary>
		private EnumVSName needToShowNoticeScreen = EnumVSName.Invalid;
		/// <summary>
		/// Virtual screen number dimmed while in PIPSetting mode; -1 means no screen is dimmed.
		/// </summary>
		private int dimvsid = -1;

		/// <summary>
		/// PIPSettingView is created in MakeView, which runs during PreInitialize.
		/// </summary>
		~UIControl() {
			FSLogger.Error("Destruct UIControl");
			PIPSettingView.DisposeAll(DisposeTypes.Explicit);
		}

		/// <summary>
		/// Must run before Initialize, because Initialize calls PIPSettingView.Initialize and that
		/// object is created here in MakeView.
		/// </summary>
		public void PreInitialize()
		{
			FSLogger.Info("PreInitialize");
			SetMainWindowProperties();
			MakeView();
		}

		public void PreInitializeAsync()
		{
			FSLogger.Info("PreInitializeAsync");
			Singleton<TVBannerManager>.GetInstance().Preinitialize();
		}

		/// <summary>
		/// Registers the callbacks before PIPSettingView.Initialize, then sets firstInitCheck so
		/// the guides may appear; it returns true on every path.
		/// </summary>
		public bool Initialize()
		{
			FSLogger.Info("MSprofileMajor0 Initialize START");
			Singleton<TVBannerManager>.GetInstance().Initialize();
			RegisterCallback();
			PIPSettingView.Initialize();
			firstInitCheck = true;
			FSLogger.Info("MSprofileMajor0 Initialize END");
			return true;
		}

		/// <summary>
		/// Lowers the window and requests one render so it drops back before the callbacks and
		/// views are torn down.
		/// </summary>
		public void Terminate()
		{
			FSLogger.Info("Terminate");
			rootWindow.Lower();
			rootWindow.RenderOnce();
			UnregisterCallback();
			PIPSettingView.Terminate();
			Singleton<TVBannerManager>.GetInstance().Terminate();
			initDone = false;
			firstResumeAfterLaunch = false;
			settingViewFactory.HideView(MVMode.Invalid);
		}

		/// <summary>
		/// Must stay paired with UnregisterCallback, since each += adds one more handler and a
		/// second Initialize without Terminate would run every handler twice.
		/// </summary>
		private void RegisterCallback()
		{
			Singleton<ScreenListManager>.GetInstance().OnScreenCountChange += OnScreenCntChange;
			Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
			Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnCompleteStatus += OnCompleteStatus;
			Singleton<ResourceCenterControl>.GetInstance().OnShowNoticeScreen += ShowNoticeScreen;
		}

		private void UnregisterCallback()
		{
			Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
			Singleton<ScreenListManager>.GetInstance().OnScreenCountChange -= OnScreenCntChange;
			Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnCompleteStatus -= OnCompleteStatus;
			Singleton<ResourceCenterControl>.GetInstance().OnShowNoticeScreen -= ShowNoticeScreen;
		}

		private void MakeView()
		{
			PIPSettingView = new PIPSettingState();
			settingViewFactory = new SettingViewFactory();
		}

		private void SetMainWindowProperties()
		{
			// rootWindow and Window.Instance are the same object; all four orientations are
			// allowed, so the window follows any rotation.
			rootWindow = Window.Instance;
			rootWindow.SetTransparency(true);
			rootWindow.BackgroundColor = Color.Transparent;
			Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
			Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
			Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
			Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
		}

		private void CheckSourceChange()
		{
			FSLogger.Error("CheckSourceChange");

			// The value is set through SetNeedToShowNoticeScreen and consumed here on AppStart,
			// Preview or OSDShown failures, so the notice appears once.
			if (needToShowNoticeScreen != EnumVSName.Invalid)
			{
				ShowNoticeScreen(needToShowNoticeScreen, MultiviewNoticeScreenReason.SOURCE_CHANGE);
				needToShowNoticeScreen = EnumVSName.Invalid;
			}
		}

		/// <summary>
		/// Maps a popup type to its localized text; some entries are format strings filled with a
		/// name or device string, and any unlisted type yields an empty string.
		/// </summary>
		private static string GetPopupMainTextByPopupTextType(PopupTextType popupTextType)
		{
			string text = string.Empty;
			switch (popupTextType)
			{
			case PopupTextType.CompletingConfiguration:
				text = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_USE_OPTION_COMPLETING_CONFIGURATION, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);
				break;
			case PopupTextType.NotSupported:
				text = TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MENU_NOT_SUPPORTED_CURRENT;
				break;
			case PopupTextType.SpeakerCombinationNotSupported:
				text = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_SPEAKER_COMBINATION_NOT_SUPPORTED, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);
				break;
			case PopupTextType.AvailableOnlySameSpeaker:
				text = TextResource.TextResource.Resources.TV_SID_BJDEC_MULTIVEW_THIS_FUNC_AVAIL_SAME_SPK_SET_PLZ_CHECK_TRY_AGAIN;
				break;
			case PopupTextType.ChangedToTVSpeaker:
				text = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_TO_OUTPUT_SBAR_RCVR_CONNECT_DIRECT, CommonConfig.ProductDeviceSid);
				break;
			default:
				text = string.Empty;
				break;
			}
			return text;
		}

		/// <summary>
		/// Shows a toast when a screen is added and the top app changes. It does nothing if the new
		/// top app has no ID. In the mirroring-relaunch case it names a PC or a mobile device.
		/// Otherwise it acts only for the position stored in AddDeviceScreen, and that position is
		/// cleared after the toast.
		/// </summary>
		private void OnScreenCntChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp)
		{
			FSLogger.Error(string.Format("OnScreenCntChange MVScreenPosition:{0}, pre:{1}, cur:{2}, preTop:{3}, curTop:{4}", pos, preCount, curCount, preTopApp?.AppID, curTopApp?.AppID));
			if (curTopApp?.AppID == null)
			{
				return;
			}
			// The pending mobile-screen position is cleared whenever an event arrives for that
			// same position, before any other check.
			if (Singleton<VirtualScreenContext>.GetInstance().AddMobileScreen == pos)
			{
				Singleton<VirtualScreenContext>.GetInstance().AddMobileScreen = MVScreenPosition.EnumPositionNotDefine;
			}
			if (Singleton<VirtualScreenContext>.GetInstance().IsMirroringRelaunchState && MVConfig.MobileAppList.Contains(curTopApp.AppID))
			{
				string arg = (!CommonConfig.IsPCMirroringConnected) ? TextResource.TextResource.Resources.COM_IDWS_MOIP_MOBILE_KR_MO : TextResource.TextResource.Resources.COM_SID_PC;
				string text = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CANOV_SCREEN_REARRANGED_INCLUDE, arg);
				Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(text);
				Singleton<VirtualScreenContext>.GetInstance().IsMirroringRelaunchState = false;
			}
			else
			{
				// The rest runs only for the position the device was added to, with valid counts,
				// a changed top app and an app listed in ShowDelayLaunchAppList.
				if (Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen != pos || Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen == MVScreenPosition.EnumPositionNotDefine)
				{
					return;
				}
				if (preCount < 0 || curCount < 1)
				{
					return;
				}
				if (preTopApp?.AppID == curTopApp.AppID)
				{
					return;
				}
				if (!MVConfig.ShowDelayLaunchAppList.Contains(curTopApp.AppID))
				{
					return;
				}
				// For example, if the previous top app is null or a mobile app and the new one is
				// a mobile app, the "new mobile" toast appears; if the previous app is a TV app,
				// the maximum-screens toast appears and a KPI exception is recorded.
				if ((MVConfig.MobileAppList.Contains(preTopApp?.AppID) || string.IsNullOrEmpty(preTopApp?.AppID)) && MVConfig.MobileAppList.Contains(curTopApp.AppID))
				{
					FSLogger.Error("Case Replacing with New Mobile");
					Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_CBJUL_SCREEN_REAARANGED_INCLDUE_NEW_MOBILE);
					Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = MVScreenPosition.EnumPositionNotDefine;
				}
				else
				{
					Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.TV_SID_MVIEW_CANOV_MAX_NUM_SCREEN_REARRANGED);
					KPIManager.API.ExceptMultiview(MultiviewExceptionReason.MAXIMUM_NUMBER_OF_SCREENS);
					Singleton<VirtualScreenContext>.GetInstance().AddDeviceScreen = MVScreenPosition.EnumPositionNotDefine;
				}
			}
		}

		/// <summary>
		/// Runs two switches in order: the first handles the mode being entered and the second the
		/// mode being left. When moving from one setting mode to another, the new view is shown
		/// before the old one is hidden.
		/// </summary>
		private void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
		{
			switch (cur)
			{
			case MVMode.PIPSetting:
			{
				// Dims the screen at the PIP main position, Large or Small; GetVSNum returning -1
				// leaves nothing dimmed.
				if (curState.GetPIPMainPosition() == MVScreenPosition.LargePosition)
				{
					dimvsid = Singleton<ScreenManager>.GetInstance().GetVSNum(MVScreenPosition.LargePosition);
				}
				else
				{
					dimvsid = Singleton<ScreenManager>.GetInstance().GetVSNum(MVScreenPosition.SmallPosition);
				}
				if (dimvsid != -1)
				{
					// The switch on the previous mode still runs, and a stay in PIPSetting does
					// not reach the code that removes the dim.
					Singleton<VirtualScreenControl>.GetInstance().EnableVirtualScreenDim(dimvsid, 0, 0, 0, 0, 127);
					break;
				}
				break;
			}
			case MVMode.ScreenSwitchSetting:
			case MVMode.ScreenPositionSetting:
			case MVMode.ScreenSizeSetting:
				// Re-entering the same mode does not rebuild the view; only a real change shows
				// it.
				if (pre != cur)
				{
					settingViewFactory.ShowView(cur, curState, Singleton<FocusControl>.GetInstance().GetCurrentFocus());
				}
				break;
			}
			switch (pre)
			{
			case MVMode.PIPSetting:
				// Leaving PIPSetting removes the dim and resets dimvsid, so the next PIPSetting
				// entry starts clean.
				if (cur != MVMode.PIPSetting && dimvsid != -1)
				{
					Singleton<VirtualScreenControl>.GetInstance().DisableVirtualScreenDim(dimvsid);
					dimvsid = -1;
				}
				break;
			case MVMode.ScreenSwitchSetting:
			case MVMode.ScreenPositionSetting:
			case MVMode.ScreenSizeSetting:
				if (cur != pre)
				{
					settingViewFactory.HideView(pre);
				}
				break;
			}
		}

		/// <summary>
		/// Ignores completions whose source or destination is null, or whose destination is not an
		/// MVState. For PostCondition it hides views tied to the request reason. The reason switch
		/// that follows runs only when status is Fail.
		/// </summary>
		private void OnCompleteStatus(State source, State destination, Tizen.TV.ScreenOnScreen.StateMachine.Status status, RequestInfo requestInfo)
		{
			if (source == null || destination == null)
			{
				return;
			}
			MVState state = destination as MVState;
			if (state == null)
			{
				return;
			}
			// Hides the initial guide on a real state change that was not caused by AppStart, and
			// only while the guide is visible.
			if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition && requestInfo.Reason != RequestReason.AppStart && source.Name != destination.Name && initialGuideView?.Visibility == true)
			{
				initialGuideView?.HideInitialGuide();
			}
			if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition && requestInfo.Reason == RequestReason.OSDShown)
			{
				Singleton<PopupControl>.GetInstance().HideCurrentPopup();
			}
			if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition && requestInfo.Reason == RequestReason.PositionSetting)
			{
				settingViewFactory.HideView(MVMode.ScreenPositionSetting);
			}
			if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition && requestInfo.Reason == RequestReason.SizeSetting)
			{
				settingViewFactory.HideView(MVMode.ScreenSizeSetting);
			}
			if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostCondition && requestInfo.Reason == RequestReason.SwitchSetting)
			{
				settingViewFactory.HideView(MVMode.ScreenSwitchSetting);
			}
			if (status != Tizen.TV.ScreenOnScreen.StateMachine.Status.Fail)
			{
				return;
			}
			// Reached only for Status.Fail; every other status returned above.
			switch (requestInfo.Reason)
			{
			case RequestReason.AppStart:
				CheckSourceChange();
				// The initial guide has priority; the wheel guide is tried only when the state
				// machine is idle and ShowInitialGuide returned false.
				if (!Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().IsChangingStatus && !ShowInitialGuide(destination))
				{
					ShowWheelGuide();
				}
				if (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Control)
				{
					ShowControlModeGuide(Singleton<FocusControl>.GetInstance().GetCurrentFocus());
				}
				break;
			case RequestReason.Preview:
			case RequestReason.OSDShown:
				CheckSourceChange();
				break;
			case RequestReason.PositionSetting:
			{
				MVMode currentMode3 = Singleton<ModeControl>.GetInstance().GetCurrentMode();
				if (currentMode3 == MVMode.ScreenPositionSetting)
				{
					settingViewFactory.ShowView(currentMode3, state, Singleton<FocusControl>.GetInstance().GetCurrentFocus());
				}
				break;
			}
			case RequestReason.SizeSetting:
			{
				MVMode currentMode2 = Singleton<ModeControl>.GetInstance().GetCurrentMode();
				if (currentMode2 == MVMode.ScreenSizeSetting)
				{
					settingViewFactory.ShowView(currentMode2, state, Singleton<FocusControl>.GetInstance().GetCurrentFocus());
				}
				break;
			}
			// Change and SwitchSetting share handling: ScreenSwitchSetting reopens its view, and
			// ScreenSizeSetting only refreshes it.
			case RequestReason.Change:
			case RequestReason.SwitchSetting:
			{
				MVMode currentMode = Singleton<ModeControl>.GetInstance().GetCurrentMode();
				if (currentMode == MVMode.ScreenSwitchSetting)
				{
					settingViewFactory.ShowView(currentMode, state, Singleton<FocusControl>.GetInstance().GetCurrentFocus());
				}
				else if (currentMode == MVMode.ScreenSizeSetting)
				{
					settingViewFactory.UpdateView(currentMode);
				}
				// A zone recorded as content-selected gets the control-mode guide once, and the
				// zone is then cleared.
				if (currentMode == MVMode.Control && Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone != MVScreenPosition.EnumPositionNotDefine)
				{
					FSLogger.Error($"{Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone}");
					ShowControlModeGuide(Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone);
					Singleton<VirtualScreenContext>.GetInstance().IsContentSelectedZone = MVScreenPosition.EnumPositionNotDefine;
				}
				break;
			}
			}
		}

		/// <summary>
		/// Marks the UI ready for Resume, and turns off the channel and source banners unless the
		/// state came from an input change or is in control mode.
		/// </summary>
		public void PostInit()
		{
			FSLogger.Error($"PostInit : {Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchType}");
			initDone = true;
			MVState mVState = (MVState)Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().CurState;
			if (mVState == null)
			{
				FSLogger.Error("curState is null.");
			}
			else if (Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().ChangeRequestInfo.Reason != RequestReason.InputChange && !mVState.IsControlMode())
			{
				Singleton<TVBannerManager>.GetInstance().SetBannerFlag(TVBannerManager.BannerType.Channel | TVBannerManager.BannerType.Source, false);
			}
		}

		/// <summary>
		/// Needs two conditions before acting: PostInit has run and one earlier Resume was seen.
		/// For example, a Resume before PostInit and a Resume right after it both only set the
		/// flag; later resumes re-request the current mode.
		/// </summary>
		public void Resume()
		{
			FSLogger.Error("Resume");
			if (!initDone)
			{
				FSLogger.Error("ViewControl is not ready, firstResumeAfterLaunch is true");
				firstResumeAfterLaunch = true;
				return;
			}
			if (!firstResumeAfterLaunch)
			{
				firstResumeAfterLaunch = true;
				FSLogger.Error("firstResumeAfterLaunch is true");
				return;
			}
			switch (Singleton<ModeControl>.GetInstance().GetCurrentMode())
			{
			case MVMode.Viewing:
			// ReversedMirroring is re-requested as Viewing; SoundDistributionView and Control stay
			// as they are, and unlisted modes do nothing.
			case MVMode.ReversedMirroring:
				Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
				break;
			case MVMode.Edit:
				Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Edit);
				break;
			case MVMode.SoundDistributionView:
				break;
			case MVMode.PIPSetting:
				Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.PIPSetting);
				break;
			case MVMode.Control:
				break;
			}
		}

		public void Pause()
		{
			FSLogger.Error("Pause");
			Singleton<PopupControl>.GetInstance().HideCurrentPopup();
		}

		/// <summary>
		/// Also subscribed to ResourceCenterControl.OnShowNoticeScreen. It picks text by reason,
		/// and any other reason gives an empty string. In control mode it shows a toast instead of
		/// a notice overlay in the screen's zone.
		/// </summary>
		internal void ShowNoticeScreen(EnumVSName vsname, MultiviewNoticeScreenReason reason, string appID = "")
		{
			FSLogger.Error(string.Format("ShowNoTiceScreen vsName:[{0}] reason:[{1}] appID:[{2}]", vsname, reason, appID));
			MVState mVState = (MVState)Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().CurState;
			if (mVState == null)
			{
				FSLogger.Error("curState is null.");
				return;
			}
			string str = string.Empty;
			switch (reason)
			{
			case MultiviewNoticeScreenReason.SOURCE_CHANGE:
				str = TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAOCT_CONNECTED_DEVICER_SETTINGS_CHANGED;
				break;
			case MultiviewNoticeScreenReason.RESOURCE_CONFLICT:
				// One specific app ID gets the "play again" text and every other app gets the
				// formatted combination message; a resource-conflict KPI exception is recorded in
				// both cases.
				str = ((!appID.Equals("com.quavilor.tv.cobalt-yt")) ? string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CADEC_CONTENT_NOT_AVAILABLE_COMBINATION_IN_A_ABBR_IMG, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE) : TextResource.TextResource.Resources.TV_SID_MVIEW_CDMAR_ENJOY_PALYING_CONTETN_AGAIN);
				KPIManager.API.ExceptMultiview(MultiviewExceptionReason.RESOURCE_CONFLICT);
				break;
			}
			if (mVState.IsControlMode())
			{
				Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(str);
				return;
			}
			MVScreenPosition zonePosition = Singleton<ScreenManager>.GetInstance().GetZonePosition(vsname);
			if (noticeView == null)
			{
				noticeView = new NoticeView();
			}
			noticeView.ShowNotice(zonePosition, reason, str);
		}

		/// <summary>
		/// Returns true only when the guide was shown, and OnCompleteStatus then skips the wheel
		/// guide. For example, a stored count of 4 shows the guide and writes 5; the next call
		/// reads 5 and returns false, and after that the cached 5 skips the vconf read.
		/// </summary>
		internal bool ShowInitialGuide(State destination)
		{
			// No guide is shown while the focused screen holds mobile content.
			if (Singleton<ScreenManager>.GetInstance().GetContentType(Singleton<FocusControl>.GetInstance().GetCurrentFocus()) == MSView.Models.Screen.Screen.ScreenContentType.Mobile)
			{
				return false;
			}
			if (initialGuideCount >= 5)
			{
				return false;
			}
			initialGuideCount = GetInitialGuideCount();
			if (!firstInitCheck || initialGuideCount >= 5)
			{
				return false;
			}
			if (initialGuideView == null)
			{
				initialGuideView = new InitialGuideView();
			}
			initialGuideView.UpdateInitialGuide((MVState)destination);
			initialGuideView.ShowInitialGuide((MVState)destination);
			// When the guide times out, the wheel guide is offered next.
			initialGuideView.OnInitialGuideTimeOutState += OnInitialGuideTimeOut;
			Vconf.SetInt("db/multiscreen/initial_guide_count", initialGuideCount + 1);
			return true;
		}

		private void OnInitialGuideTimeOut()
		{
			ShowWheelGuide();
		}

		/// <summary>
		/// Same count rule as ShowInitialGuide: the guide shows while the stored count is below 5,
		/// and the count is raised by one after each show.
		/// </summary>
		internal bool ShowWheelGuide()
		{
			if (wheelGuideCount >= 5)
			{
				return false;
			}
			wheelGuideCount = GetWheelGuideCount();
			if (!firstInitCheck || wheelGuideCount >= 5)
			{
				return false;
			}
			if (wheelGuideView == null)
			{
				wheelGuideView = new WheelGuideView();
			}
			wheelGuideView.ShowWheelGuide();
			SetWheelGuideCount();
			return true;
		}

		/// <summary>
		/// False when the guide view was never created or is hidden.
		/// </summary>
		internal bool IsShowInit()
		{
			if (initialGuideView?.Visibility==true)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// initialGuideView exists only after ShowInitialGuide has shown it once; IsShowInit can be
		/// checked first.
		/// </summary>
		internal void SetInitialGuideFocus()
		{
			initialGuideView.Setfocus();
		}

		internal void SetNeedToShowNoticeScreen(EnumVSName vsName)
		{
			needToShowNoticeScreen = vsName;
		}

		public void SetPIPSettingStateKeyEvent(string pressedName)
		{
			PIPSettingView.SetPIPSettingStateKeyEvent(pressedName);
		}

		public void HidePIPSettingViews()
		{
			PIPSettingView.HidePIPSettingViews();
		}

		public void SendKeyEventToSettingViews(MVMode type, string pressedName)
		{
			settingViewFactory.OnKeyEvent(type, pressedName);
		}

		/// <summary>
		/// The guide view is created on first use and reused for later positions.
		/// </summary>
		public void ShowControlModeGuide(MVScreenPosition screenPosition)
		{
			if (controlModeGuideView == null)
			{
				controlModeGuideView = new ControlModeGuideView();
			}
			controlModeGuideView.ShowGuide(screenPosition);
		}

		/// <summary>
		/// On an exception it logs and reads the key a second time; an exception from that second
		/// read propagates to the caller.
		/// </summary>
		private int GetInitialGuideCount()
		{
			FSLogger.Error("GetInitialGuideCount");
			int value = -1;
			try
			{
				Vconf.GetInt("db/multiscreen/initial_guide_count", out value);
			}
			catch (Exception ex)
			{
				FSLogger.CheckTime(ex.Message ?? "");
				Vconf.GetInt("db/multiscreen/initial_guide_count", out value);
			}
			FSLogger.Error($"count {value}");
			return value;
		}

		private int GetWheelGuideCount()
		{
			// Defaults to 5, so only a game screen monitor reads the key; on other devices
			// ShowWheelGuide always returns false.
			int value = 5;
			try
			{
				if (CommonConfig.IsGameScreenMonitor)
				{
					Vconf.GetInt("db/multiscreen/wheel_guide_count", out value);
				}
			}
			catch (Exception ex)
			{
				FSLogger.CheckTime(ex.Message ?? "");
			}
			FSLogger.Error($"count {value}");
			return value;
		}

		/// <summary>
		/// Writes the cached count plus one; a failed write is only logged, so the guide may show
		/// again later.
		/// </summary>
		private void SetWheelGuideCount()
		{
			try
			{
				Vconf.SetInt("db/multiscreen/wheel_guide_count", wheelGuideCount + 1);
			}
			catch (Exception ex)
			{
				FSLogger.CheckTime(ex.Message ?? "");
			}
		}
	}
}
