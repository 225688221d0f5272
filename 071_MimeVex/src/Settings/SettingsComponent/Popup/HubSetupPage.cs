/*
 * Drives a hub onboarding popup. It first lets the user pick a location and a room from two
 * dropdowns, then starts onboarding through the shared SettingsViewModel, and turns its HubUpdated
 * reports into failure, download, progress and success screens. The two buttons have no fixed
 * role: each click is dispatched on the button's current label, and SetFocus and OnHubUpdated also
 * read that label to tell which screen is showing. The dropdowns' Name properties hold the chosen
 * location and room IDs, which StartOnboardingAsync sends to the view model. CreatePopupComponent
 * builds the views before AddEventHandlers subscribes to them, and Destroy detaches every handler
 * before deactivating the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MimeVex.Utility;
using MimeVex.Settings.Utility;
using MimeVex.Settings.Style;
using MimeVex.STComponent.Popups;
using MimeVex.Settings.Style;
using ZenlaLix;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using TextResources = SmartThingsAppResources.TextResources;
using RendaVan.SettingsViewModel;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using static Tizen.NUI.BaseComponents.View;
using static Tizen.TV.FLUX.Component.ListBase;
using static Tizen.TV.FLUX.Component.Component;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>
    /// This popup will be handle all in Hub Onboarding.
    /// </summary>
    public class HubSetupPage : SettingsPopupBase
    {
        private PopupBottom popupBottom;
        /// <summary>
        /// The view given to the constructor, kept so it can be passed as the first argument of the
        /// InfoPopup shown when the user picks Later.
        /// </summary>
        private View tobepassedtoUsingHubSetup;
        private Layout panel;
        private ListOption roomListOption;
        private ListOption locationListOption;
        /// <summary>
        /// Locations in the same order as the location list option's items, so a list index picks
        /// the matching Location. Locations with empty names are left out of both.
        /// </summary>
        private List<Location> locationItems;
        /// <summary>
        /// Rooms of the currently chosen location. SetRoomListOption keeps this list index-aligned
        /// with the room list option's items after it filters out empty names and the no-room
        /// placeholder.
        /// </summary>
        private List<Room> roomItems;
        /// <summary>
        /// Row that holds the location and room columns side by side. Once those columns are
        /// removed, it holds the loading spinner or the success animation instead.
        /// </summary>
        private Layout customArea;
        private Layout locationCustomArea;
        private Layout roomCustomArea;
        private ButtonDropDown locationDropdown;
        private ButtonDropDown roomDropdown;
        private Layout buttonLayout;
        private ButtonBasicText buttonLeft, buttonRight;
        private TextBox detailsText;
        /// <summary>
        /// Loading spinner shown while progress reports arrive; null whenever no spinner is on
        /// screen.
        /// </summary>
        private Loading settingSmartThingsHub;
        /// <summary>
        /// None until onboarding starts, OnBoarding while codes are reported, back to None on
        /// failure, and Initialized on success. OnKeyEvent and the Cancel popup flag read it.
        /// </summary>
        private HubStates hubState;
        /// <summary>
        /// Number of buttons currently in buttonLayout: 2 while buttonRight is present, 1 after it
        /// is removed. It is checked before buttonRight is removed or re-added, so neither step
        /// happens twice.
        /// </summary>
        private int buttonCount;
        private FrameImageBox onboardingSuccessIcon;

        /// <summary>
        /// Location-to-rooms map from the view model. Its keys feed the location list and its
        /// values feed the room list.
        /// </summary>
        private Dictionary<Location, List<Room>> rooms;
        private SettingsViewModel settingsVM;

        public HubSetupPage(View component) : base(component)
        {
            tobepassedtoUsingHubSetup = component;            
        }

        protected override void CreatePopupComponent()
        {
            // CreatePopup must run before AddEventHandlers, because the handlers attach to the
            // dropdowns and list options that CreatePopup creates.
            hubState = HubStates.None;   
            settingsVM = SettingsViewModel.GetInstance();
            CreatePopup();
            // popupBottom already holds the selection panel through AddToCustom, so adding it here
            // puts the whole tree on screen.
            popupLayout.Add(popupBottom);
            popupLayout.UpdateLayout();
            AddEventHandlers();
        }

        /// <summary>
        /// Every subscription here has a matching removal in RemoveEventHandlers. The HubUpdated
        /// subscription on the shared view model is what lets hub reports reach this page.
        /// </summary>
        private void AddEventHandlers() 
        {
            this.locationListOption.KeyEvent += this.OnListOptionKeyEvent;
            this.locationListOption.ItemClickEvent += OnLocationListOptionItemClickEvent;
            this.roomListOption.KeyEvent += this.OnListOptionKeyEvent;            
            this.roomListOption.ItemClickEvent += OnRoomListOptionItemClickEvent;            
            locationDropdown.StateChangedEvent += this.OnLocationStateChangedEvent;
            locationDropdown.Execute += this.OnLocationDropdownExecute;            
            roomDropdown.StateChangedEvent += this.OnRoomStateChangedEvent;
            roomDropdown.Execute += this.OnRoomDropdownExecute;
            settingsVM.HubUpdated += OnHubUpdated;            
            popupLayout.KeyEvent += this.OnKeyEvent;
        }

        /// <summary>
        /// Back or Exit pressed during onboarding starts StopOnboardingAsync without awaiting it,
        /// closes the popup and returns true to consume the key. In any other state, for other
        /// keys, or on key release, it returns false and leaves the key unhandled here.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            Logger.Start();
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        if (hubState == HubStates.OnBoarding)
                        {
                            Logger.Info("StopOnboardingAsync");
                            settingsVM.StopOnboardingAsync();
                            Destroy();
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        protected override void SetFocus()
        {
            // Focus is chosen by the left button's label, because the label records which screen
            // is shown. On Next, Cancel and Close the left button gets focus; on Retry the right
            // button gets it.
            if (buttonLeft.Text.Equals(TextResources.Resources.COM_BUTTON_NEXT))
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(buttonLeft);
            }
            else
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(buttonLeft.Text == TextResources.Resources.COM_SID_CANCEL_ABBR_6 || buttonLeft.Text == TextResources.Resources.COM_SID_CLOSE ? buttonLeft : buttonRight);
            }
        }     
        
        /// <summary>
        /// Reaching the NormalFocused state toggles the location list, the same way Execute does.
        /// </summary>
        private void OnLocationStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            if (e.StateName.Equals("NormalFocused"))
            {
                ActionLocationDropdownExecute();
            }          
        }
        
        private void OnLocationDropdownExecute(object sender, ExecuteEventArgs e)
        {            
            Logger.Start();
            ActionLocationDropdownExecute();
        }

        /// <summary>
        /// The list only toggles when it holds more than one item. With zero or one location there
        /// is nothing else to pick, so the list stays closed and an error is logged.
        /// </summary>
        private void ActionLocationDropdownExecute()
        {
            Logger.Start();
            if (locationDropdown.GetListOption().NumOfItem > 1)
            {
                ListOptionVisibleState = !ListOptionVisibleState;
            }
            else
            {
                Logger.Error("There are no items in button dropdown.");
            }
        }

        /// <summary>
        /// Room counterpart of the location focus handler: reaching NormalFocused toggles the room
        /// list.
        /// </summary>
        private void OnRoomStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            Logger.Info("STate is " + e.StateName);
            if (e.StateName.Equals("NormalFocused"))
            {
                ActionRoomDropdownExecute();
            }
        }

        private void OnRoomDropdownExecute(object sender, ExecuteEventArgs e)
        {
            Logger.Start();
            ActionRoomDropdownExecute();
        }

        /// <summary>
        /// Same rule as the location dropdown: with one room or none, the room list never opens.
        /// </summary>
        private void ActionRoomDropdownExecute()
        {
            Logger.Start();
            if (roomDropdown.GetListOption().NumOfItem > 1)
            {
                RoomListOptionVisibleState = !RoomListOptionVisibleState;
            }
            else
            {
                Logger.Error("There are no items in button dropdown.");
            }
        }

        /// <summary>
        /// Returns the position in locationItems of the location with the given ID, or 0 when none
        /// matches, so an unknown or stale ID falls back to the first location. For example, with
        /// IDs [a, b, c], "b" gives 1 and "z" gives 0.
        /// </summary>
        private int GetLocationIndex(string locationID)
        {
            int numOfIndex = locationItems.FindIndex(item => locationID == item.LocationId);
            if (numOfIndex == -1)
            {
                Logger.Info("return 0. locationID: " + locationID);
                return 0;
            }
            return numOfIndex;
        }

        /// <summary>
        /// Same lookup over roomItems, so the result refers to the rooms of whichever location
        /// SetRoomListOption last loaded.
        /// </summary>
        private int GetRoomIndex(string roomID)
        {
            int numOfIndex = roomItems.FindIndex(item => roomID == item.RoomId);
            if (numOfIndex == -1)
            {
                Logger.Info("return 0. roomID: " + roomID);
                return 0;
            }
            return numOfIndex;
        }

        /// <summary>
        /// The getter reports whether the location list is visible. Opening the list moves its
        /// focus to the currently selected item; closing it returns focus to the dropdown button
        /// and refreshes the button's layout.
        /// </summary>
        private bool ListOptionVisibleState
        {
            get
            {
                return locationListOption.Visibility;
            }
            set
            {
                if (value)
                {
                    Logger.Info("List option show");
                    locationDropdown.ShowListOption();
                    locationDropdown.ListOptionFocusedItemIndex = locationListOption.SelectItemIndex;
                }
                else
                {
                    Logger.Info("List option hide");
                    locationDropdown.HideListOption();
                    FocusManager.Instance.SetCurrentFocusView(locationDropdown);
                    locationDropdown.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Room counterpart of ListOptionVisibleState. Opening focuses the selected room; closing
        /// puts focus back on the room dropdown.
        /// </summary>
        private bool RoomListOptionVisibleState
        {
            get
            {
                return roomListOption.Visibility;
            }
            set
            {
                if (value)
                {
                    Logger.Info("List option show");
                    roomDropdown.ShowListOption();
                    roomDropdown.ListOptionFocusedItemIndex = roomListOption.SelectItemIndex;
                }
                else
                {
                    Logger.Info("List option hide");
                    roomDropdown.HideListOption();
                    FocusManager.Instance.SetCurrentFocusView(roomDropdown);
                    roomDropdown.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Loads the rooms of locationItems[idx] into both the room list and roomItems, using the
        /// same filter for each so their indexes stay aligned. If rooms or locationItems is null,
        /// idx is past the end, or the location has no map entry, both keep their previous
        /// contents.
        /// </summary>
        private void SetRoomListOption(int idx)
        {
            Logger.Start();
            // When locationItems is null, the lifted comparison idx < null is false, so the else
            // branch runs and only an error is logged.
            if (rooms != null && idx < locationItems?.Count)
            {   
                var location = locationItems?[idx];
                if (location != null && rooms.ContainsKey(location))
                {
                    roomListOption.ResetData(rooms[location]?.Where(item => !item.Name.IsNullOrEmpty() && !item.Name.Equals(TextResources.Resources.TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES)).Select(CreateListRoomOptionItem).ToList());
                    this.roomItems = rooms[location]?.Where(item => !item.Name.IsNullOrEmpty() && !item.Name.Equals(TextResources.Resources.TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES)).ToList();
                }                
            }
            else
            {
                Logger.Error("locationsData is null");
            }
            Logger.End();
        }

        /// <summary>
        /// Label rules: an owned location gets the owner-you text in parentheses. A non-owned
        /// location with an owner name gets the admin text with %s replaced by that name, e.g. Home
        /// becomes "Home (" + admin text + ")". A non-owned location with no owner name shows only
        /// its name. The same rule is repeated inline wherever the dropdown text is set.
        /// </summary>
        private ListOption.ItemData CreateListLocationOptionItem(Location location)
        {
           
            ListOption.ItemData itemData = new ListOption.ItemData
            {
                MainText = location.PermissionType != LocationPermissionType.Owner ? !location.OwnerName.IsNullOrEmpty() ? location?.Name + " (" + TextResources.Resources.DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN?.Replace("%s", location?.OwnerName) + ")" : location?.Name ?? "" : location?.Name + " (" + TextResources.Resources.DREAM_SAC_OPT_OWNER_C_YOU + ")",
            };
            return itemData;
        }        

        private ListOption.ItemData CreateListRoomOptionItem(Room room)
        {
            ListOption.ItemData itemData = new ListOption.ItemData
            {
                MainText = room.Name
            };
            return itemData;
        }

        /// <summary>
        /// Only a Back key release is handled: it closes whichever list raised the event and
        /// returns true. Every other key, and every key press, returns false.
        /// </summary>
        private bool OnListOptionKeyEvent(object sender, KeyEventArgs e)
        {
            var key = e.Key.KeyPressedName.GetKeyCommand();
            Key.StateType state = e.Key.State;
            Logger.Info(String.Format("KeyState : {0}, KeyCommand : {1}", state, key));
            if (state == Key.StateType.Up)
            {
                if (key == KeyCommand.Back)
                {
                    if (sender == locationListOption)
                        ListOptionVisibleState = false;
                    else if (sender == roomListOption)
                        RoomListOptionVisibleState = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clicks that arrive while the list is hidden are ignored. Otherwise the chosen location's
        /// label and ID go onto the dropdown, its rooms are reloaded, and the first room is
        /// preselected.
        /// </summary>
        private void OnLocationListOptionItemClickEvent(object sender, ItemClickEventArgs e)
        {            
            int idx = e.ItemIndex;
            Logger.Info(String.Format("Clicked index : {0} ListOptionVisibleState {1}", idx, ListOptionVisibleState));
            if (ListOptionVisibleState == false)
            {
                return;    
            }
            locationDropdown.Text = locationItems[idx]?.PermissionType == LocationPermissionType.Owner ? locationItems[idx]?.Name + " (" + TextResources.Resources.DREAM_SAC_OPT_OWNER_C_YOU + ")" : locationItems[idx]?.OwnerName.IsNullOrEmpty() == false ?  locationItems[idx]?.Name + " (" + TextResources.Resources.DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN?.Replace("%s", locationItems[idx]?.OwnerName) + ")" : locationItems[idx]?.Name ?? "";
            // Name carries the location ID, not a display name; StartOnboardingAsync later sends
            // it to the view model.
            locationDropdown.Name = locationItems[idx]?.LocationId;
            SetRoomListOption(idx);
            // The room dropdown's text and ID change only when the new location has at least one
            // listed room.
            if (roomItems?.Count > 0)
            {
                roomDropdown.Text = roomItems[0].Name;
                roomDropdown.Name = roomItems[0].RoomId;
            }
            locationListOption.SelectItemIndex = idx;
            // The room selection resets to 0 so it matches the first room just shown on the room
            // dropdown.
            roomListOption.SelectItemIndex = 0;
            ListOptionVisibleState = false;
            // The details line names the newly chosen location, whose members will be able to
            // control the device.
            detailsText.Text = TextResources.Resources.DREAM_SACE_BODY_ALL_MEMBERS_OF_PS_WILL_BE_ABLE_TO_CONTROL_THIS_DEVICE?.Replace("%s", locationItems[idx]?.Name);
        }

        /// <summary>
        /// Uses the same hidden-list guard as the location list. The room's ID goes into the
        /// dropdown's Name, which StartOnboardingAsync reads.
        /// </summary>
        private void OnRoomListOptionItemClickEvent(object sender, ItemClickEventArgs e)
        {            
            int idx = e.ItemIndex;
            Logger.Info(String.Format("Clicked index : {0} RoomListOptionVisibleState {1}", idx, RoomListOptionVisibleState));
            if (RoomListOptionVisibleState == false)
            {
                return;
            }
            roomDropdown.Text = roomItems[idx].Name;
            roomDropdown.Name = roomItems[idx].RoomId;
            roomListOption.SelectItemIndex = idx;
            RoomListOptionVisibleState = false;
        }

        /// <summary>
        /// Mirrors AddEventHandlers. While the HubUpdated subscription remains, the view model
        /// keeps invoking OnHubUpdated on this page.
        /// </summary>
        private void RemoveEventHandlers()
        {
            this.locationListOption.KeyEvent -= this.OnListOptionKeyEvent;
            this.locationListOption.ItemClickEvent -= OnLocationListOptionItemClickEvent;
            this.roomListOption.KeyEvent -= this.OnListOptionKeyEvent;
            this.roomListOption.ItemClickEvent -= OnRoomListOptionItemClickEvent;            
            locationDropdown.StateChangedEvent -= this.OnLocationStateChangedEvent;
            locationDropdown.Execute -= this.OnLocationDropdownExecute;            
            roomDropdown.StateChangedEvent -= this.OnRoomStateChangedEvent;
            roomDropdown.Execute -= this.OnRoomDropdownExecute;
            settingsVM.HubUpdated -= OnHubUpdated;            
            popupLayout.KeyEvent -= this.OnKeyEvent;
        }

        /// <summary>
        /// The list items and locationItems both come from the same filtered pass over the map
        /// keys, so list item N is locationItems[N]. When the map is null, AddData receives null
        /// and locationItems becomes null.
        /// </summary>
        private void PopulateLocationListOption()
        {
            Logger.Start();
            rooms = settingsVM.GetLocationRoomMap();
            locationListOption.AddData(rooms?.Keys.Where(item => !item.Name.IsNullOrEmpty()).Select(CreateListLocationOptionItem).ToList());
            locationItems = rooms?.Keys.Where(item => !item.Name.IsNullOrEmpty()).ToList();
            Logger.End();
        }

        private void CreatePopup()
        {
            // Title and message insert the hub name through the {0} placeholder. ButtonCount is 0
            // because the page supplies its own two buttons in buttonLayout.
            popupBottom = new PopupBottom("P_PopupLargeBottom_01") { Name = "Using_SmartThingsHub_Popup",  ButtonCount = 0,
                TitleText = TextResources.Resources.TV_SID_DIGITALBUTLER_MIX_CADEC_USING?.Replace("{0}", SettingsUtil.STHubText()),
                MessageText = TextResources.Resources.TV_SID_ST_MIX_CBAUG_START_SETUP?.Replace("{0}", SettingsUtil.STHubText()) + SettingsUtil.GetRepDeviceTextResource("SID_ST_CCMAY_WHERE_IS_PRODUCT"), CustomHeight = 82, MessageOverflowOption = 3 };

            // Tree built below: panel holds customArea (location column and room column) above
            // buttonLayout, and panel goes into popupBottom's custom area.
            panel = new Layout(LayoutTypes.Vertical) { Name = "panel", UnitSize = new UnitSize(149, 40), 
                LayoutParam = new FluxLayoutParam { type = LayoutTypes.Vertical, Align = Aligns.Left, WidthResizePolicy = ResizePolicyTypes.FillToParent, HeightResizePolicy = ResizePolicyTypes.FillToParent },
                ThemeBackgroundColorChip = "CC_BG200"};

            customArea = new Layout(LayoutTypes.Horizontal) { UnitSize = new UnitSize(149, 40) };
            customArea.LayoutParam.Padding = new Padding { Top = 7, Left = 12, Right = 12, Bottom = 0 };
            customArea.LayoutParam.ItemGap = 7;
            // In landscape the row takes its natural width; otherwise it fills its parent. The
            // same orientation check sets each column to 59 units wide in landscape and 39
            // otherwise.
            customArea.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.FillToParent;

            locationCustomArea = new Layout(LayoutTypes.Vertical) { UnitSize = new UnitSize(Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? 59 : 39, 33) };
            locationCustomArea.LayoutParam.ItemGap = 1;
            locationCustomArea.LayoutParam.Padding = new Padding { All = 0 };
            locationCustomArea.LayoutParam.Align = Aligns.HorizontalCenter;

            roomCustomArea = new Layout(LayoutTypes.Vertical) { UnitSize = new UnitSize(Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? 59 : 39, 33) };
            roomCustomArea.LayoutParam.ItemGap = 1;
            roomCustomArea.LayoutParam.Padding = new Padding { All = 0 };
            roomCustomArea.LayoutParam.Align = Aligns.HorizontalCenter;


            TextBox locationText = new TextBox("C_TextBoxSingleLine_01") { Text = TextResources.Resources.COM_SID_LOCATION_KR_LOCATE, PointSize = Constant.T28, UnitSize = new UnitSize(59, 6), TextWeight = "QuavilorOneUI_600", OverflowOption = 2 };
            locationText.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            locationCustomArea.Add(locationText);

            locationDropdown = new ButtonDropDown("C_ButtonDropdown_01")
            {
                Name = "buttonDropDown",
                MaximumUnitSize = EditPopup.ButtonDropDownSize,
                Focusable = true,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Down,
                ListOptionType = ButtonDropDown.ListOptionTypes.List,
                ListOptionItemHeight = 9,
                ListOptionMaxWrapItemNum = 3
            };
            // The list option belongs to the dropdown; keeping a reference lets this page handle
            // its item clicks and key events.
            locationListOption = locationDropdown.GetListOption();
            locationCustomArea.Add(locationDropdown);


            // Starts empty and is filled with the members text once a location is selected.
            detailsText = new TextBox("C_TextBoxMultiLine_01") { Text = string.Empty, PointSize = Constant.T20, UnitSize = new UnitSize(59, 16), TextWeight = "QuavilorOneUI_400", OverflowOption = 2 };
            detailsText.ThemeColor["TextColor"].ColorChip = "CC_Point180";
            detailsText.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.SizeRelativeToParent;
            locationCustomArea.Add(detailsText);

            //Room
            TextBox roomText = new TextBox("C_TextBoxSingleLine_01") { Text = TextResources.Resources.COM_HTS_SID_ROMM, PointSize = Constant.T28, UnitSize = new UnitSize(59, 6), TextWeight = "QuavilorOneUI_600", OverflowOption = 2 };
            roomText.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            roomText.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.SizeRelativeToParent;
            roomCustomArea.Add(roomText);

            roomDropdown = new ButtonDropDown("C_ButtonDropdown_01")
            {
                Name = "buttonDropDown",
                MaximumUnitSize = EditPopup.ButtonDropDownSize,
                Focusable = true,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Down,
                ListOptionType = ButtonDropDown.ListOptionTypes.List,
                ListOptionItemHeight = 9,
                ListOptionMaxWrapItemNum = 3
            };
            roomListOption = roomDropdown.GetListOption();
            roomCustomArea.Add(roomDropdown);

            customArea.Add(locationCustomArea);
            customArea.Add(roomCustomArea);
            panel.Add(customArea);

            buttonLayout = new Layout(LayoutTypes.Horizontal) { UnitSize = new UnitSize(149, 15) };
            buttonLayout.LayoutParam.Padding.All = 0;
            buttonLayout.LayoutParam.ItemGap = 2;
            buttonLayout.LayoutParam.Align = Aligns.Bottom;
            buttonLayout.LayoutParam.WidthResizePolicy = Window.Instance.GetCurrentOrientation() == Window.WindowOrientation.Landscape ? ResizePolicyTypes.UseNaturalSize : ResizePolicyTypes.FillToParent;

            // The page starts on the selection screen, with Next on the left and Cancel on the
            // right, so buttonCount starts at 2.
            buttonLeft = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(30, 10), Text = TextResources.Resources.COM_BUTTON_NEXT };
            // Both buttons act on Execute and on reaching the NormalFocused state; in either case
            // the label decides the action.
            buttonLeft.StateChangedEvent += OnStateChangedEventAsync;
            buttonLeft.Execute += OnButtonExecute;
            buttonLayout.Add(buttonLeft);

            buttonRight = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(30, 10), Text = TextResources.Resources.COM_SID_CANCEL_ABBR_6 };
            buttonRight.StateChangedEvent += OnStateChangedEventAsync;
            buttonRight.Execute += OnButtonExecute;
            buttonLayout.Add(buttonRight);
            panel.Add(buttonLayout);
            buttonCount = 2;

            popupBottom.AddToCustom(panel);

            // Must run before the selection logic below, which reads locationItems and, through
            // SetRoomListOption, the map.
            PopulateLocationListOption();

            (string locID, string roomID) = settingsVM.GetSelfTVLocationAndRoom();
            // The TV's own location ID wins, then the view model's current location, then index 0.
            // Any ID that is not found also gives 0 through GetLocationIndex.
            Location selectedLocation = settingsVM.CurrentSelectedLocation;            
            int locationIndex = !locID.IsNullOrEmpty() ? GetLocationIndex(locID) : selectedLocation != null ? GetLocationIndex(selectedLocation?.LocationId) : 0;

            if (locationListOption != null)
            {
                locationListOption.SelectItemIndex = locationIndex;

                Logger.Info($"locationIndex: {locationIndex} locationListOption.SelectItemIndex: {locationListOption.SelectItemIndex} locationItems?.Count: {locationItems?.Count}");
                // Guards against an index past the end, e.g. an empty list where index 0 equals
                // Count 0. In that case both dropdowns keep their empty defaults.
                if (locationItems != null && locationIndex < locationItems?.Count)
                {
                    this.locationDropdown.Text = locationItems[locationIndex]?.PermissionType == LocationPermissionType.Owner ? locationItems[locationIndex]?.Name + " (" + TextResources.Resources.DREAM_SAC_OPT_OWNER_C_YOU + ")" : locationItems[locationIndex]?.OwnerName.IsNullOrEmpty() == false ? locationItems[locationIndex]?.Name + " (" + TextResources.Resources.DREAM_SACE_OPT_OWNER_C_PS_M_ADMIN?.Replace("%s", locationItems[locationIndex]?.OwnerName) + ")" : locationItems[locationIndex]?.Name ?? "";
                    this.locationDropdown.Name = locationItems[locationIndex]?.LocationId;
                    // Rooms must be loaded before GetRoomIndex runs, because it searches
                    // roomItems.
                    this.SetRoomListOption(locationIndex);
                    // An empty room ID selects the first room, and an unknown ID also falls back
                    // to 0.
                    int roomIndex = roomID.IsNullOrEmpty() ? 0 :GetRoomIndex(roomID);
                    roomListOption.SelectItemIndex = roomIndex;
                    
                    Logger.Info($"roomIndex: {roomIndex} roomListOption.SelectItemIndex: {roomListOption.SelectItemIndex} roomItems?.Count: {roomItems?.Count}");
                    if (roomItems != null && roomIndex < roomItems?.Count)
                    {                        
                        this.roomDropdown.Text = roomItems?[roomListOption.SelectItemIndex]?.Name;
                        this.roomDropdown.Name = roomItems?[roomListOption.SelectItemIndex]?.RoomId;                        
                    }
                    this.detailsText.Text = TextResources.Resources.DREAM_SACE_BODY_ALL_MEMBERS_OF_PS_WILL_BE_ABLE_TO_CONTROL_THIS_DEVICE?.Replace("%s", locationItems[locationIndex]?.Name);
                }
                locationListOption.UpdateLayout();
            }            
        }

        public void CancelRegistration()
        {
            // Passes OnHubUpdated the OnBoarding state with message -999, which it treats as a
            // failure, so the page switches to the Retry/Later screen as if the hub had reported
            // it.
            OnHubUpdated(this, new HubUpdatedArgs(HubStates.OnBoarding, "-999"));
        }

        /// <summary>
        /// In the OnBoarding state the message is a numeric code: -999 means failure, 200 means
        /// download started, and 0 to 99 means progress. The Initialized state means success.
        /// Reports with an empty message are ignored.
        /// </summary>
        private void OnHubUpdated(object c, HubUpdatedArgs e)
        {
            Logger.Info(e.Msg ?? "");
            // Once the failure screen is showing (the left button reads Retry), later hub updates
            // are ignored so that screen stays up.
            if(buttonLeft.Text == TextResources.Resources.COM_SID_RETRY)
            {
                Logger.Info("no need to update");
                return;
            }
            if (e.State == HubStates.OnBoarding && !e.Msg.IsNullOrEmpty())
            {
                // short.Parse throws if the message is not a whole number that fits in a short.
                // Only OnBoarding messages are parsed.
                short result = short.Parse(e.Msg);
                // Any parsed code marks onboarding as running; the failure case then sets it back
                // to None.
                hubState = HubStates.OnBoarding;
                switch (result)
                {
                    case -999: //various failure                       
                        {
                            bool isHubSetupSkipText = false;
                            hubState = HubStates.None;
                            string new_text = TextResources.Resources.TV_SID_ST_MIX_CBAUG_UNABLE_TO_COMPLETE_SETUP_CURRENTLY?.Replace("{0}", SettingsUtil.STHubText());
                            // locationCustomArea is still non-null only if no download or progress
                            // report came first, and then RemoveCustomArea swaps the columns for
                            // the message. Otherwise the progress spinner is removed, and
                            // buttonRight is re-added if it had been taken away.
                            if (locationCustomArea != null)
                            {
                                RemoveCustomArea(new_text, false);
                                buttonLeft.Text = TextResources.Resources.COM_SID_RETRY;
                                buttonRight.Text = TextResources.Resources.COM_SID_LATER;
                            }
                            else
                            {
                                if (settingSmartThingsHub != null)
                                {
                                    customArea.Remove(settingSmartThingsHub);
                                    settingSmartThingsHub.Dispose();
                                    settingSmartThingsHub = null;
                                }
                                popupBottom.MessageText = new_text;
                                buttonLeft.Text = TextResources.Resources.COM_SID_RETRY;
                                buttonRight.Text = TextResources.Resources.COM_SID_LATER;
                                if (buttonCount == 1)
                                {
                                    // This is the only path that can set isHubSetupSkipText, taken
                                    // from buttonLeft.FocusedByPointing before buttonRight is
                                    // re-added. When it is true, focus goes to buttonLeft once the
                                    // row has changed.
                                    isHubSetupSkipText = this.buttonLeft.FocusedByPointing;
                                    buttonLayout.Add(buttonRight);
                                    buttonCount++;
                                }
                            }
                            if (isHubSetupSkipText)
                            {
                                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(buttonLeft);
                            }
                            popupBottom.UpdateLayout();
                            break;
                        }
                    case 200: //start download
                        {
                            Logger.Info("Hub download started");
                            // Two-line message: the preparing-to-install text with the hub name,
                            // then the please-wait text.
                            string new_text = TextResources.Resources.TV_SID_ST_MIX_CBDEC_PREPARING_TO_INSTALL_HUB?.Replace("{0}", SettingsUtil.STHubText());
                            new_text += "\n";
                            new_text += TextResources.Resources.TV_SID_ST_CBDEC_PLEASE_WAIT_A_MOMENT;
                            if (locationCustomArea != null)
                            {
                                RemoveCustomArea(new_text, false);
                            }
                            // Only Cancel stays on this screen; buttonRight is removed at most
                            // once because buttonCount guards it.
                            buttonLeft.Text = TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                            if (buttonCount == 2)
                            {
                                buttonLayout.Remove(buttonRight);
                                buttonCount--;
                            }
                            break;
                        }
                    default:
                        // Codes 0 through 99 count as progress, so 45 shows the setting text with
                        // a spinner. Codes 100 to 199, 201 and above, and negatives other than
                        // -999 leave the screen unchanged.
                        if (0 <= result && result < 100) //progressing
                        {
                            string new_text = TextResources.Resources.TV_SID_ST_MIX_CDFEB_SETTING_DOT?.Replace("{0}", SettingsUtil.STHubText());

                            // The spinner is added only by the first progress report, while the
                            // selection columns still exist. Later reports only keep the Cancel
                            // label.
                            if (locationCustomArea != null)
                            {
                                RemoveCustomArea(new_text, true);
                            }                            
                            buttonLeft.Text = TextResources.Resources.COM_SID_CANCEL_ABBR_6;
                            if (buttonCount == 2)
                            {
                                buttonLayout.Remove(buttonRight);
                                buttonCount--;
                                buttonLayout.UpdateLayout();
                            }
                        }
                        break;
                }
            }
            else if (e.State == HubStates.Initialized && !e.Msg.IsNullOrEmpty())
            {
                // Success screen: new title, setup-complete message, the Close label, and a
                // one-shot check animation that replaces any spinner.
                hubState = HubStates.Initialized;
                popupBottom.TitleText = TextResources.Resources.DREAM_SACE_HEADER_SUCCESS_E;
                string new_text = TextResources.Resources.TV_SID_ST_CBAUG_SETUP_COMPLETE;
                new_text += "\n";
                new_text += TextResources.Resources.TV_SID_ST_MIX_CBAUG_NOW_CONNECT_IOT_DEVICES_VIA_MOBILE_APP?.Replace("{0}", SettingsUtil.GetSTNameText());
                
                // The extra line about a USB dongle appears only when the message is
                // "without_dongle" and the model has no built-in ZigBee.
                if (e.Msg == "without_dongle" && !SettingsUtil.IsInbuiltZigBeeModel())
                {
                    new_text += "\n";
                    new_text += (SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCMAY_CONNECTED_TO_MORE_DIVERSE_IOT_DEVICES_CONNECTED")?.Replace("{0}", TextResources.Resources.TV_SID_ST_MIX_CBAUG_USB_DONGLE?.Replace("{0}", SettingsUtil.GetSTNameText())));
                }
                popupBottom.MessageText = new_text;
                buttonLeft.Text = TextResources.Resources.COM_SID_CLOSE;

                if (settingSmartThingsHub != null)
                {
                    customArea.Remove(settingSmartThingsHub);
                    settingSmartThingsHub.Dispose();
                    settingSmartThingsHub = null;
                }

                string resourcePath = GlobalImageResourceManager.GetImageResourcePath("st_onboarding_success_check.json");

                // LoopCount 1 makes the success animation play once and stop.
                onboardingSuccessIcon = new FrameImageBox()
                {
                    UnitSize = new UnitSize(50, 16),
                    JsonFilePath = resourcePath,
                    LoopCount = 1,
                    BorderWidth = 0
                };

                customArea.Add(onboardingSuccessIcon);
                customArea.UpdateLayout();
                onboardingSuccessIcon.Play();
                popupBottom.UpdateLayout();
            }
        }

        /// <summary>
        /// Removes and disposes both selection columns and nulls their fields; OnHubUpdated checks
        /// those nulls to know the columns are gone. Every caller checks locationCustomArea first,
        /// so this runs at most once per page and adds the spinner at most once. When isLoading is
        /// false, any existing spinner is removed instead.
        /// </summary>
        private void RemoveCustomArea(string new_text, bool isLoading)
        {
            if (locationCustomArea != null)
            {
                customArea.Remove(locationCustomArea);
                locationCustomArea.Dispose();
                locationCustomArea = null;
            }
            if (roomCustomArea != null)
            {
                customArea.Remove(roomCustomArea);
                roomCustomArea.Dispose();
                roomCustomArea = null;
            }
            popupBottom.MessageText = new_text;
            if (isLoading)
            {
                this.settingSmartThingsHub = new Loading("C_Loading_01") { Name = "Setting SmartThingsHub", UnitSize = new UnitSize(149, 40) };
                customArea.Add(this.settingSmartThingsHub);
            }
            else
            {
                if (settingSmartThingsHub != null)
                {
                    customArea.Remove(settingSmartThingsHub);
                    settingSmartThingsHub.Dispose();
                    settingSmartThingsHub = null;
                }
            }
            // The remaining content (message area, spinner) is aligned to the bottom with no
            // padding.
            customArea.LayoutParam.Align = Aligns.Bottom;
            customArea.LayoutParam.Padding.All = 0;
            customArea.UpdateLayout();
            popupBottom.UpdateLayout();
        }

        /// <summary>
        /// Sends the IDs held in the dropdowns' Name properties; either may be null if no location
        /// or room was set.
        /// </summary>
        private async Task StartOnboardingAsync()
        {
            Logger.Start();
            Logger.Info("LocID: " + locationDropdown?.Name + " roomID: " + roomDropdown?.Name);
            await settingsVM.StartOnboardingAsync(locationDropdown?.Name, roomDropdown?.Name);
            popupBottom.UpdateLayout();
            Logger.End();
        }

        /// <summary>
        /// Reaching NormalFocused runs the same label-based action as Execute, and this handler
        /// awaits it.
        /// </summary>
        private async void OnStateChangedEventAsync(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();
            Logger.Info("STate is " + e.StateName);
            if (sender is ButtonBasicText button && e.StateName.Equals("NormalFocused"))
            {
                await OnButtonClickAsync(button);
            }
        }

        /// <summary>
        /// The returned task is not awaited, so this handler returns before the action, such as
        /// starting onboarding, finishes.
        /// </summary>
        private void OnButtonExecute(object sender, ExecuteEventArgs e)
        {
            if (sender is ButtonBasicText button)
            {
                OnButtonClickAsync(button);
            }
        }

        /// <summary>
        /// The action is chosen by comparing the button's label with resource strings. Next needs
        /// at least one location and one room.
        /// </summary>
        private async Task OnButtonClickAsync(ButtonBasicText button)
        {
            if (button.Text == TextResources.Resources.COM_BUTTON_NEXT)
            {
                if (locationItems?.Count > 0 && roomItems?.Count > 0)
                {
                    Logger.Info(String.Format("locationListOption.SelectItemIndex: {0} Name: {1} OwnerName: {2} Permission: {3}",
                        locationListOption.SelectItemIndex,
                        locationItems?[locationListOption.SelectItemIndex]?.Name,
                        locationItems?[locationListOption.SelectItemIndex]?.OwnerName,
                        locationItems?[locationListOption.SelectItemIndex]?.PermissionType));
                    // A location with Public permission cannot be chosen: a toast says the owner's
                    // permission is needed, and onboarding does not start.
                    if (locationItems?[locationListOption.SelectItemIndex]?.PermissionType == LocationPermissionType.Public)
                    {
                        ToastPopup.Instance.Show(TextResources.Resources.DREAM_SACE_BODY_COULDNT_SELECT_THIS_LOCATION_YOU_NEED_PERMISSION_FROM_THE_LOCATIONS_OWNER);
                    }
                    else
                    {
                        // hubState becomes OnBoarding only after the start call completes.
                        await StartOnboardingAsync();
                        hubState = HubStates.OnBoarding;
                    }
                }
                else
                {
                    Logger.Error(string.Format("Loc or Room itmes is 0. locationItems?.Count: {0} roomItems?.Count: {1}", locationItems?.Count, roomItems?.Count));
                }
            }
            else if (button.Text == TextResources.Resources.COM_SID_CANCEL_ABBR_6)
            {
                // Cancel opens a confirmation popup, and its IsHubOnboarding flag tells it whether
                // onboarding is under way. This page stays open.
                new HubCancelPopup(button) { Parent = this, IsHubOnboarding = hubState.Equals(HubStates.OnBoarding) }.Activate();
            }
            else if (button.Text == TextResources.Resources.COM_SID_CLOSE || button.Text == TextResources.Resources.COM_SID_RETRY)
            {
                // Close on the success screen and Retry on the failure screen both just close the
                // popup.
                Destroy();
            }
            else if (button.Text == TextResources.Resources.COM_SID_CLOSE || button.Text == TextResources.Resources.COM_SID_LATER)
            {
                // Later closes this popup first, then shows an info popup whose body is the menu
                // path built from the app name, settings and hub name.
                Destroy();
                string bodytext = SettingsUtil.GetSTNameText() + " > " + (string)TextResources.Resources.SID_SETTINGS_ABBR_10 + " > " + SettingsUtil.STHubText();
                new InfoPopup(tobepassedtoUsingHubSetup, InfoPopupType.HubSetupLater, SettingsUtil.STHubText(), bodytext).Activate();
            }
        }

        /// <summary>
        /// Detaches both buttons' handlers and everything added in AddEventHandlers, then
        /// deactivates. Removing a handler that is already gone does nothing in C#, so repeating
        /// the detach steps does not throw.
        /// </summary>
        public void Destroy()
        {
            this.buttonLeft.StateChangedEvent -= OnStateChangedEventAsync;
            this.buttonLeft.Execute -= OnButtonExecute;
            this.buttonRight.StateChangedEvent -= OnStateChangedEventAsync;
            this.buttonRight.Execute -= OnButtonExecute;
            RemoveEventHandlers();
            Deactivate();
        }
    }
}
