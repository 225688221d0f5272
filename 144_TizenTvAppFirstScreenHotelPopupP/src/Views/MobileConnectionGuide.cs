/*
 * Builds and runs a full-screen guide that lists ways to connect a mobile device to the TV and
 * launches a helper app for the item the user picks. The single instance creates a root layout in
 * its constructor, and Initialize fills it with a title, two description lines and one item per
 * feature that the device configuration enables. Moving focus between items rewrites the
 * description lines, and selecting an item may toggle soft AP tethering before sending an
 * AppControl launch request. When the window regains focus, focus returns to the item remembered
 * at selection time or to the first item. Deinitialize unsubscribes and disposes the content but
 * leaves the root layout until the finalizer runs.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Resource;
using Tizen.Tv.App.FirstScreen.HotelPopupApp.Text;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views
{
    /// <summary>
    /// Used only through Instance; the constructor must run before Initialize, and Initialize must
    /// run before the focus handler can find any items.
    /// </summary>
    internal class MobileConnectionGuide
    {
        /// <summary>
        /// A nonzero integer at this vconf key makes Initialize add the AirPlay item.
        /// </summary>
        private static readonly string AirplaySupportVconf = "db/menu/network/airplay_support";
        /// <summary>
        /// Target of LaunchApp for the AirPlay, screen mirroring and tap view items, which pass a
        /// "deeplink" value.
        /// </summary>
        private const string ConnectionGuideAppId = "org.tizen.connection-guide-app";
        /// <summary>
        /// Target of LaunchApp for the sound mirroring and cast items, which pass a "uri" value.
        /// </summary>
        private const string PopupAppId = "org.tizen.ep-hotel-popup-ui";
        /// <summary>
        /// Created once in the constructor and removed from the default layer and disposed only in
        /// the finalizer.
        /// </summary>
        private readonly RootLayout rootLayout;
        /// <summary>
        /// Gets no children in Initialize, so it only reserves 13 height units above the text
        /// block.
        /// </summary>
        private Layout layout_1_1;
        private Layout layout_1_2;
        private Layout layout_1_3;

        private TextBox txbMobileConnectionGuide;
        private TextBox txbDescriptionOne;
        private TextBox txbDescriptionTwo;

        /// <summary>
        /// Each item field stays null unless its feature check passes in Initialize. The focus and
        /// select handlers compare the focused view against these references, so a null field never
        /// matches.
        /// </summary>
        private MobileConnectionItemView cast = null;
        private MobileConnectionItemView airPlay = null;
        private MobileConnectionItemView screenMirroring = null;
        private MobileConnectionItemView soundMirroring = null;
        private MobileConnectionItemView tapview = null;
        /// <summary>
        /// Holds the created items in the order they were added to layout_1_3, which fixes focus
        /// links and the default focus target.
        /// </summary>
        private List<MobileConnectionItemView> lstConnectionItem = null;

        /// <summary>
        /// Set by OnConnectionGuideSelected before launching a popup for sound mirroring, tap view
        /// or cast, and read by OnFocusChanged to put focus back on that item.
        /// </summary>
        private MobileConnectionItemView resetFocusToView = null;

        /// <summary>
        /// Created on the first read of Instance; the getter holds no lock.
        /// </summary>
        private static MobileConnectionGuide instance = null;

        public static MobileConnectionGuide Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MobileConnectionGuide();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds only the tiled-background root on the window's default layer and hooks window
        /// focus changes; the visible content comes from Initialize.
        /// </summary>
        private MobileConnectionGuide()
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), new TileBackground(GUIResourceManager.GetImagePath(GUIResourceManager.Images.Background)))
            {
                Name = "rootLayout"
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Align = Aligns.MIDDLE;

            Window.Instance.FocusChanged += OnFocusChanged;
        }

        /// <summary>
        /// Reacts only to focus gain; a loss is just logged. A remembered item wins over the first
        /// list entry, and with an empty list nothing gets focus.
        /// </summary>
        private void OnFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            Logger.Debug(string.Format("OnFocusChanged(), FocusGained: {0}", e.FocusGained));

            if (e.FocusGained)
            {
                if (resetFocusToView != null)
                {
                    resetFocusToView.FocusToSelf();
                }
                else if (lstConnectionItem.Count > 0)
                {
                    lstConnectionItem[0].FocusToSelf();
                }
            }
        }

        /// <summary>
        /// Undoes the constructor: drops the window focus handler, then detaches and disposes the
        /// root layout.
        /// </summary>
        ~MobileConnectionGuide()
        {
            Window.Instance.FocusChanged -= OnFocusChanged;

            if (rootLayout != null)
            {
                Window.Instance.GetDefaultLayer().Remove(rootLayout);
                rootLayout.Dispose();
            }
        }

        /// <summary>
        /// Items are created in a fixed order, cast, AirPlay, screen mirroring, sound mirroring,
        /// tap view, each only if its check passes. For example, if only the AirPlay vconf and
        /// sound mirroring checks pass, the list holds two items, AirPlay at index 0 gets the
        /// initial focus, and the description lines keep their AirPlay defaults.
        /// </summary>
        public void Initialize()
        {
            Logger.Debug("Initialize()");

            // The three sections are 13, 46 and 68 height units tall, all 229 units wide.
            layout_1_1 = new Layout()
            {
                Name = "layout_1_1",
                UnitSize = new UnitSize(229, 13),
            };
            layout_1_1.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            layout_1_1.LayoutParam.ItemGap = 0;
            layout_1_1.LayoutParam.Align = Aligns.MIDDLE;
            rootLayout.Add(layout_1_1);

            // Title and both description lines stack vertically, one unit apart, aligned to the
            // bottom of this block and never mirrored for RTL.
            layout_1_2 = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "layout_1_2",
                UnitSize = new UnitSize(229, 46),
            };
            layout_1_2.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            layout_1_2.LayoutParam.ItemGap = 1;
            layout_1_2.LayoutParam.EnableRTL = false;
            layout_1_2.LayoutParam.Align = Aligns.BOTTOM;
            rootLayout.Add(layout_1_2);

            // OverflowOption 1 is also used for the second description line, while the multi-line
            // first description uses 3.
            txbMobileConnectionGuide = new TextBox("C_TextBoxSingleLine_01")
            {
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_700",
                UnitSize = new UnitSize(229, 11),
                OverflowOption = 1,
                Text = Resources.TV_SID_HOTEL_MOBILE_CONNECTION,
            };
            layout_1_2.Add(txbMobileConnectionGuide);

            // The starting text is the same one OnConnectionGuideFocused sets for AirPlay, and it
            // is replaced as soon as any item takes focus.
            txbDescriptionOne = new TextBox("C_TextBoxMultiLine_01")
            {
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                UnitSize = new UnitSize(229, 7),
                OverflowOption = 3,
                Text = Resources.TV_SID_CONNECTIONGUIDE_GUIDE_MESSAGE_SMARTPHONES_AIRPLAY_MSG1,
                Opacity = 0.8f,
                MultiLine = true,
            };
            layout_1_2.Add(txbDescriptionOne);

            // Built as "<label> : <device>", the same shape every focus branch uses for this line.
            txbDescriptionTwo = new TextBox("C_TextBoxSingleLine_01")
            {

                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                UnitSize = new UnitSize(229, 15),
                OverflowOption = 1,
                Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_CONNECTIONGUIDE_IPHONE_IPAD_OR_MAC,
                Opacity = 0.5f
            };
            layout_1_2.Add(txbDescriptionTwo);

            // Lays out the text block after all three children are added.
            layout_1_2.UpdateLayout();

            // A grid with RTL enabled, so the item row is mirrored for right-to-left UIs, unlike
            // the text block above.
            layout_1_3 = new Layout(LayoutTypes.GridLayout)
            {
                Name = "layout_1_3",
                UnitSize = new UnitSize(229, 68),
            };
            layout_1_3.LayoutParam.Rearrange = RearrangeRules.VERTICAL;
            layout_1_3.LayoutParam.ItemGap = 2;
            layout_1_3.LayoutParam.EnableRTL = true;
            layout_1_3.LayoutParam.Align = Aligns.MIDDLE;
            rootLayout.Add(layout_1_3);

            lstConnectionItem = new List<MobileConnectionItemView>();

            // The cast item depends only on this boolean feature key.
            bool isB2BCardTetheringEnabled = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/network.menuitem.b2b_softap_support");
            if (isB2BCardTetheringEnabled)
            {
                cast = new MobileConnectionItemView(GUIResourceManager.GetImagePath(GUIResourceManager.Images.CastIcon), Resources.TV_SID_HOTEL_CAJAN_CAST);
                cast.ConnectionGuideFocusedEvent += OnConnectionGuideFocused;
                cast.ConnectionGuideSelectedEvent += OnConnectionGuideSelected;
                layout_1_3.Add(cast);
                lstConnectionItem.Add(cast);
            }

            int sharingSettingValue;
            // Any nonzero value enables AirPlay; zero hides it.
            Vconf.GetInt(AirplaySupportVconf, out sharingSettingValue);
            if (sharingSettingValue != 0)
            {
                airPlay = new MobileConnectionItemView(GUIResourceManager.GetImagePath(GUIResourceManager.Images.AirPlayIcon), Resources.TV_SID_CONNECTIONGUIDE_APPLE_AIRPLAY);
                airPlay.ConnectionGuideFocusedEvent += OnConnectionGuideFocused;
                airPlay.ConnectionGuideSelectedEvent += OnConnectionGuideSelected;
                layout_1_3.Add(airPlay);
                lstConnectionItem.Add(airPlay);
            }

            // This feature is read as an integer and treated as enabled when nonzero.
            int isMirrorEnabled = Config.system_info.GetCustomInt("com.quavilor/featureconf/screen_mirroring_supported");
            if (isMirrorEnabled != 0)
            {
                string label = null;
                bool isB2bOption = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                // With the B2B option, two resource strings are joined with no separator;
                // otherwise a format string gets the second resource as its argument.
                if (isB2bOption)
                {
                    label = Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING + Resources.TV_SID_HOTEL_CAJAN_SMART_VIEW;
                }
                else
                {
                    label = string.Format(Resources.TV_SID_MIX_SOURCE_SCREEN_SHARING, Resources.COM_SID_NON_SMART_VIEW);
                }
                screenMirroring = new MobileConnectionItemView(GUIResourceManager.GetImagePath(GUIResourceManager.Images.ScreenMirroringIcon), label);
                screenMirroring.ConnectionGuideFocusedEvent += OnConnectionGuideFocused;
                screenMirroring.ConnectionGuideSelectedEvent += OnConnectionGuideSelected;
                layout_1_3.Add(screenMirroring);
                lstConnectionItem.Add(screenMirroring);
            }

            bool isSoundMirror = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/sound_mirroring_supported");
            if (isSoundMirror)
            {
                soundMirroring = new MobileConnectionItemView(GUIResourceManager.GetImagePath(GUIResourceManager.Images.SoundMirroringIcon), Resources.TV_SID_SOUND_MIRRORING);
                soundMirroring.ConnectionGuideFocusedEvent += OnConnectionGuideFocused;
                soundMirroring.ConnectionGuideSelectedEvent += OnConnectionGuideSelected;
                layout_1_3.Add(soundMirroring);
                lstConnectionItem.Add(soundMirroring);
            }

            bool isTapView = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/sensor.accelerometer_supported");
            if (isTapView)
            {
                tapview = new MobileConnectionItemView(GUIResourceManager.GetImagePath(GUIResourceManager.Images.TapViewIcon), Resources.COM_TV_SID_CONNECT_TAP_VIEW);
                tapview.ConnectionGuideFocusedEvent += OnConnectionGuideFocused;
                tapview.ConnectionGuideSelectedEvent += OnConnectionGuideSelected;
                layout_1_3.Add(tapview);
                lstConnectionItem.Add(tapview);
            }

            layout_1_3.UpdateLayout();

            // Focus links follow list order, which matches the order items were added to
            // layout_1_3. Left to right, Left moves to the earlier item and Right to the later
            // one; the mirrored RTL row swaps this. The first item has no link on one side and the
            // last none on the other, so focus stops at both ends.
            for (int i = 0; i < lstConnectionItem.Count; i++)
            {
                // The UI direction is read again for every item. With three items A, B, C in RTL,
                // B gets Right = A and Left = C, so pressing Right moves toward the start of the
                // list.
                if (SystemProperty.Instance.UIDirection.Equals(UIDirection.LTR))
                {
                    if (i - 1 >= 0)
                    {
                        lstConnectionItem[i].LeftFocusableView = lstConnectionItem[i - 1];
                    }

                    if (i + 1 < lstConnectionItem.Count)
                    {
                        lstConnectionItem[i].RightFocusableView = lstConnectionItem[i + 1];
                    }
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        lstConnectionItem[i].RightFocusableView = lstConnectionItem[i - 1];
                    }

                    if (i + 1 < lstConnectionItem.Count)
                    {
                        lstConnectionItem[i].LeftFocusableView = lstConnectionItem[i + 1];
                    }
                }
            }

            // Gives the first item focus, which also fires its focus event and sets the
            // description texts for it.
            if (lstConnectionItem.Count > 0)
            {
                lstConnectionItem[0].FocusToSelf();
            }

            // With no supported item, only the title remains visible, because the descriptions
            // would describe nothing.
            if (lstConnectionItem.Count == 0)
            {
                txbDescriptionOne.Hide();
                txbDescriptionTwo.Hide();
            }

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Does not use the sender. It asks the FocusManager for the focused view and matches it by
        /// reference, so the item event must fire after focus has moved. The last else branch
        /// covers a focused view that is none of the five items.
        /// </summary>
        private void OnConnectionGuideFocused()
        {
            Logger.Debug("OnConnectionGuideFocused()");
            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
            if (currentFocusedView == cast)
            {
                txbDescriptionOne.Text = Resources.TV_SID_HOTEL_CAJAN_ENJOY_FAVORITE_UR_TV_VIA_WIRELESS;
                txbDescriptionTwo.Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_MOBILE_DEVICE;
            }
            else if (currentFocusedView == airPlay)
            {
                txbDescriptionOne.Text = Resources.TV_SID_CONNECTIONGUIDE_GUIDE_MESSAGE_SMARTPHONES_AIRPLAY_MSG1;
                txbDescriptionTwo.Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_CONNECTIONGUIDE_IPHONE_IPAD_OR_MAC;
            }
            else if (currentFocusedView == screenMirroring)
            {
                txbDescriptionOne.Text = string.Format(Resources.TV_SID_MIX_SOURCE_ENJOY_CONTENT__SCREEN_VIA_A_WIRELESS_CONNECTION, Resources.TV_SID_MOBILE_DEVICE_LOWER_KR_RUSSEN);
                txbDescriptionTwo.Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_MOBILE_DEVICE;
            }
            else if (currentFocusedView == soundMirroring)
            {
                txbDescriptionOne.Text = Resources.TV_SID_HOTEL_PLAY_MOBILE_DEVICE_TV_SPEAKER;
                txbDescriptionTwo.Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_MOBILE_DEVICE;
            }
            else if (currentFocusedView == tapview)
            {
                // Tap view gets two sentences joined by a line break, which fits because this text
                // box is multi-line.
                txbDescriptionOne.Text = string.Format(Resources.COM_MAPP_SID_CORE_MIX_CAFEB_ENJOY_SCREEN_ON_TAPPING, HotelPopupUtil.GetProductType()) + Environment.NewLine +
                    string.Format(Resources.TV_SID_TAP_MIX_CAFEB_ONLY_SS_PHONE_ANDROID_LATEST_APP, Resources.TV_SID_SMARTTHINGS);
                txbDescriptionTwo.Text = Resources.TV_SID_ITEM_NEEDED_FOR_CONNTECTION + " : " + Resources.TV_SID_MOBILE_DEVICE;
            }
            else
            {
                Logger.Debug("OnConnectionGuideFocused generated for unsupported View.");
            }
            // All three layouts are updated because the new description text can change in length.
            layout_1_2.UpdateLayout();
            layout_1_3.UpdateLayout();
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Clears resetFocusToView first, so selecting AirPlay or screen mirroring, or hitting the
        /// cast wired-network check, leaves it null, and a later focus gain goes to the first item.
        /// Every payload carries this app's ID as "caller_app", plus a "deeplink" or "uri" key that
        /// depends on the item.
        /// </summary>
        private void OnConnectionGuideSelected()
        {
            Logger.Debug("OnConnectionGuideSelected()");
            resetFocusToView = null;
            Dictionary<string, string> payload = new Dictionary<string, string>() { { "caller_app", Application.Current.ApplicationInfo.ApplicationId } };
            // The sentinel -1 means neither check below acts unless the soft AP query stores
            // exactly 1 or 0.
            int WifiOn = -1;
            View currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
            if (currentFocusedView == airPlay)
            {
                payload.Add("deeplink", "smartphone_airplay_1");
                LaunchApp(ConnectionGuideAppId, payload);
            }
            else if (currentFocusedView == screenMirroring)
            {
                try
                {
                    // For screen mirroring, soft AP is switched off when it reports enabled (1).
                    // Any exception is only logged, and the launch still goes ahead.
                    SoftAPAPIs.TetheringIsSoftAPEnabled(ref WifiOn);
                    if (WifiOn == 1)
                    {
                        Logger.Info(string.Format("SoftAPAPIs.TetheringIsSoftAPEnabled() returned: {0}, Disable SoftAP", WifiOn));
                        SoftAPAPIs.TetheringDisableSoftAP();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("SoftAP API exception: " + ex.Message);
                }
                payload.Add("deeplink", "smartphone_screenmirroring_1");
                LaunchApp(ConnectionGuideAppId, payload);
            }
            else if (currentFocusedView == soundMirroring)
            {
                resetFocusToView = soundMirroring;
                payload.Add("uri", "SoundMirroringGuide");
                LaunchApp(PopupAppId, payload);
            }
            else if (currentFocusedView == tapview)
            {
                resetFocusToView = tapview;
                payload.Add("deeplink", "smartphone_tapview_1");
                LaunchApp(ConnectionGuideAppId, payload);
            }
            else if (currentFocusedView == cast)
            {
                // Cast needs a wired network. Without one, a message box is shown and the method
                // returns before the soft AP step or any launch.
                if (!NetworkUtil.IsWireConnected())
                {
                    Logger.Info("No wired connection");
                    MessageBox msgNoWireConnected = new MessageBox(Resources.TV_SID_HOTEL_CAJAN_CAST,
                                                                   MessageBoxButton.OK,
                                                                   new List<string> { Resources.COM_SID_OK },
                                                                   Resources.COM_SID_NOT_CONNECTED_INTERNET_FEATURE_NETWROK);
                    // The OK handler disposes the box and moves focus back to the cast item
                    // captured above.
                    msgNoWireConnected.SetButtonHander((ButtonType btnType) =>
                    {
                        msgNoWireConnected.Dispose();
                        currentFocusedView.FocusToSelf();
                    });
                    return;
                }
                try
                {
                    // For cast, soft AP is switched on when it reports disabled (0), the reverse
                    // of screen mirroring. A failure is logged and the launch still happens.
                    SoftAPAPIs.TetheringIsSoftAPEnabled(ref WifiOn);
                    if (WifiOn == 0)
                    {
                        Logger.Info(string.Format("SoftAPAPIs.TetheringIsSoftAPEnabled() returned: {0}, Enable SoftAP", WifiOn));
                        SoftAPAPIs.TetheringEnableSoftAP();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("SoftAP API exception: " + ex.Message);
                }
                resetFocusToView = cast;
                payload.Add("uri", "CastGuide");
                LaunchApp(PopupAppId, payload);
            }
            else
            {
                Logger.Debug("ConnectionGuideSelected generated for unsupported View.");
            }
        }

        /// <summary>
        /// Clearing the list and resetFocusToView first means a later window focus gain finds
        /// nothing to focus. Each existing item is unhooked before disposal, then the texts and
        /// layouts are disposed. rootLayout and the window focus subscription remain.
        /// </summary>
        public void Deinitialize()
        {
            Logger.Debug("Deinitialize()");
            resetFocusToView = null;
            lstConnectionItem?.Clear();
            if (cast != null)
            {
                cast.ConnectionGuideFocusedEvent -= OnConnectionGuideFocused;
                cast.ConnectionGuideSelectedEvent -= OnConnectionGuideSelected;
                HotelPopupUtil.DisposeAndErase(ref cast);
            }
            if (airPlay != null)
            {
                airPlay.ConnectionGuideFocusedEvent -= OnConnectionGuideFocused;
                airPlay.ConnectionGuideSelectedEvent -= OnConnectionGuideSelected;
                HotelPopupUtil.DisposeAndErase(ref airPlay);
            }
            if (screenMirroring != null)
            {
                screenMirroring.ConnectionGuideFocusedEvent -= OnConnectionGuideFocused;
                screenMirroring.ConnectionGuideSelectedEvent -= OnConnectionGuideSelected;
                HotelPopupUtil.DisposeAndErase(ref screenMirroring);
            }
            if (soundMirroring != null)
            {
                soundMirroring.ConnectionGuideFocusedEvent -= OnConnectionGuideFocused;
                soundMirroring.ConnectionGuideSelectedEvent -= OnConnectionGuideSelected;
                HotelPopupUtil.DisposeAndErase(ref soundMirroring);
            }
            if (tapview != null)
            {
                tapview.ConnectionGuideFocusedEvent -= OnConnectionGuideFocused;
                tapview.ConnectionGuideSelectedEvent -= OnConnectionGuideSelected;
                HotelPopupUtil.DisposeAndErase(ref tapview);
            }
            HotelPopupUtil.DisposeAndErase(ref layout_1_3);
            HotelPopupUtil.DisposeAndErase(ref txbDescriptionTwo);
            HotelPopupUtil.DisposeAndErase(ref txbDescriptionOne);
            HotelPopupUtil.DisposeAndErase(ref txbMobileConnectionGuide);

            HotelPopupUtil.DisposeAndErase(ref layout_1_2);
            HotelPopupUtil.DisposeAndErase(ref layout_1_1);
        }

        /// <summary>
        /// Launch other apps
        /// </summary>
        /// <param name="appName">ID to be launched</param>
        private void LaunchApp(string appName, Dictionary<string, string> payLoad = null)
        {
            // Each payload entry becomes an AppControl extra-data pair. Launch failures are caught
            // by type and only logged, never rethrown, so the caller continues, and any
            // resetFocusToView it set stays in place.
            AppControl ctrl = new AppControl();
            try
            {
                ctrl.ApplicationId = appName;
                if (payLoad != null)
                {
                    foreach (KeyValuePair<string, string> data in payLoad)
                    {
                        Logger.Debug("Extra Data key: " + data.Key + " data: " + data.Value);
                        ctrl.ExtraData.Add(data.Key, data.Value);
                    }
                }
                // Sends the request to launch the given application ID, passing the extra data
                // added above.
                AppControl.SendLaunchRequest(ctrl);
                Logger.Debug(appName + " launched!");
            }
            catch (LaunchRejectedException ex)
            {
                Logger.Info("Launch rejected will be launched by AppControl!: " + ex.Message);
            }
            catch (PermissionDeniedException ex)
            {
                Logger.Info("AppControl permission denied: " + ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }
    }
}
