/*
 * Builds a settings card for one camera device: a top tile with the device name and icon, followed
 * by one row per notification sensor that the device reports. Each row has a divider and a tile
 * holding an on/off switch. OnBindItemData stores the device and rebuilds the rows. The rows are
 * built from two bit masks read from the camera interface: one for the sensor types and one for
 * their current values. Selecting a row flips its switch, asks the camera interface to apply the
 * change, and flips the switch back if the request fails. The card's unit height is kept in
 * cardHeight, which grows as rows are added and is reset when they are removed.
 */
using System;
using System.Threading.Tasks;
using System.Text;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Vector2 = Tizen.NUI.Vector2;

using RendaVan.SettingsViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using Common = RendaVan.Common;

using MimeVex.Settings.Style;
using MimeVex.Settings.Utility;
using MimeVex.Utility;
using MimeVex.ExtraService;

using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.STComponent.Popups;
using TextResources = SmartThingsAppResources.TextResources;
using Tizen.TV.GarvaVel;
using System.Collections.Generic;

namespace MimeVex.Settings.SettingsComponent.CustomCard
{
    /// <summary>
    /// The notification settings item card (using Spacing).
    /// </summary>
    internal class NotiPushCameraCard : SettingsListCard
    {
        /// <summary>
        /// Card binded item data.
        /// </summary>
        private object deviceData;

        /// <summary>
        /// Top tile showing the bound device's name and icon; its focus and key events only
        /// announce text or show a popup.
        /// </summary>
        private TextTileSingleLine deviceTile;


        /// <summary>
        /// Interface for the bound camera, fetched again on each rebuild; a null value means no
        /// switch change is sent.
        /// </summary>
        private ICamera caminterface;
        /// <summary>
        /// Divider containers and their dividers, kept so DestroySensorTiles can unparent and
        /// dispose them.
        /// </summary>
        private List<View> listtobeDisposed = new List<View>();
        /// <summary>
        /// Sensor tiles and their switches are added in the same step, so equal indexes in
        /// sensorTiles and switches refer to the same row.
        /// </summary>
        private List<TextTileSingleLine> sensorTiles = new List<TextTileSingleLine>();
        private List<Switch> switches = new List<Switch>();
        /// <summary>
        /// Unit height of the card: 13 for the device tile alone, plus 1 for each divider and 13
        /// for each sensor tile. For example, two sensors give 13 + 2 × (1 + 13) = 41.
        /// </summary>
        private int cardHeight = 13;
        public NotiPushCameraCard() : base("C_SettingsListCard_03")
        {
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            Focusable = false;

            // The device name and icon are placeholders here and are replaced in
            // UpdateDeviceNameAndIcon once data is bound.
            deviceTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "PushDevice",
                MainImageResourceURL = GlobalImageResourceManager.GetDefaultIconPath(),
                UnitSize = SettingsCard.Size,
                MinimumUnitSize = SettingsCard.MinimumSize,
                MaximumUnitSize = SettingsCard.MaximumSize,
                CheckBoxVisibility = false,
                SubText1Visibility = false,
                MainText = "DummyDevice",
                CornerRadius = new Vector4(16, 16, 16, 16),
                Focusable = true,
            };
            deviceTile.LayoutParam.WidthResizePolicy = SettingsCard.WidthResizePolicy;
            deviceTile.LayoutParam.HeightResizePolicy = SettingsCard.HeightResizePolicy;
            BaseLayout.Add(deviceTile);

            deviceTile.FocusGained += DeviceTileFocusGained;
            deviceTile.KeyEvent += DeviceTileKeyEvent;
            deviceTile.Execute += DeviceTileExecute;
            // Applies the initial height of 13 before any data is bound.
            UpdateCard();
        }

        private void DeviceTileFocusGained(object sender, EventArgs e)
        {
            // Reads the tile's text followed by the checkbox phrase through text-to-speech.
            if (deviceTile?.Name.Equals("PushDevice") ?? false)
            {
                StringBuilder str = new StringBuilder();
                str.Append(deviceTile.MainText).Append(TextResources.Resources.COM_TV_SID_CHECKBOX);
                MimeVex.ExtraService.TtsService.Instance.Play(str.ToString());
            }
        }

        private bool DeviceTileKeyEvent(object source, View.KeyEventArgs e)
        {

            // Only key-down events are handled; key-up and other keys return false so the event
            // keeps propagating.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    this.OnDeviceTileClick(source);
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back moves focus out of the card toward the left, or toward the right when
                    // the current culture reads right to left.
                    FocusManager.Instance.MoveFocus(System.Globalization.CultureInfo.CurrentCulture.TextInfo
                                    .IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                                                                                                            
                    return true;
                }
            }
            return false;
        }
        private void DeviceTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            this.OnDeviceTileClick(sender);
        }

        private void OnDeviceTileClick(object source)
        {
            // The device tile has no action of its own; it only shows an info popup when
            // notifications are globally turned off.
            if (!NotificationManager.Instance.Option)
            {
                new InfoPopup(source as View, InfoPopupType.SettingsNotiOff).Activate();
            }
        }

        /// <summary>
        /// Rows are destroyed before new ones are created, so binding again replaces the sensor
        /// rows instead of adding more.
        /// </summary>
        private void UpdateCameraCard()
        {
            deviceTile.Focusable = false;
            UpdateDeviceNameAndIcon();
            DestroySensorTiles();
            CreateSensorTiles();
            
            UpdateCard();
            Logger.End();

        }

        private void UpdateDeviceNameAndIcon()
        {
            // A null device or a data object of another type sets the text to null; the icon is
            // replaced only when an animation icon exists.
            deviceTile.MainText = (deviceData as Device)?.Name;
            if ((deviceData as Device)?.IconInfo?.Icons?.AnimationIcon != null)
            {
                deviceTile.MainImageResourceURL = (deviceData as Device)?.IconInfo?.Icons?.AnimationIcon;
            }
        }

        private void DestroySensorTiles()
        {
            // Each view is unparented before it is disposed, so the layout holds no references to
            // disposed views.
            listtobeDisposed?.ForEach((item) => { item?.Unparent(); SettingsUtil.DisposeAndErase(ref item); });
            listtobeDisposed?.Clear();

            // Switches are disposed before the tiles whose component area contains them.
            switches?.ForEach((item) => { item?.Unparent(); SettingsUtil.DisposeAndErase(ref item); });
            switches?.Clear();

            // Handlers are detached before disposal so events from a disposed tile cannot reach
            // this card.
            sensorTiles?.ForEach((item) => { item.FocusGained -= SensorTileFocusGained; item.KeyEvent -= SensorTileKeyEvent; item.Execute -= SensorTileExecute; item?.Unparent(); SettingsUtil.DisposeAndErase(ref item); });
            sensorTiles?.Clear();

            
            cardHeight = 13;
            UpdateCard();
        }

        private void CreateSensorTiles()
        {

            // A null device id is passed through when the bound data is not a Device.
            caminterface = SettingsViewModel.GetInstance().GetCameraInterface((deviceData as Device)?.DeviceId);

            if (null != caminterface)
            {
                int noti_val = caminterface.NotificationValue;
                int noti_type = caminterface.NotificationType;
                Logger.Error($"**** Type {noti_type} Value {noti_val}");

                // Bits 0 to 3 are checked in order. noti_type & (1 << i) gives only the value of
                // that bit, so an arm matches only when a CameraNotiType value equals that single
                // bit. For example, noti_type = 5 gives 1, 0, 4 and 0. Unset bits or unmatched
                // bits fall to "Empty" and create no tile.
                if (0 != noti_type)
                {
                    for(int i=0; i<4; i++)
                    {
                        // The value passed in is the same bit of noti_val, which is nonzero when
                        // that sensor is on. The switch expression returns the id only so it can
                        // be logged.
                        string sensor_title = (noti_type & (1 << i)) switch
                        {
                            (int)CameraNotiType.Motion => CreateSensorTile("Motion",    noti_val & (1 << i)),
                            (int)CameraNotiType.Sound  => CreateSensorTile("Sound",     noti_val & (1 << i)),
                            (int)CameraNotiType.Person => CreateSensorTile("Person",    noti_val & (1 << i)),
                            (int)CameraNotiType.Ring   => CreateSensorTile("Ring",      noti_val & (1 << i)),
                            _ =>  "Empty"
                        };
                        Logger.Info("Sensor Type " + sensor_title);
                    }
                }
            }

            
        }
        /// <summary>
        /// Adds a divider and then the tile, increasing cardHeight by 14 in total, and relays out
        /// the card after each of the two additions.
        /// </summary>
        private string CreateSensorTile(string id, int val)
        {
            AddHDividertoLayout(BaseLayout);
            var propertyMapping = new Dictionary<string, object>() {
                { "UnitSizeWidth" , 1 },
                { "UnitSizeHeight" , 1 }
             };

            var sensorTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = id,
                UnitSize = SettingsCard.Size,
                MinimumUnitSize = SettingsCard.MinimumSize,
                MaximumUnitSize = SettingsCard.MaximumSize,
                MainText = id + " Sensor",
                CheckBoxVisibility = false,
                SubText1Visibility = false,
                MainImageResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_settings_sublistdot.svg"),
                MainImagePropertyMap = propertyMapping,
                InfoAreaItemGap = 2,
                CornerRadius = new Vector4(16, 16, 16, 16),
                InfoAreaPadding = new Padding() { Left = 11, Top = 0, Bottom = 0, Right = 3 },
                Focusable = true,
            };

            sensorTile.LayoutParam.WidthResizePolicy = SettingsCard.WidthResizePolicy;
            sensorTile.LayoutParam.HeightResizePolicy = SettingsCard.HeightResizePolicy;
            // The overlay colour is set only when the tile exposes a MainImage element.
            var mainImage = sensorTile.GetElement("MainImage") as ImageBox;
            if (mainImage != null)
            {
                mainImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
            }
            var sensorSwitch = new Switch("C_Switch_01")
            {
                Name = id
            };
            sensorTile.ComponentAreaUnitSize = new UnitSize(5, 5);
            // The switch must be the first child of ComponentArea, because SensorTileFocusGained
            // reads it through GetChildAt(0).
            sensorTile.GetElement("ComponentArea").Add(sensorSwitch);
            sensorSwitch.Checked = val > 0 ? true : false;
            sensorTile.FocusGained += SensorTileFocusGained;
            sensorTile.KeyEvent += SensorTileKeyEvent;
            sensorTile.Execute += SensorTileExecute;
            sensorTile.UpdateLayout();
            // The switch and the tile are appended together so that their indexes stay paired for
            // OnSensorClick.
            switches.Add(sensorSwitch);
            sensorTiles.Add(sensorTile);
            cardHeight += 13;
            BaseLayout.Add(sensorTile);
            UpdateCard();
            return id;
        }
        private void AddHDividertoLayout(Layout parent)
        {
            // Container that holds a horizontal divider, indented by its padding (14 on the left,
            // 3 on the right).
            var layout1_2_1 = new Layout(LayoutTypes.HorizontalLayout)
            {
                Name = "layout_1_2_2",
                BackgroundColor = Color.Transparent,
                UnitSize = new UnitSize(50, 1),
                MinimumUnitSize = new UnitSize(50, 1),
                MaximumUnitSize = new UnitSize(100, 1),
            };

            layout1_2_1.LayoutParam.ItemGap = 0;
            layout1_2_1.LayoutParam.Padding = new Padding { Left = (2 * 7), Top = 0, Bottom = 0, Right = 2 + 1 };
            layout1_2_1.LayoutParam.Align = Aligns.Left;
            layout1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            layout1_2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            var dividerH = new Divider("I_DividerH_Center")
            {
                UnitSize = new UnitSize(33, 1),
                MinimumUnitSize = new UnitSize(33, 1),
                MaximumUnitSize = new UnitSize(83, 1)
            };
            dividerH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            dividerH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout1_2_1.Add(dividerH);
            listtobeDisposed.Add(layout1_2_1);
            listtobeDisposed.Add(dividerH);
            parent.Add(layout1_2_1);
            cardHeight++;
            UpdateCard();
        }

        private void SensorTileFocusGained(object sender, EventArgs e)
        {
            var tile = sender as TextTileSingleLine;
            StringBuilder tts_str = new StringBuilder();
            tts_str.Append(deviceTile.MainText).Append(TextResources.Resources.COM_TV_SID_CHECKBOX);
            // The announcement is the device name, the checkbox phrase, the switch state, and the
            // tile text. A missing switch is read as unchecked.
            if ((tile?.GetElement("ComponentArea").GetChildAt(0) as Switch)?.Checked ?? false)
            {
                tts_str.Append(TextResources.Resources.COM_TV_SID_CHECKED);
            }
            else
            {
                tts_str.Append(TextResources.Resources.COM_TV_SID_UNCHECKED);
            }
            tts_str.Append(" ").Append(tile?.MainText);
            MimeVex.ExtraService.TtsService.Instance.Play(tts_str.ToString());
        }

        private bool SensorTileKeyEvent(object source, View.KeyEventArgs e)
        {

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    this.OnSensorClick(source);
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    FocusManager.Instance.MoveFocus(System.Globalization.CultureInfo.CurrentCulture.TextInfo
                                    .IsRightToLeft ? View.FocusDirection.Right : View.FocusDirection.Left);
                                                                                                            
                    return true;
                }
            }
            return false;
        }
        private void SensorTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            this.OnSensorClick(sender);
        }

        /// <summary>
        /// Checks run in this order: network availability first, then the global notification
        /// option. Either one stops the click with a toast or a popup before any switch changes.
        /// </summary>
        private void OnSensorClick(object source)
        {
            if (false == Common.CommonUtility.IsNetworkAvailable())
            {
                ToastPopup.Instance.Show(TextResources.Resources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }
            if (!NotificationManager.Instance.Option)
            {
                new InfoPopup(source as View, InfoPopupType.SettingsNotiOff).Activate();
                return;
            }
            if (false == sensorTiles.IsNullOrEmpty())
            {
                // The row is matched by Name, which is the sensor id, and its index is used for
                // the parallel switches list.
                int selectedIdx = sensorTiles.FindIndex(item => (source as TextTileSingleLine)?.Name == item.Name);

                Logger.Info("Selected Idx is " + selectedIdx.ToString() + "Name is " + (source as TextTileSingleLine)?.Name);
                if (-1 != selectedIdx)
                {
                    // The switch is flipped before the request is sent. SetNotificationValue flips
                    // it back if the request reports failure.
                    switches[selectedIdx].Checked = !switches[selectedIdx].Checked;
                    Logger.Info("Selected Idx is " + selectedIdx.ToString());

                    // The switch name is the id given in CreateSensorTile, which maps back to the
                    // enum value to send.
                    CameraNotiType type = switches[selectedIdx].Name switch
                    {
                        "Motion" => CameraNotiType.Motion,
                        "Sound" => CameraNotiType.Sound,
                        "Person" => CameraNotiType.Person,
                        "Ring" => CameraNotiType.Ring,
                    };

                    SetNotificationValue(type, switches[selectedIdx]);

                    // Announces the switch state that was just set locally.
                    string tts = switches[selectedIdx].Checked ? TextResources.Resources.COM_TV_SID_CHECKED : TextResources.Resources.COM_TV_SID_UNCHECKED;
                    MimeVex.ExtraService.TtsService.Instance.Play(tts);
                }
            }
        }
        /// <summary>
        /// Sends the switch's current state for one notification type and returns the result. It
        /// returns null, with nothing sent, when no camera interface was found.
        /// </summary>
        private async Task<CameraNotificationResult> SetNotificationValue(CameraNotiType noti, Switch sensorSwitch)
        {
            Logger.Info(String.Format(" notiType {0} val {1} ",noti, sensorSwitch.Checked));
            if (null != caminterface)
            {
                CameraNotificationResult result = await caminterface.SetNotificationAsync(noti, sensorSwitch.Checked);
                if(false == result.IsSuccess)
                {
                    // Restores the switch to its state before the click, so the UI matches the
                    // device when the change is rejected.
                    sensorSwitch.Checked = !sensorSwitch.Checked; // toggle
                }
                Logger.Info("REsult of Settng noti is  = " + result.IsSuccess.ToString());
                return result;
            }
            Logger.Error("Cam Interface not Available");
            return null; 
        }

        /// <summary>
        /// Null data is logged and ignored, leaving the earlier device and rows in place.
        /// </summary>
        public void OnBindItemData(object data)
        {
            Logger.Start();

            if (data == null)
            {
                Logger.Error("NULL data is passed");
                return;
            }

            deviceData = data;
            Logger.Info($"deviceData: {deviceData}");

            UpdateCameraCard();
            // The rows have already updated the height through UpdateCard; this sets the final
            // value again.
            UnitSizeHeight = cardHeight;

            Logger.End();
        }


        /// <summary>
        /// Called after every change to cardHeight, so the card's unit height follows the rows as
        /// they are added or removed.
        /// </summary>
        public void UpdateCard()
        {
            UnitSizeHeight = cardHeight;
            this.UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Sensor rows are removed first; then the device tile's handlers are detached and the
            // tile is disposed before the base class is disposed.
            DestroySensorTiles();
            deviceTile.FocusGained -= DeviceTileFocusGained;
            deviceTile.KeyEvent -= DeviceTileKeyEvent;
            deviceTile.Execute -= DeviceTileExecute;
            SettingsUtil.DisposeAndErase(ref deviceTile);
            base.Dispose(type);
        }
    }
}
