/*
 * Shows a bottom popup where the user agrees to a set of policy entries that depend on the guide
 * type: a privacy notice, location terms or cross-border transfer, and an optional device
 * onboarding agreement. The constructor either builds a fresh entry list from the given data or
 * reuses the list carried in a previous status. Init then builds the popup, and CreateCustomArea
 * lays out one row per entry, each a checkbox tile with a details button, plus an agree-all
 * checkbox. The entry list, tile list and button list are parallel and indexed by position, and
 * handlers map a component's Name to that position. Each toggle updates both the tile and the
 * entry, then recomputes the agree-all box and whether Agree is enabled.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Enum;
using System.Collections.Generic;
using System.Reactive.Linq;
using System;
using System.Linq;

namespace MimeVex.STComponent.Popups
{
    /// <summary>
    /// Popup whose state lives in ppDatas. The widgets only mirror it, so every change to a
    /// checkbox must also be written to the matching entry, or the result sent on Agree will differ
    /// from what the screen shows.
    /// </summary>
    internal class STPoliciesPopup : STPopupBase
    {
        /// <summary>
        /// IndexType von detailTextTiles with PPDatas.
        /// </summary>
        private readonly int first = 0;

        /// <summary>
        /// IndexType von detailTextTiles with PPDatas.
        /// </summary>
        private readonly int second = 1;

        /// <summary>
        /// IndexType von detailTextTiles with PPDatas.
        /// </summary>
        private readonly int third = 2;

        /// <summary>
        /// Selects the entry list, the titles, the second button's label and whether Close/Later
        /// raises SkipPNRequested. SAC_CHINA is the only type with two entries; SAC_UK and SAC_KR
        /// have three.
        /// </summary>
        private SmartThingsPNType guideType;

        /// <summary>
        /// The popup control itself. Button 0 is Agree and button 1 is Close, or Later for
        /// SAC_CHINA.
        /// </summary>
        private PopupBottom garvoTixPoliciesPopup;

        /// <summary>
        /// customArea stacks contentsArea (the per-entry rows) above agreeAllArea (the agree-all
        /// checkbox), and is then placed in the popup's custom slot.
        /// </summary>
        private Layout customArea, contentsArea, agreeAllArea;

        /// <summary>
        /// Checkbox tiles in the same order as ppDatas, so detailTextTiles[i] shows
        /// ppDatas[i].Agreed. SetCheckBoxInitStatus indexes it by ppDatas.Count, so both must have
        /// the same length.
        /// </summary>
        private List<TextTileSingleLine> detailTextTiles = new List<TextTileSingleLine>();

        /// <summary>
        /// Details buttons in the same order as ppDatas. SetFocus picks one by the saved
        /// detailButtonIdx.
        /// </summary>
        private List<ButtonBasicText> detailButtons = new List<ButtonBasicText>();

        /// <summary>
        /// Checked only while every entry, the optional one included, is agreed. Toggling it sets
        /// all entries at once.
        /// </summary>
        private TextTileSingleLine agreeAllCheckBox;

        /// <summary>
        /// The list of PP data to show.
        /// </summary>
        private List<PNData> ppDatas;

        /// <summary>
        /// Status handed back from a detail popup. A non-null prevFocusedView marks a return, which
        /// makes the constructor reuse its entry list and SetFocus restore focus to the saved
        /// button.
        /// </summary>
        private PrevPopupStatus prevPopupStatus;


        /// <summary>
        /// Gets fired when popup is closed.
        /// </summary>
        public new event EventHandler<PNGuide.PNEventArgs> PoliciesPopupClosed;

        /// <summary>
        /// Gets fired when skip request from parent popup.
        /// </summary>
        public new event EventHandler SkipPNRequested;

        /// <summary>
        /// The incoming ppDatas is used only on a fresh open, as the source of URLs. On a return it
        /// is ignored in favour of the list inside prevPopupStatus, which keeps the agreement
        /// choices made before the detail popup opened.
        /// </summary>
        public STPoliciesPopup(View currentFocusedView, SmartThingsPNType guideType, List<PNData> ppDatas, PrevPopupStatus prevPopupStatus = default(PrevPopupStatus)) :
            base(currentFocusedView)
        {
            // Must be set before InitPPTitleTypePairs and Init, because both branch on it.
            this.guideType = guideType;
            this.prevPopupStatus = prevPopupStatus;

            // With the default status prevFocusedView is null, so a first open always takes the
            // else branch.
            if(prevPopupStatus.prevFocusedView != null)
            {
                // The same list object the detail popup received, so its Agreed flags carry over
                // unchanged.
                this.ppDatas = prevPopupStatus.ppDatas;
            }
            else
            {
                this.ppDatas = new List<PNData>();
                // Fills this.ppDatas in place, which is why the field is created empty just
                // before.
                InitPPTitleTypePairs(ppDatas);
            }
            // Runs last, because the layout size and row count depend on ppDatas.Count.
            Init();
        }

        private void Init()
        {
            Logger.Start();

            // Two entries (SAC_CHINA) give height 80; three entries (SAC_UK, SAC_KR) give 92 to
            // fit the extra row. CreateCustomArea grows its inner areas by the same rule.
            int popupHeight = (ppDatas.Count() <= 2) ? 80 : 92;

            // For SAC_CHINA the popup asks whether personal information may be used and adds a
            // message saying the function is optional. Other types show only a title and an empty
            // message.
            garvoTixPoliciesPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "STPoliciesPopup",
                UnitSize = new UnitSize(121, popupHeight),
                TitleText = (guideType == SmartThingsPNType.SAC_CHINA) ? Resources.DREAM_SAC_HEADER_USE_PERSONAL_INFORMATION_TO_CONNECT_AND_CONTROL_DEVICES_Q :
                                    Resources.DREAM_SAC_BODY_TAKE_A_LOOK_AT_THE_POLICIES_BELOW,
                MessageText = (guideType == SmartThingsPNType.SAC_CHINA) ?
                                Resources.DREAM_SAC_BODY_CONNECTING_AND_CONTROLLING_DEVICES_IS_A_SECONDARY_FUNCTION_YOU_CAN_AGREE_TO_USE_YOUR_PERSONAL_INFORMATION_FOR_THIS_FUNCTION_BUT_ITS_NOT_REQUIRED : string.Empty,
                ButtonCount = 2,
            };
            // Lets the popup fill the parent's height instead of keeping its fixed unit height.
            garvoTixPoliciesPopup.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentHeight;
            garvoTixPoliciesPopup.SetButtonText(0, Resources.COM_SID_AGREE);
            // Only the second button's label depends on the type. Its click is handled in
            // OnPopupButtonEvent.
            if(guideType != SmartThingsPNType.SAC_CHINA)
            {
                garvoTixPoliciesPopup.SetButtonText(1, Resources.COM_SID_CLOSE);
            }
            else
            {
                garvoTixPoliciesPopup.SetButtonText(1, Resources.COM_SID_LATER);
            }

            // Agree starts disabled. SetDisableStatusOfAgreeButton, called from CreateCustomArea,
            // enables it straight away if the loaded entries already satisfy the rule.
            garvoTixPoliciesPopup.DisableButton(0, true);
            // Both button clicks go to OnPopupButtonEvent, which tells them apart by index.
            garvoTixPoliciesPopup.ButtonEvent += OnPopupButtonEvent;

            // Needs garvoTixPoliciesPopup to exist already, since it reads the popup's Custom
            // element and adds to it.
            CreateCustomArea();

            popupLayout.Add(garvoTixPoliciesPopup);
            // Forces a layout pass after adding the popup, so the new children get sizes.
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// The parameter shadows the field: lookups read the caller's list, while entries are
        /// written to this.ppDatas. The entry order set here must match the row order in
        /// CreateSubContentsArea, because both are indexed by the same position.
        /// </summary>
        private void InitPPTitleTypePairs(List<PNData> ppDatas)
        {

            // Returns the PPUrl of the first input entry with the given type, or null when there
            // is none. Because of ?. a missing type gives a null URL instead of an exception.
            string GetPPUrl(PPType type) {
                return ppDatas.Where((PNData data) =>
                    {
                        return data.Type.Equals(type);
                    }).FirstOrDefault()?.PPUrl;
            }

            // Clears the list so the entries below are the only ones, whatever it held before.
            this.ppDatas.Clear();

            // A guide type with no case here leaves the list empty, and no rows are built for it
            // either.
            switch (guideType)
            {
                case SmartThingsPNType.SAC_UK:
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.PC_ST_OPT_PRIVACY_NOTICE, Type = PPType.PN, PPUrl = GetPPUrl(PPType.PN)});
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.MIDS_SPAY_HEADER_LOCATION_TERMS_OF_SERVICE, Type = PPType.LocationTermOfUse, PPUrl = GetPPUrl(PPType.LocationTermOfUse)});
                    // The device onboarding entry gets no URL. ShowMoreDetailPopup opens a
                    // different popup for CDAgreement, and the Agree-button rule treats it as
                    // optional.
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING, Type = PPType.CDAgreement});
                    break;
                case SmartThingsPNType.SAC_KR:
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.PC_ST_OPT_PRIVACY_NOTICE, Type = PPType.PN, PPUrl = GetPPUrl(PPType.PN) });
                    // The title's %s is replaced with the name text from SettingsUtil. With ?. a
                    // null resource leaves the title null instead of throwing.
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.DREAM_SAC_BODY_I_AGREE_TO_CROSS_BORDER_DATA_TRANSFER_FOR_PS?
                                                                        .Replace("%s", MimeVex.Settings.Utility.SettingsUtil.GetSTNameText()),
                                                    Type = PPType.CrossBorderTransfer, PPUrl = GetPPUrl(PPType.CrossBorderTransfer) });
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING, Type = PPType.CDAgreement });
                    break;
                case SmartThingsPNType.SAC_CHINA:
                    // SAC_CHINA has only two entries, so the layout uses the shorter heights.
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.DREAM_HELP_OPT_COLLECTION_AND_USE_OF_PERSONAL_INFORMATION_CHN, Type = PPType.PN, PPUrl = GetPPUrl(PPType.PN)});
                    this.ppDatas.Add(new PNData { PopupTitle = Resources.DREAM_HELP_OPT_CROSS_BORDER_TRANSFER_OF_PERSONAL_INFORMATION, Type = PPType.CrossBorderTransfer, PPUrl = GetPPUrl(PPType.CrossBorderTransfer) });
                    break;
            }
        }

        /// <summary>
        /// Left empty: this popup builds its content in Init, which the constructor calls directly.
        /// </summary>
        protected override void CreatePopupComponent()
        {
        }
        private void CreateCustomArea()
        {
            // Lets the popup's custom slot size itself to customArea instead of a fixed height.
            garvoTixPoliciesPopup.GetElement("Custom").LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            // The width is 105 + 4 = 109. The heights here suit two rows and are raised below when
            // there are three.
            customArea = new Layout(LayoutTypes.Vertical)
            {
                Name = "customArea",
                UnitSize = new UnitSize(105 + 4 /* 109 안에서 width align top */, 41),
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParentHeight,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.CenterTop,
                    Padding = new Padding { Top = 2 },
                    ItemGap = 0
                }
            };
            // Holds one horizontal row per entry. ItemGap 2 separates the rows.
            contentsArea = new Layout(LayoutTypes.Vertical)
            {
                Name = "contentsArea",
                UnitSize = new UnitSize(105 + 4 /* 109 안에서 width align bottom */, 30),
                ThemeBackgroundColorChip = "CC_BG210",
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParentHeight,
                    Align = Aligns.CenterBottom,
                    Padding = new Padding { Left = 3, Right = 3, Bottom = 0, Top = 4 },
                    ItemGap = 2
                }
            };

            // Three entries add one 10-unit row plus a 2-unit gap. That is why both heights grow
            // by 12: 41 to 53 and 30 to 42.
            if (ppDatas.Count() > 2)
            {
                customArea.UnitSizeHeight = 53;
                contentsArea.UnitSizeHeight = 42;
            }

            // Bottom-aligned in customArea, under the per-entry rows.
            agreeAllArea = new Layout(LayoutTypes.Horizontal)
            {
                Name = "agreeAllArea",
                UnitSize = new UnitSize(105 + 4, 10),
                LayoutParam = 
                {
                    Align = Aligns.CenterBottom, // *GarvoTix Key Guide 불가 영역에 표시하기 위함
                    Padding = new Padding { Bottom = 4 },
                    ItemGap = 2}
            };

            // Must run before SetCheckBoxInitStatus, which reads detailTextTiles, and
            // CreateAgreeAllArea must run before it too, because agreeAllCheckBox is set there.
            CreateSubContentsArea();
            CreateAgreeAllArea();

            // Copies each entry's Agreed flag into its tile. On a return from a detail popup this
            // restores the earlier choices.
            SetCheckBoxInitStatus();
            SetDisableStatusOfAgreeButton();

            // Rows go first and the agree-all area second, which sets their top-to-bottom order.
            customArea.Add(contentsArea);
            customArea.Add(agreeAllArea);

            garvoTixPoliciesPopup.AddToCustom(customArea);
        }

        /// <summary>
        /// Builds three rows up front, but the switch adds only the rows this guide type needs. For
        /// SAC_CHINA the third tile and button stay unattached.
        /// </summary>
        private void CreateSubContentsArea()
        {
            Layout subContentArea1 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "subContentArea1",
                UnitSize = new UnitSize(103, 10),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    Padding = new Padding { Left = 2, Top = 3 },
                    ItemGap = 3
                }
            };
            // The tile's Name is what the handlers use to find its index, so renaming it breaks
            // the mapping to ppDatas.
            TextTileSingleLine firstDetailTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "firstDetailTextTile",
                UnitSize = new UnitSize(70, 10),
                CheckBoxVisibility = true,
                Focusable = true,
                ProgressBarVisibility = false,
                ImageBoxVisibility = false,
                SubText1Visibility = false
            };
            // Its Name ("firstDetailButton") maps to index 0 in the button handlers.
            ButtonBasicText firstDetailButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "firstDetailButton",
                UnitSize = new UnitSize(30, 9),
                Text = Resources.TV_SID_ACCOUNT_VIEW_DETAILS,
                Focusable = true
            };
            Layout subContentArea2 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "subContentArea2",
                UnitSize = new UnitSize(103, 10),
                LayoutParam =
                {
                    Align = Aligns.Center,
                    Padding = new Padding { Left = 2, Top = 3 },
                    ItemGap = 3
                }
            };
            TextTileSingleLine secondDetailTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "secondDetailTextTile",
                UnitSize = new UnitSize(70, 10),
                CheckBoxVisibility = true,
                Focusable = true,
                ProgressBarVisibility = false,
                ImageBoxVisibility = false,
                SubText1Visibility = false
            };
            ButtonBasicText secondDetailButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "secondDetailButton",
                UnitSize = new UnitSize(30, 9),
                Text = Resources.TV_SID_ACCOUNT_VIEW_DETAILS,
                Focusable = true
            };

            Layout subContentArea3 = new Layout(LayoutTypes.Horizontal)
            {
                Name = "subContentArea3",
                UnitSize = new UnitSize(103, 10),
                LayoutParam = new FluxLayoutParam
                {
                    Align = Aligns.Center,
                    Padding = new Padding { Left = 2, Top = 3 },
                    ItemGap = 3
                }
            };
            TextTileSingleLine thirdDetailTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "thirdDetailTextTile",
                UnitSize = new UnitSize(70, 10),
                CheckBoxVisibility = true,
                Focusable = true,
                ProgressBarVisibility = false,
                ImageBoxVisibility = false,
                SubText1Visibility = false
            };
            ButtonBasicText thirdDetailButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                Name = "thirdDetailButton",
                UnitSize = new UnitSize(30, 9),
                Text = Resources.TV_SID_ACCOUNT_VIEW_DETAILS,
                Focusable = true
            };

            // All three tiles share one key handler and one execute handler. The handlers tell the
            // tiles apart by Name.
            firstDetailTextTile.KeyEvent += OnTextTileKeyEvent;
            secondDetailTextTile.KeyEvent += OnTextTileKeyEvent;
            thirdDetailTextTile.KeyEvent += OnTextTileKeyEvent;

            firstDetailButton.KeyEvent += OnButtonKeyEvent;
            secondDetailButton.KeyEvent += OnButtonKeyEvent;
            thirdDetailButton.KeyEvent += OnButtonKeyEvent;

            firstDetailTextTile.Execute += OnTextTileExecuteEvent;
            secondDetailTextTile.Execute += OnTextTileExecuteEvent;
            thirdDetailTextTile.Execute += OnTextTileExecuteEvent;

            firstDetailButton.Execute += OnButtonExecuteEvent;
            secondDetailButton.Execute += OnButtonExecuteEvent;
            thirdDetailButton.Execute += OnButtonExecuteEvent;
            // Only the tile list is cleared before filling. The order of the Add calls below sets
            // the positions that must line up with ppDatas.
            detailTextTiles.Clear();

            switch (guideType)
            {
                case SmartThingsPNType.SAC_UK:
                    // The resource's %s placeholder receives the entry name. A null resource gives
                    // a null MainText because of ?.
                    firstDetailTextTile.MainText = Resources.DREAM_SAC_BODY_I_AGREE_TO_THE_PS?.Replace("%s", Resources.PC_ST_OPT_PRIVACY_NOTICE);
                    secondDetailTextTile.MainText = Resources.DREAM_SAC_BODY_I_AGREE_TO_THE_PS?.Replace("%s", Resources.MIDS_SPAY_HEADER_LOCATION_TERMS_OF_SERVICE);
                    // This resource uses a {0} placeholder instead of %s, so a different token is
                    // replaced.
                    thirdDetailTextTile.MainText = Resources.TV_SID_ST_MIX_CDFEB_OPTIONAL?.Replace("{0}", Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING);

                    detailTextTiles.Add(firstDetailTextTile);
                    detailTextTiles.Add(secondDetailTextTile);
                    detailTextTiles.Add(thirdDetailTextTile);

                    detailButtons.Add(firstDetailButton);
                    detailButtons.Add(secondDetailButton);
                    detailButtons.Add(thirdDetailButton);

                    subContentArea1.Add(firstDetailTextTile);
                    // Adds the same button object that was just put in detailButtons, matching
                    // what the SAC_KR case does with the local variable.
                    subContentArea1.Add(detailButtons[0]);
                    contentsArea.Add(subContentArea1);

                    subContentArea2.Add(secondDetailTextTile);
                    subContentArea2.Add(detailButtons[1]);
                    contentsArea.Add(subContentArea2);

                    subContentArea3.Add(thirdDetailTextTile);
                    subContentArea3.Add(detailButtons[2]);
                    contentsArea.Add(subContentArea3);
                    break;
                case SmartThingsPNType.SAC_KR:
                    firstDetailTextTile.MainText = Resources.DREAM_SAC_BODY_I_AGREE_TO_THE_PS?.Replace("%s", Resources.PC_ST_OPT_PRIVACY_NOTICE);
                    // In SAC_KR the second row's text names the cross-border transfer, matching
                    // the second entry in InitPPTitleTypePairs.
                    secondDetailTextTile.MainText = Resources.DREAM_SAC_BODY_I_AGREE_TO_THE_PS?.Replace("%s", Resources.DREAM_HELP_OPT_CROSS_BORDER_TRANSFER_OF_PERSONAL_INFORMATION);
                    thirdDetailTextTile.MainText = Resources.TV_SID_ST_MIX_CDFEB_OPTIONAL?.Replace("{0}", Resources.TV_SID_ST_CDEC_AUTO_DEVICE_ONBOARDING);

                    detailTextTiles.Add(firstDetailTextTile);
                    detailTextTiles.Add(secondDetailTextTile);
                    detailTextTiles.Add(thirdDetailTextTile);

                    detailButtons.Add(firstDetailButton);
                    detailButtons.Add(secondDetailButton);
                    detailButtons.Add(thirdDetailButton);

                    subContentArea1.Add(firstDetailTextTile);
                    subContentArea1.Add(firstDetailButton);
                    contentsArea.Add(subContentArea1);

                    subContentArea2.Add(secondDetailTextTile);
                    subContentArea2.Add(secondDetailButton);
                    contentsArea.Add(subContentArea2);

                    subContentArea3.Add(thirdDetailTextTile);
                    subContentArea3.Add(thirdDetailButton);
                    contentsArea.Add(subContentArea3);
                    break;
                case SmartThingsPNType.SAC_CHINA:
                    firstDetailTextTile.MainText = Resources.DREAM_HELP_OPT_COLLECTION_AND_USE_OF_PERSONAL_INFORMATION_CHN;
                    secondDetailTextTile.MainText = Resources.DREAM_HELP_OPT_CROSS_BORDER_TRANSFER_OF_PERSONAL_INFORMATION;

                    detailTextTiles.Add(firstDetailTextTile);
                    detailTextTiles.Add(secondDetailTextTile);

                    detailButtons.Add(firstDetailButton);
                    detailButtons.Add(secondDetailButton);

                    subContentArea1.Add(firstDetailTextTile);
                    subContentArea1.Add(firstDetailButton);
                    contentsArea.Add(subContentArea1);

                    subContentArea2.Add(secondDetailTextTile);
                    subContentArea2.Add(secondDetailButton);
                    contentsArea.Add(subContentArea2);
                    break;
            }
        }

        #region
        /// <summary>
        /// Handles activation of a details button other than by the Return key, which
        /// OnButtonKeyEvent handles itself. The button's Name is mapped to its entry index, and a
        /// name that matches no details button is logged and ignored.
        /// </summary>
        private void OnButtonExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            var comp = sender as Component;
            if (comp == null)
            {
                Logger.Fatal("cast failed.");
                return;
            }

            var compName = comp.Name;
            // For example, "secondDetailButton" maps to second, which is 1, and opens the detail
            // for ppDatas[1].
            var compIdx = compName switch
            {
                _ when compName.Equals("firstDetailButton") => first,
                _ when compName.Equals("secondDetailButton") => second,
                _ when compName.Equals("thirdDetailButton") => third,
                _ => -1
            };

            if (compIdx == -1)
            {
                Logger.Info($"Invalid Component Name : {compName}");
                return;
            }

            ShowMoreDetailPopup(compIdx);
        }

        /// <summary>
        /// The agree-all tile has no Name, so it never matches the name switches used for entry
        /// rows. It has its own handlers instead.
        /// </summary>
        private void CreateAgreeAllArea()
        {
            agreeAllCheckBox = new TextTileSingleLine("C_TextTileSingleLine_04", true)
            {
                UnitSize = new UnitSize(50, 10),
                CheckBoxVisibility = true,
                Focusable = true,
                ProgressBarVisibility = false,
                ImageBoxVisibility = false,
                SubText1Visibility = false,
                MainText = Resources.TV_SID_HEALTH_CAFEB_I_GREE_TO_ALL_KR_0723
            };

            agreeAllCheckBox.KeyEvent += OnCheckBoxKeyEvent;
            agreeAllCheckBox.Execute += OnCheckBoxExecute;
            agreeAllArea.Add(agreeAllCheckBox);
        }

        /// <summary>
        /// Execute on the agree-all tile flips every entry together, just as Return does in
        /// OnCheckBoxKeyEvent.
        /// </summary>
        private void OnCheckBoxExecute(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            ToggleAllAgreeCheckBox();
        }

        /// <summary>
        /// Walks ppDatas by index and writes into detailTextTiles at the same index.
        /// </summary>
        private void SetCheckBoxInitStatus()
        {
            Logger.Start();

            for (int i = 0; i < ppDatas.Count; i++)
            {
                detailTextTiles[i].Checked = ppDatas[i].Agreed;
            }

            // Logical AND over all entries, the optional one included. One unagreed entry leaves
            // agree-all unchecked.
            agreeAllCheckBox.Checked = ppDatas.Select(data => data.Agreed).Aggregate((b1, b2) => b1 && b2);
        }

        /// <summary>
        /// Agree is enabled only when every entry except CDAgreement is agreed. For example, in
        /// SAC_UK with PN and LocationTermOfUse agreed but CDAgreement not, the loop finds nothing
        /// unagreed and the button is enabled.
        /// </summary>
        private void SetDisableStatusOfAgreeButton()
        {
            foreach (var ppData in ppDatas.Where(data => data.Type != PPType.CDAgreement))
            {
                if (!ppData.Agreed)
                {
                    // Returns at the first unagreed required entry, since one is enough to keep
                    // Agree disabled.
                    garvoTixPoliciesPopup.DisableButton(0, true); // buttonIndex: 0 = agree button
                    return;
                }
            }
            garvoTixPoliciesPopup.DisableButton(0, false);
        }

        /// <summary>
        /// Recomputes agree-all from all the entries after a single row changes, using the same
        /// rule as SetCheckBoxInitStatus.
        /// </summary>
        private void SetStatusAgreeAllCheckBox()
        {
            agreeAllCheckBox.Checked = ppDatas.Select(data => data.Agreed).Aggregate((b1, b2) => b1 && b2);
            Logger.Info($"agreeAllCheckBox checked : {agreeAllCheckBox.Checked}");
        }

        /// <summary>
        /// Key handler shared by the details buttons. Only key-down is handled. Returning true
        /// consumes the key and returning false leaves it to default handling.
        /// </summary>
        private bool OnButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            var comp = sender as Component;
            if(comp == null)
            {
                Logger.Fatal("cast failed.");
                return false;
            }

            if (e.Key.State != Key.StateType.Down)
            {
                Logger.Info("Dismiss event exclude StateType.Down");
                return false;
            }

            var compName = comp.Name;
            var pressedKeyName = e.Key.KeyPressedName;
            // A name that matches no details button is logged, and the key is not consumed.
            var compIdx = compName switch
            {
                _ when compName.Equals("firstDetailButton") => first,
                _ when compName.Equals("secondDetailButton") => second,
                _ when compName.Equals("thirdDetailButton") => third,
                _ => -1
            };

            if (compIdx == -1)
            {
                Logger.Info($"Invalid Component Name : {comp.Name}");
                return false;
            }
            switch(pressedKeyName)
            {
                case "Up":
                    // From the first button Up is not consumed, so default handling decides where
                    // focus goes. The lower rows move focus up explicitly.
                    if (compName.Equals("secondDetailButton") || compName.Equals("thirdDetailButton"))
                    {
                        FocusManager.Instance.MoveFocus(View.FocusDirection.Up);
                        return true;
                    }
                    break;
                case "Down":
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                    return true;
                // Left goes back to the row's checkbox tile. Right is not handled, because the
                // button is the rightmost item in its row.
                case "Left":
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Left);
                    return true;
                case "Return":
                    // Return on a details button opens the detail popup for that row's entry.
                    ShowMoreDetailPopup(compIdx);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the tile's Name to its entry index, then flips the tile and the entry. Both are
        /// flipped rather than copied from one another, so they stay equal only because
        /// SetCheckBoxInitStatus synced them at the start.
        /// </summary>
        private void ToggleAgreeState(Component component)
        {
            var agreedView = (component.Name switch
            {
                _ when component.Name.Equals("firstDetailTextTile") => first,
                _ when component.Name.Equals("secondDetailTextTile") => second,
                _ when component.Name.Equals("thirdDetailTextTile") => third,
                _ => -1
            });
            if (agreedView == -1)
            {
                Logger.Info($"Invalid Component Name : {component.Name}");
                return;
            }


            component.Checked = !component.Checked;
            // Writes to the shared list, so the new value reaches the detail popup and the Agree
            // result.
            ppDatas[agreedView].Agreed = !ppDatas[agreedView].Agreed;

            // Both derived states are recomputed on every toggle. Skipping this would leave
            // agree-all and the Agree button out of date.
            SetStatusAgreeAllCheckBox();
            SetDisableStatusOfAgreeButton();
        }

        /// <summary>
        /// Key handler shared by the row tiles. It mirrors OnButtonKeyEvent, except that Right
        /// moves to the row's details button and Return toggles agreement.
        /// </summary>
        private bool OnTextTileKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            var comp = sender as TextTileSingleLine;
            if(comp == null)
            {
                Logger.Fatal("cast failed.");
                return false;
            }

            if (e.Key.State != Key.StateType.Down)
            {
                Logger.Info("Dismiss event exclude StateType.Down");
                return false;
            }

            var pressedKeyName = e.Key.KeyPressedName;
            var compName = comp.Name;
            switch (pressedKeyName)
            {
                case "Up":
                    // From the first tile Up is not consumed. The other rows move focus up
                    // explicitly.
                    if (compName.Equals("secondDetailTextTile") || compName.Equals("thirdDetailTextTile"))
                    {
                        FocusManager.Instance.MoveFocus(View.FocusDirection.Up);
                        return true;
                    }
                    break;
                case "Down":
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                    return true;
                case "Right":
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Right);
                    return true;
                case "Return":
                    ToggleAgreeState(comp);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Execute on a row tile toggles agreement, just as Return does in OnTextTileKeyEvent.
        /// </summary>
        private void OnTextTileExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            Logger.Start();
            var comp = sender as TextTileSingleLine;
            if (comp == null)
            {
                Logger.Fatal("cast failed.");
                return;
            }
            ToggleAgreeState(comp);
        }

        /// <summary>
        /// Packs the current state into a PrevPopupStatus and opens the matching detail popup. The
        /// entry list is passed by reference, so choices made so far are kept. A status like this,
        /// with a non-null prevFocusedView, makes the constructor reuse the list and makes SetFocus
        /// restore focus to button idx.
        /// </summary>
        private void ShowMoreDetailPopup(int idx)
        {
            PrevPopupStatus status = new PrevPopupStatus
            {
                detailButtonIdx = idx,
                type = guideType,
                prevFocusedView = previousFocusedView,
                ppDatas = ppDatas
            };

            // The detail popup is created after this call, so it takes the view focused at that
            // point as its own reference.
            Deactivate(false);

            // The onboarding entry has no URL, so it opens its own popup. Every other entry opens
            // a popup for its URL and title.
            if (ppDatas[idx].Type == PPType.CDAgreement)
            {
                new CalmTechMoreDetailPopup(FocusManager.Instance.GetCurrentFocusView(), status)
                {
                    // Reading the event inside the class gives its current delegate, so only
                    // handlers subscribed by now are passed on.
                    ParentEventAction = PoliciesPopupClosed,
                    SkipPNRequested = SkipPNRequested
                }.Activate();
            } else
            {
                var moreDetailPopupWebUri = ppDatas[idx].PPUrl;
                new PNMoreDetailPopup(FocusManager.Instance.GetCurrentFocusView(), ppDatas[idx].PopupTitle, moreDetailPopupWebUri, status)
                {
                    ParentEventAction = PoliciesPopupClosed,
                    SkipPNRequested = SkipPNRequested
                }.Activate();
            }
        }

        /// <summary>
        /// Called when Down is pressed on agree-all. If the child named "1-2-4-1" exists and is
        /// enabled, it gets focus. If it is disabled, focus goes to "1-2-4-2". If either lookup
        /// fails, focus moves down by default.
        /// </summary>
        private void CheckDownFocusableButton()
        {
            Logger.Start();
            var closeButton = garvoTixPoliciesPopup.FindChildByName("1-2-4-1") as ButtonBasicText; // agree, close
            if (closeButton != null)
            {
                if (closeButton.Disabled)
                {
                    var agreeButton = garvoTixPoliciesPopup.FindChildByName("1-2-4-2") as ButtonBasicText;
                    if (agreeButton != null)
                    {
                        Logger.Info("Focus to close button.");
                        FocusManager.Instance.SetCurrentFocusView(agreeButton);
                    }
                    else
                    {
                        FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
                    }
                }
                else
                {
                    Logger.Info("Focus to agreed button.");
                    FocusManager.Instance.SetCurrentFocusView(closeButton);
                }
            }
            else
            {
                FocusManager.Instance.MoveFocus(View.FocusDirection.Down);
            }
        }
        /// <summary>
        /// Agree-all is flipped first, and its new value is then written to every tile and every
        /// entry. For example, with two of three entries agreed, agree-all is unchecked, so one
        /// toggle checks all three.
        /// </summary>
        private void ToggleAllAgreeCheckBox()
        {
            agreeAllCheckBox.Checked = !agreeAllCheckBox.Checked;

            foreach (var svc in detailTextTiles)
            {
                svc.Checked = agreeAllCheckBox.Checked;
            }
            foreach (var ppData in ppDatas)
            {
                ppData.Agreed = agreeAllCheckBox.Checked;
            }
            // Agree-all can make every required entry agreed, or none, so the Agree button is
            // recomputed.
            SetDisableStatusOfAgreeButton();
        }

        /// <summary>
        /// Only key-down is handled. Keys other than Up, Down and Return are not consumed.
        /// </summary>
        private bool OnCheckBoxKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();

            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            Logger.Info($"AgreedAllCheckBoxKeyEvent : {e.Key.KeyPressedName}");
            switch (e.Key.KeyPressedName)
            {
                case "Up":
                    FocusManager.Instance.MoveFocus(View.FocusDirection.Up);
                    return true;
                case "Down":
                    // Down goes through CheckDownFocusableButton so that focus lands on an enabled
                    // popup button.
                    CheckDownFocusableButton();
                    return true;
                case "Return":
                    ToggleAllAgreeCheckBox();
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Reacts only to clicks. The popup is deactivated before either button's action runs.
        /// </summary>
        private void OnPopupButtonEvent(object c, PopupBase.ButtonEventArgs e) // buttons are only two.
        {
            Logger.Start();
            if (e.EventType == PopupBase.EventTypes.ButtonClick)
            {
                Logger.Info($"Clicked button index : {e.ButtonIndex}");
                Deactivate();
                switch (e.ButtonIndex)
                {
                    case 0: // Agree Button
                        // Builds a map from entry type to agreement. The lists built by
                        // InitPPTitleTypePairs hold each type at most once, so no key repeats.
                        var ppLogData = new Dictionary<PPType, bool>(ppDatas.Select(tuple =>
                       new KeyValuePair<PPType, bool>(tuple.Type, tuple.Agreed)));

                        ppLogData.ForEach(kv => Logger.Info($"PPType : {kv.Key}, Agree : {kv.Value}"));
                        // Listeners receive the full map, including the optional entry's choice.
                        PoliciesPopupClosed?.Invoke(this, new PNGuide.PNEventArgs(ppLogData));
                        break;
                    case 1: // Close or Later Button
                        // Only SAC_CHINA's Later asks the parent to skip, with null arguments.
                        // Close for the other types just deactivates and raises no event.
                        if(guideType == SmartThingsPNType.SAC_CHINA)
                        {
                            SkipPNRequested?.Invoke(this, null);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Restores focus after the popup opens. On a return from a detail popup, the button that
        /// opened it gets focus again. Otherwise focus starts on the agree-all checkbox.
        /// </summary>
        protected override void SetFocus()
        {
            if (prevPopupStatus.prevFocusedView)
            {
                // detailButtonIdx comes from ShowMoreDetailPopup and is an index into
                // detailButtons, which follows the same order as ppDatas.
                FocusManager.Instance.SetCurrentFocusView(detailButtons[prevPopupStatus.detailButtonIdx]);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(agreeAllCheckBox);
            }
        }
    }
}
