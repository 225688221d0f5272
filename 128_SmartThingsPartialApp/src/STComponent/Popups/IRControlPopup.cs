/*
 * Shows a popup for testing IR remote codes and registering the device that responds, with a
 * Yes/No confirmation flow or, for an air conditioner, a mode and temperature readout. The
 * constructor runs Init, then Bind, then CreateComponent, and the order matters because later
 * steps read state that earlier ones set. Bind subscribes to FrwkManager's
 * IRRegistrationStateChanged stream, and its handler swaps a loading view for the control panel
 * when the device is inserted, and fills the air-conditioner boxes when state text arrives.
 * ConfirmButton_KeyEvent and RetryVerification walk through deviceList by currentIndex, asking
 * FrwkManager to remove the previous codeset and add the next one. When the user confirms, the
 * device is registered. When every candidate fails, another popup takes over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using SmartThingsAppResources.TextResources;
using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.Common.STComponent.Popups;
using SmartThingsPartialApp.NotiManager;
using SmartThingsPartialApp.STComponent.IRControl;
using SmartThingsPartialApp.SmartThingsCore;
using SmartThingsPartialApp.SmartThingsCore.Data;
using SmartThingsPartialApp.SmartThingsCore.Event;
using SmartThingsPartialApp.SmartThingsCore.IRDeviceManager;
using Tizen.Applications;
using Newtonsoft.Json;
using SmartThingsPartialApp.Utility;
using SmartThingsResources = SmartThingsAppResources.TextResources;

namespace SmartThingsPartialApp.STComponent.Popups
{
    /// <summary>
    /// Passes the previously focused view to STPopupBase. The content is built by CreateComponent
    /// from the constructor rather than by the CreatePopupComponent override.
    /// </summary>
    internal class IRControlPopup : STPopupBase
    {
        /// <summary>
        /// Bind passes this to ObserveOn, so registration events are handled through this context
        /// rather than on the scheduler's thread.
        /// </summary>
        private readonly TizenSynchronizationContext context = new TizenSynchronizationContext();

        private Layout newIRPluginView;
        private View prevFocusedView;
        /// <summary>
        /// Holds an IrControlPopupState value cast to int. AirConditioner selects the readout
        /// layout without buttons, and every other value selects the info and Yes/No layout.
        /// </summary>
        public int deviceState;
        /// <summary>
        /// Candidate devices, with the one under test at currentIndex. It must hold at least one
        /// entry, because construction reads deviceList[0] unconditionally. RetryVerification can
        /// replace it with IRManager's list.
        /// </summary>
        public List<IrDeviceParam> deviceList = new List<IrDeviceParam>();

        /// <summary>
        /// Holds the subscription created in Bind, and is released by Dispose(true).
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Used by SubscribeOn in Bind, so the subscription itself is set up on a new thread.
        /// </summary>
        private NewThreadScheduler scheduler = new NewThreadScheduler();
        /// <summary>
        /// Index into deviceList of the codeset being tested. It starts at 0 and is raised by each
        /// No press. Any value above 0 switches the prompts to their retry wording.
        /// </summary>
        private int currentIndex;

        // Info Layout 
        // IR Registered Mode
        private Layout infoLayout;
        /// <summary>
        /// Created with the info layout but only inserted into it on the first retry.
        /// </summary>
        private TextBox retryBox;

        /// <summary>
        /// Shows the test prompt in button mode and the current mode in air-conditioner mode.
        /// </summary>
        private TextBox infoBox;

        // Air Conditioner Mode
        private TextBox tempInfoBox;

        // Control Panel Layout
        private Layout panelLayout;
        /// <summary>
        /// Occupies panelLayout in place of the control panel until the matching Inserted event
        /// arrives.
        /// </summary>
        private Loading panelLoading;
        private IRControlPanel controlPanel;

        // Button Layout
        // IR Registered Mode
        private Layout buttonLayout;
        /// <summary>
        /// Handed to IRControlPanel together with buttonLayout. Both stay null in air-conditioner
        /// mode because CreateButtonLayout is not called there.
        /// </summary>
        private ButtonBasicText yesButton;
        private ButtonBasicText noButton;
        private bool disposedValue;
        private string roomName;
        private string location;
        /// <summary>
        /// True only when the popup was opened as CreateNew. It is cleared once the first matching
        /// Inserted event is handled, and RetryVerification reads it to decide whether a codeset
        /// must be removed.
        /// </summary>
        private bool needToCheckAddDevice;
        /// <summary>
        /// When false, a successful registration shows a notification and exits the application
        /// instead of showing a toast. The value is also copied into ManualIRRegisterPopup.
        /// </summary>
        public bool appRunning { get; set; }

        /// <summary>
        /// location and roomName are only shown by the air-conditioner label. The caller's list
        /// replaces the field's initial empty list.
        /// </summary>
        public IRControlPopup(int devState, List<IrDeviceParam> _deviceList, View currentFocusedView, string location = "",
            string roomName = "") : base(currentFocusedView)
        {
            Logger.Start();
            appRunning = true;
            currentIndex = 0;
            deviceList = _deviceList;
            prevFocusedView = currentFocusedView;
            deviceState = devState;
            // Must be set before CreateComponent, since CreateControlPanel reads it to choose
            // between the loading view and the control panel.
            needToCheckAddDevice = deviceState == (int) IrControlPopupState.CreateNew;
            this.roomName = roomName;
            this.location = location;

            // IRRegistrationStateChanged works on panelLayout, panelLoading, controlPanel and the
            // info boxes, all of which are created by CreateComponent.
            Init();
            Bind();
            CreateComponent();
        }

        private void Init()
        {
            // In Editing mode the first device is requested right away. In CreateNew mode the
            // popup instead waits for an Inserted event before showing the panel.
            if (deviceState == (int) IrControlPopupState.Editing)
            {
                FrwkManager.GetInstance().AddIRDeviceRequested.OnNext(new Interaction<IrDeviceParam>(deviceList[0]));
            }
        }

        private void Bind()
        {
            Logger.Start();

            var state = FrwkManager.GetInstance();
            // SubscribeOn only moves the subscription work onto the new-thread scheduler.
            // ObserveOn posts every notification through context, where the handler changes views.
            disposeBag.Add(state.IRRegistrationStateChanged.SubscribeOn(scheduler).ObserveOn(context)
                .Subscribe(IRRegistrationStateChanged));
        }

        /// <summary>
        /// Handles two kinds of change for the device whose DeviceId equals deviceList[0].Codeset:
        /// the first insertion while waiting, and later state updates. Events for other devices are
        /// ignored.
        /// </summary>
        private void IRRegistrationStateChanged(ChangedIRDevice changed)
        {
            Logger.Start();
            Logger.Info("Codeset added :" + changed.IRDevice.ToString());
            // Matching always uses deviceList[0], not the entry at currentIndex. The
            // needToCheckAddDevice test means only the first such insertion swaps the views.
            if (changed.ChangeState == STElementChangeState.Inserted && changed.IRDevice.DeviceId == deviceList[0].Codeset && needToCheckAddDevice)
            {
                // Cleared first so that a repeated Inserted event does not try to remove the
                // loading view again.
                needToCheckAddDevice = false;
                // Replaces the loading spinner with the panel's layout and then moves focus into
                // the panel.
                panelLayout.Remove(panelLoading);
                panelLayout.Add(controlPanel?.GetLayout());
                panelLayout.UpdateLayout();
                controlPanel?.SetFocus();
                return;
            }

            // Updated events carry the device state as JSON text in StateText, which answers the
            // request sent by RequestDeviceStatus.
            if (changed.ChangeState == STElementChangeState.Updated && changed.IRDevice.DeviceId == deviceList[0].Codeset)
            {
                string description = changed.IRDevice.StateText;
                Logger.Info("New state text received: " + description);
                // tempInfoBox is created only by CreateAirConInfoLayout, so this guard limits the
                // update to air-conditioner mode. Empty state text is skipped.
                if (!string.IsNullOrEmpty(description) && infoBox != null && tempInfoBox != null)
                {
                    // Reads currentMode, currentTemperature and unit dynamically. For example,
                    // {"currentMode":"Cool","currentTemperature":24,"unit":"C"} gives a mode box
                    // of "Cool" and a temperature box of "Set 24°C".
                    dynamic airConState = JsonConvert.DeserializeObject(description);
                    infoBox.Text = airConState.currentMode;
                    tempInfoBox.Text = "Set " + string.Format("{0}°", airConState.currentTemperature) + airConState.unit;
                    // The air-conditioner info layout gets its background image only once a state
                    // has arrived.
                    infoLayout.BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_info_bg.png");
                    infoLayout.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Left empty because the constructor builds the content through CreateComponent.
        /// </summary>
        protected override void CreatePopupComponent()
        {
        }

        /// <summary>
        /// The order of Add calls sets the vertical order. Air-conditioner mode stacks name,
        /// location, gap 7, readout, gap 7 and panel. Other modes stack gap 5, info, gap 8, panel,
        /// gap 10 and buttons.
        /// </summary>
        private void CreateComponent()
        {
            newIRPluginView = new Layout(LayoutTypes.Vertical)
            {
                Name = "IR Plugin View",
                UnitSize = new UnitSize(150, 100),
                ThemeBackgroundColorChip = "CC_SmartThings_IRBG"
            };
            // Both FillToParent policies make the view fill the popup.
            newIRPluginView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            newIRPluginView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            newIRPluginView.LayoutParam.ItemGap = 0;
            newIRPluginView.LayoutParam.Align = Aligns.Top;
            newIRPluginView.LayoutParam.Padding = new Padding
            {
                Left = 5,
                Top = 2,
                Bottom = 0,
                Right = 5
            };

            if (deviceState == (int) IrControlPopupState.AirConditioner)
            {
                CreateDeviceNameTextBox();
                CreateLocationRoomTextBox();
            }

            CreateGap(deviceState == (int) IrControlPopupState.AirConditioner ? 7 : 5);


            if (deviceState == (int) IrControlPopupState.AirConditioner)
                CreateAirConInfoLayout();
            else
            {
                CreateInfoLayout();
                // Must come before CreateControlPanel, because the IRControlPanel constructor
                // receives buttonLayout and yesButton.
                CreateButtonLayout();
            }

            CreateGap(deviceState == (int) IrControlPopupState.AirConditioner ? 7 : 8);

            CreateControlPanel();
            if (deviceState != (int) IrControlPopupState.AirConditioner)
            {
                CreateGap(10);
                // Added after the panel so the Yes/No row sits beneath it.
                newIRPluginView.Add(buttonLayout);
            }


            newIRPluginView.UpdateLayout();
            // The buttons start hidden. The null-conditional covers air-conditioner mode, where
            // buttonLayout is never created.
            buttonLayout?.Hide();

            // The finished view is attached to the base class's popupLayout.
            popupLayout.Add(newIRPluginView);
            popupLayout.UpdateLayout();
            RequestDeviceStatus();
        }

        private void RequestDeviceStatus()
        {
            // Sends a state request only when deviceState is 3 and the first device is an
            // AirConditioner. The reply comes back as an Updated event handled in
            // IRRegistrationStateChanged.
            if (deviceState == 3 && deviceList[0].DeviceType == IrDeviceTypeString.AirConditioner)
                FrwkManager.GetInstance().IRDeviceStateRequested.OnNext(new Interaction<string>(deviceList[0].Codeset));
        }


        /// <summary>
        /// Adds an empty layout 80 units wide and gap units tall, used as vertical spacing.
        /// </summary>
        private void CreateGap(int gap)
        {
            Layout layout = new Layout
            {
                UnitSize = new UnitSize(80, gap),
            };
            newIRPluginView.Add(layout);
        }

        /// <summary>
        /// Shows the first device's name above the location line.
        /// </summary>
        private void CreateDeviceNameTextBox()
        {
            TextBox textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Device Name Box",

                UnitSize = new UnitSize(125, 5),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = deviceList[0].Name
            };
            textBox.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            newIRPluginView.Add(textBox);
        }

        /// <summary>
        /// Joins location and roomName with " - ", so two empty strings still display " - ".
        /// </summary>
        private void CreateLocationRoomTextBox()
        {
            TextBox textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Loc Room Box",

                UnitSize = new UnitSize(125, 4),
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = location + " - " + roomName
            };
            textBox.ThemeColor["TextColor"].ColorChip = "CC_Basic260";
            newIRPluginView.Add(textBox);
        }

        /// <summary>
        /// Builds the prompt area used in button mode. retryBox is created here but added only on
        /// the first retry.
        /// </summary>
        private void CreateInfoLayout()
        {
            infoLayout = new Layout(LayoutTypes.Vertical)
            {
                Name = "Info Layout",

                UnitSize = new UnitSize(120, 17)
            };
            infoLayout.LayoutParam.Align = Aligns.Center;
            infoLayout.LayoutParam.Padding = new Padding
            {
                Left = 6,
                Top = 3,
                Bottom = 3,
                Right = 6
            };
            infoLayout.BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_info_bg.png");

            retryBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Retry Box",

                UnitSize = new UnitSize(108, 5),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = ""
            };
            retryBox.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";

            // Fills the {0} placeholder with the first device's type converted by
            // IRUtils.ConvertToSIDString, or with an empty string when the list is empty.
            infoBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Info Box",

                UnitSize = new UnitSize(108, 11),
                MaximumUnitSize = new UnitSize(120, 17),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE
                    ?.Replace("{0}",
                        deviceList?.Count > 0
                            ? IRUtils.ConvertToSIDString(deviceList[0]?.DeviceType)
                            : "")
            };
            infoBox.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            // Fixed width and height keep the multi-line prompt at 108 by 11 units inside the 120
            // by 17 layout.
            infoBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fix;
            infoBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fix;
            infoBox.OverflowOption = 3;

            infoLayout.Add(infoBox);
            infoLayout.UpdateLayout();

            newIRPluginView.Add(infoLayout);
        }

        /// <summary>
        /// Builds two single-line boxes side by side, one for mode and one for temperature, with an
        /// 8-unit gap. Both hold blank text until IRRegistrationStateChanged fills them.
        /// </summary>
        private void CreateAirConInfoLayout()
        {
            infoLayout = new Layout(LayoutTypes.Horizontal)
            {
                Name = "Info Layout",

                UnitSize = new UnitSize(120, 17)
            };
            infoLayout.LayoutParam.Align = Aligns.Center;
            infoLayout.LayoutParam.ItemGap = 8;
            infoLayout.LayoutParam.Padding = new Padding
            {
                All = 0
            };

            infoBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Mode Box",

                UnitSize = new UnitSize(50, 7),
                PointSize = Constant.T40,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = "  "
            };
            infoBox.ThemeColor["TextColor"].ColorChip = "CC_Basic270";
            infoBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            infoBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            infoBox.OverflowOption = 1;

            infoLayout.Add(infoBox);

            tempInfoBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Temp Box",

                UnitSize = new UnitSize(50, 7),
                PointSize = Constant.T40,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                Text = "  "
            };
            tempInfoBox.ThemeColor["TextColor"].ColorChip = "CC_Basic270";
            tempInfoBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            tempInfoBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            tempInfoBox.OverflowOption = 1;

            infoLayout.Add(tempInfoBox);

            infoLayout.UpdateLayout();

            newIRPluginView.Add(infoLayout);
        }

        /// <summary>
        /// panelLayout shows either the loading spinner or the control panel's layout, never both
        /// at once.
        /// </summary>
        private void CreateControlPanel()
        {
            panelLayout = new Layout(LayoutTypes.Normal)
            {
                Name = "panelLayout",

                UnitSize = new UnitSize(120, 44)
            };
            panelLoading = new Loading("C_Loading_01")
            {
                Name = "loading",

                UnitSize = new UnitSize(120, 44)
            };
            // Passes the button row and Yes button to the panel, and in air-conditioner mode both
            // are null.
            controlPanel = new IRControlPanel(buttonLayout, yesButton);
            // The panel is marked as registered only when deviceState is 3.
            controlPanel.IsRegistered = deviceState == 3;
            controlPanel.deviceParam = deviceList[0];
            controlPanel.CreateLayout();
            // While waiting for insertion, only the spinner is added. IRRegistrationStateChanged
            // later swaps in the panel built here.
            if (needToCheckAddDevice)
            {
                panelLayout.Add(panelLoading);
            }
            else
            {
                panelLayout.Add(controlPanel.GetLayout());
            }

            newIRPluginView.Add(panelLayout);
        }

        /// <summary>
        /// Both buttons share ConfirmButton_KeyEvent, which tells them apart by their Text.
        /// </summary>
        private void CreateButtonLayout()
        {
            buttonLayout = new Layout(LayoutTypes.Horizontal)
            {
                Name = "Button Layout",

                UnitSize = new UnitSize(62, 8)
            };
            buttonLayout.LayoutParam.ItemGap = 2;
            buttonLayout.LayoutParam.Align = Aligns.Center;
            buttonLayout.LayoutParam.Padding.All = 0;

            yesButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(30, 8),
                BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_btnbg_n.png"),
                Text = SmartThingsResources.Resources.COM_SID_YES
            };
            // Only Yes rewrites the prompt when it gains focus.
            yesButton.FocusGained += YesButton_FocusGained;
            yesButton.KeyEvent += ConfirmButton_KeyEvent;
            buttonLayout.Add(yesButton);

            noButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(30, 8),
                BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_btnbg_n.png"),
                Text = SmartThingsResources.Resources.COM_SID_NO
            };
            noButton.KeyEvent += ConfirmButton_KeyEvent;
            buttonLayout.Add(noButton);
        }

        /// <summary>
        /// Updates the prompt for the panel's current service when Yes gains focus. The power
        /// service gets a fixed message, and any other service name is put into the {0}
        /// placeholder.
        /// </summary>
        private void YesButton_FocusGained(object sender, EventArgs e)
        {
            if (controlPanel.GetCurrentServiceText() == SmartThingsResources.Resources.SID_POWER)
            {
                infoBox.Text = SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_CHECK_DEVICE_TURN_ON;
            }
            else
            {
                infoBox.Text = SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_CHECK_DEVICE_BUTTON_WORKING
                    ?.Replace("{0}",
                        controlPanel.GetCurrentServiceText());
            }
        }

        /// <summary>
        /// Reacts only to the release of the Return key and returns true to consume it. Any other
        /// key or key press returns false.
        /// </summary>
        private bool ConfirmButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Up)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "Return")
                {
                    var temp = source as ButtonBasicText;
                    // Matches the button by comparing its displayed text with the resource
                    // strings, so changing either button's Text changes which branch runs.
                    if (temp?.Text == SmartThingsResources.Resources.COM_SID_YES)
                    {
                        Logger.Info("YES CLICK");
                        // A true result from UpdateService keeps the test going on the panel's
                        // next service, with the buttons hidden again. A false result is treated
                        // as successful registration.
                        if (controlPanel.UpdateService())
                        {
                            buttonLayout?.Hide();

                            if (controlPanel.GetCurrentServiceText() == SmartThingsResources.Resources.SID_POWER)
                            {
                                // When currentIndex is above 0, a retry-specific message is shown.
                                // Otherwise the original prompt is used, with the device type of
                                // the current entry.
                                infoBox.Text = currentIndex > 0
                                    ? SmartThingsResources.Resources
                                        .TV_SID_DEVICEGRAPH_REMOTE_CONTROL_NOT_PROPERLY_SELELCT_POWER
                                    : SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE
                                        ?.Replace("{0}", IRUtils.ConvertToSIDString(deviceList[currentIndex]
                                            ?.DeviceType));
                            }
                            else
                            {
                                infoBox.Text = currentIndex > 0
                                    ? SmartThingsResources.Resources
                                        .TV_SID_DEVICEGRAPH_MIX_CANOV_RETMOTE_CONTORL_NOT_WKORK_SELECT_BUTTON?.Replace(
                                            "{0}",
                                            controlPanel.GetCurrentServiceText())
                                    : SmartThingsResources.Resources
                                        .TV_SID_DEVICEGRAPH_MIX_CANOV_SELELCT_BUTTON_SCREEN_DEVICE?.Replace("{0}",
                                            controlPanel.GetCurrentServiceText());
                            }
                        }
                        else
                        {
                            Logger.Info("Regis SuCESS");

                            (string, bool) IRConfig = (deviceList[currentIndex].Codeset, true);
                            FrwkManager.GetInstance().IRDeviceVisibilityRequested
                                .OnNext(new Interaction<(string, bool)>(IRConfig));
                            NotiManager.NotiManager.IsIRNotiVisible = false;

                            // When appRunning is false, the popup shows a notification, clears the
                            // detection data, closes, and exits the whole application. Otherwise
                            // it shows a toast and only closes.
                            if (!appRunning)
                            {
                                Logger.Info("Show success noti");
                                NotiManager.NotiManager.ShowIRDeviceRegisteredNoti(deviceList[currentIndex].Name);
                                IRManager.GetInstance().ClearIRDetectionData();
                                Deactivate();
                                Application.Current.Exit();
                            }
                            else
                            {
                                Logger.Info("Show success toast");
                                // {0} receives the device name and {1} receives
                                // AppUtil.GetProductTypeOSD().
                                ToastPopup.Instance.Show(SmartThingsResources.Resources
                                    .TV_SID_DEVICEGRAPH_MIX_CAMAR_REGITERED_CAN_CONTEROL_UR?.Replace("{0}",
                                        deviceList[currentIndex].Name).Replace("{1}", AppUtil.GetProductTypeOSD()));
                                IRManager.GetInstance().ClearIRDetectionData();
                                Deactivate();
                            }
                        }
                    }
                    else if (temp?.Text == SmartThingsResources.Resources.COM_SID_NO)
                    {
                        Logger.Info("NO CLICK");
                        // Retry
                        RetryVerification();
                    }

                    // Any Return release on either button is consumed here, even when its text
                    // matches neither resource.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the test to the next candidate codeset. When the candidates run out, it closes and
        /// opens a fallback popup.
        /// </summary>
        private void RetryVerification()
        {
            // On the first No in CreateNew mode with a single entry, the list is replaced by
            // IRManager's full detection list. With four detected entries, for example, the next
            // step tests index 1 of those four.
            if (currentIndex == 0 && deviceList.Count == 1 && deviceState == (int) IrControlPopupState.CreateNew)
            {
                deviceList = IRManager.GetInstance().GetDeviceList();
            }

            currentIndex++;

            // While candidates remain, the framework removes the codeset just tested and adds the
            // next one before the panel switches to it.
            if (deviceList.Count > 0 && currentIndex < deviceList.Count)
            {
                FrwkManager.GetInstance().RemoveIRDeviceRequested
                    .OnNext(new Interaction<string>(deviceList[currentIndex - 1].Codeset));
                FrwkManager.GetInstance().AddIRDeviceRequested
                    .OnNext(new Interaction<IrDeviceParam>(deviceList[currentIndex]));

                // Points the panel at the new candidate, passing true, then focuses it and hides
                // the buttons until the panel shows them again.
                controlPanel.UpdateIRParam(deviceList[currentIndex], true);
                controlPanel.SetFocus();
                buttonLayout.Hide();
                // Only the first retry restructures the layout. infoBox is removed, retryBox is
                // added, and infoBox is re-added so the retry line sits above it, while infoBox's
                // height shrinks from 11 to 10 units.
                if (currentIndex == 1)
                {
                    infoLayout.Remove(infoBox);
                    retryBox.Text = GetRetryText(currentIndex, deviceList.Count);
                    infoLayout.Add(retryBox);
                    infoBox.UnitSize = new UnitSize(108, 10);
                    // The prompt keeps naming the type of deviceList[0], not that of the current
                    // candidate.
                    infoBox.Text = SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE
                        ?.Replace("{0}",
                            deviceList.Count > 0
                                ? IRUtils.ConvertToSIDString(deviceList[0]?.DeviceType)
                                : "");
                    infoBox.UpdateLayout();
                    infoLayout.Add(infoBox);
                    infoLayout.UpdateLayout();
                }
                else
                {
                    // Later retries only refresh the two texts, because retryBox is already in
                    // place.
                    retryBox.Text = GetRetryText(currentIndex, deviceList.Count);
                    infoBox.Text = SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_REMOTE_TEST_CONTORL_DEVICE
                        ?.Replace("{0}",
                            deviceList.Count > 0
                                ? IRUtils.ConvertToSIDString(deviceList[0]?.DeviceType)
                                : "");
                }

                return;
            }

            // Reached when currentIndex has passed the last entry. For example, with three entries
            // it becomes 3 here.
            Logger.Info($"All retry complete currentIndex: {currentIndex}");
            // Removal is skipped only while the popup is still waiting for the first Inserted
            // event. Otherwise the last tested codeset, deviceList[currentIndex - 1], is removed.
            if (!needToCheckAddDevice)
            {
                FrwkManager.GetInstance().RemoveIRDeviceRequested
                    .OnNext(new Interaction<string>(deviceList[currentIndex - 1].Codeset));
            }

            NotiManager.NotiManager.IsIRNotiVisible = false;
            // The popup closes and the detection data is cleared before the next popup opens.
            Deactivate();

            IRManager.GetInstance().ClearIRDetectionData();
            // Editing mode ends in IRErrorPopup. Other modes open ManualIRRegisterPopup, re-enable
            // the IR notification flag, and forward appRunning.
            if (deviceState == (int) IrControlPopupState.Editing)
            {
                IRErrorPopup IRErrorPopup = new IRErrorPopup(prevFocusedView);
                IRErrorPopup.Activate();
            }
            else
            {
                NotiManager.NotiManager.IsIRNotiVisible = true;
                ManualIRRegisterPopup manualIRRegisterPopup = new ManualIRRegisterPopup(prevFocusedView)
                    {appRunning = appRunning};
                manualIRRegisterPopup.Activate();
            }
        }

        /// <summary>
        /// Focus goes straight into the control panel. The null-conditional makes this a no-op
        /// before CreateControlPanel has run.
        /// </summary>
        protected override void SetFocus()
        {
            controlPanel?.SetFocus();
        }

        /// <summary>
        /// cIndex counts retries, so 1 is the second try. For example, cIndex 2 and maxIndex 5 give
        /// TV_SID_MIX_3RD_TRY_TOTAL with {0} replaced by "5". Values outside 1 to 9 build plain
        /// text, so 10 and 12 give "11th try/12".
        /// </summary>
        private string GetRetryText(int cIndex, int maxIndex)
        {
            string result;
            switch (cIndex)
            {
                case 1:
                    result =
                        SmartThingsResources.Resources.TV_SID_MIX_2ND_TRY_TOTAL?.Replace("{0}", maxIndex.ToString());
                    break;
                case 2:
                    result =
                        SmartThingsResources.Resources.TV_SID_MIX_3RD_TRY_TOTAL?.Replace("{0}", maxIndex.ToString());
                    break;
                case 3:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_4TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 4:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_5TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 5:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_6TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 6:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_7TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 7:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_8TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 8:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_9TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                case 9:
                    result =
                        SmartThingsResources.Resources.TV_SID_DEVICEGRAPH_MIX_CANOV_10TH_TRY_TOTAL
                            ?.Replace("{0}", maxIndex.ToString());
                    break;
                default:
                    result = (cIndex + 1) + "th try/" + maxIndex;
                    break;
            }

            return result;
        }


        /// <summary>
        /// Releases the Rx subscription once. disposedValue is set only on the disposing path, so
        /// Dispose(false) has no effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();

                    disposedValue = true;
                }
            }
        }

        /// <summary>
        /// Public entry point that runs the disposing path and then calls GC.SuppressFinalize on
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
