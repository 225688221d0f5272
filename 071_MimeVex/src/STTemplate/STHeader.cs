/*
 * Builds and drives a top header bar: a header view with a logo, then a location dropdown and
 * three icon buttons for adding a device, signing in and opening settings. The constructor only
 * creates the header view. CreateSTHeaderComponent must run next to create the dropdown and
 * buttons, and DrawButtons after that, because it subscribes to view-model streams, wires button
 * events and applies the sign-in state through those button fields. View-model events are observed
 * on the given synchronization context and update button enablement, dropdown visibility and the
 * selected location, which ClickButton checks before opening the add-device flow. Dispose releases
 * the subscriptions and dropdown held in the dispose bag and detaches button handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Observable.Aliases;
using Newtonsoft.Json;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using TextResources = SmartThingsAppResources.TextResources;
using MimeVex.STComponent.Header;
using MimeVex.STComponent.Popups;
using MimeVex.STPage;
using MimeVex.Utility;
using MimeVex.ExtraService;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Sso;
using StyleHeader = MimeVex.Style.Header;

namespace MimeVex.STTemplate
{
    public class STHeader : IDisposable
    {
        /// <summary>
        /// Kept from the constructor and used for ObserveOn in Bind, and passed to the dropdown,
        /// the notice guide helper and the settings view.
        /// </summary>
        private TizenSynchronizationContext context;
        private Header mainHeader;
        private STDropdown stDropDown;
        private ButtonBasicIcon addDeviceButton;
        private ButtonBasicIcon ssoButton;
        private ButtonBasicIcon settingButton;
        /// <summary>
        /// Taken from the view model in Bind, so it stays null until DrawButtons runs; SSOAppLaunch
        /// pushes a new Interaction onto it.
        /// </summary>
        private ISubject<Interaction> loginRequested;
        private bool disposedValue;
        private Tooltip addDeviceTooltip;
        private Tooltip ssoTooltip;
        private Tooltip settingTooltip;
        /// <summary>
        /// Set by both DeviceCacheLoaded and LocationSelected, whichever fires last; while it is
        /// null, ClickButton skips the control-only permission check.
        /// </summary>
        private Location currentSelectedLocation;
        /// <summary>
        /// Holds every subscription made in Bind plus the dropdown; the buttons and tooltips are
        /// not added to it.
        /// </summary>
        private readonly DisposeBag disposeBag = new();

        public Header MainHeader => mainHeader;

        public STHeader(TizenSynchronizationContext context)
        {
            Init(context);
        }

        /// <summary>
        /// Prefers the dropdown only while it is focusable, which SetLoginState ties to a non-empty
        /// login id; otherwise focus goes to the sign-in button, and nothing changes if both are
        /// null.
        /// </summary>
        public void SetFocusForTopButtons()
        {
            Logger.Start();
            if (stDropDown != null && stDropDown.ButtonDropDown.Focusable)
            {
                FocusManager.Instance.SetCurrentFocusView(stDropDown.ButtonDropDown);
            }
            else if (ssoButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(ssoButton);
            }
        }

        public void Dispose()
        {
            Logger.Start();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds only the header shell and logo; the buttons are added later by
        /// CreateSTHeaderComponent.
        /// </summary>
        private void Init(TizenSynchronizationContext context)
        {
            Logger.Start();
            var stopWatch = PerformanceChecker.Start();
            this.context = context;
            // The logo is one of two image files, chosen by CommonUtility.IsChinaSet().
            mainHeader = new Header("C_Header_01")
            {
                Name = "header",
                MainIcon = CommonUtility.IsChinaSet() ?
                    GlobalImageResourceManager.GetImageResourcePath("st_img_logo_quavilorconnect.svg")
                    : GlobalImageResourceManager.GetImageResourcePath("st_img_logo_smartthings.svg"),
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                UnitPositionY = 0,
            };
            // A direct cast, so an element of another type throws here instead of being skipped as
            // the pattern checks elsewhere in this class do.
            var mainIconView = (FluxView)mainHeader.GetElement("MainIcon");
            mainIconView.UnitSize = StyleHeader.MainIconSize;
            // Relayout so the new icon size takes effect before the header is shown.
            mainHeader.UpdateLayout();

            PerformanceChecker.End(stopWatch, "STHeader Init End");
        }

        /// <summary>
        /// Every control created here starts disabled (the dropdown explicitly, the buttons through
        /// CreateIconButton); DrawButtons and SetLoginState enable them later.
        /// </summary>
        public void CreateSTHeaderComponent()
        {
            var stopWatch = PerformanceChecker.Start();

            Logger.Info(message: "[STAPP_PERFORMANCE] CreateSTHeaderComponent Start");
            Logger.Start();
            stDropDown = new STDropdown(context);
            stDropDown.ButtonDropDown.Disabled = true;
            mainHeader.ComponentArea.Add(stDropDown.ButtonDropDown);
            Logger.Info(message: "[STAPP_PERFORMANCE] Create STDropdown Done");

            addDeviceButton = CreateIconButton("addDeviceButton", StyleHeader.IconPlateSize, StyleHeader.IconSize, "i_icon_function_adddevice.svg");
            mainHeader.ComponentArea.Add(addDeviceButton);
            addDeviceTooltip = CreateToolTip(TextResources.Resources.DREAM_SAC_BUTTON_ADD_DEVICE_26);
            addDeviceButton.AttachTooltip(addDeviceTooltip);
            Logger.Info(message: "[STAPP_PERFORMANCE] Create addDeviceButton Done");

            // Icon size equals plate size and no icon path is passed, so the button keeps the
            // default profile image until SetLoginIconButton replaces it.
            ssoButton = CreateIconButton("ssoButton", StyleHeader.IconPlateSize, StyleHeader.IconPlateSize);
            // change profile icon background's color
            if (ssoButton.GetElement("Background") is UIPlate background)
            {
                background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG105";
            }
            mainHeader.ComponentArea.Add(ssoButton);
            Logger.Info(message: "[STAPP_PERFORMANCE] Create ssoButton Done");

            settingButton = CreateIconButton("settingButton", StyleHeader.IconPlateSize, StyleHeader.IconSize,
                "i_icon_function_settings.svg");
            mainHeader.ComponentArea.Add(settingButton);
            settingTooltip = CreateToolTip(TextResources.Resources.SID_SETTINGS_ABBR_10);
            settingButton.AttachTooltip(settingTooltip, Tooltip.ArrowImagePosition.Right);
            settingButton.LayoutParam.Priority = 3;
            Logger.Info(message: "[STAPP_PERFORMANCE] Create settingButton Done");

            // If ComponentArea is not a Layout, the alignment and gap are left at their defaults.
            if (mainHeader.ComponentArea is Layout layout)
            {
                layout.LayoutParam.Align = Aligns.MiddleRight;
                layout.LayoutParam.ItemGap = StyleHeader.ItemGap;
                layout.UpdateLayout();
            }

            mainHeader.UpdateLayout();

            // Registers the four header controls under fixed keys; SetLoginState later picks one
            // of these as the last focus view.
            STCustomFocusAlgorithm.Instance.AddConstViews(ConstViewItem.DropDown, stDropDown.ButtonDropDown);
            STCustomFocusAlgorithm.Instance.AddConstViews(ConstViewItem.AddDevice, addDeviceButton);
            STCustomFocusAlgorithm.Instance.AddConstViews(ConstViewItem.Sso, ssoButton);
            STCustomFocusAlgorithm.Instance.AddConstViews(ConstViewItem.Setting, settingButton);

            // Added to the bag so Dispose disposes the dropdown together with the subscriptions.
            disposeBag.Add(stDropDown);
            PerformanceChecker.End(stopWatch, "CreateSTHeaderComponent End");
        }

        /// <summary>
        /// Bind must come first so loginRequested is set before any click can call SSOAppLaunch.
        /// SetLoginState is called with no account, which makes it read the current login from Sso.
        /// The sign-in button is enabled last and is the only button enabled regardless of login
        /// state.
        /// </summary>
        public void DrawButtons()
        {
            var stopWatch = PerformanceChecker.Start();
            Bind(context);
            AddEventHandler();
            stDropDown.SetInfo();
            SetLoginState();
            ssoButton.Disabled = false;

            PerformanceChecker.End(stopWatch, "DrawButtons End");
        }

        /// <summary>
        /// Each stream is observed on the given context so handlers touch views on that context;
        /// each subscription goes into the bag and ends in Dispose.
        /// </summary>
        private void Bind(TizenSynchronizationContext context)
        {
            Logger.Start();
            var smartThingsViewModel = SmartThingsViewModel.GetInstance();
            loginRequested = smartThingsViewModel.LoginRequested;
            disposeBag.Add(smartThingsViewModel.UserAccountStateChanged.ObserveOn(context)
                .Subscribe(SetLoginState));
            disposeBag.Add(smartThingsViewModel.DeviceCacheListLoaded.ObserveOn(context)
                .Subscribe(DeviceCacheLoaded));
            disposeBag.Add(smartThingsViewModel.LocationSelected.ObserveOn(context)
                .Map(interaction => interaction.Arg).Subscribe(LocationSelected));
            disposeBag.Add(smartThingsViewModel.STPluginServiceAvailable.ObserveOn(context)
                .Subscribe(STPluginIsAvailable));
            disposeBag.Add(smartThingsViewModel.STPluginServiceUnavailable.ObserveOn(context)
                .Subscribe(STPluginIsUnavailable));
        }

        /// <summary>
        /// Disables the settings button and hides the dropdown; the add-device and sign-in buttons
        /// are left unchanged.
        /// </summary>
        private void STPluginIsUnavailable(Event e)
        {
            Logger.Start();
            if (settingButton != null)
            {
                settingButton.Focusable = false;
                settingButton.Disabled = true;
            }

            if (stDropDown != null)
            {
                stDropDown.SetVisible(false);
            }
        }

        /// <summary>
        /// Reverses STPluginIsUnavailable by enabling the settings button and showing the dropdown.
        /// </summary>
        private void STPluginIsAvailable(Event e)
        {
            Logger.Start();
            if (settingButton != null)
            {
                settingButton.Focusable = true;
                settingButton.Disabled = false;
            }

            if (stDropDown != null)
            {
                stDropDown.SetVisible(true);
            }
        }

        /// <summary>
        /// A null account comes from DrawButtons; in that case the dropdown is first disabled and
        /// hidden, then an account is built from Sso login info. A non-null account comes from
        /// UserAccountStateChanged. Example: an empty LoginId disables add-device and settings and
        /// makes the sign-in button the last focus view; a non-empty one enables both and makes the
        /// dropdown the last focus view.
        /// </summary>
        private void SetLoginState(UserAccount userAccount = null)
        {
            Logger.Start();
            if (userAccount == null)
            {
                stDropDown.SetEnable(false);
                stDropDown.SetVisible(false);
                Sso.GetLoginInfo(out var loginInfo);
                userAccount = new UserAccount(loginInfo.LoginId, loginInfo.UserIcon);
            }

            stDropDown.SetEnable(!userAccount.LoginId.IsNullOrEmpty());
            // The old tooltip is detached because SetLoginIconButton creates a new ssoTooltip and
            // attaches that one.
            ssoButton.DettachTooltip(ssoTooltip);
            SetLoginIconButton(userAccount);

            if (userAccount.LoginId.IsNullOrEmpty())
            {
                addDeviceButton.Focusable = false;
                addDeviceButton.Disabled = true;
                settingButton.Focusable = false;
                settingButton.Disabled = true;
                STCustomFocusAlgorithm.Instance.SetLastFocusView(ssoButton);
            }
            else
            {
                addDeviceButton.Focusable = true;
                addDeviceButton.Disabled = false;
                settingButton.Focusable = true;
                settingButton.Disabled = false;
                STCustomFocusAlgorithm.Instance.SetLastFocusView(stDropDown.ButtonDropDown);
            }
            // The dropdown is shown only on the signed-in path that enabled it above, while the
            // plugin service is available.
            stDropDown.SetVisible(!userAccount.LoginId.IsNullOrEmpty() && SmartThingsViewModel.GetInstance().IsSTPluginServiceAvailable);
            mainHeader.UpdateLayout();
        }

        /// <summary>
        /// Only the location is kept; the room dictionary in the tuple is not used.
        /// </summary>
        private void DeviceCacheLoaded((Location location,
            Dictionary<Location, Dictionary<Room, List<Device>>> roomDictionary) tuple)
        {
            Logger.Start();
            var (location, roomDictionary) = tuple;
            currentSelectedLocation = location;
        }

        private void LocationSelected(Location location)
        {
            Logger.Start();
            currentSelectedLocation = location;
            Logger.Info($"Selected location : {currentSelectedLocation}");
        }

        #region CommonUtilityMethods

        /// <summary>
        /// Both sizes are applied to width and height, so buttons and icons are square. Every
        /// button starts focusable but disabled with the default profile image, which a non-empty
        /// iconPath replaces with the resolved resource path.
        /// </summary>
        private ButtonBasicIcon CreateIconButton(string name, int unitSize, int iconSize, string iconPath = "")
        {
            var button = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = name,
                Focusable = true,
                UnitSize = new UnitSize(unitSize, unitSize),
                IconSize = new UnitSize(iconSize, iconSize),
                IconResourceURL =
                    "/usr/apps/com.quavilor.tv.theme-resource/shared/res/org.tizen.sso/profile_png/profile_60/account_profile_thumb_0.png",
                Disabled = true,
            };

            if (!iconPath.IsNullOrEmpty())
            {
                button.IconResourceURL = GlobalImageResourceManager.GetImageResourcePath(iconPath);
            }

            return button;
        }

        /// <summary>
        /// The tooltip Name is set to its text so OnFocusGained can read it back as the text to
        /// speak.
        /// </summary>
        private Tooltip CreateToolTip(string text)
        {
            return new Tooltip("C_TooltipSingleLine_01", text)
            {
                Name = text
            };
        }

        #endregion

        /// <summary>
        /// The icon gets an alpha mask from st_account_btn_masking.png, without cropping or overlay
        /// color. When signed in, the tooltip shows the login id, and the custom account image is
        /// used only if its path is non-empty and the file exists, resized to the plate size;
        /// otherwise the default profile image is used. When signed out, the tooltip shows the
        /// sign-in text.
        /// </summary>
        private void SetLoginIconButton(UserAccount userAccount)
        {
            Logger.Start();
            if (ssoButton.GetElement("Icon") is ImageBox icon)
            {
                icon.CropToMask = false;
                icon.AlphaMaskUrl = GlobalImageResourceManager.GetImageResourcePath("st_account_btn_masking.png");
                icon.UseOverlayColor = false;
            }

            if (!userAccount.LoginId.IsNullOrEmpty())
            {
                ssoTooltip = CreateToolTip(userAccount.LoginId);
                if (userAccount.GetIconPathUserCustom().IsNullOrEmpty() || !File.Exists(userAccount.GetIconPathUserCustom()))
                {
                    ssoButton.IconResourceURL =
                        "/usr/apps/com.quavilor.tv.theme-resource/shared/res/org.tizen.sso/profile_png/profile_60/account_profile_thumb_0.png";
                }
                else
                {
                    ssoButton.IconResourceURL = "";
                    ssoButton.IconResourceURL = GlobalImageResourceManager.ResizeImage(userAccount.GetIconPathUserCustom(),
                        "ssoImg.jpg", StyleHeader.IconPlateSize, StyleHeader.IconPlateSize);
                }
            }
            else
            {
                ssoTooltip = CreateToolTip(TextResources.Resources.COM_TV_SID_SIGN_IN);
                ssoButton.IconResourceURL =
                    "/usr/apps/com.quavilor.tv.theme-resource/shared/res/org.tizen.sso/profile_png/profile_60/account_profile_thumb_0.png";
                Logger.Info("User sign out");
            }

            ssoButton.AttachTooltip(ssoTooltip);
            ssoButton.UpdateLayout();
        }

        /// <summary>
        /// All three buttons share the same handlers, and ClickButton tells them apart by view
        /// Name, so the names passed to CreateIconButton must match the strings compared in
        /// ClickButton.
        /// </summary>
        private void AddEventHandler()
        {
            Logger.Start();
            addDeviceButton.StateChangedEvent += OnStateChangedEvent;
            ssoButton.StateChangedEvent += OnStateChangedEvent;
            settingButton.StateChangedEvent += OnStateChangedEvent;

            addDeviceButton.Execute += OnExecuteEvent;
            ssoButton.Execute += OnExecuteEvent;
            settingButton.Execute += OnExecuteEvent;

            addDeviceButton.FocusGained += OnFocusGained;
            ssoButton.FocusGained += OnFocusGained;
            settingButton.FocusGained += OnFocusGained;
        }

        /// <summary>
        /// Detaches the state-changed and focus handlers attached in AddEventHandler.
        /// </summary>
        private void RemoveEventHandler()
        {
            Logger.Start();

            addDeviceButton.StateChangedEvent -= OnStateChangedEvent;
            ssoButton.StateChangedEvent -= OnStateChangedEvent;
            settingButton.StateChangedEvent -= OnStateChangedEvent;

            addDeviceButton.FocusGained -= OnFocusGained;
            ssoButton.FocusGained -= OnFocusGained;
            settingButton.FocusGained -= OnFocusGained;
        }

        /// <summary>
        /// Speaks the focused button's tooltip Name, which is its tooltip text; a sender that is
        /// not a ButtonBasicIcon yields an empty string.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Info("tooltip name:" + (sender as ButtonBasicIcon)?.ButtonTooltip.Name
                        + ", SID:" + TextResources.Resources.COM_TV_SID_SIGN_IN);
            TtsService.Instance.Play(((sender as ButtonBasicIcon)?.ButtonTooltip.Name) ?? "");
        }

        /// <summary>
        /// A Right key press moves focus to the top buttons; returning false leaves the key event
        /// unconsumed.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            var state = e.Key.State;
            var allKeyCommand = e.Key.KeyPressedName.GetKeyCommand();
            if (state == Key.StateType.Down && allKeyCommand == KeyCommand.Right)
            {
                SetFocusForTopButtons();
            }

            return false;
        } 

        /// <summary>
        /// A button that enters the NormalFocused state runs the same ClickButton path as Execute.
        /// </summary>
        private void OnStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            Logger.Info(e.StateName ?? "");
            if (e.StateName.Equals("NormalFocused"))
            {
                if (sender is View view)
                {
                    ClickButton(view.Name);
                }
            }
        }

        private void OnExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            if (sender is View view)
            {
                ClickButton(view.Name);
            }
        }

        /// <summary>
        /// The network check runs before any button-specific logic, so with no network every button
        /// only shows a toast. For add-device, a selected location with Control permission shows an
        /// error popup, a missing login sends a login request, and otherwise the add-device flow
        /// starts. A name that matches none of the three buttons does nothing.
        /// </summary>
        private void ClickButton(string buttonName)
        {
            Logger.Start();
            Logger.Info("Clicked button name : " + buttonName);
            if (CommonUtility.IsNetworkAvailable() == false)
            {
                var popup = ToastPopup.Instance;
                popup.Show(TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            if (buttonName.Equals("addDeviceButton"))
            {
                if (currentSelectedLocation != null &&
                    currentSelectedLocation.PermissionType == LocationPermissionType.Control)
                {
                    var popup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(),
                        ErrorPopupType.ControlOnlyPermission);
                    popup.Activate();
                    return;
                }
                if (CommonUtility.GetLoginStatus() == Sso.LoginState.None)
                {
                    Logger.Info("Not logined.");
                    SSOAppLaunch();
                }
                else
                {
                    AddDeviceLaunch();
                }

                return;
            }
            if (buttonName.Equals("ssoButton"))
            {
                SSOAppLaunch();
                return;
            }
            if (buttonName.Equals("settingButton"))
            {
                SettingLaunch();
            }
        }

        private void AddDeviceLaunch()
        {
            Logger.Start();
            // If PNSkipped is false, the add-device popup opens with the add-device button passed
            // in; if it is true, the agreement popup is shown first.
            if (PPConfig.Instance.Data.PNSkipped == false)
            {
                new AddDevicePopup(addDeviceButton);
            }
            else
            {
                Logger.Info("Try to get PN agreements from user.");
                PPGuideHelper.GetInstance(context).ShowPNPopup();
            }
        }


        private void SSOAppLaunch()
        {
            Logger.Start();
            // Throws if called before Bind has set loginRequested; each call emits a fresh
            // Interaction.
            this.loginRequested.OnNext(new Interaction());
        }

        private void SettingLaunch()
        {
            Logger.Start();
            // settings launch
            new MimeVex.Settings.SettingsPage.SettingsView(SettingsTabTitle.None, settingButton, context);
        }

        /// <summary>
        /// The disposedValue flag makes repeated calls do nothing. The bag is disposed before the
        /// handlers are removed, and with disposing false only the flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                    RemoveEventHandler();
                }

                disposedValue = true;
            }
        }
    }
}
