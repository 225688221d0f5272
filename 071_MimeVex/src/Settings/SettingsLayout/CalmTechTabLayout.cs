/*
 * Builds and runs a settings tab with two toggle cards: automatic device onboarding, and saving
 * Wi-Fi network information, each followed by explanatory text. Nothing is built in the
 * constructor; StartDelayedInit first subscribes to the view model's Wi-Fi event and to window
 * resizes, then creates a frame holding a divider and a flex container of cards and text boxes.
 * Selecting a card, by Execute or a Return key-down, goes to ClickButton, which picks the action
 * from the card's Name. Onboarding state is written through CalmTechFileUtils, while the Wi-Fi
 * state goes through the SettingsViewModel singleton or a WIFIInfoSaving object. Focus changes are
 * announced through TtsService, and Dispose removes every subscription before releasing the views.
 */
using ZenlaLix.Common;
using TextResources = SmartThingsAppResources.TextResources.Resources;
using MimeVex.Settings.SettingsComponent.CustomCard;
using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.Settings.Style;
using MimeVex.Settings.Utility;
using RendaVan.SettingsViewModel;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Aligns = Tizen.TV.FLUX.Component.Aligns;
using View = Tizen.NUI.BaseComponents.View;
using MimeVex.ExtraService;
using RendaVan.Common;
using System;

namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// Tab layout whose views exist only after StartDelayedInit; until then Layout returns null and
    /// the card fields are unset.
    /// </summary>
    public class CalmTechTabLayout : IDisposable, ISettingsTabLayout
    {
        private readonly DisposeBag disposeBag = new DisposeBag();
        private Divider divider;
        private SettingsListCard onboardingCard;
        private SettingsListCard wifiCard;
        /// <summary>
        /// Multi-line text shown under the onboarding card, explaining automatic device scanning.
        /// </summary>
        private TextBox onboardingDescription;
        /// <summary>
        /// Text under the Wi-Fi card, with the app name inserted in place of its two placeholders.
        /// </summary>
        private TextBox wifiInfo;
        /// <summary>
        /// Extra line under the Wi-Fi text about the account the Wi-Fi information is synced with.
        /// </summary>
        private TextBox wifisyncAccnt;

        private Switch onboardSwitch;
        private Switch wifiSwitch;
        /// <summary>
        /// Context handed in by the owner of the tab and kept for the life of this layout.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// Flex container that stacks the cards, texts and gap in the order set by
        /// AddComponentsToContainer.
        /// </summary>
        private Layout calmTechMenuContainer;
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Stored as given; no code in this layout reads it to change behaviour.
        /// </summary>
        private bool isSelected;
        private Layout layout;
        /// <summary>
        /// Root frame view of the tab, created in UIInit; callers must run StartDelayedInit before
        /// using it.
        /// </summary>
        public Layout Layout
        {
            get
            {
                return layout;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
            }
        }

        /// <summary>
        /// Guards StartDelayedInit; because the setter is public, setting it to true from outside
        /// skips building the UI altogether.
        /// </summary>
        public bool IsUiInited { get; set; }

        public CalmTechTabLayout(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Builds the tab at most once: a second call sees IsUiInited true and returns without
        /// creating duplicate views or subscriptions.
        /// </summary>
        public void StartDelayedInit()
        {
            if (IsUiInited == false)
            {
                // Init runs before UIInit, so the event handlers are attached before the views
                // they update have been created.
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        private void Init()
        {
            Logger.Start();
            Bind();
        }

        public void Bind()
        {
            // Lets a Wi-Fi setting change made elsewhere in the view model update this tab's
            // switch.
            SettingsViewModel.GetInstance().WifiSettingsEvent += WifiSettingsEvent;
            Window.Instance.Resized += OnWindowResized;
        }

        private void WifiSettingsEvent(bool value)
        {
            // Writes Checked only when it differs, so an event that repeats the current state
            // leaves the switch untouched.
            if (wifiSwitch.Checked != value)
            {
                wifiSwitch.Checked = value;
            }
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();

            // Each width policy is picked from the current orientation: in landscape the view
            // fills its parent, otherwise it is sized relative to the parent. For the two cards
            // this portrait value differs from the SIZE_FIXED_OFFSET_FROM_PARENT they receive in
            // CreateComponents.
            onboardingCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            onboardingDescription.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            wifiCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            wifiInfo.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            wifisyncAccnt.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;
            // Re-runs layout so the new width policies take effect straight away.
            layout?.UpdateLayout();
        }

        private void UIInit()
        {
            Logger.Start();
            // Root frame with no padding, 181 by 119 units, whose size policies come from the
            // shared settings style.
            layout = SettingsUtil.GenerateLayout(LayoutTypes.Frame, p: new Padding { All = 0 },
                                            unitwdth: 181, unitheight: 119);
            layout.LayoutParam.WidthResizePolicy = Style.SettingsLayout.WidthResizePolicy;
            layout.LayoutParam.HeightResizePolicy = Style.SettingsLayout.HeightResizePolicy;
            // The divider goes into the frame before the menu container, which is added last by
            // AddComponentsToContainer.
            AddDividertoLayout();
            CreateComponents();
            AddComponentsToContainer();
            // A single layout pass after every child has been added.
            layout.UpdateLayout();
        }

        private void AddDividertoLayout()
        {
            divider = new Divider("I_DividerV_Shadow")
            {
                UnitSize = VDivider.Size,
            };

            divider.LayoutParam.WidthResizePolicy = VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        private void CreateComponents()
        {
            // Flex container with padding of 13 left, 6 top and 5 right, kept at a fixed offset
            // from the frame's width and relative to its height.
            calmTechMenuContainer = SettingsUtil.GenerateLayout(LayoutTypes.Flex, 2, p: new Padding { Left = 13, Top = 6, Right = 5 },
                                                                    unitwdth: 179,
                                                                    unitheight: 119);

            calmTechMenuContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SIZE_FIXED_OFFSET_FROM_PARENT;
            calmTechMenuContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            // Reads the stored onboarding state for the current account; that value sets the
            // onboarding switch's initial state.
            CalmTechFileUtils.GetCalmDataForCurrentSSO(out bool onBoardSwitch, out bool wifiSwitchState);

            // The card's Name is the same localized string as its label. ClickButton compares Name
            // against the Wi-Fi string, so any name other than that one is treated as the
            // onboarding card.
            onboardingCard = new SettingsListCard("C_SettingsListCard_02")
            {
                Name = TextResources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING,
                MainText = TextResources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING,
                UnitSize = SettingsCard.Size

            };
            // Landscape fills the parent's width, while any other orientation keeps a fixed offset
            // from the parent.
            onboardingCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_FIXED_OFFSET_FROM_PARENT;

            onboardSwitch = new Switch("C_Switch_01")
            {
                Name = "onboardSwitch",
                Checked = onBoardSwitch
            };
            // The switch is the first child of the card's component area, which is where the focus
            // handlers look for it.
            onboardingCard.ComponentArea.Add(onboardSwitch);
            // Both cards share the Execute and key handlers; only the focus handlers differ,
            // because each card speaks its own text.
            onboardingCard.Execute += OnCardExecuteEvent;
            onboardingCard.KeyEvent += OnCardKeyEvent;
            onboardingCard.FocusGained += OnboardingCardFocusGained;

            // Description text box with a minimum size of 100 by 10 units, top-left aligned and
            // drawn in the CC_Basic170 colour chip.
            onboardingDescription = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01",
                                   TextWeight: "QuavilorOneUI_400", width: 100, height: 10,
                                   text: TextResources.TV_SID_ST_CDFEB_ALLOW_DEVICE_SCAN_ST_AUTO_MSG,
                                   pointsize: Constant.T24,
                                   Overflow: 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            onboardingDescription.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            onboardingDescription.MinimumUnitSize = new UnitSize(100, 10);
            onboardingDescription.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

            wifiCard = new SettingsListCard("C_SettingsListCard_02")
            {
                Name = TextResources.DREAM_SAC_TMBODY_SAVE_WI_FI_NETWORK_INFORMATION,
                MainText = TextResources.DREAM_SAC_TMBODY_SAVE_WI_FI_NETWORK_INFORMATION,
                UnitSize = SettingsCard.Size
            };
            wifiCard.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_FIXED_OFFSET_FROM_PARENT;

            // Unlike the onboarding switch, the Wi-Fi switch starts from the view model's
            // IsWIFILockerEnable rather than from the calm data read above.
            wifiSwitch = new Switch("C_Switch_01")
            {
                Name = "wifiSwitch",
                Checked = SettingsViewModel.GetInstance().IsWIFILockerEnable()

            };
            wifiCard.ComponentArea.Add(wifiSwitch);
            wifiCard.Execute += OnCardExecuteEvent;
            wifiCard.KeyEvent += OnCardKeyEvent;
            wifiCard.FocusGained += WifiCardFocusGained;

            // Both placeholders, %1$s and %2$s, are replaced with the same app name. If the
            // resource string is null, the null-conditional skips both Replace calls and the text
            // is null.
            wifiInfo = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01",
                                   TextWeight: "QuavilorOneUI_400", width: 100, height: 10,
                                   text: TextResources.DREAM_SAC_BODY_P1SS_WILL_REMEMBER_THE_WI_FI_NETWORKS_YOU_CONNECT_TO_WHEN_YOU_ADD_A_NEW_DEVICE_TO_P2SS_THE_SAVED_NETWORKS_WILL_BE_USED_TO_CONNECT_THE_DEVICE_MSG
                                   ?.Replace("%1$s", SettingsUtil.GetSTNameText())
                                   .Replace("%2$s", SettingsUtil.GetSTNameText()),
                                   pointsize: Constant.T24,
                                   Overflow: 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            wifiInfo.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            wifiInfo.MinimumUnitSize = new UnitSize(100, 10);
            wifiInfo.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;


            wifisyncAccnt = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01",
                                  TextWeight: "QuavilorOneUI_400", width: 100, height: 10,
                                  text: TextResources.TV_SID_ST_CDJAN_WIFI_INFO_SYNCED_ACCOUNT,
                                  pointsize: Constant.T24,
                                  Overflow: 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            wifisyncAccnt.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            wifisyncAccnt.MinimumUnitSize = new UnitSize(100, 10);
            wifisyncAccnt.LayoutParam.WidthResizePolicy = (Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape)
                                                          ? ResizePolicyTypes.FILL_TO_PARENT : ResizePolicyTypes.SIZE_RELATIVE_TO_PARENT;

        }

        private void AddComponentsToContainer()
        {
            // Top to bottom: onboarding card, its description, a 3-unit gap, the Wi-Fi card, and
            // its two text lines.
            calmTechMenuContainer.Add(onboardingCard);
            calmTechMenuContainer.Add(onboardingDescription);
            calmTechMenuContainer.Add(GapLayout(3));
            calmTechMenuContainer.Add(wifiCard);
            calmTechMenuContainer.Add(wifiInfo);
            calmTechMenuContainer.Add(wifisyncAccnt);
            layout.Add(calmTechMenuContainer);
        }

        private Layout GapLayout(int height)
        {
            // Empty flex layout used as a spacer, 60 units wide and height units tall; for
            // example, GapLayout(3) puts 3 units between the onboarding text and the Wi-Fi card.
            return SettingsUtil.GenerateLayout(LayoutTypes.Flex, p: new Padding { All = 0 },
                                                unitwdth: 60, unitheight: height);
        }

        private void OnCardExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            // Only SettingsListCard senders are acted on; their Name decides which toggle runs.
            if (sender is SettingsListCard card)
            {
                ClickButton(card.Name);
            }

        }

        private bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Info($"KeyPressed Name is {e.Key.KeyPressedName}");
            // Acts only on the key-down of Return and returns true to consume it. Every other key,
            // and the key-up, returns false so that it can propagate.
            if (e.Key.State == (Key.StateType.Down) && e.Key.KeyPressedName == "Return")
            {
                if (source is SettingsListCard card)
                {
                    ClickButton(card.Name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs as async void, so the awaited Wi-Fi change finishes after the event handler has
        /// already returned, and any exception outside the try block is not observed by the caller.
        /// </summary>
        private async void ClickButton(string buttonName)
        {
            Logger.Error($"buttonName: {buttonName}");
            if (buttonName.Equals(TextResources.DREAM_SAC_TMBODY_SAVE_WI_FI_NETWORK_INFORMATION))
            {
                // When the Wi-Fi switch is on, the change is handed to a WIFIInfoSaving object
                // that receives the switch, the current onboarding state and this layout.
                if (wifiSwitch.Checked)
                {
                    new WIFIInfoSaving(wifiCard)
                    {
                        WifiSwitch = wifiSwitch,
                        CalmState = onboardSwitch.Checked,
                        Parent = this
                    }.Activate();
                }
                else
                {
                    // The async setting is awaited; if it fails, nothing is written and the switch
                    // stays as it was. The switch is then set from the file write result: if the
                    // write fails, the switch is unchecked.
                    bool wifiSet;
                    try
                    {
                        // The switch is off in this branch, so !wifiSwitch.Checked asks the view
                        // model to turn the Wi-Fi setting on.
                        wifiSet = await SetWIFIOption(!wifiSwitch.Checked);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"SetWIFIOption failed: {ex.Message}");
                        wifiSet = false;
                    }
                    if (!wifiSet)
                    {
                        return;
                    }
                    // Stores the unchanged onboarding state together with Wi-Fi set to true.
                    var isSuccess = CalmTechFileUtils.WriteCalmData(onboardSwitch.Checked, true);
                    if (wifiSwitch.Checked != isSuccess)
                    {
                        wifiSwitch.Checked = isSuccess;
                    }
                }
            }
            else
            {
                // Writes the inverted onboarding state alongside the current Wi-Fi state. The
                // switch is flipped and its new state spoken only when the write succeeds, so a
                // failed write leaves both the switch and the file as they were.
                var isSuccess = CalmTechFileUtils.WriteCalmData(!onboardSwitch.Checked,wifiSwitch.Checked);
                if (isSuccess)
                {
                    onboardSwitch.Checked = !onboardSwitch.Checked;
                    var stateText = onboardSwitch.Checked ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    TtsService.Instance.Play(stateText);
                }
            }
        }

        /// <summary>
        /// Asks the view model to change the Wi-Fi setting and, on success, moves the switch to the
        /// requested value. It returns the view model's result, so a false result leaves the switch
        /// untouched.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetWIFIOption(bool valuetoSet)
        {
            bool success = await SettingsViewModel.GetInstance().SetWifiLockerUserSettingAsync(valuetoSet);

            if (success)
            {
                if (wifiSwitch.Checked != valuetoSet)
                {
                    wifiSwitch.Checked = valuetoSet;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        private void OnboardingCardFocusGained(object sender, EventArgs e)
        {
            if (sender is SettingsListCard card && card != null)
            {
                // Speaks only when the card's first component is a Switch and the card has
                // non-empty main text; otherwise focus passes silently.
                if (((View)card.ComponentArea)?.GetChildAt(0) is Switch textSwitch && card.MainText.IsNullOrEmpty() == false && textSwitch != null)
                {
                    string stateText = textSwitch.Checked ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    // Spoken order: description, card label, the word for checkbox, then checked
                    // or unchecked.
                    string tts = TextResources.TV_SID_ST_CDFEB_ALLOW_DEVICE_SCAN_ST_AUTO_MSG + ", " + card.MainText + ", " + TextResources.COM_TV_SID_CHECKBOX + ", " + stateText;
                    TtsService.Instance.Play(tts);
                }
            }
        }

        private void WifiCardFocusGained(object sender, EventArgs e)
        {
            if (sender is SettingsListCard card && card != null)
            {
                if (((View)card.ComponentArea)?.GetChildAt(0) is Switch textSwitch && card.MainText.IsNullOrEmpty() == false && textSwitch != null)
                {
                    // Builds the Wi-Fi description the same way as wifiInfo, then appends the
                    // synced-account text to it directly.
                    string tts = TextResources.DREAM_SAC_BODY_P1SS_WILL_REMEMBER_THE_WI_FI_NETWORKS_YOU_CONNECT_TO_WHEN_YOU_ADD_A_NEW_DEVICE_TO_P2SS_THE_SAVED_NETWORKS_WILL_BE_USED_TO_CONNECT_THE_DEVICE_MSG
                                   ?.Replace("%1$s", SettingsUtil.GetSTNameText())
                                   .Replace("%2$s", SettingsUtil.GetSTNameText());
                    tts += TextResources.TV_SID_ST_CDJAN_WIFI_INFO_SYNCED_ACCOUNT;
                    string stateText = textSwitch.Checked ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    // Same order as the onboarding card: combined description, label, checkbox
                    // word, and state.
                    string fullText = tts + ", " + card.MainText + ", " + TextResources.COM_TV_SID_CHECKBOX + ", " + stateText;
                    TtsService.Instance.Play(fullText);
                }
            }
        }

        public bool DoAutomaticFocus()
        {
            Logger.Start();
            // Always puts focus on the onboarding card, the first item in the container, and
            // reports success.
            FocusManager.Instance.SetCurrentFocusView(onboardingCard);
            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the first call releases resources; with disposing false, it only sets the flag.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Handlers are removed before the views are disposed, so that neither the
                    // window nor the cards keep calling into a released layout.
                    Window.Instance.Resized -= OnWindowResized;
                    if (onboardingCard != null)
                    {
                        onboardingCard.Execute -= OnCardExecuteEvent;
                        onboardingCard.KeyEvent -= OnCardKeyEvent;
                        onboardingCard.FocusGained -= OnboardingCardFocusGained;
                        SettingsUtil.DisposeAndErase(ref onboardingCard);
                    }
                    if (wifiCard != null)
                    {
                        wifiCard.Execute -= OnCardExecuteEvent;
                        wifiCard.KeyEvent -= OnCardKeyEvent;
                        wifiCard.FocusGained -= WifiCardFocusGained;
                        SettingsUtil.DisposeAndErase(ref wifiCard);
                    }
                    SettingsUtil.DisposeAndErase(ref onboardingDescription);
                    SettingsUtil.DisposeAndErase(ref wifiInfo);
                    SettingsUtil.DisposeAndErase(ref wifisyncAccnt);
                    SettingsUtil.DisposeAndErase(ref divider);
                    SettingsUtil.DisposeAndErase(ref layout);
                    // The view model is a singleton, so removing this handler stops it from
                    // keeping a reference to this layout and updating a disposed switch.
                    SettingsViewModel.GetInstance().WifiSettingsEvent -= WifiSettingsEvent;
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point: releases the managed views and subscriptions, and tells the runtime
        /// that no finalizer call is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
