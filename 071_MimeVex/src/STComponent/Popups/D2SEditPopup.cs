/*
 * Builds a bottom popup for editing one device's name, location and room, and sends rename and
 * move requests through the view model when Save is clicked. The constructor reads the
 * location-to-rooms map once, finds the location whose room list contains the device's room, and
 * records the starting ids before building the UI, which reads those fields. The dropdown click
 * handlers keep the selected items and indices in step with the lists on screen, and text changes
 * in the input field update the pending name. Save compares these values with the starting ids and
 * sends only what changed. Any clicked button then calls Deactivate, which detaches every handler
 * the Create methods attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Style;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using RendaVan.Event;
using RendaVan.STViewModel;
using TextResources = SmartThingsAppResources.TextResources;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace MimeVex.STComponent.Popups
{
    /// <summary>
    /// Holds the editing state between the constructor, the event handlers and Save; the selected
    /// fields change only through the dropdown click handlers.
    /// </summary>
    internal class D2SEditPopup : STPopupBase
    {
        private PopupBottom popup;
        private List<ListOption.ItemData> roomDataList;
        private List<ListOption.ItemData> locationDataList;
        private InputFieldWide inputField;
        private ButtonDropDown buttonDropDownLocation;
        private ButtonDropDown buttonDropDownRoom;
        /// <summary>
        /// Read once in the constructor. The order of its keys is the order of the location list,
        /// and the handlers turn a clicked index back into a key with Select(kv =&gt;
        /// kv.Key).ToList().
        /// </summary>
        private readonly Dictionary<Location, List<Room>> rooms;
        private readonly Device currentDevice;
        /// <summary>
        /// The starting location and room ids stay fixed. Save compares the selection with them,
        /// and the location handler uses them to restore the original room when the user returns to
        /// the original location.
        /// </summary>
        private readonly string currentLocationId;
        private readonly string currentRoomId;
        private Location selectedLocationItem;
        private Room selectedRoomItem;
        /// <summary>
        /// Both indices point into the filtered lists shown on screen, not into the raw room lists
        /// of the map.
        /// </summary>
        private int selectedRoomIndex;
        private int selectedLocationIndex;
        /// <summary>
        /// Starts as the device's current name and is overwritten by every TextChanged event.
        /// </summary>
        private string changeDeviceName;

        public D2SEditPopup(Device currentDevice, View currentFocusedView) : base(currentFocusedView)
        {
            Logger.Start();

            rooms = SmartThingsViewModel.GetInstance().GetCurrentRooms();

            var selectedRoom = new Room(currentDevice.RoomId);
            // First throws InvalidOperationException if no location's room list contains the
            // device's room, so the popup cannot be built for a device whose room is absent from
            // the map.
            selectedLocationItem = rooms.Where(kv => kv.Value.Contains(selectedRoom)).Select(kv => kv.Key).First();
            // This may be a room id that equals its location id. Such an entry is never listed in
            // the room dropdown, but it is kept as the selection until the user picks a room.
            selectedRoomItem = selectedRoom;

            this.currentDevice = currentDevice;
            currentLocationId = selectedLocationItem.LocationId;
            currentRoomId = selectedRoomItem.RoomId;

            changeDeviceName = this.currentDevice.Name;

            // This must run after the fields above are set, because the input field reads
            // currentDevice and the dropdowns read rooms and the current ids.
            CreatePopupBody();
        }

        /// <summary>
        /// Left empty; the popup content is built by CreatePopupBody from the constructor instead.
        /// </summary>
        protected override void CreatePopupComponent()
        {
        }

        /// <summary>
        /// Undoes every subscription made in CreatePopupBody and the Create methods. It expects
        /// those fields to be non-null, so it depends on the constructor having finished.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();

            popup.ButtonEvent -= OnButtonEvent;

            inputField.FocusChanged -= InputFieldFocusChanged;
            inputField.KeyEvent -= InputFieldKey;
            inputField.InputPanelKey -= InputPanelKey;
            inputField.TextChanged -= InputPanelTextChanged;
            inputField.MaxLengthReached -= InputPanelMaxLengthReached;
            inputField.InputPanelAreaInfoChanged -= InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged -= InputPanelVisibilityChanged;
            inputField.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;

            // GetListOption is called again here; the handler is removed from whatever list option
            // the dropdown returns at this time.
            buttonDropDownLocation.GetListOption().KeyEvent -= OnLocationDropDownKeyClicked;
            buttonDropDownLocation.StateChangedEvent -= OnLocationDropDownStateChanged;
            buttonDropDownLocation.ListOptionItemClickEvent -= OnLocationDropDownItemClicked;

            buttonDropDownRoom.GetListOption().KeyEvent -= OnRoomDropDownKeyClicked;
            buttonDropDownRoom.StateChangedEvent -= OnRoomDropDownStateChanged;
            buttonDropDownRoom.ListOptionItemClickEvent -= OnRoomDropDownItemClicked;
        }

        private void CreatePopupBody()
        {
            // Button 0 is Save and button 1 is Cancel; OnButtonEvent relies on this order.
            popup = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = EditPopup.D2SPopupSize,
                Name = "Edit Popup",
                TitleText = TextResources.Resources.DREAM_SAC_HEADER_EDIT_DEVICE,
                ButtonCount = 2
            };
            popup.SetButtonText(0, TextResources.Resources.COM_TV_SID_SAVE);
            popup.SetButtonText(1, TextResources.Resources.COM_SID_CANCEL_ABBR_6);
            popup.ButtonEvent += OnButtonEvent;
            popup.ThemeCustomAreaColorChip = "CC_BG210";

            // Three rows, each a label next to a control: name, location, room. Each Create call
            // assigns the field that the next Add uses, so the call must come before that Add.
            var layout1 = CreateLayout(EditPopup.D2SLayoutSize1);
            layout1.Add(CreateTextBox(TextResources.Resources.DREAM_SAC_OPT_DEVICE_NAME));
            CreateInputField();
            layout1.Add(inputField);
            popup.AddToCustom(layout1);

            var layout2 = CreateLayout(EditPopup.D2SLayoutSize2);
            layout2.Add(CreateTextBox(TextResources.Resources.DREAM_SAC_TMBODY_LOCATION_M_PLACE));
            CreateButtonDropDownLocation();
            layout2.Add(buttonDropDownLocation);
            popup.AddToCustom(layout2);

            var layout3 = CreateLayout(EditPopup.D2SLayoutSize2);
            layout3.Add(CreateTextBox(TextResources.Resources.DREAM_SAC_HEADER_ROOM));
            CreateButtonDropDownRoom();
            layout3.Add(buttonDropDownRoom);
            popup.AddToCustom(layout3);

            // popupLayout comes from the base class; the popup is attached and laid out only after
            // all three rows are added.
            popupLayout.Add(popup);
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// Only Clicked events act. Index 0 saves first, and every clicked button closes the popup.
        /// </summary>
        private void OnButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            if (e.EventType == PopupBottom.EventTypes.Clicked)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");

                if (e.ButtonIndex == 0)
                {
                    Save();
                }

                Deactivate();
            }
        }

        private void Save()
        {
            Logger.Start();
            Logger.Info($"Current device : {currentDevice}");
            Logger.Info("Current location id : " + currentLocationId);
            Logger.Info("Current room id : " + currentRoomId);
            Logger.Info($"Selected location item : {selectedLocationItem}");
            Logger.Info($"Selected room item : {selectedRoomItem}");
            Logger.Info("Changed device name : " + changeDeviceName);

            var viewModel = SmartThingsViewModel.GetInstance();

            // An empty name, or one identical to the current name, sends no rename, so clearing
            // the field leaves the device name unchanged.
            if (!changeDeviceName.IsNullOrEmpty() && !currentDevice.Name.Equals(changeDeviceName))
            {
                var deviceIdWithName = (currentDevice.DeviceId, changeDeviceName);
                viewModel.RenameDevicesRequested.OnNext(new Interaction<(string, string)>(deviceIdWithName));
            }

            // A change in either id sends one move request carrying both the selected location and
            // room ids. After picking a place with no listed rooms, the room id equals that
            // place's id.
            if (!selectedLocationItem.LocationId.Equals(currentLocationId)
                || !selectedRoomItem.RoomId.Equals(currentRoomId))
            {
                var deviceIds = new List<string>
                {
                    currentDevice.DeviceId
                };
                var moveData = (deviceIds, selectedLocationItem.LocationId, selectedRoomItem.RoomId);
                viewModel.MoveDevicesRequested.OnNext(new Interaction<(List<string>, string, string)>(moveData));
            }
        }

        /// <summary>
        /// Builds a single-line label that truncates long text with an ellipsis.
        /// </summary>
        private TextBox CreateTextBox(string cardText)
        {
            var text = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = cardText,
                UnitSize = EditPopup.TextboxSize,
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TextBox.OverflowOptions.Ellipsis
            };
            text.ThemeColor["TextColor"].ColorChip = "CC_Basic190";

            return text;
        }

        /// <summary>
        /// Builds a horizontal row that fills its parent, centres its children vertically and has
        /// no gap between them.
        /// </summary>
        private Layout CreateLayout(UnitSize unitSize)
        {
            var layout = new Layout
            {
                UnitSize = unitSize,
                LayoutParam = new FluxLayoutParam()
                {
                    type = LayoutTypes.HStack,
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    Align = Aligns.VCenter,
                    ItemGap = 0
                }
            };

            return layout;
        }

        /// <summary>
        /// Lists every location by name in the dictionary's key order, so item i matches key i.
        /// </summary>
        private void CreateButtonDropDownLocation()
        {
            buttonDropDownLocation = new ButtonDropDown("C_ButtonDropdown_01")
            {
                MaximumUnitSize = EditPopup.D2SButtonDropDownSize,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Right,
                ListOptionType = ButtonDropDown.ListOptionTypes.Wrap,
                ListOptionItemHeight = 10,
                ListOptionMaxWrapItemNum = 3
            };

            var locations = rooms.Select(kv => kv.Key).ToList();
            locationDataList = locations.Select(location => new ListOption.ItemData {MainText = location.Name}).ToList();

            // The current location was found in the constructor, so these lookups succeed. The
            // index decides which item gets focus when the list opens.
            buttonDropDownLocation.Text = locations.First(location => location.LocationId.Equals(currentLocationId)).Name;
            selectedLocationIndex = locations.FindIndex(location => location.LocationId.Equals(currentLocationId));

            buttonDropDownLocation.UpdateListOptionData(locationDataList);
            buttonDropDownLocation.GetListOption().KeyEvent += OnLocationDropDownKeyClicked;
            buttonDropDownLocation.StateChangedEvent += OnLocationDropDownStateChanged;
            buttonDropDownLocation.ListOptionItemClickEvent += OnLocationDropDownItemClicked;
        }

        /// <summary>
        /// Lists only the current location's rooms whose RoomId differs from their LocationId, the
        /// same filter the click handlers rebuild.
        /// </summary>
        private void CreateButtonDropDownRoom()
        {
            buttonDropDownRoom = new ButtonDropDown("C_ButtonDropdown_01")
            {
                MaximumUnitSize = EditPopup.D2SButtonDropDownSize,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Right,
                ListOptionType = ButtonDropDown.ListOptionTypes.Wrap,
                ListOptionItemHeight = 10,
                ListOptionMaxWrapItemNum = 3
            };

            // This local shadows the rooms field for the rest of the method.
            var rooms = this.rooms.First(kv => kv.Key.LocationId.Equals(currentLocationId)).Value
                .Where(room => !room.RoomId.Equals(room.LocationId)).ToList();
            roomDataList = rooms.Select(room => new ListOption.ItemData {MainText = room.Name}).ToList();

            // With no listed rooms, the button text stays unset and selectedRoomIndex keeps its
            // default of 0.
            if (rooms.Count != 0)
            {
                // The device sits under the unlisted entry whose room id equals the location id.
                // The first listed room is shown, but selectedRoomItem keeps the original id, so
                // Save sees no room change unless the user picks a room.
                if (currentLocationId.Equals(currentRoomId))
                {
                    buttonDropDownRoom.Text = rooms.First().Name;
                    selectedRoomIndex = 0;
                }
                else
                {
                    buttonDropDownRoom.Text = rooms.First(room => room.RoomId.Equals(currentRoomId)).Name;
                    selectedRoomIndex = rooms.FindIndex(room => room.RoomId.Equals(currentRoomId));
                }
            }

            buttonDropDownRoom.UpdateListOptionData(roomDataList);
            buttonDropDownRoom.StateChangedEvent += OnRoomDropDownStateChanged;
            buttonDropDownRoom.ListOptionItemClickEvent += OnRoomDropDownItemClicked;

            var roomOption = buttonDropDownRoom.GetListOption();
            // The list option is null-checked only here; Deactivate and the item-click handler
            // call it without a check.
            if (roomOption != null)
            {
                roomOption.KeyEvent += OnRoomDropDownKeyClicked;
            }
        }

        /// <summary>
        /// Back pressed while the list is open closes it and returns focus to the dropdown button;
        /// returning true consumes the key. Other keys pass through.
        /// </summary>
        private bool OnLocationDropDownKeyClicked(object sender, View.KeyEventArgs e)
        {
            if (e.Key is { State: Key.StateType.Down, KeyPressedName: "XF86Back" })
            {
                buttonDropDownLocation.HideListOption();
                FocusManager.Instance.SetCurrentFocusView(buttonDropDownLocation);
                return true;
            }

            return false;
        }

        private bool OnRoomDropDownKeyClicked(object sender, View.KeyEventArgs e)
        {
            if (e.Key is { State: Key.StateType.Down, KeyPressedName: "XF86Back" })
            {
                buttonDropDownRoom.HideListOption();
                FocusManager.Instance.SetCurrentFocusView(buttonDropDownRoom);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the hidden list and focuses the current selection. When the list is already
        /// visible, it does nothing.
        /// </summary>
        private void OnLocationDropDownStateChanged(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();

            if (buttonDropDownLocation.GetListOption() == null)
            {
                Logger.Error("List option is null.");
                return;
            }

            if (!buttonDropDownLocation.GetListOption().Visibility)
            {
                buttonDropDownLocation.ShowListOption();
                buttonDropDownLocation.ListOptionFocusedItemIndex = selectedLocationIndex;
            }
        }

        private void OnRoomDropDownStateChanged(object sender, ButtonBase.StateChangedArgs e)
        {
            Logger.Start();

            if (buttonDropDownRoom.GetListOption() == null)
            {
                Logger.Error("List option is null.");
                return;
            }

            // Unlike the location list, the room list is not opened when it has no items.
            if (!buttonDropDownRoom.GetListOption().Visibility && buttonDropDownRoom.GetListOption().NumOfItem != 0)
            {
                buttonDropDownRoom.ShowListOption();
                buttonDropDownRoom.ListOptionFocusedItemIndex = selectedRoomIndex;
            }
        }

        /// <summary>
        /// Example: the locations are [A, B] and the current one is A. Clicking 1 rebuilds the room
        /// list from B's filtered rooms; if these are [r1, r2], then r1 at index 0 is selected.
        /// Clicking A again restores the original room's index when that room is listed.
        /// </summary>
        private void OnLocationDropDownItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"clicked index : {e.ItemIndex}");

            if (selectedLocationIndex != e.ItemIndex)
            {
                // Removes every existing room item before the new data is supplied, so the old
                // location's rooms are cleared.
                buttonDropDownRoom.GetListOption().RemoveData(0, buttonDropDownRoom.GetListOption().NumOfItem);

                var locations = this.rooms.Select(kv => kv.Key).ToList();
                // GetRange(i, 1).First() yields locations[i], and it throws ArgumentException for
                // an index outside the list.
                selectedLocationItem = locations.GetRange(e.ItemIndex, 1).First();
                var rooms = this.rooms[selectedLocationItem].Where(room => !room.RoomId.Equals(room.LocationId)).ToList();
                roomDataList = rooms.Select(room => new ListOption.ItemData {MainText = room.Name}).ToList();

                buttonDropDownRoom.UpdateListOptionData(roomDataList);
                selectedLocationIndex = e.ItemIndex;
                // The room text is cleared first, so a place with no listed rooms shows an empty
                // room button. In that case selectedRoomItem holds the place id as its room id.
                buttonDropDownRoom.Text = "";
                selectedRoomItem = new Room(selectedLocationItem.LocationId);

                if (rooms.Count != 0)
                {
                    // The original room is restored only when returning to the original location
                    // and the device was in a listed room. In the other cases the first listed
                    // room is selected.
                    if (selectedLocationItem.LocationId.Equals(currentLocationId)
                        && !currentLocationId.Equals(currentRoomId))
                    {
                        selectedRoomIndex = rooms.FindIndex(room => room.RoomId.Equals(currentRoomId));
                        selectedRoomItem = rooms.GetRange(selectedRoomIndex, 1).First();
                    }
                    else
                    {
                        selectedRoomIndex = 0;
                        selectedRoomItem = rooms.First();
                    }
                    
                    buttonDropDownRoom.Text = roomDataList[selectedRoomIndex].MainText;
                }

                buttonDropDownLocation.Text = locationDataList[selectedLocationIndex].MainText;
            }

            // Runs for every click, including a click on the already selected location, which
            // changes nothing else.
            buttonDropDownLocation.HideListOption();
            FocusManager.Instance.SetCurrentFocusView(buttonDropDownLocation);
        }

        /// <summary>
        /// Clicking the same index is ignored unless selectedRoomItem still holds the location id.
        /// In that case, for example after the constructor's fallback with index 0, clicking item 0
        /// still records a real room.
        /// </summary>
        private void OnRoomDropDownItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            Logger.Info($"clicked index : {e.ItemIndex}");

            if (selectedRoomIndex != e.ItemIndex || selectedRoomItem.RoomId.Equals(selectedLocationItem.LocationId))
            {
                // Rebuilds the same filtered list that is on screen, from selectedLocationIndex,
                // so the clicked index maps to the matching Room.
                var locations = this.rooms.Select(kv => kv.Key).ToList();
                var location = locations.GetRange(selectedLocationIndex, 1).First();
                var rooms = this.rooms[location].Where(room => !room.RoomId.Equals(room.LocationId)).ToList();

                selectedRoomItem = rooms.GetRange(e.ItemIndex, 1).First();
                selectedRoomIndex = e.ItemIndex;
                buttonDropDownRoom.Text = roomDataList[selectedRoomIndex].MainText;
            }

            buttonDropDownRoom.HideListOption();
            FocusManager.Instance.SetCurrentFocusView(buttonDropDownRoom);
        }

        /// <summary>
        /// The field starts with the current name as both text and hint, and allows at most 30
        /// characters.
        /// </summary>
        private void CreateInputField()
        {
            Logger.Start();

            inputField = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputField",
                UnitSize = EditPopup.InputfieldSize,
                Text = currentDevice.Name,
                HintText = currentDevice.Name,
                MaximumInputtedTextLength = 30,
                Disabled = true
            };

            inputField.FocusChanged += InputFieldFocusChanged;
            inputField.KeyEvent += InputFieldKey;
            inputField.InputPanelKey += InputPanelKey;
            inputField.TextChanged += InputPanelTextChanged;
            inputField.MaxLengthReached += InputPanelMaxLengthReached;
            inputField.InputPanelAreaInfoChanged += InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputField.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;
            // The 30 in this data string matches MaximumInputtedTextLength above.
            inputField.SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
            inputField.UpdateLayout();
        }

        /// <summary>
        /// Gaining focus opens the input panel; losing focus does nothing here.
        /// </summary>
        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            Logger.Info("InputPanel focus changed, isFocused = " + isFocused);

            if (isFocused)
            {
                inputField.ShowInputPanel();
            }
        }

        /// <summary>
        /// Only logs key-down events; returning false leaves every key unhandled so it passes on.
        /// </summary>
        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                Logger.Error("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("InputField receive key event, key name : " + e.Key.KeyPressedName);
            }

            return false;
        }

        private void InputPanelKey(object sender, string keyName)
        {
            Logger.Info("Receive InputPanedKey, keyName : " + keyName);
        }

        /// <summary>
        /// This is the only input handler that changes state; Save reads the value.
        /// </summary>
        private void InputPanelTextChanged(object sender, string text)
        {
            Logger.Info("Text changed, text : " + text);

            changeDeviceName = text;
        }

        /// <summary>
        /// The handlers from here down only log and change no state.
        /// </summary>
        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            Logger.Info($"Reached max length, current length : {currentLength}");
        }

        private void InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            Logger.Info($"InputPanel rectangle, rectangle:{{X:{rectangle.X}, Y:{rectangle.Y}, Width:{rectangle.Width}, Height:{rectangle.Height}}}");
        }

        private void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            Logger.Info($"InputPanel visibility : {visibility}");
        }

        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            Logger.Info("InputPanel specific command : " + command);
        }

        /// <summary>
        /// Starts focus on button 0, the Save button.
        /// </summary>
        protected override void SetFocus()
        {
            Logger.Start();

            popup.FocusedButtonIndex = 0;
        }
    }
}
