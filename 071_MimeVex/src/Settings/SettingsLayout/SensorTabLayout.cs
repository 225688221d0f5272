/*
 * Builds and maintains the Sensor tab of the settings screen, where the user turns the TV's sound
 * and light sensors on or off. Nothing is built until StartDelayedInit runs; it subscribes to
 * window resizes, account (SSO) changes and a native sensor-activation callback, then creates a
 * vertical layout holding a divider and exactly one of two sub-views. When the TV is registered to
 * the signed-in account, the tab shows one card and switch per supported sensor, with detail text
 * and location/owner info. Otherwise it shows instructions and a freshly generated QR code for
 * registration. Account changes tear down both sub-views and rebuild whichever one applies.
 */
using System.Reactive.Disposables;
using MimeVex.Settings.SettingsComponent.CustomCard;
using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.Settings.Style;
using MimeVex.Settings.Utility;
using MimeVex.ExtraService;
using RendaVan;
using RendaVan.Common;
using RendaVan.SettingsViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using TextResources = SmartThingsAppResources.TextResources.Resources;
using SettingsLayoutStyle = MimeVex.Settings.Style.SettingsLayout;
using System;
using System.Globalization;
using System.Security.Cryptography;
using Tizen.Applications;
using Tizen.Multimedia.Vision;
using Tizen.Network.Bluetooth;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.IoT.Sensor;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using Newtonsoft.Json.Linq;

namespace MimeVex.Settings.SettingsLayout
{
    /// <summary>
    /// Separated the Sensor tab class from the Settings view to manage the code size.
    /// </summary>
    internal class SensorTabLayout : IDisposable, ISettingsTabLayout
    {
        /// <summary>
        /// Holds the native sensor-activation subscription made in Bind, so disposing the bag in
        /// Dispose unregisters that callback.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Vertical divider, added to the root layout before either sub-view so it always stays
        /// first.
        /// </summary>
        private Divider divider;
        /// <summary>
        /// Non-null only while the not-registered view exists; DestroyNoRegisteredView clears it.
        /// </summary>
        private Layout notregisteredLayout;
        /// <summary>
        /// Set only by CreateNonRegisteredView and cleared by DestroyNoRegisteredView;
        /// OnWindowResized checks whether both are non-null to tell which sub-view is showing.
        /// </summary>
        private TextBox textBox1, textBox2;
        /// <summary>
        /// Non-null only while the registered view exists; it owns every sensor card, detail text,
        /// the horizontal divider and the location/owner texts below it.
        /// </summary>
        private Layout registeredLayout;
        /// <summary>
        /// Sensor cards and switches stay null when CommonUtility reports the sensor as
        /// unsupported, and again after DestroyRegisteredView; the native callback and
        /// OnWindowResized check for null before using them.
        /// </summary>
        private SettingsListCard soundSensorCard;
        private Switch soundSensorSwitch;
        private TextBox soundsensordetail;
        private SettingsListCard lightSensorCard;
        private Switch lightSensorSwitch;
        private TextBox lightsensordetail;

        /// <summary>
        /// Horizontal divider above the location/owner texts, created only when at least one of
        /// those texts is non-empty.
        /// </summary>
        private Divider Hdivider;
        //Location and Owner
        private TextBox locationInfo;
        private TextBox ownerInfo;

        /// <summary>
        /// Shared view-model instance used to read and write sensor values and location data.
        /// </summary>
        SettingsViewModel settingsVM;
        TizenSynchronizationContext context;
        bool disposedValue;
        bool isSelected;
        Layout layout;
        /// <summary>
        /// Null until StartDelayedInit has run UIInit, and after Dispose.
        /// </summary>
        public Layout Layout { get => layout; }
        public bool IsSelected { get => isSelected; set => isSelected = value; }
        /// <summary>
        /// Guards StartDelayedInit so Init and UIInit run only once per instance.
        /// </summary>
        public bool IsUiInited { get; set; }

        /// <summary>
        /// Initializes a new instance of the Sensor class.
        /// </summary>
        public SensorTabLayout(TizenSynchronizationContext context)
        {
            // Only stored here; the UI is not built until StartDelayedInit is called.
            this.context = context;
            // SettingsViewModel is a singleton, so this tab shares state with the other settings
            // tabs.
            settingsVM = SettingsViewModel.GetInstance();
        }

        public void StartDelayedInit()
        {
            // A second call does nothing, which prevents duplicate event subscriptions and a
            // second root layout.
            if (!IsUiInited)
            {
                // Bind runs before UIInit, so the resize and callback handlers must tolerate null
                // widgets. They do this through the null checks on the switches and the
                // layout?.UpdateLayout call.
                Init();
                UIInit();
                IsUiInited = true;
            }
        }

        private void Init()
        {
            Logger.Start();
            // Bind has no guard of its own, so calling it again would add each handler a second
            // time.
            Bind();
        }

        /// <summary>
        /// Function to perform the Binding actions
        /// </summary>
        public void Bind()
        {
            //Subscribe and listen to windows resize event.
            Window.Instance.Resized += OnWindowResized;

            //Subscribe and listen to SSO change event
            settingsVM.SSOChangeEvent += SSOChangeEvent;

            //Receive the device status changes about Sensor Status .
            disposeBag.Add(NativeCallback<Callback>.RegisterBy(handle =>
            {
                // The registration step returns the handle only on success; returning null on
                // failure gives the unregister step nothing to release.
                bool ret = IoTSensor.RegisterSensorActivationCallback(handle, IntPtr.Zero);
                return (ret) ? handle : null;

            }).UnregisterBy(handle =>
            {
                // Runs when disposeBag is disposed. The null check covers a registration that
                // failed and returned null.
                if (handle != null)IoTSensor.UnregisterSensorActivationCallback(handle);
                return null;

            }).Subscribe(c => { 
                // Runs on each sensor-activation notification. It reads both sensor values again
                // instead of trusting the notification, then syncs each switch that exists.
                Logger.Start();
                bool value = settingsVM.GetSensorValue(IoTSensor.SensorType.SOUND);
                // Checked is written only when it differs, so a notification that matches the
                // shown state leaves the switch untouched.
                if (soundSensorSwitch != null && soundSensorSwitch?.Checked != value)
                {
                    soundSensorSwitch.Checked = value;
                }
               
                bool lightValue = settingsVM.GetSensorValue(IoTSensor.SensorType.LIGHT);
                if (lightSensorSwitch != null && lightSensorSwitch?.Checked != lightValue)
                {
                    lightSensorSwitch.Checked = lightValue;
                }
                Logger.End();
            }));
        }

        /// <summary>
        /// Invoked when Window is rezised. It will set the width and height of each items.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();

            // Both text boxes are non-null only while the not-registered view is shown, so this
            // branch choice follows whichever sub-view currently exists.
            if (textBox1 != null && textBox2 != null)
            {
                // In landscape the width follows the parent; in any other orientation it uses a
                // fixed width. The same rule is applied to every widget below.
                textBox1.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
                textBox2.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
            }
            else
            {
                // Each card is created together with its detail text, so a non-null card also
                // means its detail text box exists.
                if(soundSensorCard != null)
                {
                    soundSensorCard.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
                    soundsensordetail.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;

                }
                if (lightSensorCard != null)
                {
                    lightSensorCard.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
                    lightsensordetail.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;

                }
                // The divider exists only when location or owner text was shown, so it is checked
                // on its own.
                if (Hdivider != null)
                {
                    Hdivider.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;

                }
            }
            
            // Layout is null if a resize arrives before StartDelayedInit has built the UI.
            layout?.UpdateLayout();
        }

        private void UIInit()
        {
            Logger.Start();
            // Root vertical layout of 181 by 119 units with no spacing or padding; the two
            // sub-views are sized 179 by 119 to fit inside it.
            layout = SettingsUtil.GenerateLayout(LayoutTypes.Vertical, 0, Aligns.Left, new Padding { All = 0 }, 181, 119);
            layout.LayoutParam.WidthResizePolicy = SettingsLayoutStyle.WidthResizePolicy;
            layout.LayoutParam.HeightResizePolicy = SettingsLayoutStyle.HeightResizePolicy;

            // The divider goes in first; sub-views are added after it and removed again by the
            // Destroy methods, while the divider stays.
            AddDividertoLayout();

            //Check if we are registered to same account
            //If yes, create the registered TV layout
            if (SettingsUtil.IsTVRegisteredSameAccount() && SettingsUtil.IsAccountLoggedIn())
            {
                CreateRegisteredTVView();
            }
            else //else, we are not on same account
            {
                CreateNonRegisteredView();
            }

            // Called only on first build. UpdateUX rebuilds without calling it.
            layout.UpdateLayout();
        }

        /// <summary>
        /// This will add the divider that the separate the Sensor list(left) from Detail(right).
        /// </summary>
        private void AddDividertoLayout()
        {
            //Add our divider
            divider = new Divider("I_DividerV_Shadow")
            {
                UnitSize = VDivider.Size,
            };
            divider.LayoutParam.WidthResizePolicy = VDivider.WidthResizePolicy;
            divider.LayoutParam.HeightResizePolicy = VDivider.HeightResizePolicy;
            layout.Add(divider);
        }

        /// <summary>
        /// Invoked when SSO change Event fires.
        /// </summary>
        /// <param name="c"></param>
        void SSOChangeEvent(UserAccount c)
        {
            //no need for "isSigned" check. Only TV device account will work with SSO event
            if (SettingsUtil.IsTVRegisteredSameAccount())
            {
                // Moves focus out of the tab content, to the left or to the right for
                // right-to-left languages, before the views it holds are destroyed and rebuilt.
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                UpdateUX();
            }
        }

        /// <summary>
        /// Function to update the UX
        /// </summary>
        private void UpdateUX()
        {
            // Both destroy methods are null-checked, so calling both is safe whichever view
            // exists. The root layout then holds only the divider until one view is added back.
            DestroyRegisteredView();
            DestroyNoRegisteredView();

            //Check if we are registered to same account
            //If yes, create the registered TV layout
            if (SettingsUtil.IsTVRegisteredSameAccount() && SettingsUtil.IsAccountLoggedIn())
            {
                CreateRegisteredTVView();
            }
            else //else, we are not on same account
            {
                CreateNonRegisteredView();
            }
        }

        /// <summary>
        /// Function to create Registered TV view
        /// </summary>
        private void CreateRegisteredTVView()
        {
            // Linear column of 179 by 119 units with left, top and right padding. Children are
            // added in display order: sound block, light block, then location and owner info.
            registeredLayout = SettingsUtil.GenerateLayout(LayoutTypes.Linear,
                                                           0,
                                                           Aligns.Left,
                                                           new Padding { Left = 13, Top = 6, Right = 5 },
                                                           179,
                                                           119);
            registeredLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            registeredLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // The whole sound block (card, spacer, detail text, spacer) is skipped when the sensor
            // is unsupported, leaving the sound fields null.
            if (CommonUtility.IsSoundSensorSupport()) {
                // Name is set to the localized sensor name because ClickButton tells the two cards
                // apart by comparing Name with that same resource string.
                soundSensorCard = new SettingsListCard("C_SettingsListCard_02")
                {
                    Name = TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR,
                    MainText = TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR,
                    UnitSize = SettingsCard.Size
                };
                soundSensorCard.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;


                // The switch starts from the stored sensor value; after that, the native callback
                // and ClickButton keep it in sync.
                soundSensorSwitch = new Switch("C_Switch_01")
                {
                    Name = "soundSensorSwitch",
                    Checked = settingsVM.GetSensorValue(IoTSensor.SensorType.SOUND)
                };  
                // The focus-gained handlers find this switch as child 0 of ComponentArea, so it
                // must remain the first component added there.
                soundSensorCard.ComponentArea.Add(soundSensorSwitch);

                //Card event
                soundSensorCard.Execute += OnCardExecuteEvent;
                soundSensorCard.KeyEvent += OnCardKeyEvent;
                soundSensorCard.FocusGained += SoundSensorFocusGained;
                registeredLayout.Add(soundSensorCard);

                // Empty 60 by 2 layout used only as vertical spacing between the card and its
                // detail text.
                Layout blank = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.CenterHorizontal, null, 60, 2);
                registeredLayout.Add(blank);
                soundsensordetail = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 10,
                     GetSoundSensorDetail(),
                     Constant.T24, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
                soundsensordetail.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
                soundsensordetail.MinimumUnitSize = new UnitSize(100, 10);
                // Unlike OnWindowResized, which uses Fixed when not in landscape, the initial
                // non-landscape width here is FillToParent.
                soundsensordetail.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.FillToParent;
                registeredLayout.Add(soundsensordetail);

                Layout blank2 = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.CenterHorizontal, null, 60, 4);
                registeredLayout.Add(blank2);

            }


            // Same structure as the sound block. The light block has no trailing spacer, and its
            // handlers are wired to LightSensorFocusGained.
            if (CommonUtility.IsLightSensorSupport())
            {
                lightSensorCard = new SettingsListCard("C_SettingsListCard_02")
                {
                    Name = TextResources.TV_SID_ST_CCAUG_LIGHT_SENSOR,
                    MainText = TextResources.TV_SID_ST_CCAUG_LIGHT_SENSOR,
                    UnitSize = SettingsCard.Size
                };
                lightSensorCard.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;


                lightSensorSwitch = new Switch("C_Switch_01")
                {
                    Name = "lightSensorSwitch",
                    Checked = settingsVM.GetSensorValue(IoTSensor.SensorType.LIGHT)
                };
                lightSensorCard.ComponentArea.Add(lightSensorSwitch);

                //Card event
                lightSensorCard.Execute += OnCardExecuteEvent;
                lightSensorCard.KeyEvent += OnCardKeyEvent;
                lightSensorCard.FocusGained += LightSensorFocusGained;
                registeredLayout.Add(lightSensorCard);

                Layout blank = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.CenterHorizontal, null, 60, 2);
                registeredLayout.Add(blank);
                lightsensordetail = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 10,
                     GetLightSensorDetail(),
                     Constant.T24, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
                lightsensordetail.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
                lightsensordetail.MinimumUnitSize = new UnitSize(100, 10);
                lightsensordetail.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.FillToParent;
                registeredLayout.Add(lightsensordetail);

            }
            // Adds its widgets to registeredLayout, so it must run after registeredLayout is
            // created and before that layout is attached.
            CreateLocationAndOwnerInfo();

            //Finally add the registered layout
            layout.Add(registeredLayout);
        }

        /// <summary>
        /// Builds the sound detail text from space-joined parts: the base description, an optional
        /// card sentence with the sensor name put in for {0}, then a precondition sentence with the
        /// name from GetSTNameText put in. Texts A, B and C give "A B C", or "A C" when cards are
        /// unsupported. A missing resource adds an empty string but keeps its separating space.
        /// </summary>
        string GetSoundSensorDetail()
        {
            string text = SettingsUtil.GetRepDeviceTextResource("SID_CORE_CDJAN_SOUND_SENSOR_DETECT_SOUNDS");
            //add card
            if (CommonUtility.IsSensorCardSupport())
            {
                text = text + " " + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_CARD_BE_ADDED?.Replace("{0}",
                                                  TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR);
            }
            //precondition
            text = text + " " + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP?.Replace("{0}", SettingsUtil.GetSTNameText());
            return text;
        }
        /// <summary>
        /// Same assembly as GetSoundSensorDetail, using the light-sensor description and putting
        /// the light sensor name into the card sentence.
        /// </summary>
        string GetLightSensorDetail()
        {
            string text = SettingsUtil.GetRepDeviceTextResource("SID_CORE_CDJAN_ENABLE_LIGHT_SENSOR_DETECT_BRIGHTNESS");
            //add card
            if (CommonUtility.IsSensorCardSupport())
            {
                text = text + " " + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_CARD_BE_ADDED?.Replace("{0}",
                                                  TextResources.TV_SID_ST_CCAUG_LIGHT_SENSOR);
            }
            //precondition
            text = text + " " + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP?.Replace("{0}", SettingsUtil.GetSTNameText());
            return text;
        }
        /// <summary>
        /// Create Location and Owner Info
        /// </summary>
        void CreateLocationAndOwnerInfo()
        {
            // The location lookup uses an empty key. A null result leaves both the location name
            // and the owner text empty, so nothing is added.
            Location locationItem = settingsVM.GetLocationItem("");
            string locationName = locationItem?.Name ?? string.Empty;
            // If the user owns the location, the owner line is the localized text for the user.
            // Otherwise it stays empty here, and the next check may replace it.
            string ownerName = (locationItem?.PermissionType == LocationPermissionType.Owner) ? TextResources.DREAM_SAC_OPT_OWNER_C_YOU ?? "" : string.Empty;

            // When the user is not the owner but an owner name is known, that name is put into the
            // admin-owner text in place of "%s". With owner "Kim", a text "Owner: %s" becomes
            // "Owner: Kim".
            if (ownerName.IsNullOrEmpty() && locationItem?.OwnerName?.IsNullOrEmpty() == false)
            {
                ownerName = TextResources.DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN?.Replace("%s", locationItem?.OwnerName) ?? "";
            }

            Logger.Info("locationName: " + locationName + " OwnerName: " + locationItem?.OwnerName + " ownerText: " + ownerName);
            //There will be nothing or either one displayed.
            //If both not exists, block of code will just be ignored
            if (!locationName.IsNullOrEmpty() || !ownerName.IsNullOrEmpty())
            {
                Layout blank = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.CenterHorizontal, null, 60, 5);
                registeredLayout.Add(blank);
                Hdivider = new Divider("I_DividerH_Center")
                {
                    UnitSize = HDivider.Size,
                };
                Hdivider.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.FillToParent;
                Hdivider.LayoutParam.HeightResizePolicy = HDivider.HeightResizePolicy;
                registeredLayout.Add(Hdivider);
                Layout blank2 = SettingsUtil.GenerateLayout(LayoutTypes.Horizontal, 0, Aligns.CenterHorizontal, null, 60, 5);
                registeredLayout.Add(blank2);
            }

            //Create the location name text
            if (!locationName.IsNullOrEmpty())
            {
                // Location name is put into the resource text in place of {0}. The text box allows
                // two lines.
                locationInfo = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 100, 5,
                     SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CDAPR_LOCATION_OF")?.Replace("{0}" , locationName),
                     Constant.T24, 2, HorizontalAlignment.Begin, VerticalAlignment.Top);
                locationInfo.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
                locationInfo.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.FillToParent;
                registeredLayout.Add(locationInfo);
            }

            //Create the owner text
            if (!ownerName.IsNullOrEmpty())
            {
                // Owner text uses a single-line text box and a different color chip from the
                // location text.
                ownerInfo = SettingsUtil.CreateTextBox("C_TextBoxSingleLine_01", "QuavilorOneUI_400", 100, 5,
                     ownerName,
                     Constant.T24, 2, HorizontalAlignment.Begin, VerticalAlignment.Top);
                ownerInfo.ThemeColor["TextColor"].ColorChip = "CC_Point1100";
                ownerInfo.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.FillToParent;
                registeredLayout.Add(ownerInfo);
            }


        }


        /// <summary>
        /// Function to create NonRegistered view
        /// </summary>
        private void CreateNonRegisteredView()
        {
            //Create individual layout and items and add it to layout
            //Then we will add these individual layout to this.layout "VerticalLayout"
            notregisteredLayout = SettingsUtil.GenerateLayout(LayoutTypes.Linear,
                                                              0,
                                                              Aligns.Left,
                                                              new Padding { Left = 13, Top = 6, Right = 5 },
                                                              179,
                                                              119);
            // Fixed width and full parent height, matching the registered layout so switching
            // views keeps the same footprint.
            notregisteredLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            notregisteredLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // Bold heading of 154 by 7 units. Its width stays Fixed in every orientation, and
            // OnWindowResized does not touch it.
            TextBox topText = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_700", 154, 7,
                 TextResources.TV_SID_ST_CCNOV_REG_USE_SENSOR,
                 Constant.T44, 2, HorizontalAlignment.Begin, VerticalAlignment.Top);
            topText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            topText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            notregisteredLayout.Add(topText);
            
            Layout blank = SettingsUtil.GenerateLayout(LayoutTypes.Linear, 0, Aligns.Left, new Padding { All = 0 }, 60, 4);
            notregisteredLayout.Add(blank);

            textBox1 = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 154, 8,
                 TextResources.TV_SID_VC_CCAUG_SCAN_QR_CODE_USING_CAMERA_APP_MOBILE_DEVICE,
                 Constant.T28, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            textBox1.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            textBox1.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
            notregisteredLayout.Add(textBox1);

            // The second hint depends on sound sensor support: with it, the message about adding
            // sensors; without it, the routines message. Either has {0} replaced by the name from
            // GetSTNameText.
            textBox2 = SettingsUtil.CreateTextBox("C_TextBoxMultiLine_01", "QuavilorOneUI_400", 154, 12,
                 SettingsUtil.GetRepDeviceTextResource(CommonUtility.IsSoundSensorSupport() ? "SID_ST_MIX_CCDEC_AFTER_REG_APP_ADD_SOUND_LIGHT_SENSOR_MSG" : "SID_ST_NOV_AFTER_REG_APP_CREATE_ROUTINES")?.Replace("{0}", SettingsUtil.GetSTNameText()),
                 Constant.T28, 3, HorizontalAlignment.Begin, VerticalAlignment.Top);
            textBox2.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            textBox2.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.SizeRelativeToParent : ResizePolicyTypes.Fixed;
            notregisteredLayout.Add(textBox2);

            Layout blank2 = SettingsUtil.GenerateLayout(LayoutTypes.Linear, 0, Aligns.Left, new Padding { All = 0 }, 60, 4);
            notregisteredLayout.Add(blank2);
            //Create Image View
            //Image Box for the QR Code
            ImageBox qrImage = new ImageBox();
            // ImageBox is 50 by 50 units, while the PNG is generated at 400 by 400 pixels (50
            // times 8 in CreateQRCodeImage) and scaled with Fill.
            qrImage.ScaleType = ImageBox.ScaleTypes.Fill;
            qrImage.UnitSize = new UnitSize(50, 50);

            //Generate random number and byte string to be encoded in QR Code
            string UniqueNumByte = GenerateUniqueNum();
            //Create QR Code and save to OutputPath 
            CreateQRCodeImage(UniqueNumByte, 50, 50, Tizen.Applications.Application.Current.DirectoryInfo.Data + "sensor_QR.png");

            // This is set whether or not generation succeeded, because CreateQRCodeImage only logs
            // its failures.
            qrImage.ResourceUrl = Tizen.Applications.Application.Current.DirectoryInfo.Data + "sensor_QR.png";
            notregisteredLayout.Add(qrImage);

            layout.Add(notregisteredLayout);
        }

        /// <summary>
        /// Generate UniqueNumByte for registry QR
        /// </summary>
        private string GenerateUniqueNum()
        {
            // Both IDs stay empty when the vconf value is empty, and the query string is still
            // built with empty fields.
            string setupId = "";
            string mnId = "";
            // GetInt32 excludes the upper bound, so the value lies between 10000000 and 99999998
            // and always has eight digits.
            string uniqueNum = RandomNumberGenerator.GetInt32(10000000, 99999999).ToString();
            string vconfMnidKey = Vconf.GetString(SettingsConstant.VCONF_STRING_KEY_MNID_SETUP_ID);
            if (!vconfMnidKey.IsNullOrEmpty())
            {
                // The stored value must be JSON holding both mnId and setupId. Parse throws on
                // malformed text, and GetValue returns null for a missing key, so ToString would
                // then throw.
                JObject jObject = JObject.Parse(vconfMnidKey);
                mnId = jObject.GetValue("mnId").ToString();
                setupId = jObject.GetValue("setupId").ToString();
            }

            // Query string carrying the mnId, setupId, the Bluetooth adapter address and the
            // random eight-digit number. This string is the exact content encoded in the QR image.
            string uniqueNumByte = "https://qr.devicelink.example/?m=" +
                                    mnId +
                                    "&s=" + setupId +
                                    "&b=" + BluetoothAdapter.Address +
                                    "&pn=" + uniqueNum;

            return uniqueNumByte;
        }

        /// <summary>
        /// Create QR Code Image
        /// </summary>
        /// <param name="qrMessage">Message to Encode</param>
        /// <param name="width">Width of the image</param>
        /// <param name="height">Height of the image</param>
        /// <param name="qrOutputPath">Path to output the QR Code</param>
        private void CreateQRCodeImage(string qrMessage, int width, int height, string qrOutputPath)
        {
            Logger.Info("baseImage = " + qrOutputPath);

            try
            {
                // Byte encoding with medium error correction and QR version 7.
                QrConfiguration qRConfiguration = new QrConfiguration(QrMode.Byte, ErrorCorrectionLevel.Medium, 7);
                // Pixel size is eight times the given units, so the 50 by 50 call gives a 400 by
                // 400 PNG written to qrOutputPath.
                BarcodeImageConfiguration BarcodeImageConfiguration = new BarcodeImageConfiguration(width * 8, height * 8, qrOutputPath, BarcodeImageFormat.Png);
                BarcodeGenerator.GenerateImage(qrMessage, qRConfiguration, BarcodeImageConfiguration);
            }
            catch (Exception ex)
            {
                // Any exception is swallowed after logging, so the caller continues and the image
                // view shows whatever file is at the path.
                Logger.Error("Create QRCode Image Failed! Exception: " + ex.ToString());
            }
        }

        /// <summary>
        /// Sound Sensor Card focus gained
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SoundSensorFocusGained(object sender, EventArgs e)
        {
            // Speaks the card for text-to-speech only when the sender is a card with non-empty
            // MainText and a Switch as its first component.
            SettingsListCard card = sender as SettingsListCard;
            if (card != null)
            {
                Switch switch_ = card.ComponentArea?.GetChildAt(0) as Switch;
                if (!card.MainText.IsNullOrEmpty() && switch_ != null)
                {
                    // Checked is compared with true, so any other value is announced as unchecked.
                    string switchState = switch_.Checked == true ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    // Spoken text is name, description, precondition sentence and switch state
                    // joined by ", "; unlike the detail text, it leaves out the card sentence.
                    string text = TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR + ", "
                              + SettingsUtil.GetRepDeviceTextResource("SID_CORE_CDJAN_SOUND_SENSOR_DETECT_SOUNDS") + ", "
                              + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP?.Replace("{0}", SettingsUtil.GetSTNameText()) + ", "
                              + switchState;
                    TtsService.Instance.Play(text);
                }
            }
        }

        /// <summary>
        /// Light Sensor Card focus gained
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LightSensorFocusGained(object sender, EventArgs e)
        {
            
            // Same flow as SoundSensorFocusGained, using the light sensor name and description.
            SettingsListCard card = sender as SettingsListCard;
            if (card != null)
            {
                Switch switch_ = card.ComponentArea?.GetChildAt(0) as Switch;
                if (!card.MainText.IsNullOrEmpty() && switch_ != null)
                {
                    string switchState = switch_.Checked == true ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    string text = TextResources.TV_SID_ST_CCAUG_LIGHT_SENSOR + ", "
                              + SettingsUtil.GetRepDeviceTextResource("SID_CORE_CDJAN_ENABLE_LIGHT_SENSOR_DETECT_BRIGHTNESS") + ", "
                              + TextResources.COM_MAPP_SID_CORE_MIX_CDJAN_USE_SENSOR_STATUS_SERVICES_APP?.Replace("{0}", SettingsUtil.GetSTNameText()) + ", "
                              + switchState;
                    TtsService.Instance.Play(text);
                }
            }
        }

        /// <summary>
        ///  Invoked when the Card's Execute event is fired (e.g. user click).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnCardExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            //this is the name of the button
            //so that we will be able to know what button
            //the user are trying to click
            SettingsListCard card = sender as SettingsListCard;
            // Card Name holds the localized sensor name set at creation, which ClickButton uses to
            // pick the sensor.
            if (card != null)
            {
                ClickButton(card.Name);
            }
        }

        /// <summary>
        /// Invoked when pressing the Enter key (keyboard) or Finger Snap (air jesture)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        bool OnCardKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled, and only the Return key; everything else returns
            // false so the event propagates.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    SettingsListCard card = source as SettingsListCard;
                    if (card != null)
                    {
                        Location locationItemTest = settingsVM.GetLocationItem("");
                        // Admin-level permission shows a control-only popup anchored to the card
                        // instead of toggling. ClickButton repeats this check for Execute events.
                        if (locationItemTest?.PermissionType == LocationPermissionType.Admin)
                        {
                            new InfoPopup(source as View, InfoPopupType.ControlOnlyPermission).Activate();
                        }
                        else
                        {
                            ClickButton(card.Name);
                        }
                        // Returns true once a card has handled Return, whether it showed the popup
                        // or toggled, so the key is consumed.
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Inner function that handles all of the button clickings.
        /// </summary>
        /// <param name="buttonName"></param>
        private void ClickButton(string buttonName)
        {
            
            Logger.Error("buttonName: " + buttonName);


            Location locationItem = settingsVM.GetLocationItem("");
            Logger.Info($"locationItem: {locationItem} locationItem?.PermissionType: {locationItem?.PermissionType} Name:  {locationItem?.Name}");
            // Admin permission blocks any toggle and anchors the popup to the currently focused
            // view. A null location falls through and allows the toggle.
            if (locationItem != null && locationItem.PermissionType == LocationPermissionType.Admin)
            {
                new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.ControlOnlyPermission).Activate();
                return;
            }
            else
            {
                // Any name other than the sound sensor's falls into the light branch, so this
                // method relies on being called only with one of the two card names.
                if (buttonName.Equals(TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR))
                {
                    // The sound sensor toggles only while the microphone is on; otherwise a
                    // microphone-off popup names the sound sensor and the switch keeps its state.
                    if (CommonUtility.IsMicOn())
                    {
                        // The switch is flipped first, and its new state is what is stored, so
                        // screen and stored value change together. The value is passed by ref as
                        // SetSensorValue requires.
                        soundSensorSwitch.Checked = !soundSensorSwitch.Checked;
                        bool soundValue = soundSensorSwitch.Checked;
                        settingsVM.SetSensorValue(IoTSensor.SensorType.SOUND, ref soundValue);
                        // Speaks the state read back from the switch after the change.
                        var text = (soundSensorSwitch.Checked == true) ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                        TtsService.Instance.Play(text);

                    }
                    else
                    {
                        new InfoPopup(FocusManager.Instance.GetCurrentFocusView(), InfoPopupType.MicrophoneTurendOff, TextResources.TV_SID_ST_CCAUG_SOUND_SENSOR).Activate();
                    }

                }
                else
                {
                    // The light sensor has no precondition check and always toggles when reached.
                    lightSensorSwitch.Checked = !lightSensorSwitch.Checked;
                    bool lightValue = lightSensorSwitch.Checked;
                    settingsVM.SetSensorValue(IoTSensor.SensorType.LIGHT, ref lightValue);
                    string text = (lightSensorSwitch.Checked == true) ? TextResources.COM_TV_SID_CHECKED : TextResources.COM_TV_SID_UNCHECKED;
                    TtsService.Instance.Play(text);
                }
            }
        }

        /// <summary>
        /// It will handle the destroy when the follow TV is selected.
        /// </summary>
        private void DestroyRegisteredView()
        {
            if (registeredLayout != null)
            {

                // Removed from the root layout before disposal so the root no longer references
                // it.
                layout.Remove(registeredLayout);
                SettingsUtil.DisposeAndErase(ref registeredLayout);
                // Child references are cleared so OnWindowResized, the sensor callback and
                // DoAutomaticFocus treat the registered widgets as gone.
                soundSensorCard = null;
                soundSensorSwitch = null;
                soundsensordetail = null;
                lightSensorCard = null;
                lightSensorSwitch = null;
                lightsensordetail = null;
                Hdivider = null;
                locationInfo = null;
                ownerInfo = null;
            }
        }

        /// <summary>
        /// It will handle the destroy when not registered.
        /// </summary>
        private void DestroyNoRegisteredView()
        {
            //Destroy the no registered Layout
            if (notregisteredLayout != null)
            {
                layout.Remove(notregisteredLayout);
                SettingsUtil.DisposeAndErase(ref notregisteredLayout);
                // Clearing these makes OnWindowResized switch to its registered-view branch.
                textBox1 = null;
                textBox2 = null;
            }
        }

        /// <summary>
        /// Returns true in every case. With the registered view and a sound card, focus goes to
        /// that card; otherwise focus moves right, or left for right-to-left languages, which
        /// mirrors the direction used in SSOChangeEvent.
        /// </summary>
        public bool DoAutomaticFocus()
        {
            //Check if the current registered TV
            //if true, always focus to tv status
            if (SettingsUtil.IsTVRegisteredSameAccount() && soundSensorCard != null)
            {
                FocusManager.Instance.SetCurrentFocusView(soundSensorCard);
            }
            else //if not registered, focus on earth icon
            {
                FocusManager.Instance.MoveFocus(CultureInfo.CurrentCulture.TextInfo.IsRightToLeft ? View.FocusDirection.Left : View.FocusDirection.Right);
            }

            return true;
        }

        /// <summary>
        /// Dispose (exit) function
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposing the bag unregisters the native sensor callback before any widget
                    // is disposed, so the callback no longer touches the switches.
                    disposeBag.Dispose();
                    Window.Instance.Resized -= OnWindowResized;

                    // Handlers are detached from each card before it is disposed.
                    if (soundSensorCard != null)
                    {
                        soundSensorCard.Execute -= OnCardExecuteEvent;
                        soundSensorCard.KeyEvent -= OnCardKeyEvent;
                        soundSensorCard.FocusGained -= SoundSensorFocusGained;
                        SettingsUtil.DisposeAndErase(ref soundSensorCard);
                    }
                    if (lightSensorCard != null)
                    {
                        lightSensorCard.Execute -= OnCardExecuteEvent;
                        lightSensorCard.KeyEvent -= OnCardKeyEvent;
                        lightSensorCard.FocusGained -= LightSensorFocusGained;
                        SettingsUtil.DisposeAndErase(ref lightSensorCard);
                    }
                    // Unsubscribing is needed because the view-model is a shared instance that
                    // would otherwise keep this tab alive and keep calling into it.
                    settingsVM.SSOChangeEvent -= SSOChangeEvent;
                    SettingsUtil.DisposeAndErase(ref divider);
                    SettingsUtil.DisposeAndErase(ref Hdivider);
                    // Removes and disposes whichever sub-view remains and clears its child fields,
                    // before the root layout itself is disposed.
                    DestroyNoRegisteredView();
                    DestroyRegisteredView();
                    SettingsUtil.DisposeAndErase(ref layout);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose (exit) function 
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup, then tells the garbage collector that no finalization is
            // needed for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
