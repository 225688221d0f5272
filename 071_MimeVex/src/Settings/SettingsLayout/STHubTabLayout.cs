/*
 * Drives a settings tab where the user starts or stops using the TV as a hub. The tab shows a
 * title, a description, a logo, an action button and two status lines. The caller builds it with a
 * synchronization context, then calls StartDelayedInit, which runs Init once (login info and
 * subscriptions) and then UIInit (view tree). Hub state arrives from the view model's
 * HubStatusLoaded stream and from HubUpdated events, both handled on that context. Each path
 * rewrites the same four text widgets, and all of them dereference widgets built in UIInit. The
 * action button's current text decides what a press does, and Dispose unhooks every handler and
 * releases the views and subscriptions.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Sso;
using System.Globalization;
using MimeVex.Settings.Utility;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Enum;
using RendaVan.Common;
using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.ExtraService;
using MimeVex.Settings.Style;
using System.Text;
using RendaVan.STViewModel;
using System.Threading.Tasks;
using Tizen.Applications;
using System.Reactive.Linq;
using RendaVan.SettingsViewModel;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Tizen.TV.GarvaVel;
using Newtonsoft.Json;

namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// Exposes its root layout through Layout and implements the tab contract used by the settings
    /// screen (selection flag, lazy init, automatic focus).
    /// </summary>
    class STHubTabLayout : IDisposable, ISettingsTabLayout
    {
        private Divider divider;
        private TextBox titlebox;
        private TextBox contentText;
        private ImageBox matterIcon;
        private Layout bootomContainer;
        private TextBox loginText;
        private TextBox usbModuleConnected;
        private Layout flexContainer;
        private Layout flexBottom;
        private ButtonBasicText actionButton;
        private UserAccount userAccount;
        /// <summary>
        /// Collects the Rx subscriptions made in Bind, so that one Dispose call ends all of them.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        private Tizen.TV.FLUX.Component.Layout layout;
        /// <summary>
        /// Holds the hub info fetched in HubStatusLoaded. Only its UserId is read, to compare the
        /// hub's account with the current login.
        /// </summary>
        private ZenlaLix.AppCoreData.HubStatus hubStatus;
        /// <summary>
        /// Set once in UIInit to the no-hub description. The focus announcement reads this value
        /// rather than contentText.Text.
        /// </summary>
        private string contentTextStr = null;
        private RendaVan.SettingsViewModel.SettingsViewModel settingsVM;
        /// <summary>
        /// Context used both to observe HubStatusLoaded and to run HubUpdated handling
        /// synchronously, so widget changes happen where the context dispatches them.
        /// </summary>
        private TizenSynchronizationContext context;
        public Tizen.TV.FLUX.Component.Layout Layout => layout;

        private bool disposedValue = false;
        private bool isSelected = false;
        /// <summary>
        /// Plain stored flag with no side effects; the tab host sets and reads it.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }
        public bool IsUiInited { get; set; }

        /// <summary>
        /// Only stores the context and the shared view model; no views or subscriptions exist until
        /// StartDelayedInit.
        /// </summary>
        public STHubTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
            settingsVM = RendaVan.SettingsViewModel.SettingsViewModel.GetInstance();
        }

        /// <summary>
        /// Guarded by IsUiInited, so repeated calls are no-ops. The flag is set only after both
        /// steps return, so if Init or UIInit throws the next call runs both again.
        /// </summary>
        public void StartDelayedInit()
        {
            if (!IsUiInited)
            {
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        private void Init()
        {
            Logger.Start();

            // Login info is read from SSO only when no account is cached yet. Afterwards
            // UserAccountStateChanged keeps userAccount current.
            if (userAccount == null)
            {
                Sso.GetLoginInfo(out Sso.LoginInfo loginInfo);
                userAccount = new UserAccount(loginInfo.LoginId, loginInfo.UserIcon);
            }
            Bind();
        }

        public void Bind()
        {
            // Handlers hooked here use titlebox, contentText and the other widgets, which UIInit
            // creates right after Init returns.
            Window.Instance.Resized += OnWindowResized;

            settingsVM.STClient.HubUpdated += OnHubUpdated;

            var viewModel = SmartThingsViewModel.GetInstance();
            // Pushing null asks the view model to load hub status. The result comes back through
            // HubStatusLoaded, subscribed on the next line.
            viewModel.HubStatusRequested.OnNext(null);
            disposeBag.Add(viewModel.HubStatusLoaded.ObserveOn(context).Subscribe(HubStatusLoaded));

            // This subscription has no ObserveOn, because it only replaces the cached account that
            // ClickButton later hands to the setup popup.
            disposeBag.Add(viewModel.UserAccountStateChanged.Subscribe(loginItem =>
            {
                Logger.Info($"Login state changed : {loginItem}");
                userAccount = loginItem;
            }));
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();
            // Uses the same rule as UIInit: landscape makes both text boxes follow the parent
            // width, any other orientation follows the primary cell. Re-running it on resize keeps
            // widths consistent after rotation.
            titlebox.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ? ResizePolicyTypes.BasedOnParent : ResizePolicyTypes.BasedOnPrimaryCell;
            contentText.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ? ResizePolicyTypes.BasedOnParent : ResizePolicyTypes.BasedOnPrimaryCell;
            layout?.UpdateLayout();
        }

        /// <summary>
        /// async void because it is an Rx subscriber; exceptions from the fetch or deserialization
        /// are caught and logged below. For a null status it resets the texts only when nobody is
        /// logged in. When logged in, the button keeps the checking-status text set by UIInit.
        /// </summary>
        private async void HubStatusLoaded(ZenlaLix.AppCoreData.HubStatus hubStatus)
        {
            if (hubStatus == null)
            {
                if (!SettingsUtil.IsAccountLoggedIn())
                {
                    actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_USE?.Replace("{0}", SettingsUtil.STHubText());
                    loginText.Text = string.Empty;
                    usbModuleConnected.Text = string.Empty;
                }
                Logger.Error("hub status is null.");
                return;
            }
            // The onboarded decision uses the streamed status parameter, while the account
            // comparison uses the freshly fetched copy stored in the field.
            Logger.Info($" Hub Onboarding Status {hubStatus.HubOnboarded}");
            try 
            {
                // Fetches hub info directly from the client service, separately from
                // GetHubStatusItemAsync, and keeps it in this.hubStatus for the UserId check
                // below.
                var getHubinfoResult = await settingsVM.STClient.Service.Hub.GetInfoAsync();
                this.hubStatus = JsonConvert.DeserializeObject<ZenlaLix.AppCoreData.HubStatus>(getHubinfoResult.HubInfoJson);
                if (hubStatus.HubOnboarded)
                {
                    actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_REMOVE?.Replace("{0}", SettingsUtil.STHubText());
                    // If the fetched info is null the comparison yields false, so the
                    // different-account description is shown. If only UserId is null, Equals
                    // throws; the catch logs it, and the button text set just above stays.
                    contentText.Text = GetActiveHubTextStringMainPage(this.hubStatus?.UserId.Equals(SettingsUtil.GetCurrentLoginIDFromSSO()) ?? false);
                    loginText.Text = TextResources.Resources.TV_MIX_REGISTERED_ACCOUNT_COLON?.Replace("{0}", this.hubStatus?.UserId);
                    UpdateUSBModuleText(hubStatus.DongleConnected);
                }
                else
                {
                    actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_USE?.Replace("{0}", SettingsUtil.STHubText());
                    contentText.Text = GetTextStringMainPage();
                    loginText.Text = string.Empty;
                    usbModuleConnected.Text = string.Empty;
                }
                // Re-layout is needed because the new texts can change line counts and widget
                // heights.
                layout?.UpdateLayout();
            }
            catch (Exception e)
            {
                Logger.Error($" { e.Message} { e.StackTrace}");
            }            
        }

        private void UIInit()
        {
            Logger.Start();
            // Root is a vertical linear layout holding the divider and then the flex column, in
            // that order.
            layout = SettingsUtil.GenerateLayout(Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical, 0, Aligns.TL, new Padding { All = 0 }, 181, 119);
            layout.LayoutParam.WidthResizePolicy = Style.SettingsLayout.WidthResizePolicy;
            layout.LayoutParam.HeightResizePolicy = Style.SettingsLayout.HeightResizePolicy;

            AddDividertoLayout();

            flexContainer = SettingsUtil.GenerateLayout(LayoutTypes.FlexVertical, 4, Aligns.TL, new Padding { Left = 10, Top = 8, Right = 5}, 181, 119);
            flexContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.BasedOnPrimaryCell;
            flexContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            // Title repeats the string spoken by ActionButtonFocusGained, with {0} replaced by the
            // hub name.
            titlebox = SettingsUtil.CreateTextBox(ElementStyle.C_TextBoxMultiLine_01, FontStyle.QuavilorOneUI_600, 154, 9, SettingsUtil.GetRepDeviceTextResource("SID_ST_CCMAY_EXPERIENCE_ON")
                ?.Replace("{0}", SettingsUtil.STHubText()), Constant.T48, 3, HorizontalAlignment.Begin, VerticalAlignment.Center);
            titlebox.ThemeColor["TextColor"].ColorChip = ColorStyle.CC_Basic1100;
            titlebox.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ?  ResizePolicyTypes.BasedOnParent : ResizePolicyTypes.BasedOnPrimaryCell;
            flexContainer.Add(titlebox);

            contentTextStr = GetTextStringMainPage();
            // On inbuilt ZigBee models the description box is shorter (54 against 66). There
            // GetBuiltinZigbeeTextStringMainPage adds only a line break instead of the dongle
            // purchase sentence.
            contentText = SettingsUtil.CreateTextBox(ElementStyle.C_TextBoxMultiLine_01, FontStyle.QuavilorOneUI_400, 154, SettingsUtil.IsInbuiltZigBeeModel() ? 54 : 66, contentTextStr, Constant.T28, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            // Markup is enabled, so the description text is parsed as markup rather than shown
            // literally.
            contentText.EnableMarkup = true;
            contentText.ThemeColor["TextColor"].ColorChip = ColorStyle.CC_Basic180;
            contentText.LayoutParam.WidthResizePolicy = Tizen.NUI.Window.Instance.GetCurrentOrientation() == Tizen.NUI.Window.WindowOrientation.Landscape ? ResizePolicyTypes.BasedOnParent : ResizePolicyTypes.BasedOnPrimaryCell;
            flexContainer.Add(contentText);

            matterIcon = SettingsUtil.CreateImageBox(21, 5, "st_settings_hub_matterlogo.png");
            flexContainer.Add(matterIcon);

            // Bottom row puts the action button on the left and the two status lines stacked to
            // its right.
            flexBottom = SettingsUtil.GenerateLayout(LayoutTypes.FlexHorizontal, 4, Aligns.TL, new Padding { All = 0 }, 181, 10);
            flexBottom.LayoutParam.WidthResizePolicy = ResizePolicyTypes.BasedOnPrimaryCell;

            actionButton = new ButtonBasicText(ElementStyle.C_ButtonBasicText_01, null)
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(69, 10),
            };

            // Same width as the two status text boxes inside it (83), so each line fills the
            // column.
            bootomContainer = SettingsUtil.GenerateLayout(LayoutTypes.FlexVertical, 0, Aligns.TL, new Padding { All = 0 }, 83, 10);

            loginText = SettingsUtil.CreateTextBox(ElementStyle.C_TextBoxSingleLine_01, FontStyle.QuavilorOneUI_500, 83, 5, "", Constant.T24, 2, HorizontalAlignment.Begin, VerticalAlignment.Top);
            loginText.ThemeColor["TextColor"].ColorChip = ColorStyle.CC_Basic180;

            bootomContainer.Add(loginText);
            usbModuleConnected = SettingsUtil.CreateTextBox(ElementStyle.C_TextBoxSingleLine_01, FontStyle.QuavilorOneUI_500, 83, 5, "", Constant.T24, 2, HorizontalAlignment.Begin, VerticalAlignment.Top);
            usbModuleConnected.ThemeColor["TextColor"].ColorChip = ColorStyle.CC_Basic1100;
            bootomContainer.Add(usbModuleConnected);
            // Shows the use label when the disclaimer is not agreed or nobody is logged in.
            // Otherwise a checking-status placeholder stays until a hub status or HubUpdated event
            // replaces it. While the placeholder shows, ClickButton matches neither label and ends
            // after its checks.
            if (!SettingsUtil.GetVconfDefaultdisclaimeragree() || !SettingsUtil.IsAccountLoggedIn())
            {
                actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_USE?.Replace("{0}", SettingsUtil.STHubText());
            }
            else
            {
                actionButton.Text = TextResources.Resources.TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS;
            }
            
            // Execute and the Enter key in OnKeyEvent both go to ClickButton.
            actionButton.Execute += OnExecuteEvent;
            actionButton.KeyEvent += OnKeyEvent;
            actionButton.FocusGained += ActionButtonFocusGained;
            flexBottom.Add(actionButton);
            flexBottom.Add(bootomContainer);

            flexContainer.Add(flexBottom);

            layout.Add(flexContainer);
            layout.UpdateLayout();
        }

        /// <summary>
        /// Divider sizes and resize policies come from the VDivider style values.
        /// </summary>
        private void AddDividertoLayout()
        {
            divider = new Divider(ElementStyle.I_DividerV_Shadow)
            {
                UnitSize = VDivider.Size
            };
            divider.LayoutParam.WidthResizePolicy = VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        /// <summary>
        /// Description for the no-hub state: three resource sentences joined by spaces, with
        /// {0}/{1} filled by the hub name or app name, followed by the model-specific tail. A
        /// missing resource gives null, which Append skips, so the sentence is simply left out.
        /// </summary>
        private string GetTextStringMainPage()
        {
            var modelDescStr = new StringBuilder();

            modelDescStr
                .Append(TextResources.Resources.TV_SID_ST_MIX_CCSEP_SOME_IOT_DEVICES_REQUIRE?.Replace("{0}", SettingsUtil.STHubText())).Append(" ")
                .Append(TextResources.Resources.TV_SID_ST_MIX_CDFEB_SELELCT_BTN_SETUP_DEVICE?.Replace("{0}", SettingsUtil.STHubText()).Replace("{1}", SettingsUtil.STHubText())).Append(" ")
                .Append(TextResources.Resources.TV_SID_ST_MIX_CDFEB_MOBILE_CONNECT_IOT_MSG?.Replace("{0}", SettingsUtil.GetSTNameText()).Replace("{1}", SettingsUtil.STHubText()))
                .Append(GetBuiltinZigbeeTextStringMainPage());
            return modelDescStr.ToString();
        }

        /// <summary>
        /// Defaults to the same-account wording. HubOnboarded relies on that default, while
        /// HubStatusLoaded passes the real comparison.
        /// </summary>
        private string GetActiveHubTextStringMainPage(bool isTVHubSameAccount = true)
        {
            var modelDescStr = new StringBuilder();
            if (isTVHubSameAccount)
            {
                modelDescStr
                .Append(TextResources.Resources.TV_SID_ST_MIX_CCSEP_IOT_DEVICES_CAN_BE_USED?.Replace("{0}", SettingsUtil.STHubText())).Append(" ")
                .Append(TextResources.Resources.TV_SID_ST_MIX_CDEFB_APP_MOBILE_CONNECT_IOT_MSG?.Replace("{0}", SettingsUtil.GetSTNameText()));
            }
            else
            {
                modelDescStr
                .Append(SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCAUG_ACCOUNT_REG_HUB_DEVICE_DIFF")?.Replace("{0}", SettingsUtil.STHubText())).Append(" ")
                .Append(TextResources.Resources.TV_SID_ST_MIX_CCSEP_CHECK_CONNECTED_DEVICE_AACOUNT?.Replace("{0}", SettingsUtil.STHubText())).Append(" ")
                .Append(TextResources.Resources.TV_SID_ST_MIX_CDFEB_MOBILE_CONNECT_IOT_MSG?.Replace("{0}", SettingsUtil.GetSTNameText()).Replace("{1}", SettingsUtil.STHubText()));
            }

            modelDescStr.Append(GetBuiltinZigbeeTextStringMainPage());

            return modelDescStr.ToString();
        }

        /// <summary>
        /// Tail shared by both descriptions. Non-inbuilt models get "\n" plus the dongle purchase
        /// sentence; inbuilt models get "\n" alone. Both then get "\n" plus the sign-in message, so
        /// inbuilt text ends up with two consecutive line breaks before it.
        /// </summary>
        private string GetBuiltinZigbeeTextStringMainPage()
        {
            var modelDescStr = new StringBuilder();
            if (!SettingsUtil.IsInbuiltZigBeeModel())
            {
                modelDescStr.Append("\n").Append(TextResources.Resources.TV_SID_ST_MIX_CCSEP_USE_ZIGBEE_THREAD_DEVICES_PURCHASE_MSG?.Replace("{0}", SettingsUtil.GetSTDongleText()));
            }
            else
            {
                modelDescStr.Append("\n");
            }
            modelDescStr.Append("\n").Append(SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCSEP_SING_IN_APP_MOBILE_MSG")?.Replace("{0}", SettingsUtil.GetSTNameText()).Replace("{1}", SettingsUtil.STHubText()));
            return modelDescStr.ToString();
        }

        /// <summary>
        /// Non-inbuilt models report the dongle as connected or disconnected from the flag. Inbuilt
        /// models show fixed module-available text and ignore the flag.
        /// </summary>
        private void UpdateUSBModuleText(bool dongleConnected)
        {
            if (!SettingsUtil.IsInbuiltZigBeeModel())
            {
                usbModuleConnected.Text = TextResources.Resources.TV_SID_ST_MIX_CBDEC_USB_DONGLE_STATUS?.Replace("{0}",
                        dongleConnected ? TextResources.Resources.SID_CONNECTED : TextResources.Resources.COM_TV_SID_DISCONNECTED_KR_BLANK);
            }
            else
            {
                usbModuleConnected.Text = TextResources.Resources.TV_SID_ST_CCNOV_WIFI_ZIGBEE_THREAD_MOBULE_AVAIL;
            }
        }
       
        /// <summary>
        /// Announces title, initial description and button text, for example "title, description,
        /// label Button". Nothing is spoken when the sender is not the button or its text is empty.
        /// </summary>
        private void ActionButtonFocusGained(object sender, EventArgs e)
        {
            if (sender is ButtonBasicText btn && !btn.Text.IsNullOrEmpty())
            {
                var speakText = SettingsUtil.GetRepDeviceTextResource("SID_ST_CCMAY_EXPERIENCE_ON")?.Replace("{0}", SettingsUtil.STHubText()) + ", " + contentTextStr + ", " + btn.Text + " Button";
                TtsService.Instance.Play(speakText);
            }
        }

        /// <summary>
        /// Send runs the lambda synchronously on the context, with the event args passed as its
        /// state. Removed acts only when Msg is "success". DongleReconnected acts only while the
        /// button shows the remove label, i.e. a hub is active.
        /// </summary>
        private void OnHubUpdated(object sender, HubUpdatedArgs e)
        {
            Logger.Info($"{e.Msg} State is { e.State}");
            context.Send((object c) =>
            {
                var info = c as HubUpdatedArgs;
                switch(info?.State)
                {
                    case HubStates.Removed:                        
                        if(info?.Msg == "success")
                        {
                            loginText.Text = string.Empty;
                            usbModuleConnected.Text = string.Empty;
                            contentText.Text = GetTextStringMainPage();
                            actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_USE?.Replace("{0}", SettingsUtil.STHubText());
                            Layout.UpdateLayout();
                        }
                        break;
                    case HubStates.Onboarded:
                        // The returned task is not awaited, so Send returns once HubOnboarded
                        // reaches its first await; the rest continues asynchronously.
                        HubOnboarded(info);
                        break;
                    case HubStates.DongleReconnected:
                        try 
                        {
                            if (actionButton.Text.Contains(TextResources.Resources.TV_SID_ST_MIX_CDFEB_REMOVE?.Replace("{0}", SettingsUtil.STHubText())))
                            {
                                // For this state Msg carries hub status JSON; a parse failure
                                // lands in the catch below and leaves the texts unchanged.
                                var hubJson = JsonConvert.DeserializeObject<ZenlaLix.AppCoreData.HubStatus>(info?.Msg);
                                UpdateUSBModuleText(hubJson.DongleConnected);
                                Layout.UpdateLayout();
                            }
                        } 
                        catch (Exception e) 
                        {
                            Logger.Error($" Error {e.Message} Trace {e.StackTrace}");
                        }
                        break;

                }
            }, e);
        }

        /// <summary>
        /// Checks the hub's location first. If that location grants only limited permission, it
        /// shows a popup naming the location, resets the hub and leaves the texts as they were.
        /// Otherwise it marks the hub active, takes the registered account from the current SSO
        /// login, and treats Msg "with_dongle" as dongle connected.
        /// </summary>
        private async Task HubOnboarded(HubUpdatedArgs e)
        {
            string ableToLocate = await IsLimitedPermissionLocation();
            if (!ableToLocate.IsNullOrEmpty())
            {
                var popup = new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.CouldNotLocateDevice, ableToLocate, string.Empty);
                popup.Activate();

                await settingsVM.ResetHubAsync();
                return;
            }

            actionButton.Text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_REMOVE?.Replace("{0}", SettingsUtil.STHubText());
            contentText.Text = GetActiveHubTextStringMainPage();
            loginText.Text = TextResources.Resources.TV_MIX_REGISTERED_ACCOUNT_COLON?.Replace("{0}", SettingsUtil.GetCurrentLoginIDFromSSO());
            UpdateUSBModuleText(e?.Msg == "with_dongle");
            Layout.UpdateLayout();
        }

        /// <summary>
        /// Returns the location name when permission is LIMITED, otherwise an empty string,
        /// including when no location is found or GetHubStatusItemAsync returns a null status.
        /// </summary>
        async Task<string> IsLimitedPermissionLocation()
        {
            ZenlaLix.AppCoreData.HubStatus hubStatus = await GetHubStatusItemAsync();
            Logger.Info($"hubStatus : {hubStatus}");
            if (hubStatus == null)
            {
                return string.Empty;
            }
            string hubDeviceId = hubStatus.HubDeviceId;

            // Maps the hub device id to its location id through the view model; an empty result
            // ends the check with an empty string.
            string locationId = settingsVM.FindLocationId(hubDeviceId);
            if (locationId.IsNullOrEmpty())
            {
                return string.Empty;
            }

            var locationItem = settingsVM.GetLocationItem(locationId);
            Logger.Info($"locationItem: {locationItem} locationItem?.PermissionType: {locationItem?.PermissionType} Name:  {locationItem?.Name}");
            if (locationItem != null && locationItem.PermissionType == ZenlaLix.Enum.LocationPermissionType.LIMITED)
            {
                return locationItem?.Name;
            }
            return string.Empty;

        }

        /// <summary>
        /// Returns null when the fetch or deserialization throws, after logging the message and
        /// stack trace. IsLimitedPermissionLocation treats null as no limitation.
        /// </summary>
        public async Task<ZenlaLix.AppCoreData.HubStatus> GetHubStatusItemAsync()
        {
            Logger.Start();
            try
            {
                var getHubInfoResult = await settingsVM.GetInfoAsync();
                Logger.Info("hub info json : " + getHubInfoResult.HubInfoJson);
                var hubStatusItem = JsonConvert.DeserializeObject<ZenlaLix.AppCoreData.HubStatus>(getHubInfoResult.HubInfoJson);
                Logger.Info($"Hub status : {hubStatusItem}");
                return hubStatusItem;
            }
            catch (Exception e)
            {
                Logger.Error("Getting hub status is failed.");
                Logger.Error("Message : " + e.Message);
                Logger.Error("Trace : " + e.StackTrace);

            }
            return null;
        }

        private void OnExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            ClickButton(sender);
        }

        /// <summary>
        /// Acts only on key-down. Left and Right are swapped under a right-to-left culture, so
        /// focus follows the visual direction, and Enter presses the button. Returning true
        /// consumes the key; key-up and other keys return false for normal handling.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            var keyCommand = e.Key.KeyPressedName.GetKeyCommand();
            var keyState = e.Key.State;
            Logger.Debug($"Setting_WGView.OnKeyEvent [KeyCode] : {e.Key.KeyCode} KeyState : {keyState}, KeyCommand : {keyCommand} [KeyTime] : {e.Key.Time}");

            if (keyState == Key.StateType.Down)
            {
                switch (keyCommand)
                {
                    case KeyCommand.Left:
                        FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ?
                                                        View.FocusDirection.Right : View.FocusDirection.Left);
                        return true;

                    case KeyCommand.Enter:
                        ClickButton(source);
                        return true;

                    case KeyCommand.Right:
                        FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ?
                                                      View.FocusDirection.Left : View.FocusDirection.Right);
                        return true;

                    default:
                        Logger.Debug("Default case");
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order: network, then disclaimer, then SSO login. Only after all
        /// three pass does the button text choose between the removal popup and the setup popup.
        /// Each failed check shows its own prompt and stops.
        /// </summary>
        private void ClickButton(object source)
        {
            if(!CommonUtility.IsNetworkAvailable())
            {
                MimeVex.STComponent.Popups.ToastPopup.Instance.Show(TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            if (!CommonUtility.IsDisclaimerAgree())
            {
                Logger.Error("Disclaimer not agreed.");
                // Accounts with enhanced support get the system nudge popup; others get the terms
                // popup below.
                if (CommonUtility.IsEnhancedAccountSupported())
                {
                    Logger.Info($"Enhanced account usage over 2003-1006");
                    CommonUtility.LaunchNudgeSyspopup();
                    return;
                }
                var popup = new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.TermsAndCondition, string.Empty, string.Empty);
                popup.Activate();
                return;
            }

            if (!CommonUtility.IsSSOLogin())
            {
                // Sign-in popup is anchored to the pressed button, while the other popups use the
                // currently focused view.
                var popup = new InfoPopup(source as View, InfoPopupType.SignIn, string.Empty, string.Empty);
                popup.Activate();
                return;
            }

            var text = (source as ButtonBasicText)?.Text;
            if ( !text.IsNullOrEmpty() && text.Contains(TextResources.Resources.TV_SID_ST_MIX_CDFEB_REMOVE?.Replace("{0}", SettingsUtil.STHubText())) )
            {
                var removingPopup = new RemovingPopup(source as View);
                ((IPopup)removingPopup).Activate();
                return;
            }


            if (!text.IsNullOrEmpty() && text.Contains(TextResources.Resources.TV_SID_ST_MIX_CDFEB_USE?.Replace("{0}", SettingsUtil.STHubText())))
            {
                var usingPopup = new UsingHubPopup(source as View);
                // Login id comes from the cached account and is null when none is known;
                // UpdateDescription then rebuilds the popup text from it.
                usingPopup.LoginID = userAccount?.LoginId;
                usingPopup.UpdateDescription();
                usingPopup.Activate();
                return;
            }
        }

        /// <summary>
        /// Returns false when there is no usable action button, for example before UIInit; the
        /// caller then handles focus itself.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            if (actionButton)
            {
                FocusManager.Instance.SetCurrentFocusView(actionButton);
                return true;
            }
            Logger.Info("action button is NULL");
            return false;
        }

        /// <summary>
        /// Standard dispose pattern; disposedValue turns repeated calls into no-ops. Event handlers
        /// are unhooked before the views are released, so no handler runs against a disposed
        /// widget.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Window.Instance.Resized -= OnWindowResized;

                    if (actionButton != null)
                    {
                        actionButton.Execute -= OnExecuteEvent;
                        actionButton.KeyEvent -= OnKeyEvent;
                        actionButton.FocusGained -= ActionButtonFocusGained;
                    }

                    settingsVM.STClient.HubUpdated -= OnHubUpdated;

                    SettingsUtil.DisposeAndErase(ref divider);
                    SettingsUtil.DisposeAndErase(ref layout);
                    SettingsUtil.DisposeAndErase(ref flexContainer);
                    SettingsUtil.DisposeAndErase(ref flexBottom);

                    SettingsUtil.DisposeAndErase(ref titlebox);
                    SettingsUtil.DisposeAndErase(ref actionButton);
                    SettingsUtil.DisposeAndErase(ref loginText);
                    SettingsUtil.DisposeAndErase(ref contentText);
                    SettingsUtil.DisposeAndErase(ref matterIcon);
                    // Ends the Rx subscriptions from Bind, so HubStatusLoaded and account updates
                    // stop reaching this instance.
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
