/*
 * Shows a dropdown of antenna and service-mode pairs and switches the TV tuner to the pair the
 * user picks. InitList builds AntennaList as tuples of antenna mode, service mode and label,
 * appends the installed operator profiles, and disables the control during recording or time
 * shift. InitButton copies into the dropdown and ShownList only the entries that have channels or
 * match the current mode. A selection is matched back to AntennaList by its label, applied through
 * TvService.SetAntennaMode and reported as AntennaChanged. Key handling tracks whether the list is
 * open, so Back either closes the list or raises Terminated, and Return while disabled shows a
 * not-available popup.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Security.CA;
using Tizen.TV.System.Information;
using Shortcut.Service;

namespace Shortcut.Views
{
    class AntennaView : Dropdown
    {
        /// <summary>
        /// Carries an AntennaEventType to AntennaEvent subscribers; neither place in this class
        /// that creates it sets EventData.
        /// </summary>
        public class AntennaEventArgs : System.EventArgs
        {
            public AntennaEventArgs(AntennaEventType ev)
            {
                EventType = ev;
            }

            public object EventData { get; set; }
            public AntennaEventType EventType { get; set; }
        }

        /// <summary>
        /// Terminated is raised by Back while the list is closed, and AntennaChanged after a
        /// successful SetAntennaMode.
        /// </summary>
        public enum AntennaEventType
        {
            Terminated,
            AntennaChanged
        }

        public event EventHandler<AntennaEventArgs> AntennaEvent;

        /* View */
        private Popup AntennaPopup;

        /* Data */
        private List<Tuple<int, int, string>> AntennaList;
        /// <summary>
        /// Entries in the order they were added to the dropdown list.
        /// </summary>
        private List<Tuple<int, int, string>> ShownList = new List<Tuple<int, int, string>>();
        /// <summary>
        /// Label of the antenna last applied or shown on the button; a selection with the same
        /// label does nothing.
        /// </summary>
        private string PrevAntenna;
        /// <summary>
        /// Row last spoken by Up or Down. -1 means none, and Back resets it so that the next move
        /// is spoken again.
        /// </summary>
        private int AntennaIndex = -1;
        /// <summary>
        /// Open state of the list as tracked from keys: Return flips it, and Back or Up on row 0
        /// clears it.
        /// </summary>
        private bool AntennaOpen = false;
        /// <summary>
        /// Number of bits each operator-profile name character is shifted right.
        /// </summary>
        private const int ONE_BYTE = 8;

        /* Constructors & Destructors */
        public AntennaView(string style) : base(style)
        {
            // InitList must run first because InitButton iterates AntennaList.
            InitList();
            InitButton();
        }

        /* Init Data */
        private void InitList()
        {
            // The terrestrial, cable and plain satellite entries all use service mode 1. The label
            // for satellite service mode 6 depends on the country.
            int viusualAirMode = 1;
            string viusualCableMode;

            Service.Logger.Info("ConfigData.Country" + Data.ConfigData.Country);
            if (Data.ConfigData.Country == SystemSettingsCountry.NetherlandsLow)
                viusualCableMode = TextResourcesShortcut.Resources.TV_SID_NON_CANALDIGITAAL;
            else if (Data.ConfigData.Country == SystemSettingsCountry.BelgiumLow)
                viusualCableMode = TextResourcesShortcut.Resources.TV_SID_NON_TV_VLAANDEREN;
            else
                viusualCableMode = TextResourcesShortcut.Resources.TV_SID_NON_TELESAT;
            // Service mode for the Freesat entry: 3 for Australia, 45 for any other country.
            int freeSatMode;

            if (Data.ConfigData.Country == SystemSettingsCountry.AustraliaLow)
                freeSatMode = 3;
            else
                freeSatMode = 45;

            // Item1 is the antenna mode, Item2 the service mode and Item3 the label. This order is
            // the order rows appear in the dropdown, and the first entry is the fallback row when
            // nothing else is shown.
            AntennaList = new List<Tuple<int, int, string>> {
                new Tuple<int, int, string>(
                    0, viusualAirMode, TextResourcesShortcut.Resources.TV_SID_TERRESTRIAL_KR_17),
                new Tuple<int, int, string>(
                    1, viusualAirMode, TextResourcesShortcut.Resources.SID_CABLE_KR_17),
                new Tuple<int, int, string>(
                    2, viusualAirMode, TextResourcesShortcut.Resources.SID_SATELLITE),
                new Tuple<int, int, string>(
                    2, freeSatMode, TextResourcesShortcut.Resources.SID_FREESAT),
                new Tuple<int, int, string>(
                    2, 4, TextResourcesShortcut.Resources.SID_CANAL_DIGITAL_SAT),
                new Tuple<int, int, string>(
                    2, 5, TextResourcesShortcut.Resources.SID_TIVU),
                new Tuple<int, int, string>(
                    2, 6, viusualCableMode),
                new Tuple<int, int, string>(
                    2, 7, TextResourcesShortcut.Resources.SID_ASTRA_HD_PLUS),
                new Tuple<int, int, string>(
                    2, 8, TextResourcesShortcut.Resources.TV_SID_DIGITAL_PLUS),
                new Tuple<int, int, string>(
                    2, 9, TextResourcesShortcut.Resources.TV_SID_DSMART),
                new Tuple<int, int, string>(
                    2, 10, TextResourcesShortcut.Resources.TV_SID_DIGITURK),
                new Tuple<int, int, string>(
                    2, 11, TextResourcesShortcut.Resources.TV_SID_FRANSAT),
                new Tuple<int, int, string>(
                    2, 12, TextResourcesShortcut.Resources.TV_SID_FREEVIEW_SAT),
                new Tuple<int, int, string>(
                    2, 13, TextResourcesShortcut.Resources.TV_SID_NC_PLUS_AND_MIX),
                new Tuple<int, int, string>(
                    2, 14, TextResourcesShortcut.Resources.TV_SID_NNK),
                new Tuple<int, int, string>(
                    2, 15, TextResourcesShortcut.Resources.TV_SID_DNT_SKYLINK),
                new Tuple<int, int, string>(
                    2, 16, TextResourcesShortcut.Resources.TV_SID_AIRTEL),
                new Tuple<int, int, string>(
                    2, 17, TextResourcesShortcut.Resources.TV_SID_DNT_HD_AUSTRIA),
                new Tuple<int, int, string>(
                    2, 18, TextResourcesShortcut.Resources.TV_SID_DNT_OTAU_TV),
                new Tuple<int, int, string>(
                    2, 22, TextResourcesShortcut.Resources.TV_SID_DNT_AUSTRIASAT),
                new Tuple<int, int, string>(
                    2, 23, TextResourcesShortcut.Resources.TV_SID_CYFROWY_POLSAT),
                new Tuple<int, int, string>(
                    2, 24, TextResourcesShortcut.Resources.TV_SID_NTV_PLUS),
                new Tuple<int, int, string>(
                    2, 25, TextResourcesShortcut.Resources.TV_SID_TELEKARTA),
                new Tuple<int, int, string>(
                    2, 26, TextResourcesShortcut.Resources.TV_SID_TRICOLOR_TV),
                new Tuple<int, int, string>(
                    2, 27, TextResourcesShortcut.Resources.TV_SID_NON_SUN_DIRECT),
                new Tuple<int, int, string>(
                    2, 28, TextResourcesShortcut.Resources.TV_SID_NON_RCS_RDS),
                new Tuple<int, int, string>(
                    2, 29, TextResourcesShortcut.Resources.TV_SID_NON_SATELLITE_MTS_TV),
                new Tuple<int, int, string>(
                    2, 34, TextResourcesShortcut.Resources.TV_SID_NON_DISHTV),
                new Tuple<int, int, string>(
                    2, 38, TextResourcesShortcut.Resources.TV_SID_AUTO_TUNING_NON_SIMPLITV),
                new Tuple<int, int, string>(
                    2, 47, TextResourcesShortcut.Resources.TV_SID_COUNTRY_CAJUL_FOCUS_SAT),
                new Tuple<int, int, string>(
                    2, 46, TextResourcesShortcut.Resources.TV_SID_COUNTRY_CAJUL_UPC_DIRECT),
                new Tuple<int, int, string>(
                    2, 49, TextResourcesShortcut.Resources.TV_SID_CAAPR_DIGI_SLOVAKIA),
                new Tuple<int, int, string>(
                    2, 48, TextResourcesShortcut.Resources.TV_SID_CAAPR_SLOVAK_TELEKOM),
                new Tuple<int, int, string>(
                    2, 50, TextResourcesShortcut.Resources.TV_SID_CAAPR_T_MOBILE_CZECH_REP),
                new Tuple<int, int, string>(
                    2, 51, TextResourcesShortcut.Resources.TV_SID_CAAPR_TELLY_CZ)
            };

            /* Add country specific operator profile */
            OperatorProfile profile = API.GetOperatorProfile();
            List<OperatorProfile.OperatorProfileData> tmp;

            try
            {
                // Installed operator profiles are appended after the built-in entries, so they
                // appear at the end of the dropdown.
                if (profile.GetInstalledOperatorProfiles(out tmp))
                {
                    foreach (OperatorProfile.OperatorProfileData item in tmp)
                    {
                        OperatorProfile.OperatorProfileData data = item;
                        string lab = data.name.Trim('\0'); // ignore null chars
                        // Each character keeps only its high byte, so a char of 0x4100 becomes
                        // 0x0041. The resulting string is the label that OnSelectedAntenna later
                        // matches against.
                        char[] chars = lab.ToCharArray();
                        for (int i = 0; i < chars.Length; i++)
                            chars[i] >>= ONE_BYTE;
                        lab = new string(chars);
                        Service.Logger.Debug("Antenna Added : " + lab + " " + data.antennaMode + " " + data.serviceMode);
                        AntennaList.Add(new Tuple<int, int, string>(
                            (int)data.antennaMode, (int)data.serviceMode, lab));
                    }
                }
            }catch(NullReferenceException e)
            {
                // A null profile, list or name is only logged; the entries already in AntennaList
                // stay usable.
                Service.Logger.Info(e.Message);
            }
            // While recording or time shift is active the dropdown is disabled, and
            // OnKeyEventAntenna shows a popup on Return instead.
            if (TvService.Instance.GetRecording() || TvService.Instance.GetTimeShift())
            {
                StateEnable = false;
                Service.Logger.Info("AntennaView disable : Recording / TimeShift mode");
            }
        }

        /* Init View */
        
        private void InitButton()
        {
            TvService tvService = TvService.Instance;
            // The current modes are read once. They decide which row is selected, and they keep
            // the current antenna listed even when it has no channels.
            int prevAntennaMode = tvService.GetAntennaMode();
            int prevServiceMode = tvService.GetServiceMode();
            // size counts the rows added so far, so it is also the index the next row gets in both
            // the dropdown and ShownList.
            int size = 0;

            ListItemHeight = 80;

            for (int i = 0; i < AntennaList.Count; i++)
            {
                int isAdd = tvService.GetChannelCount(AntennaList[i].Item1, AntennaList[i].Item2);

                // Entries with no channels are skipped unless they are the current antenna.
                if (isAdd == 0
                    && !(AntennaList[i].Item1 == prevAntennaMode && AntennaList[i].Item2 == prevServiceMode))
                    continue;

                AddListData(AntennaList[i].Item3);
                ShownList.Add(AntennaList[i]);

                // set button text for the current antenna
                if (AntennaList[i].Item1 == prevAntennaMode
                   && AntennaList[i].Item2 == prevServiceMode)
                {
                    Service.Logger.Debug(">> Current Antenna!!");

                    // size is this row's index. For example, if two earlier entries were added,
                    // the current one becomes row 2.
                    SelectedListItemIndex = size;
                    ButtonText = AntennaList[i].Item3;
                }

                ++size;
            }
            // If no entry was added, the first built-in entry is shown alone and selected, so the
            // list always has a row.
            if (size == 0)
            {
                AddListData(AntennaList[0].Item3);
                ShownList.Add(AntennaList[0]);
                SelectedListItemIndex = 0;
                size = 1;
            }

            // Up to three rows, the height is 80 per row plus 55, so 2 rows give 215. With more
            // rows the height is fixed at 320 and a vertical scroll bar is attached.
            if (size <= 3)
            {
                SetListSize = new Size(307, 80 * size + 55, 0);
            }
            else
            {
                SetListSize = new Size(307, 320, 0);

                var scrollBar = new ScrollBar(ScrollBar.StyleNames.C_ScrollBar_WhiteV)
                {
                    Size2D = new Size2D(3, 280),
                    Position = new Position(274, 10, 0)
                };

                scrollBar.ThumbSize = new Size(3, 20, 0);
                AttachListScrollBar(scrollBar);
            }

            //Save tv channel previous info

            PrevAntenna = ButtonText;

            ItemSelectedEvent += OnSelectedAntenna;
            // Raising the view to the top on focus lets the open list draw above its siblings, and
            // losing focus lowers it again. With TTS on, the button label is read out.
            FocusGained += (obj, args) => {
                RaiseToTop();
                if (Data.ConfigData.TTS)
                    Service.TtsService.Instance.Play(ButtonText);
            };
            FocusLost += (obj, args) => {
                LowerToBottom();
            };
            // handle key events
            KeyEvent += OnKeyEventAntenna;
        }

        /// <summary>
        /// Uses ButtonText as the chosen label and looks it up in AntennaList to get the modes to
        /// apply.
        /// </summary>
        private void OnSelectedAntenna(object source, ItemSelectedEventArgs e)
        {
            TvService tvService = TvService.Instance;

            Tuple<int, int, string> data = null;

            /* Select Antenna */
            Service.Logger.Debug("Antenna: " + ButtonText);

            // The loop has no break, so when several entries share a label the last one in
            // AntennaList is used, including an operator profile that repeats a built-in label.
            for (int i = 0; i < AntennaList.Count; i++)
            {
                if (ButtonText == AntennaList[i].Item3)
                    data = AntennaList[i];
            }

            if (data == null)
            {
                Service.Logger.Error("Can't find Antenna type: " + ButtonText);
                return;
            }

            // The announcement is made before the same-label check, so reselecting the current
            // antenna is still spoken.
            if (Data.ConfigData.TTS)
                Service.TtsService.Instance.Play(string.Format(TextResourcesShortcut.Resources.TV_SID_SHORTCUT_MIX_SET_TO, ButtonText));

            // Reselecting the current label returns without calling TvService or raising
            // AntennaChanged.
            if (ButtonText == PrevAntenna)
            {
                Service.Logger.Debug("Select previous one, do nothing");
                return;
            }

            PrevAntenna = ButtonText;

            // On a TV source the mode is set with true, and if AppService.CheckTV is false the app
            // launches itself and presets the channel model. Other sources pass false and launch
            // nothing.
            if (Service.SourceService.Instance.IsTVSource())
            {
                if (!tvService.SetAntennaMode(data.Item1, data.Item2, true))
                {
                    // On failure the selection is reset to the list row of the antenna now in use.
                    SelectedListItemIndex = FindShownIndex(tvService.GetAntennaMode(), tvService.GetServiceMode());
                    return;
                }

                if (!AppService.CheckTV())
                {
                    Service.Logger.Debug("Raise the TV viewer");
                    AppService.LaunchSelf();
                    Model.ChannelDataModel.PresetTVState();
                }
            }
            else
            {
                if (!tvService.SetAntennaMode(data.Item1, data.Item2, false))
                {
                    SelectedListItemIndex = FindShownIndex(tvService.GetAntennaMode(), tvService.GetServiceMode());
                    return;
                }
            }

            // Reached only after SetAntennaMode has succeeded.
            var args = new AntennaEventArgs(AntennaEventType.AntennaChanged);
            AntennaEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Returns the ShownList row whose modes match, which is the same row in the dropdown. With
        /// no match it returns the current SelectedListItemIndex, which leaves the selection
        /// unchanged.
        /// </summary>
        private int FindShownIndex(int antennaMode, int serviceMode)
        {
            for (int i = 0; i < ShownList.Count; i++)
            {
                if (ShownList[i].Item1 == antennaMode && ShownList[i].Item2 == serviceMode)
                    return i;
            }
            return SelectedListItemIndex;
        }

        /// <summary>
        /// Only key-down events are examined, and every branch returns false, so this handler never
        /// marks a key as consumed.
        /// </summary>
        private bool OnKeyEventAntenna(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        // Speaks the focused row only when it differs from the last spoken one, so
                        // a press that does not move focus stays silent.
                        if (AntennaIndex != FocusListItemIndex)
                        {
                            AntennaIndex = FocusListItemIndex;
                            if (Data.ConfigData.TTS)
                                Service.TtsService.Instance.Play(ListTextString(AntennaIndex));
                        }
                        else
                        {
                            // Up pressed while focus stays on row 0 is recorded as the list
                            // closing.
                            if (FocusListItemIndex == 0)
                                AntennaOpen = false;
                        }
                        break;

                    case "Down":
                        if (AntennaIndex != FocusListItemIndex)
                        {
                            AntennaIndex = FocusListItemIndex;
                            if (Data.ConfigData.TTS)
                                Service.TtsService.Instance.Play(ListTextString(AntennaIndex));
                        }
                        break;

                    // With the list open, Back only marks it closed; with the list closed, Back
                    // raises Terminated.
                    case "XF86Back":
                        AntennaIndex = -1;
                        if (AntennaOpen)
                        {
                            AntennaOpen = false;
                        }
                        else
                        {
                            var args = new AntennaEventArgs(AntennaEventType.Terminated);
                            AntennaEvent?.Invoke(this, args);
                        }
                        break;

                    case "Return":
                        {
                            // A disabled control shows the recording or time-shift popup and
                            // returns before toggling. If neither is active any longer, Return
                            // falls through and toggles AntennaOpen.
                            if (!StateEnable)
                            {
                                ///<When stateEnable=false and recording, popup shows "Not avaialble while recording"
                                ///<When stateEnable=false and timeshift, popup shows "Not avaialble while timeshift"
                                if (TvService.Instance.GetRecording())
                                {
                                    Service.Logger.Info("Can't change the antenna while recording");
                                    ShowAntennaPopup(TextResourcesShortcut.Resources.COM_SID_OPTION_NOT_AVAILABLE_WHILE_RECORDING);
                                    return false;
                                }
                                if (TvService.Instance.GetTimeShift())
                                {
                                    Service.Logger.Info("Can't change the antenna while time shift");
                                    ShowAntennaPopup(TextResourcesShortcut.Resources.SID_NOT_AVAILABLE_WHILE_TIMESHIFT);
                                    return false;
                                }
                            }

                            AntennaOpen = !AntennaOpen;
                        }
                        break;
                }
            }
            return false;
        }

        /* Popup */

        private void ShowAntennaPopup(String msg)
        {
            // Builds a one-button popup centred on the window. The message label is 838 wide and
            // switches to begin alignment when its natural width is larger, for example a 900-wide
            // text.
            AntennaPopup = new Popup(Popup.StyleNames.C_PopupBasic_WhiteBottom)
            {
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Size2D = new Size2D(966, 458),
                Position2D = new Position2D(0, 0),
                TitleText = TextResourcesShortcut.Resources.IDS_TXT_NOT_AVAILABLE,
                ButtonCount = 1,
                FocusedButtonIndex = 1
            };
            AntennaPopup.SetButtonText(0, TextResourcesShortcut.Resources.COM_SID_OK);

            var msgtext = new TextLabel()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                MatchSystemLanguageDirection = true,
                Size2D = new Size2D(838, 150),
                Position2D = new Position2D(64, 150),
                PointSize = 30f,
                FontFamily = "QuavilorOneUI_400",
                TextColor = Color.White,
                Text = msg,
                MultiLine = true
            };
            AntennaPopup.Add(msgtext);
            if (msgtext.NaturalSize2D.Width > msgtext.SizeWidth)
                msgtext.HorizontalAlignment = HorizontalAlignment.Begin;

            AntennaPopup.PopupEvent += OnPopupEvent;
            AntennaPopup.KeyEvent += OnPopupKeyEvent;

            Window.Instance.GetDefaultLayer().Add(AntennaPopup);
            // Focus moves to the popup so that OnPopupKeyEvent receives keys; HideAntennaPopup
            // returns focus to the dropdown.
            FocusManager.Instance.SetCurrentFocusView(AntennaPopup);
            AntennaPopup.Show();

            // TTS reads the title, the message, the OK label and the button word as one
            // comma-separated string.
            if (Data.ConfigData.TTS)
                Service.TtsService.Instance.Play(TextResourcesShortcut.Resources.IDS_TXT_NOT_AVAILABLE + "," +
                                                 msgtext.Text + "," +
                                                 TextResourcesShortcut.Resources.COM_SID_OK + "," + 
                                                 TextResourcesShortcut.Resources.COM_TV_SID_BUTTON);
        }

        /// <summary>
        /// Hides, removes and disposes the popup, then clears the field and refocuses the dropdown.
        /// It is reached from Back or from the OK button.
        /// </summary>
        private void HideAntennaPopup()
        {
            AntennaPopup.Hide();
            Window.Instance.GetDefaultLayer().Remove(AntennaPopup);
            AntennaPopup.Dispose();
            AntennaPopup = null;
            FocusManager.Instance.SetCurrentFocusView(this);
        }

        private bool OnPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        HideAntennaPopup();
                        return true;
                }
                // Any other key-down is reported to AppManager.Event and left unconsumed.
                Service.AppManager.Event();
            }
            return false;
        }

        private void OnPopupEvent(object source, Popup.PopupEventArgs e)
        {
            switch (e.PopupEventType)
            {
                case Popup.EventType.ButtonClicked:
                    {
                        HideAntennaPopup();
                        break;
                    }
            }
        }
    }
}
