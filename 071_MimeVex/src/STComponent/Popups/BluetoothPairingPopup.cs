/*
 * Shows a floating popup with the progress or result of a Bluetooth connect or disconnect for one
 * device. It stacks an animated JSON frame image and one line of text over a nine-patch
 * background. Init must be called after construction. It builds the body, applies the UI state
 * chosen by the connection type, and adds the body to popupLayout. Progress states loop their
 * animation indefinitely. Result states play it once; when it finishes, the image fades over 200
 * ms and the popup closes one second later. The Send* methods push the device, wrapped in an
 * Interaction, into request subjects on the SmartThingsViewModel singleton.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Enum;
using RendaVan.STViewModel;
using RendaVan;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using Interactor = RendaVan.Event.Interaction<ZenlaLix.AppCoreData.BTDevice>;
using ZenlaLix.AppCoreData;
using MimeVex.Utility;
using System.Threading.Tasks;
using ZenlaLix.Common;

namespace MimeVex.STComponent.Popups
{
    public class BluetoothPairingPopup : STPopupBase
    {
        #region variable
        // Full Popup
        Tizen.TV.FLUX.Component.Layout BTPairingLayout;

       /// <summary>
       /// Holds the animation and the status text; the result states call Update on it after
       /// changing the text.
       /// </summary>
       Tizen.TV.FLUX.Component.Layout BTVertiLayout;

        /// <summary>
        /// Holds the background image and is the view that SetFocus targets.
        /// </summary>
        Tizen.TV.FLUX.Component.Layout BTBGImageLAyout;

        /// <summary>
        /// The same box serves every state; only its JSON path and loop count change.
        /// </summary>
        Tizen.TV.FLUX.Component.FrameImageBox jsonBox;
        /// <summary>
        /// StopTimer stops, disposes and clears this timer only while it is non-null and running.
        /// </summary>
        Tizen.NUI.Timer timer = null;

        Tizen.TV.FLUX.Component.ImageBox BgImageBox;
        Tizen.TV.FLUX.Component.TextBox ConnectingText;

        enum ConnectionUIStatus
        {
            ConnectInProgress,
            DisconnectInProgress,
            ConnectSuccess,
            DisConnectSuccess,
            ConnectFail,
            DisConnectFail,
            Default,
        }

        /// <summary>
        /// Set once in the constructor. Only the six BT_* values handled in ShowSelectiveUI produce
        /// any animation or text.
        /// </summary>
        private BTConnectionType ConnectionType = BTConnectionType.NUM_OF_CONNECTION_STATES;
        private BTDevice deviceInfo = null;
        private readonly SmartThingsViewModel vm;
        #endregion variable

        #region constructor
        public BluetoothPairingPopup(View currentFocusedView, BTDevice device, BTConnectionType connType) : base(currentFocusedView)
        {
            Logger.Start();
            ConnectionType = connType;
            vm = SmartThingsViewModel.GetInstance();
            deviceInfo = device;
            Logger.Info($"deviceInfo {deviceInfo}");
        }
        #endregion constructor

        /// <summary>
        /// The popup has no buttons, so focus goes to the background layout.
        /// </summary>
        protected override void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(BTBGImageLAyout);
        }

        #region Function
        /// <summary>
        /// Left empty; the body is built in Init instead.
        /// </summary>
        protected override void CreatePopupComponent() { }

        private void ConnectionInProgress()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("01_searching_1step.json");
            // A loop count of -1 repeats the animation with no end. No Finished handler is
            // attached in this state, so the popup closes only through DestroyPopup.
            jsonBox.LoopCount = -1;
            jsonBox.Play();
            // If the resource is missing, the ?. leaves Text null.
            ConnectingText.Text = TextResources.Resources.TV_SID_MIX_CONNECTING_TO?.Replace("{0}", deviceInfo.Name);
        }

        private void DisconnectionInprogress()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("01_searching_1step.json");
            jsonBox.LoopCount = -1;
            jsonBox.Play();
            ConnectingText.Text = "Disconnecting " + deviceInfo.Name;
        }

        private void ShowConnectionSuccess()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("07_connecting_success.json");
            // Playing once lets Finished fire, and OnFinished then starts the fade and the delayed
            // close.
            jsonBox.LoopCount = 1;
            jsonBox.Play();
            jsonBox.Finished += OnFinished;
            ConnectingText.Text = TextResources.Resources.TV_SID_MIX_CONNECTED_TO_TV?.Replace("{0}", deviceInfo.Name);
            // The text has changed, so the layout is updated to reflect it.
            BTVertiLayout.Update();
        }

        private void ShowDisconnectionSuccess()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("07_connecting_success.json");
            jsonBox.LoopCount = 1;
            jsonBox.Play();
            jsonBox.Finished += OnFinished;
            ConnectingText.Text = TextResources.Resources.COM_TV_SID_MIX_IS_DISCONNECTED_KR_S?.Replace("{0}", deviceInfo.Name);
            BTVertiLayout.Update();
        }

        private void ShowConnectionFail()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("08_fail.json");
            jsonBox.LoopCount = 1;
            jsonBox.Play();
            jsonBox.Finished += OnFinished;
            // Unlike the success texts, this message carries no device name.
            ConnectingText.Text = TextResources.Resources.TV_SID_CONNECTION_UNSUCCESSFUL;
            BTVertiLayout.Update();
        }

        private void ShowDisconnectionFail()
        {
            Logger.Start();
            jsonBox.JsonFilePath = GlobalImageResourceManager.GetImageResourcePath("08_fail.json");
            jsonBox.LoopCount = 1;
            jsonBox.Play();
            jsonBox.Finished += OnFinished;
            ConnectingText.Text = "Disconnection Failed";
            BTVertiLayout.Update();
        }

        private void StopTimer()
        {
            Logger.Start();
            if (timer != null && timer.IsRunning())
            {
                Logger.Start();
                timer.Stop();
                // Disposing and nulling the timer means a later call finds nothing to stop.
                timer.Dispose();
                timer = null;
            }
        }

        private void ShowSelectiveUI()
        {
            // There is no default case. Any other type leaves the animation unset and the text
            // blank.
            switch (ConnectionType)
            {
                case BTConnectionType.BT_ON_CONNECTING:
                    ConnectionInProgress();
                    break;
                case BTConnectionType.BT_ON_DISCONNECTING:
                    DisconnectionInprogress();
                    break;
                case BTConnectionType.BT_CONNECTION_SUCCESS:
                    ShowConnectionSuccess();
                    break;
                case BTConnectionType.BT_DISCONNECTION_SUCCESS:
                    ShowDisconnectionSuccess();
                    break;
                case BTConnectionType.BT_CONNECTION_ERROR:
                    ShowConnectionFail();
                    break;
                case BTConnectionType.BT_DISCONNECTION_ERROR:
                    ShowDisconnectionFail();
                    break;
            }
        }

        /// <summary>
        /// CreatePopupBody must run before ShowSelectiveUI, because the state methods write to
        /// jsonBox, ConnectingText and BTVertiLayout, which it creates. Each call builds and adds a
        /// new body.
        /// </summary>
        public void Init()
        {
            Logger.Start();
            BTPairingLayout = CreatePopupBody();
            ShowSelectiveUI();

            BTPairingLayout.Show();
            popupLayout.Add(BTPairingLayout);
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// focusOnNext is passed straight to Deactivate. delayDestroy uses the default of true.
        /// </summary>
        public void DestroyPopup(bool focusOnNext = true)
        {
            Logger.Start();
            this.Deactivate(focusOnNext);
        }

        async Task delayDestroy()
        {
            Logger.Start();
            // The wait starts with the 200 ms fade, so the fade is complete well before the popup
            // closes one second after the animation ended.
            await Task.Delay(1000);
            DestroyPopup();
            Logger.End();
        }

        private void OnFinished(object sender, FrameImageBox.FinishedEventArgs e)
        {
            Logger.Start();
            // Only the animation fades to opacity 0; the text stays visible until the popup is
            // destroyed.
            FluxAnimation animation = new FluxAnimation(200);
            animation.AnimateTo(jsonBox, "Opacity", 0.0f);
            animation.Play();
            // Called without await, so OnFinished returns at once while the delay runs on.
            delayDestroy();
            Logger.End();
        }

        private void SetBGImage()
        {
            // A fixed-height block of 118 by 120 units with 1 unit of top padding. It holds the
            // 118 by 34 background image.
            BTBGImageLAyout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(118, 120),

                LayoutParam = new FluxLayoutParam()
                {
                    type = Tizen.TV.FLUX.Component.LayoutTypes.LinearLayout,
                    Align = Aligns.Center,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
                    Padding = new Padding
                    {
                        Left = 0,
                        Top = 1,
                        Right = 0,
                        Bottom = 0
                    }
                },
            };

            BgImageBox = new Tizen.TV.FLUX.Component.ImageBox()
            {
                Name = "BgImageBox",
                UnitSize = new UnitSize(118, 34),
                ResourceUrl = MimeVex.Utility.GlobalImageResourceManager.GetImageResourcePath("floating_bg.9.png")
            };
            BTBGImageLAyout.Add(BgImageBox);
            BTBGImageLAyout.UpdateLayout();
        }

        private Tizen.TV.FLUX.Component.Layout CreatePopupBody()
        {
            Logger.Start();
            // The outer body: a fixed-size flexible layout, centred, with 61 units of padding on
            // the left and right.
            Tizen.TV.FLUX.Component.Layout ScreenWidthLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.FlexibleLayout)
            {
                LayoutParam = new FluxLayoutParam()
                {
                    type = Tizen.TV.FLUX.Component.LayoutTypes.FlexibleLayout,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
                    WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
                    Align = Aligns.Center,
                    Padding = new Padding
                    {
                        Left = 61,
                        Top = 0,
                        Right = 61,
                        Bottom = 0
                    }
                },
            };

            // Must run before BTBGImageLAyout is added to the outer layout below.
            SetBGImage();

            // 118 by 40 units with 6 units of top padding above the animation.
            BTVertiLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(118, 40),

                LayoutParam = new FluxLayoutParam()
                {
                    type = Tizen.TV.FLUX.Component.LayoutTypes.LinearLayout,
                    Align = Aligns.Center,
                    HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed,
                    Padding = new Padding
                    {
                        Left = 0,
                        Top = 6,
                        Right = 0,
                        Bottom = 0
                    }
                },
            };

            // The border width is 0, so the blue border color is not drawn.
            jsonBox = new FrameImageBox()
            {
                UnitSize = new UnitSize(50, 16),
                BorderColor = Color.Blue,
                BorderWidth = 0
            };

            // A single line that truncates long device names instead of wrapping.
            ConnectingText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(118, 8),
                HorizontalAlign = HorizontalAlignment.Center,
                OverflowOption = TextBox.TextOverflowOption.Truncation,
            };

            // The order of these Add calls puts the animation before the text.
            BTVertiLayout.Add(jsonBox);
            BTVertiLayout.UpdateLayout();
            BTVertiLayout.Add(ConnectingText);
            BTVertiLayout.UpdateLayout();


            // The background layout is added before the content layout, so it comes first among
            // the outer layout's children.
            ScreenWidthLayout.Add(BTBGImageLAyout);
            ScreenWidthLayout.UpdateLayout();
            ScreenWidthLayout.Add(BTVertiLayout);
            ScreenWidthLayout.UpdateLayout();

            return ScreenWidthLayout;
        }

        void SendConnectionRequest()
        {
            Logger.Start();
            // Wraps deviceInfo in an Interaction and pushes it through OnNext. The disconnect and
            // delete senders below do the same on their own subjects.
            vm.BTConnectionRequest.OnNext(new Interactor(deviceInfo));
        }

        void SendDisConnectionRequest()
        {
            Logger.Start();
            vm.BTDisconnectionRequest.OnNext(new Interactor(deviceInfo));
        }

        void SendDeleteRequest()
        {
            Logger.Start();
            vm.BTDeleteRequest.OnNext(new Interactor(deviceInfo));
        }
        #endregion Function
    }
}
