/*
 * Shows a popup for choosing the cloud, UIMeta and plugin servers and a country code, then applies
 * the choice on OK, closes on Cancel, or clears caches and exits on ClearCache.
 * CreatePopupComponent first fills the country catalog, then builds one row per setting, each a
 * label plus a dropdown, from the stored values, and fills each dropdown's list. Rows live in
 * parallel lists indexed 0 to 3 in the order cloud, UIMeta, plugin, country. Executing a dropdown
 * records its row in selectedIndex, which the ListOptionVisibleState property and the list
 * handlers then use to show, hide and update that row. Handlers are attached once the popup is
 * built and detached before any button path deactivates or exits.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using RendaVan.Common;
using RendaVan.STModel;
using ZenlaLix.Common;
using DataResources = ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>
    /// Debug settings popup whose rows are addressed by index through the parallel lists below.
    /// Index 3 is always the country row; indexes 0 to 2 are server rows.
    /// </summary>
    public class SettingsDebugPopup : SettingsPopupBase
    {
        /// <summary>
        /// Popup shell that hosts the title, the three bottom buttons and, through AddToCustom, the
        /// panel of rows.
        /// </summary>
        private PopupBottom popupBottom;
        /// <summary>
        /// Linear container that receives one row layout per setting, in the order CreatePopup
        /// creates them.
        /// </summary>
        private Layout panel;
        /// <summary>
        /// Number of rows built, three server rows plus the country row; BuildServerOptions loops
        /// to MAX_INDEX - 1 so that it skips the country row.
        /// </summary>
        private const int MAX_INDEX = 4;
        /// <summary>
        /// Position of the country row in dropDownButtons and currentValues, read when OK is
        /// clicked.
        /// </summary>
        private const int COUNTRY_INDEX = 3;
        /// <summary>
        /// Button indexes passed to SetButtonText and compared with ButtonIndex in
        /// OnStateChangeEventAsync; they must stay within ButtonCount = 3.
        /// </summary>
        private const int buttonOk = 0;
        private const int buttonCancel = 1;
        private const int buttonClearCache = 2;
        /// <summary>
        /// Row whose dropdown last executed, set in ActionDropdownExecute. ListOptionVisibleState
        /// and the item-click handler act on this row, so it must be set before either one runs.
        /// </summary>
        private int selectedIndex;

        /// <summary>
        /// These four lists are filled in step by CreateServerComponent, so entry i in each one
        /// belongs to row i.
        /// </summary>
        private List<TextBox> labelTextBoxs = new List<TextBox>();
        private List<ButtonDropDown> dropDownButtons = new List<ButtonDropDown>();
        private List<ListOption> listOptions = new List<ListOption>();
        /// <summary>
        /// Values read from storage when the popup opens, in the order cloud, UIMeta, plugin,
        /// country code. The country entry is later compared with the chosen code to decide whether
        /// to rewrite the country file.
        /// </summary>
        private List<string> currentValues = new List<string>();
        /// <summary>
        /// Country list entries; entry 0 is the DEFAULT entry and every other entry is "CODE_Name".
        /// Index positions here match the items in the country list option.
        /// </summary>
        private List<string> catalogCountries = new List<string>();
        public SettingsDebugPopup(View focuscomponet) : base(focuscomponet)
        {
        }
        /// <summary>
        /// The catalog must be filled before CreatePopup, because BuildCountryOptions reads it to
        /// create the list items and to pick the initial selection.
        /// </summary>
        protected override void CreatePopupComponent()
        {
            UpdateCatalogCountries();
            CreatePopup();
            // CreatePopup only builds popupBottom; adding it to popupLayout is what puts it on
            // screen.
            popupLayout.Add(popupBottom);
            popupLayout.UpdateLayout();
        }
        private void CreatePopup()
        {
            Logger.Start();
            Logger.Info("New Debug Popup");
            // ButtonCount 3 matches the OK, Cancel and ClearCache indexes, and FocusedButtonIndex
            // 1 starts focus on Cancel, as SetFocus also does.
            popupBottom = new PopupBottom("P_PopupBasicBottom_01")
            {
                TitleText = "SmartThings Ver = " + Tizen.Applications.Application.Current.Version + "(Reboot TV Needed)",
                ButtonCount = 3,
                CustomHeight = 67,
                FocusedButtonIndex = 1,
            };
            popupBottom.SetButtonText(buttonOk, Resources.COM_SID_OK);
            popupBottom.SetButtonText(buttonCancel, Resources.COM_SID_CANCEL_ABBR_6);
            popupBottom.SetButtonText(buttonClearCache, "ClearCache");
            // Holds the four setting rows; CreateServerComponent adds each row here.
            panel = new Layout(LayoutTypes.Linear)
            {
                Name = "panel",
                UnitSize = new UnitSize(100, 30),
                LayoutParam = new FluxLayoutParam()
                {
                    Padding = new Padding() { Top = 2 },
                    type = LayoutTypes.Linear,
                    Align = Aligns.VCenter,
                },
            };

            (string serverName, string uimetaName, string pluginName) = VconfTool.GetCurrentCloudServerState();
            currentValues.Add(serverName);
            currentValues.Add(uimetaName);
            currentValues.Add(pluginName);
            // The stored country code goes last so that it lands at COUNTRY_INDEX.
            Settings.Utility.CountryFileUtils.GetCountryCode(out string countryCode);
            currentValues.Add(countryCode);
            // Each row starts with its raw stored value as button text; the country text is
            // replaced afterwards by BuildCountryOptions.
            for (int i = 0; i < MAX_INDEX; i++)
            {
                CreateServerComponent(i, currentValues[i]);
            }
            // Both builders index listOptions, which the loop above has just filled, so they must
            // run after it.
            BuildServerOptions();
            BuildCountryOptions();
            // Button text may have changed in BuildCountryOptions, so every dropdown is laid out
            // again before the panel is attached.
            dropDownButtons.ForEach(item => item.UpdateLayout());
            popupBottom.AddToCustom(panel);
            // Handlers are attached last, after every list and button exists, because
            // AddEventHandlers walks the filled lists.
            AddEventHandlers();
        }
        /// <summary>
        /// Builds one row: a fixed-width label and a dropdown, both named after the row. It appends
        /// to labelTextBoxs, dropDownButtons and listOptions together, which keeps the three lists
        /// index-aligned.
        /// </summary>
        private void CreateServerComponent(int index, string value)
        {
            Layout component = new Layout(LayoutTypes.Flex)
            {
                UnitSize = new UnitSize(94, 15),
            };

            TextBox label = CreateServerLabel(GetComponentName(index));
            component.Add(label);
            labelTextBoxs.Add(label);

            ButtonDropDown dropdown = CreateServerDropDown(GetComponentName(index), value);
            component.Add(dropdown);
            dropDownButtons.Add(dropdown);
            // The dropdown's own list option is stored so that items, selection and handlers can
            // be set on it directly by row index.
            listOptions.Add(dropdown.GetListOption());
            panel.Add(component);
        }
        /// <summary>
        /// Row title by index. Any index outside 0 to 3 falls back to "Cloud Server".
        /// </summary>
        private string GetComponentName(int index)
        {
            switch (index)
            {
                case 0:
                    return "Cloud Server";
                case 1:
                    return "UIMeta Server";
                case 2:
                    return "Plugin Server";
                case 3:
                    return "Country Code";
                default:
                    return "Cloud Server";
            }
        }
        /// <summary>
        /// Label with its size pinned to 30x10 through the min and max sizes, so long titles are
        /// cut off with an ellipsis instead of resizing the row.
        /// </summary>
        private TextBox CreateServerLabel(string text)
        {
            return new TextBox("C_TextBoxSingleLine_01")
            {
                Name = text,
                UnitSize = new UnitSize(30, 10),
                MinimumUnitSize = new UnitSize(30, 10),
                MaximumUnitSize = new UnitSize(30, 10),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TextBox.OverflowOptionType.Ellipsis,
                Text = text,
                TextWeight = "QuavilorOneUI_400",
                PointSize = Constant.T28,
            };
        }

        /// <summary>
        /// Dropdown whose list opens below it in a wrap layout, with at most three items per wrap
        /// row. Its text is the value shown for the row and is later read back on OK.
        /// </summary>
        private ButtonDropDown CreateServerDropDown(string name, string text)
        {
            return new ButtonDropDown("C_ButtonDropdown_01", null)
            {
                Name = name,
                UnitSize = new UnitSize(60, 10),
                Text = text,
                Focusable = true,
                IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Bottom,
                ListOptionType = ButtonDropDown.ListOptionTypes.WrapLayout,
                ListOptionItemHeight = 9,
                ListOptionMaxWrapItemNum = 3,
            };
        }

        /// <summary>
        /// Gives each of the three server rows the same PROD, STG and ACC items, and preselects the
        /// item that matches the stored value.
        /// </summary>
        private void BuildServerOptions()
        {
            ListOption.ItemData prod = new ListOption.ItemData()
            {
                MainText = "PROD",
                MainImageSize = new UnitSize(5, 5)
            };
            ListOption.ItemData stg = new ListOption.ItemData()
            {
                MainText = "STG",
                MainImageSize = new UnitSize(5, 5)
            };
            ListOption.ItemData acc = new ListOption.ItemData()
            {
                MainText = "ACC",
                MainImageSize = new UnitSize(5, 5)
            };
            // The bound MAX_INDEX - 1 stops before row 3, the country row, which gets its items
            // from BuildCountryOptions.
            for (int i = 0; i < MAX_INDEX - 1; i++)
            {
                listOptions[i].AddData(new List<ListOption.ItemData>
                {
                    prod,
                    stg,
                    acc,
                });
                // A stored value that is not one of the three names selects index 0, PROD; the
                // button text still shows the stored value until the user picks an item.
                listOptions[i].SelectItemIndex = GetServerItemIndex(currentValues[i]);
                listOptions[i].UpdateLayout();
            }
        }
        /// <summary>
        /// Turns every catalog string into a list item, so item i in the list is
        /// catalogCountries[i].
        /// </summary>
        private void BuildCountryOptions()
        {
            List<ListOption.ItemData> countriesData = new List<ListOption.ItemData>();
            catalogCountries.ForEach(country =>
            {
                countriesData.Add(new ListOption.ItemData()
                {
                    MainText = country,
                    MainImageSize = new UnitSize(5, 5)
                });
            });
            listOptions[3].AddData(countriesData);
            // The stored code is matched by prefix; for example, "KR" selects the index of
            // "KR_South Korea". An unmatched code selects 0, the DEFAULT entry.
            listOptions[3].SelectItemIndex = GetCountryItemIndex(currentValues[3]);
            listOptions[3].UpdateLayout();
            // Unlike the server rows, the country button shows the full catalog entry, for example
            // "KR_South Korea", rather than the stored code. OK later splits this text on '_'.
            dropDownButtons[3].Text = GetCountryItemData(listOptions[3].SelectItemIndex);
        }
        /// <summary>
        /// Subscribes the popup to bottom-button clicks, to each dropdown's state changes and
        /// executes, and to key and click events on each list. RemoveEventHandlers undoes exactly
        /// these subscriptions.
        /// </summary>
        private void AddEventHandlers()
        {
            popupBottom.ButtonEvent += OnStateChangeEventAsync;
            dropDownButtons.ForEach(button =>
            {
                button.StateChangedEvent += DropDownStateChangedEvent;
                button.Execute += DropDownExecute;
            });
            listOptions.ForEach(listOption =>
            {
                listOption.KeyEvent += OnListOptionKeyEvent;
                listOption.ItemClickEvent += OnListOptionItemClickEvent;
            });
        }

        /// <summary>
        /// Visibility of the list for the row in selectedIndex. Setting true opens that list;
        /// setting false closes it and gives focus back to its button.
        /// </summary>
        private bool ListOptionVisibleState
        {
            get => listOptions[selectedIndex].Visibility;
            set
            {
                if (value)
                {
                    Logger.Info($"List option show. selectedIndex: {selectedIndex}");
                    dropDownButtons[selectedIndex].ShowListOption();
                    // After opening, focus is placed on the currently selected item, so the list
                    // opens on the current choice.
                    dropDownButtons[selectedIndex].ListOptionFocusedItemIndex = listOptions[selectedIndex].SelectItemIndex;
                }
                else
                {
                    Logger.Info($"List option hide. selectedIndex: {selectedIndex}");
                    dropDownButtons[selectedIndex].HideListOption();
                    // Closing the list would otherwise leave focus inside hidden items, so focus
                    // returns to the row's button.
                    FocusManager.Instance.SetCurrentFocusView(dropDownButtons[selectedIndex]);
                    dropDownButtons[selectedIndex].UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Only a Back key on release closes the open list; returning true consumes it so that the
        /// Back key does not also reach the popup. Every other key returns false and is left to the
        /// list's own handling.
        /// </summary>
        private bool OnListOptionKeyEvent(object sender, View.KeyEventArgs e)
        {
            DataResources.KeyCommand keyCommand = DataResources.EnumExtension.GetKeyCommand(e.Key.KeyPressedName);
            Key.StateType state = e.Key.State;
            Logger.Info($"KeyState : {state}, KeyCommand : {keyCommand}");
            if (state == Key.StateType.Up && keyCommand == DataResources.KeyCommand.Back)
            {
                ListOptionVisibleState = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies a picked item to the open row: it sets the button text, records the selection,
        /// then closes the list.
        /// </summary>
        private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            int itemIndex = e.ItemIndex;
            Logger.Info($"selectedIndex: {selectedIndex} Clicked index : {itemIndex} ListOptionVisibleState {ListOptionVisibleState}");
            // Clicks that arrive while the list is hidden are ignored, so a stale event cannot
            // change the row.
            if (!ListOptionVisibleState)
            {
                return;
            }
            // Row 3 reads text from the country catalog; the other rows map 0, 1 and 2 to PROD,
            // STG and ACC.
            if (selectedIndex.Equals(3))
            {
                dropDownButtons[selectedIndex].Text = GetCountryItemData(itemIndex);
            }
            else
            {
                dropDownButtons[selectedIndex].Text = GetServerItemData(itemIndex);
            }
            // The selection is stored before the list closes; the next open focuses this item.
            listOptions[selectedIndex].SelectItemIndex = itemIndex;
            ListOptionVisibleState = false;
        }

        /// <summary>
        /// Execute and the "NormalFocused" state both lead to ActionDropdownExecute, which toggles
        /// the list for the sender's row.
        /// </summary>
        private void DropDownExecute(object sender, Component.ExecuteEventArgs e)
        {
            ActionDropdownExecute(sender);
        }

        private void DropDownStateChangedEvent(object sender, ButtonBase.StateChangedArgs e)
        {
            // A press that ends on a dropdown (a tap) reports "NormalFocused" and toggles its list
            // just like Execute does. Focus moved onto the button reports no state.
            if (e.StateName.Equals("NormalFocused"))
            {
                ActionDropdownExecute(sender);
            }
        }

        /// <summary>
        /// Records which row the sender is, then toggles that row's list.
        /// </summary>
        private void ActionDropdownExecute(object sender)
        {
            Logger.Start();
            // The sender's position in dropDownButtons becomes the shared row index used by
            // ListOptionVisibleState and the item-click handler.
            selectedIndex = dropDownButtons?.IndexOf(sender as ButtonDropDown) ?? 0;
            // The list is toggled only when it holds at least two items. Server rows have three
            // and the country row has the whole catalog, so in practice every row toggles.
            if ((sender as ButtonDropDown)?.GetListOption().NumOfItem > 1)
            {
                ListOptionVisibleState = !ListOptionVisibleState;
            }
            else
            {
                Logger.Error("There are no items in button dropdown.");
            }
        }

        /// <summary>
        /// Maps a server list index to its name; any index other than 0, 1 or 2 gives "PROD".
        /// </summary>
        private string GetServerItemData(int index)
        {
            switch (index)
            {
                case 0:
                    return "PROD";
                case 1:
                    return "STG";
                case 2:
                    return "ACC";
                default:
                    return "PROD";
            }
        }

        /// <summary>
        /// Inverse of GetServerItemData. Any name that is not PROD, STG or ACC maps to 0, so
        /// unknown stored values preselect PROD.
        /// </summary>
        private int GetServerItemIndex(string serverName)
        {
            switch (serverName)
            {
                case "PROD":
                    return 0;
                case "STG":
                    return 1;
                case "ACC":
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the catalog entry at index; for example, 0 gives the DEFAULT entry. An index at
        /// or past the end gives an empty string.
        /// </summary>
        private string GetCountryItemData(int index)
        {
            if (catalogCountries?.Count > index)
            {
                return catalogCountries[index];
            }
            return string.Empty;
        }

        private int GetCountryItemIndex(string countryCode)
        {
            // Matches by prefix, so a stored "KR" selects "KR_South Korea". An empty stored code
            // matches no entry, because none starts with '_'.
            // No match falls back to index 0, the DEFAULT entry.
            int index = catalogCountries.FindIndex(code => code.StartsWith(countryCode + "_"));
            if (index == -1)
            {
                Logger.Info("return 0. countryCode: " + countryCode);
                return 0;
            }
            return index;
        }

        /// <summary>
        /// Handles a click on a bottom button. OK saves the chosen servers and country, Cancel just
        /// closes, and ClearCache wipes stored data and exits. Non-click events are only logged.
        /// </summary>
        private async void OnStateChangeEventAsync(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Info($"Focused Button Index : {e.ButtonIndex}");
            if (e.EventType == PopupBase.EventTypes.Click)
            {
                var controller = ThingsController.GetInstance();
                if (e.ButtonIndex == buttonOk)
                {
                    // Handlers are removed before the await below, so a second OK click cannot run
                    // this branch again while the server update is pending.
                    RemoveEventHandlers();
                    Deactivate();
                    // Starts from the uppercased current country info. The chosen text replaces it
                    // only when it contains '_'. For example, "KR_South Korea" gives "KR", while
                    // "DEFAULT (KR)" keeps the current info.
                    string updatedCountryCode = VconfTool.GetCurrentCountryInfo().ToUpper();
                    if (dropDownButtons[COUNTRY_INDEX].Text.Contains('_'))
                    {
                        updatedCountryCode = dropDownButtons[COUNTRY_INDEX].Text.Split('_')[0];
                    }
                    // The three server button texts are passed in row order. When the call returns
                    // true, the country is written, databases are cleared and the app is asked to
                    // exit.
                    if (await VconfTool.SetCloudServerStateAsync(dropDownButtons[0].Text, dropDownButtons[1].Text, dropDownButtons[2].Text))
                    {
                        Settings.Utility.CountryFileUtils.WriteCountryData(updatedCountryCode);
                        Logger.Warn("Exit App for server reset.");
                        controller.ClearDatabases();
                        MimeVex.Utility.ExitManager.GetInstance().RequestExit(DataResources.ExitRequester.SettingsReset);
                    }
                    else if (!currentValues[COUNTRY_INDEX].Equals(updatedCountryCode))
                    {
                        Logger.Info("Update Country Code " + currentValues[COUNTRY_INDEX] + " -> " + updatedCountryCode);
                        Settings.Utility.CountryFileUtils.WriteCountryData(updatedCountryCode);
                    }
                    else
                    {
                        Logger.Info("Deactivate");
                    }
                }
                else if (e.ButtonIndex == buttonCancel)
                {
                    RemoveEventHandlers();
                    Deactivate();
                }
                else if (e.ButtonIndex == buttonClearCache)
                {
                    Logger.Info("Clear Cache Selected!");
                    // Unlike OK and Cancel, this branch does not call Deactivate; it clears IR,
                    // database, map, icon and config data and then asks the app to exit.
                    RemoveEventHandlers();
                    VconfTool.SetMostUsedDatabaseWriteNotify("", "", "ClearCache");
                    VconfTool.ClearIrCache();
                    controller.ClearDatabases();
                    controller.ClearMapCache();
                    controller.ClearIconCache();
                    controller.ClearConfig();
                    MimeVex.Utility.ExitManager.GetInstance().RequestExit(DataResources.ExitRequester.SettingsReset);
                }
            }
        }
        /// <summary>
        /// Puts focus on Cancel, the same button CreatePopup focuses first.
        /// </summary>
        protected override void SetFocus()
        {
            popupBottom.FocusedButtonIndex = buttonCancel;
        }
        /// <summary>
        /// Mirror of AddEventHandlers that detaches every subscription it made. It runs on every
        /// button path before the popup deactivates or the app exits.
        /// </summary>
        private void RemoveEventHandlers()
        {
            popupBottom.ButtonEvent -= OnStateChangeEventAsync;
            dropDownButtons.ForEach(button =>
            {
                button.StateChangedEvent -= DropDownStateChangedEvent;
                button.Execute -= DropDownExecute;
            });
            listOptions.ForEach(listOption =>
            {
                listOption.KeyEvent -= OnListOptionKeyEvent;
                listOption.ItemClickEvent -= OnListOptionItemClickEvent;
            });
        }
        /// <summary>
        /// Fills the catalog once per popup. Index 0 is "DEFAULT (" plus the uppercased current
        /// country info plus ")", which has no "CODE_" prefix, so the prefix search in
        /// GetCountryItemIndex never matches it. Every later entry is "CODE_Name", in alphabetical
        /// order of code, so that both GetCountryItemIndex and OK can split off the code before
        /// '_'.
        /// </summary>
        private void UpdateCatalogCountries()
        {
            catalogCountries.Add("DEFAULT (" + VconfTool.GetCurrentCountryInfo().ToUpper() + ")");
            catalogCountries.Add("AD_Andorra");
            catalogCountries.Add("AE_United Arab Emirates");
            catalogCountries.Add("AF_Afghanistan");
            catalogCountries.Add("AG_Antigua and Barbuda");
            catalogCountries.Add("AI_Anguilla");
            catalogCountries.Add("AL_Albania");
            catalogCountries.Add("AM_Armenia");
            catalogCountries.Add("AO_Angola");
            catalogCountries.Add("AQ_Antarctica");
            catalogCountries.Add("AR_Argentina");
            catalogCountries.Add("AS_American Samoa");
            catalogCountries.Add("AT_Austria");
            catalogCountries.Add("AU_Australia");
            catalogCountries.Add("AW_Aruba");
            catalogCountries.Add("AX_Aland Islands");
            catalogCountries.Add("AZ_Azerbaijan");
            catalogCountries.Add("BA_Bosnia & Herzegovina");
            catalogCountries.Add("BB_Barbados");
            catalogCountries.Add("BD_Bangladesh");
            catalogCountries.Add("BE_Belgium");
            catalogCountries.Add("BF_Burkina Faso");
            catalogCountries.Add("BG_Bulgaria");
            catalogCountries.Add("BH_Bahrain");
            catalogCountries.Add("BI_Burundi");
            catalogCountries.Add("BJ_Benin");
            catalogCountries.Add("BL_St. Barthelemy");
            catalogCountries.Add("BM_Bermuda");
            catalogCountries.Add("BN_Brunei");
            catalogCountries.Add("BO_Bolivia");
            catalogCountries.Add("BQ_Caribbean Netherlands");
            catalogCountries.Add("BR_Brazil");
            catalogCountries.Add("BS_Bahamas");
            catalogCountries.Add("BT_Bhutan");
            catalogCountries.Add("BV_Bouvet Island");
            catalogCountries.Add("BW_Botswana");
            catalogCountries.Add("BY_Belarus");
            catalogCountries.Add("BZ_Belize");
            catalogCountries.Add("CA_Canada");
            catalogCountries.Add("CC_Cocos (Keeling) Islands");
            catalogCountries.Add("CD_Congo - Kinshasa");
            catalogCountries.Add("CF_Central African Republic");
            catalogCountries.Add("CG_Congo - Brazzaville");
            catalogCountries.Add("CH_Switzerland");
            catalogCountries.Add("CI_Ivory Coast");
            catalogCountries.Add("CK_Cook Islands");
            catalogCountries.Add("CL_Chile");
            catalogCountries.Add("CM_Cameroon");
            catalogCountries.Add("CN_China");
            catalogCountries.Add("CO_Colombia");
            catalogCountries.Add("CR_Costa Rica");
            catalogCountries.Add("CU_Cuba");
            catalogCountries.Add("CV_Cape Verde");
            catalogCountries.Add("CW_Curacao");
            catalogCountries.Add("CX_Christmas island");
            catalogCountries.Add("CY_Cyprus");
            catalogCountries.Add("CZ_Czechia");
            catalogCountries.Add("DE_Germany");
            catalogCountries.Add("DG_Diego Garcia");
            catalogCountries.Add("DJ_Djibouti");
            catalogCountries.Add("DK_Denmark");
            catalogCountries.Add("DM_Dominica");
            catalogCountries.Add("DO_Dominican Republic");
            catalogCountries.Add("DZ_Algeria");
            catalogCountries.Add("EA_Ceuta & Melilla");
            catalogCountries.Add("EC_Ecuador");
            catalogCountries.Add("EE_Estonia");
            catalogCountries.Add("EG_Egypt");
            catalogCountries.Add("EH_Western Sahara");
            catalogCountries.Add("ER_Eritrea");
            catalogCountries.Add("ES_Spain");
            catalogCountries.Add("ET_Ethiopia");
            catalogCountries.Add("FI_Finland");
            catalogCountries.Add("FJ_Fiji");
            catalogCountries.Add("FK_Falkland Islands (Islas Malvinas)");
            catalogCountries.Add("FM_Micronesia");
            catalogCountries.Add("FO_Faroe Islands");
            catalogCountries.Add("FR_France");
            catalogCountries.Add("GA_Gabon");
            catalogCountries.Add("GB_United Kingdom");
            catalogCountries.Add("GD_Grenada");
            catalogCountries.Add("GE_Georgia");
            catalogCountries.Add("GF_French Guiana");
            catalogCountries.Add("GG_Guernsey");
            catalogCountries.Add("GH_Ghana");
            catalogCountries.Add("GI_Gibraltar");
            catalogCountries.Add("GL_Greenland");
            catalogCountries.Add("GM_Gambia");
            catalogCountries.Add("GN_Guinea");
            catalogCountries.Add("GP_Guadeloupe");
            catalogCountries.Add("GQ_Equatorial Guinea");
            catalogCountries.Add("GR_Greece");
            catalogCountries.Add("GS_South Georgia & South Sandwich Islands");
            catalogCountries.Add("GT_Guatemala");
            catalogCountries.Add("GU_Guam");
            catalogCountries.Add("GW_Guinea Bissau");
            catalogCountries.Add("GY_Guyana");
            catalogCountries.Add("HK_Hong Kong");
            catalogCountries.Add("HM_Heard & McDonald Islands");
            catalogCountries.Add("HN_Honduras");
            catalogCountries.Add("HR_Croatia");
            catalogCountries.Add("HT_Haiti");
            catalogCountries.Add("HU_Hungary");
            catalogCountries.Add("IC_Canary Islands");
            catalogCountries.Add("ID_Indonesia");
            catalogCountries.Add("IE_Ireland");
            catalogCountries.Add("IL_Israel");
            catalogCountries.Add("IM_Isle of Man");
            catalogCountries.Add("IN_India");
            catalogCountries.Add("IO_British Indian Ocean Territory");
            catalogCountries.Add("IQ_Iraq");
            catalogCountries.Add("IR_Iran");
            catalogCountries.Add("IS_Iceland");
            catalogCountries.Add("IT_Italy");
            catalogCountries.Add("JE_Jersey");
            catalogCountries.Add("JM_Jamaica");
            catalogCountries.Add("JO_Jordan");
            catalogCountries.Add("JP_Japan");
            catalogCountries.Add("KE_Kenya");
            catalogCountries.Add("KG_Kyrgyzstan");
            catalogCountries.Add("KH_Cambodia");
            catalogCountries.Add("KI_Kiribati");
            catalogCountries.Add("KM_Comoros");
            catalogCountries.Add("KN_Saint Kitts and Nevis");
            catalogCountries.Add("KP_North Korea");
            catalogCountries.Add("KR_South Korea");
            catalogCountries.Add("KW_Kuwait");
            catalogCountries.Add("KY_Cayman Islands");
            catalogCountries.Add("KZ_Kazakhstan");
            catalogCountries.Add("LA_Laos");
            catalogCountries.Add("LB_Lebanon");
            catalogCountries.Add("LC_Saint Lucia");
            catalogCountries.Add("LI_Liechtenstein");
            catalogCountries.Add("LK_Sri Lanka");
            catalogCountries.Add("LR_Liberia");
            catalogCountries.Add("LS_Lesotho");
            catalogCountries.Add("LT_Lithuania");
            catalogCountries.Add("LU_Luxembourg");
            catalogCountries.Add("LV_Latvia");
            catalogCountries.Add("LY_Libya");
            catalogCountries.Add("MA_Morocco");
            catalogCountries.Add("MC_Monaco");
            catalogCountries.Add("MD_Moldova");
            catalogCountries.Add("ME_Montenegro");
            catalogCountries.Add("MF_Saint Martin");
            catalogCountries.Add("MG_Madagascar");
            catalogCountries.Add("MH_Marshall Islands");
            catalogCountries.Add("MK_North Macedonia");
            catalogCountries.Add("ML_Mali");
            catalogCountries.Add("MM_Myanmar");
            catalogCountries.Add("MN_Mongolia");
            catalogCountries.Add("MO_Macao");
            catalogCountries.Add("MP_Northern Mariana Islands");
            catalogCountries.Add("MQ_Martinique");
            catalogCountries.Add("MR_Mauritania");
            catalogCountries.Add("MS_Montserrat");
            catalogCountries.Add("MT_Malta");
            catalogCountries.Add("MU_Mauritius");
            catalogCountries.Add("MV_Maldives");
            catalogCountries.Add("MW_Malawi");
            catalogCountries.Add("MX_Mexico");
            catalogCountries.Add("MY_Malaysia");
            catalogCountries.Add("MZ_Mozambique");
            catalogCountries.Add("NA_Namibia");
            catalogCountries.Add("NC_New Caledonia");
            catalogCountries.Add("NE_Niger");
            catalogCountries.Add("NF_Norfolk Island");
            catalogCountries.Add("NG_Nigeria");
            catalogCountries.Add("NI_Nicaragua");
            catalogCountries.Add("NL_Netherlands");
            catalogCountries.Add("NO_Norway");
            catalogCountries.Add("NP_Nepal");
            catalogCountries.Add("NR_Nauru");
            catalogCountries.Add("NU_Niue");
            catalogCountries.Add("NZ_New Zealand");
            catalogCountries.Add("OM_Oman");
            catalogCountries.Add("PA_Panama");
            catalogCountries.Add("PE_Peru");
            catalogCountries.Add("PF_French Polynesia");
            catalogCountries.Add("PG_Papua New Guinea");
            catalogCountries.Add("PH_Philippines");
            catalogCountries.Add("PK_Pakistan");
            catalogCountries.Add("PL_Poland");
            catalogCountries.Add("PM_St. Pierre & Miquelon");
            catalogCountries.Add("PN_Pitcairn Islands");
            catalogCountries.Add("PR_Puerto Rico");
            catalogCountries.Add("PS_Palestine");
            catalogCountries.Add("PT_Portugal");
            catalogCountries.Add("PW_Palau");
            catalogCountries.Add("PY_Paraguay");
            catalogCountries.Add("QA_Qatar");
            catalogCountries.Add("RE_Reunion");
            catalogCountries.Add("RO_Romania");
            catalogCountries.Add("RS_Serbia");
            catalogCountries.Add("RU_Russia");
            catalogCountries.Add("RW_Rwanda");
            catalogCountries.Add("SA_Saudi Arabia");
            catalogCountries.Add("SB_Solomon Islands");
            catalogCountries.Add("SC_Seychelles");
            catalogCountries.Add("SD_Sudan");
            catalogCountries.Add("SE_Sweden");
            catalogCountries.Add("SG_Singapore");
            catalogCountries.Add("SH_St. Helena");
            catalogCountries.Add("SI_Slovenia");
            catalogCountries.Add("SJ_Svalbard & Jan Mayen");
            catalogCountries.Add("SK_Slovakia");
            catalogCountries.Add("SL_Sierra Leone");
            catalogCountries.Add("SM_San Marino");
            catalogCountries.Add("SN_Senegal");
            catalogCountries.Add("SO_Somalia");
            catalogCountries.Add("SR_Suriname");
            catalogCountries.Add("SS_South Suda");
            catalogCountries.Add("ST_Sao Tome and Principe");
            catalogCountries.Add("SV_El Salvador");
            catalogCountries.Add("SX_Sint Maarten");
            catalogCountries.Add("SY_Syrian Arab Republic");
            catalogCountries.Add("SZ_Swaziland");
            catalogCountries.Add("TC_Turks and Caicos Islands");
            catalogCountries.Add("TD_Chad");
            catalogCountries.Add("TF_French Southern Territories");
            catalogCountries.Add("TG_Togo");
            catalogCountries.Add("TH_Thailand");
            catalogCountries.Add("TJ_Tajikistan");
            catalogCountries.Add("TK_Tokelau");
            catalogCountries.Add("TL_Timor-Leste");
            catalogCountries.Add("TM_Turkmenistan");
            catalogCountries.Add("TN_Tunisia");
            catalogCountries.Add("TO_Tonga");
            catalogCountries.Add("TR_Türkiye");
            catalogCountries.Add("TT_Trinidad & Tobago");
            catalogCountries.Add("TV_Tuvalu");
            catalogCountries.Add("TW_Taiwan");
            catalogCountries.Add("TZ_Tanzania");
            catalogCountries.Add("UA_Ukraine");
            catalogCountries.Add("UG_Uganda");
            catalogCountries.Add("UM_US Outlying Islands");
            catalogCountries.Add("US_United States of America");
            catalogCountries.Add("UY_Uruguay");
            catalogCountries.Add("UZ_Uzbekistan");
            catalogCountries.Add("VA_Vatican City");
            catalogCountries.Add("VC_Saint Vincent and the Grenadines");
            catalogCountries.Add("VE_Venezuela");
            catalogCountries.Add("VG_British Virgin Islands");
            catalogCountries.Add("VI_United States Virgin Islands");
            catalogCountries.Add("VN_Vietnam");
            catalogCountries.Add("VU_Vanuatu");
            catalogCountries.Add("WF_Wallis & Futuna");
            catalogCountries.Add("WS_Samoa");
            catalogCountries.Add("XK_Kosovo");
            catalogCountries.Add("YE_Yemen");
            catalogCountries.Add("YT_Mayotte");
            catalogCountries.Add("ZA_South Africa");
            catalogCountries.Add("ZM_Zambia");
            catalogCountries.Add("ZW_Zimbabwe");
            // Test entries go last, after every other "CODE_Name" entry; they follow the same
            // format, so choosing one writes "XX", "YY" or "ZZ" as the country code.
            catalogCountries.Add("XX_TEST");
            catalogCountries.Add("YY_TEST");
            catalogCountries.Add("ZZ_TEST");
        }
    }
}
