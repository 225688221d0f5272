/*
 * Shows a popup for a device connection requested through the "launch_dex_service" command, and
 * updates it as later commands arrive. DeviceWidget registers that command, sets the text resource
 * culture from the menu language on each call, and passes the uiJson payload to the static
 * DevicePopupView.Show. That method parses uiJson into DeviceInfo and dispatches on its command:
 * "show" builds and registers a new popup view, while "showfail", "dim" and "showsuccess" update
 * the last one built. The popup has one button whose label changes between the loading, success
 * and fail states. When that button is clicked and not disabled, HidePopup unregisters the widget,
 * restores visibility, replies with an empty string and disposes the layer.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.Common;
using PSConsts = Tizen.Tv.App.CoBA.Text.PConScreen;
using System.Diagnostics;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Widget.PConScreen {
	/// <summary>
	/// Filled by Json.NET from the uiJson keys dexID, deviceName and command; a missing key leaves
	/// the field as an empty string.
	/// </summary>
	internal class DeviceInfo {
		public string dexID = "";
		public string deviceName = "";
		public string command = "";
	}
	public class DevicePopupView : ExternalWidget {
		/// <summary>
		/// PopupView Instance Singleton
		/// </summary>
		public static DevicePopupView Instance { get; } = new DevicePopupView();

		/// <summary>
		/// popup layer
		/// </summary>
		private Layer popupLayer = null;
		/// <summary>
		/// popup to display text
		/// </summary>
		private PopupBottom popup = null;
		/// <summary>
		/// content view inside popup
		/// </summary>
		private Layout contentView = null;
		/// <summary>
		/// textbox which is inside contentview.
		/// </summary>
		private TextBox mainText = null;
		private DeviceInfo deviceInfo;
		/// <summary>
		/// Static, so all instances share it. Dim sets it; CreatePopup, ShowSuccess and ShowFail
		/// clear it. While it is true, clicks re-disable the button and key events are not
		/// consumed.
		/// </summary>
		private static bool isDisableButton = false;
		/// <summary>
		/// Reply callback; HidePopup invokes it with an empty string.
		/// </summary>
		private ServiceManager.ReplyCallback CallbackHandler;
		/// <summary>
		/// Selects the text SayVoiceGuide reads: LODING reads the main text, the other states read
		/// the popup message.
		/// </summary>
		private enum DEX_POPUP_STATE {
			LODING = 0,	// loading the dex window screen
			SUCCESSED = 1,	// detect device
			FAILD = 2 // can't receive device
		};
		/// <summary>
		/// Builds no UI; the Instance singleton gets its popup only through the instance Show
		/// method, via StartShow.
		/// </summary>
		public DevicePopupView()
		{

		}
		/// <summary>
		/// Builds and shows the popup at once. SayVoiceGuide must come after CreatePopup, because
		/// it reads popup and mainText.
		/// </summary>
		private DevicePopupView(DeviceInfo deviceInfo, ServiceManager.ReplyCallback CallbackHandler) {
			this.deviceInfo = deviceInfo;
			this.CallbackHandler = CallbackHandler;

			CreatePopup();
			popup.Show();
			popupLayer.RaiseToTop();
			popup.UpdateLayout();
			FocusManager.Instance.SetCurrentFocusView(popup);
			BPIFactory.GetInstance().VisibleChange(true,true, DimType.Home_Dim, true);
			SayVoiceGuide(DEX_POPUP_STATE.LODING);
		}
		/// <summary>
		/// Set by the static Show and never cleared in this code; it makes HidePopup act on the
		/// instance field rather than the Instance singleton.
		/// </summary>
		static bool workMode = false;
		/// <summary>
		/// Holds the view from the latest "show"; each new "show" replaces the reference.
		/// </summary>
		public static DevicePopupView instance = null;
		/// <summary>
		/// Returns false only when uiJson is absent or deserializes to null. Unknown commands still
		/// return true and do nothing. For example, {"deviceName":"Tab","command":"dim"} calls Dim
		/// on the current view, or does nothing if no "show" has run. JObject.Parse throws on
		/// malformed JSON, and nothing here catches it.
		/// </summary>
		public static bool Show(Dictionary<string, string> data, ServiceManager.ReplyCallback CallbackHandler) {
			workMode = true;
			if (data.ContainsKey("uiJson") == false) {
				FSLogger.ErrorC("uiJson is not exist");
				return false;
			}
			JObject json = JObject.Parse(data["uiJson"]);
			DeviceInfo info = json.ToObject<DeviceInfo>();
			if(info == null) {
				FSLogger.ErrorC("json.Parse failed deviceInfo is null");
				return false;
			}
			FSLogger.DebugC("DeviceInfo {%s1}, command {%s2}", s1: info.deviceName, s2: info.command);
			// Case-sensitive equality, so "Show" matches no branch.
			if (info.command == "show") {
				instance = new DevicePopupView(info, CallbackHandler);
				BPIFactory.GetInstance().RegisterWidget(instance);
			} else if (info.command == "showfail") {
				instance?.ShowFail();
			} else if (info.command == "dim" ) {
				instance?.Dim();
			} else if (info.command == "showsuccess") {
				instance?.ShowSuccess();
			}
			return true;
		}
		/// <summary>
		/// Runs the same sequence as the private constructor, but on an existing object.
		/// </summary>
		private void StartShow(DeviceInfo deviceInfo, ServiceManager.ReplyCallback CallbackHandler) {
			this.deviceInfo = deviceInfo;
			this.CallbackHandler = CallbackHandler;

			CreatePopup();
			popup.Show();
			popupLayer.RaiseToTop();
			popup.UpdateLayout();
			FocusManager.Instance.SetCurrentFocusView(popup);
			BPIFactory.GetInstance().VisibleChange(true, true, DimType.Home_Dim, true);
			SayVoiceGuide(DEX_POPUP_STATE.LODING);
		}

		/// <summary>
		/// Shows the popup on this object but registers the Instance singleton. It does not set
		/// workMode.
		/// </summary>
		public bool Show(string UIJson, ServiceManager.ReplyCallback CallbackHandler) {
			JObject json = JObject.Parse(UIJson);
			DeviceInfo deviceInfo = json.ToObject<DeviceInfo>();
			if (deviceInfo == null) {
				FSLogger.Debug("parse json failed");
				return false;
			}
			FSLogger.Debug("DeviceInfo " + deviceInfo.deviceName);
			StartShow(deviceInfo, CallbackHandler);
			BPIFactory.GetInstance().RegisterWidget(DevicePopupView.Instance);
			return true;
		}

		/// <summary>
		/// Greys out button 0; the static flag also makes PopupButtonEvent ignore clicks and
		/// KeyEventHandler pass keys on.
		/// </summary>
		public void Dim() {
			FSLogger.Debug("Dim");
			isDisableButton = true;
			if (popup != null) {
				popup.DisableButton(0, true);
			}
		}
		public void Hide() {
			HidePopup();
		}

		/// <summary>
		/// Removes the loading content view before setting the success message, then re-enables the
		/// button.
		/// </summary>
		public void ShowSuccess() {
			FSLogger.Debug("ShowSuccess");
			RemoveContentVeiw();
			ShowContentSuccess();
			if (popup != null) {
				popup.DisableButton(0, false);
			}
			isDisableButton = false;
		}
		public void ShowFail() {
			FSLogger.Debug("ShowFail");
			RemoveContentVeiw();
			ShowContentFail();
			if (popup != null) {
				popup.DisableButton(0, false);
			}
			isDisableButton = false;
		}

		/// <summary>
		/// check if popup is visible
		/// </summary>
		/// <returns> true if popup is visible, return false if popup doesn't exist</returns>
		internal bool IsVisible() {
			// A missing popup yields false.
			return popup?.Visibility ?? false;
		}
		/// <summary>
		/// Say Voice Guide
		/// </summary>
		private void SayVoiceGuide(DEX_POPUP_STATE state) {
			// Builds "title, body, button-label" plus the button resource word. For example, in
			// LODING it reads the title, then the connecting text, then the cancel label.
			string ttsText = popup.TitleText + ", ";		// title
			switch (state)
			{
				case DEX_POPUP_STATE.LODING:
					ttsText += mainText.Text + ", ";		// main text
					break;
				default:
					ttsText += popup.MessageText + ", ";	// message
					break;
			}
			
			// button(s) text
			ttsText += popup.GetButtonText(0) + PSConsts.Resources.COM_TV_SID_BUTTON;

			TTSController.PlayTTS(ttsText);
		}
		/// <summary>
		/// dispose the popup resources
		/// </summary>
		private void Dispose() {
			// Detaches both handlers before disposing, so no event reaches a disposed popup. The
			// layer is removed from the window before it is disposed.
			if (popup) {
				popup.ButtonEvent -= PopupButtonEvent;
				popup.KeyEvent -= KeyEventHandler;
				popup.Unparent();
				popup.Dispose();
				popup = null;
			}

			if (popupLayer) {
				Window.Instance.RemoveLayer(popupLayer);
				popupLayer.Dispose();
				popupLayer = null;
			}
		}
		/// <summary>
		/// create popup
		/// </summary>
		private void CreatePopup() {
			// The layer and popup are created only while null, so a call after Dispose recreates
			// them; the content view is rebuilt on every call.
			isDisableButton = false;
			if (popupLayer == null)
			{
				popupLayer = new Layer();
				// Fills the layer with 40% black behind the popup.
				RootLayout root = new RootLayout(popupLayer)
				{
					BackgroundColor = new Color(0, 0, 0, 0.4f)
				};
				Window.Instance.AddLayer(popupLayer);
			}

			if (popup == null) {
				popup = new PopupBottom("P_PopupBasicBottom_01")
				{
					Name = "Connect",
					UnitSize = new UnitSize(121, 55), // 328x147
					PositionUsesPivotPoint = true,
					ParentOrigin = ParentOrigin.Center,
					PivotPoint = PivotPoint.Center,
					TitleText = PSConsts.Resources.TV_SID_RMACCESS_CASEP_CONNECT
				};
				popupLayer.Add(popup);
				popup.UpdateLayout();
			}

			// custom contentview
			contentView = new Layout(LayoutTypes.Vertical);
			popup.AddToCustom(contentView);
			contentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
			contentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
			contentView.UnitSize = new UnitSize(75, 18); // 180x30
			contentView.LayoutParam.Align = Aligns.Middle;
			contentView.LayoutParam.ItemGap = 0;

			//Loading icon
			var loading = new Loading("C_Loading_01");
			loading.UnitSize = new UnitSize(12, 12);
			contentView.Add(loading);
			loading.Show();
			loading.UpdateLayout();

			// main text
			mainText = new TextBox("C_TextBoxSingleLine_01")
			{
				LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN },
				UnitSizeHeight = 6,
				PointSize = Constant.T28
			};
			mainText.EnableMarkup = true;
			// Markup is enabled, so the text from the resource helper can carry formatting around
			// the device name.
			mainText.Text = ResourcePConScreen.GetConnectingTextWithDeviceName(deviceInfo.deviceName);
			mainText.TextWeight = "QuavilorOneUI_700";
			mainText.OverflowOption = 2;
			mainText.HorizontalAlign = HorizontalAlignment.Center;
			mainText.VerticalAlign = VerticalAlignment.Center;
			contentView.Add(mainText);
			mainText.UpdateLayout();
			contentView.UpdateLayout();
			// custom contentview

			// 버튼 개수대로
			popup.ButtonCount = 1;
			// SetButtonText(번호, 버튼)
			popup.SetButtonText(0, PSConsts.Resources.COM_SID_CANCEL);
			// SetFocus(버튼번호)
			popup.FocusedButtonIndex = 0;

			//button event
			popup.ButtonEvent += PopupButtonEvent;
			popup.KeyEvent += KeyEventHandler;
			popup.Focusable = true;
			popup.UpdateLayout();
		}

		/// <summary>
		/// Hide popup, report back and dispose resources
		/// </summary>
		private void HidePopup() {
			// workMode picks which object to unregister; both branches run the same teardown in
			// the same order, ending with the MouseAble event.
			if (workMode) {
				if (instance != null) {
					BPIFactory.GetInstance().UnregisterWidget(instance);
					BPIFactory.GetInstance().VisibleChange(false, true, DimType.Home, false);
					CallbackHandler?.Invoke("");
					Dispose();
					Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.MouseAble,null);
				}
			} else {
				if (Instance != null) {
					BPIFactory.GetInstance().UnregisterWidget(Instance);
					BPIFactory.GetInstance().VisibleChange(false, true, DimType.Home, false);
					CallbackHandler?.Invoke("");
					Dispose();
					Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.MouseAble, null);
				}
			}
		}

		/// <summary>
		/// Remove contentview and dispose resource
		/// </summary>
		private void RemoveContentVeiw() {
			// Removes the view only when both the view and the popup exist. Any exception is
			// logged and swallowed, so the caller still sets the new text.
			try {
				if (contentView != null) {
					if (popup != null) {
						popup.RemoveFromCustom(contentView);
						contentView.Dispose();
						contentView = null;
					}
				}
			}
			catch (Exception e) {
				FSLogger.Error("RemoveContentVeiw error " + e.ToString());
			}
		}

		/// <summary>
		/// Show content view for successed connect
		/// </summary>
		private void ShowContentSuccess() {
			
			if (popup == null) {
				FSLogger.Error("[ShowContentSuccess] popup is null");
				return;
			}

			// Fills the message resource with the app-name resource and relabels the button as
			// close.
			popup.MessageText = string.Format(PSConsts.Resources.COM_SID_RA_MIX_CAJUN_CHECK_UR_MOBILE_S_TO_START, PSConsts.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX);
			popup.SetButtonText(0, PSConsts.Resources.COM_SID_CLOSE);

			SayVoiceGuide(DEX_POPUP_STATE.SUCCESSED);
		}
		/// <summary>
		/// Show content view for failed connect
		/// </summary>
		private void ShowContentFail() {
			if (popup == null) {
				FSLogger.Error("[ShowContentFail] popup is null");
				return;
			}

			// Unlike success, the fail state also changes the title; the message is formatted with
			// the device name.
			popup.TitleText = PSConsts.Resources.COM_TV_SID_CONNECTION_UNSUCCESSFUL;
			popup.MessageText = string.Format(ResourcePConScreen.GetSID(ResourcePConScreen.SIDType.TURN_ON_NEAR), deviceInfo.deviceName);
			popup.SetButtonText(0, PSConsts.Resources.COM_SID_OK);

			SayVoiceGuide(DEX_POPUP_STATE.FAILD);
		}

		/// <summary>
		/// customize popup button event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PopupButtonEvent(object sender, PopupBase.ButtonEventArgs e) {
			FSLogger.Debug("[PopupButtonEvent]!!");
			// Only Clicked events are handled. While disabled, the click re-disables button 0 and
			// returns without hiding; otherwise a click on button 0 tears the popup down.
			if (e.EventType == PopupBase.EventTypes.Clicked) {
				if (isDisableButton) {
					FSLogger.Error("[PopupButtonEvent] Button Disabled");
					if (popup != null) {
						popup.DisableButton(0, true);
					}
					return;
				}
				if (e.ButtonIndex == 0) {
					HidePopup();
				}
			}
		}
		/// <summary>
		/// customize key event
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		private bool KeyEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e) {
			// Returning false leaves the key for other handlers. Every Down key is consumed;
			// Return and XF86Back only change visibility, without disposing the popup or calling
			// the reply callback.
			if (isDisableButton) {
				FSLogger.Error("[KeyEventHandler] Button Disabled");
				return false;
			}
			if (e.Key == null) {
				FSLogger.Error("key is null");
				return false;
			}
			if (e.Key.State == Key.StateType.Down) {
				FSLogger.Debug(e.Key.KeyPressedName + " is pressed");

				switch (e.Key.KeyPressedName) {
				case "Return":
					BPIFactory.GetInstance().VisibleChange(false, true, DimType.Home, false);
					break;
				case "XF86Back":
					BPIFactory.GetInstance().VisibleChange(false, true, DimType.Home, false);
					break;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// called when popup is shown
		/// </summary>
		public void OnShow() {
			FSLogger.Debug("OnShow");
		}
		/// <summary>
		/// called when popup is hidden
		/// </summary>
		public void OnHide() {
			// Routes hiding by the framework into the same full teardown as a button click.
			FSLogger.Debug("OnHide");
			Hide();
		}
	}
	/// <summary>
	/// Receives the service command and hands its payload to DevicePopupView.
	/// </summary>
	public class DeviceWidget : Singleton<DeviceWidget>, IHandleService
	{
		private static readonly string DEX_SERVICE_CMD = "launch_dex_service";
		/// <summary>
		/// Description text registered alongside the command name.
		/// </summary>
		private static readonly string DEX_SERVICE_DOXYGEN = "key: uiJson, value: {dexID, deviceName, command}";
		private object commandDexService = null;

		public DeviceWidget() {

		}

		/// <summary>
		/// Unregisters the handle that RegisterCommand returned in Load.
		/// </summary>
		~DeviceWidget() {
			Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandDexService);
		}

		public void Load() {
			FSLogger.InfoC("Load");
			commandDexService = Singleton<ServiceManager>.GetInstance().RegisterCommand(DEX_SERVICE_CMD, DEX_SERVICE_DOXYGEN, this);
		}

		/// <summary>
		/// Sets the resource culture on every call, so strings resolved later by the popup follow
		/// the current menu language. The return value of DevicePopupView.Show is ignored.
		/// </summary>
		public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback) {
			// Set Text resource culture
			string language = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
			global::System.Globalization.CultureInfo culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(language);
			PSConsts.Resources.Culture = culture;
			FSLogger.InfoC("Command : %s1", s1: command);
			FSLogger.Debug(string.Format("Resources.Culture : {0}", PSConsts.Resources.Culture));
			// Ordinal-like comparison under the invariant culture with no options, so the case
			// must match exactly.
			if (string.Compare(command, DEX_SERVICE_CMD, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.None) == 0) {
				if (values.ContainsKey("uiJson")) {
					FSLogger.InfoC("%s1", s1: values["uiJson"]);
					DevicePopupView.Show(values, callback);
				} else {
					FSLogger.ErrorC("OnCommand uiJson is not exist");
				}
			} else {
				FSLogger.ErrorC("Unknown Command:%s1", s1: command);
			}
		}
	}
}
