/*
 * Shows a casting guide window with the TV's soft AP SSID and security key and a description line,
 * and exits the app when the wired network is lost. The constructor passes title, subtitle and
 * image to the base window and subscribes one handler to four ConnectionManager events.
 * CreateDescriptionArea extends the base area with three styled labels in ContentView. Dispose
 * removes the same four subscriptions and disposes the labels before disposing the base.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Network.Connection;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Resource;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.TV.Network.TVConnection;
using Tizen.Tv.App.FirstScreen.HotelPopupApp.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    class CastGuide : ConnectionGuideWindow
    {
        /// <summary>
        /// Each label is wrapped in ReversableView, and only its Value is added to ContentView.
        /// Dispose releases these wrappers through HotelPopupUtil.DisposeAndErase.
        /// </summary>
        private ReversableView<TextLabel> txbSSID;
        private ReversableView<TextLabel> txbSecurityKey;
        private ReversableView<TextLabel> txbDescription;

        public CastGuide() : base(Resources.TV_SID_MOBILE_DEVICE, Resources.TV_SID_HOTEL_CAJAN_CAST, GUIResourceManager.GetImagePath(GUIResourceManager.Images.CastForeground))
        {
            Focusable = true;

            Logger.Info("Register to ConnectionManager events");
            // One handler serves all four events, so any connection change triggers a fresh
            // wired-link check. ConnectionManager events are static, so these subscriptions keep
            // the window reachable until Dispose removes them.
            ConnectionManager.ConnectionTypeChanged += OnConnectionChanged;
            ConnectionManager.EthernetCableStateChanged += OnConnectionChanged;
            ConnectionManager.IPAddressChanged += OnConnectionChanged;
            ConnectionManager.ProxyAddressChanged += OnConnectionChanged;
        }
       
        protected override void CreateDescriptionArea()
        {
            Logger.Debug("CastGuide.CreateDescriptionArea()");

            // The base area is built first, and the labels below are then added to its
            // ContentView.
            base.CreateDescriptionArea();

            // Both values start empty, so if the SoftAP calls throw, the labels are still
            // formatted with an empty value.
            string SSID = string.Empty;
            string SecurityKey = string.Empty;

            // Both calls share one try block. If the SSID call throws, the key is never fetched
            // and stays empty.
            try
            {
                SoftAPAPIs.TetheringGetSoftAPSSID(out SSID);
                Logger.Debug("TetheringGetSoftAPSSID - SSID: " + SSID);
                SoftAPAPIs.TetheringGetSecurityKey(out SecurityKey);
                // The log states only that the key was retrieved, not its value.
                Logger.Debug("TetheringGetSecurityKey - Security Key retrieved");
            }
            catch (global::System.Exception ex)
            {
                Logger.Error("SoftAP API exception: " + ex.Message);
            }

            txbSSID = new ReversableView<TextLabel>(new TextLabel()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                Size2D = new Size2D((int)ContentView.SizeWidth - 205, 50),
                Position2D = new Position2D(56, 582),
                Text = string.Format(Resources.TV_SID_HOTEL_MIX_TV_NAME_SSID_KR_MOBILE, SSID),
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center
            });
            txbSSID.EnableAutoReverse = true;
            txbSSID.PositionUsesPivotPoint = true;
            // With PositionUsesPivotPoint on and the pivot at top-left, Position2D places the
            // label's top-left corner.
            txbSSID.PivotPoint = Position.ParentOriginTopLeft;
            // A label is styled and added only when its wrapper exposes a non-null Value.
            if (txbSSID.Value != null)
            {
                HotelExtensions.BindStyle(txbSSID.Value, "R_400_89E413_1.0_24");
                ContentView.Add(txbSSID.Value);
            }

            txbSecurityKey = new ReversableView<TextLabel>(new TextLabel()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                Size2D = new Size2D((int)ContentView.SizeWidth - 205, 50),
                Position2D = new Position2D(56, 618),
                Text = string.Format(Resources.TV_SID_HOTEL_MIX_PW, SecurityKey),
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center
            });
            txbSecurityKey.EnableAutoReverse = true;
            txbSecurityKey.PositionUsesPivotPoint = true;
            txbSecurityKey.PivotPoint = Position.ParentOriginTopLeft;
            if (txbSecurityKey.Value != null)
            {
                HotelExtensions.BindStyle(txbSecurityKey.Value, "R_400_89E413_1.0_24");
                ContentView.Add(txbSecurityKey.Value);
            }

            txbDescription = new ReversableView<TextLabel>(new TextLabel()
            {
                ParentOrigin = Position.ParentOriginTopLeft,
                Size2D = new Size2D((int)ContentView.SizeWidth - 205, 50),
                Position2D = new Position2D(56, 658),
                Text = Resources.TV_SID_HOTEL_CAJAN_LOOK_CAST_BTN_VIDEO_MUSIC_APP_BIG_SCREEN,
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center
            });
            txbDescription.EnableAutoReverse = true;
            txbDescription.PositionUsesPivotPoint = true;
            txbDescription.PivotPoint = Position.ParentOriginTopLeft;
            if (txbDescription.Value != null)
            {
                HotelExtensions.BindStyle(txbDescription.Value, "R_500_FFFFFF_1.0_24", true);
                ContentView.Add(txbDescription.Value);
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Debug($"DisposeTypes: {type}");

            Logger.Info("Unregister ConnectionManager events");
            // Unsubscribes exactly the four events subscribed in the constructor, so the static
            // events stop referencing this window.
            ConnectionManager.ConnectionTypeChanged -= OnConnectionChanged;
            ConnectionManager.EthernetCableStateChanged -= OnConnectionChanged;
            ConnectionManager.IPAddressChanged -= OnConnectionChanged;
            ConnectionManager.ProxyAddressChanged -= OnConnectionChanged;

            // Each field is passed by ref so the helper can act on the field itself, not on a
            // copy.
            HotelPopupUtil.DisposeAndErase(ref txbSSID);
            HotelPopupUtil.DisposeAndErase(ref txbSecurityKey);
            HotelPopupUtil.DisposeAndErase(ref txbDescription);

            // The base is disposed last, after this class's own subscriptions and labels.
            base.Dispose(type);
        }

        private void OnConnectionChanged(object sender, global::System.EventArgs e)
        {
            Logger.Debug("OnConnectionChanged start");

            // If the wire is still connected, the event does nothing. Each event that fires while
            // the wire is down creates a new MessageBox.
            if (!NetworkUtil.IsWireConnected())
            {
                Logger.Info("No wired connection");

                MessageBox msgBox = new MessageBox(Resources.TV_SID_HOTEL_CAJAN_CAST,
                    MessageBoxButton.OK,
                    new List<string>
                    {
                        Resources.COM_SID_OK
                    },
                    Resources.COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK);

                // Pressing OK exits the whole application, not just the message box.
                msgBox.SetButtonHander((ButtonType btnType) =>
                {
                    Tizen.Applications.Application.Current.Exit();
                });
            }
        }
    }
}
