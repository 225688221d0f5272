/*
 * Builds and runs the onboarding page where the user picks how the voice assistant wakes up. Alexa
 * gets one card; other assistants get two cards, where the first maps to far-field plus AOV and
 * the second to far-field alone. Create builds the neck, body and button areas into the inherited
 * template. Show copies the current wake-up settings into the cards' Checked state and picks the
 * first focus. The select and select-later buttons, or a passthru popup, write the choice back
 * through SetWakeupType and marker files and then advance the page, while focus handlers drive
 * card animations and voice-guide speech.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using com.quavilor.tv.VoiceInstant;
using com.quavilor.tv.VoiceInstant.Widget;
using com.quavilor.tv.VoiceInstant.Common;
using VoiceInstantTextResources;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.PopUp;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    /// <summary>
    /// Uses the inherited template, mainLayout, pageStep and the NECK_STR, BODY_STR and BUTTONS_STR
    /// slots, none of which are declared here.
    /// </summary>
    public class OnboardingWakeUpPage : OnboardingPageBase
    {
        /// <summary>
        /// layout_1_3_1 holds the card list with layout_1_3_1_1 (the description row) nested below
        /// it. layout_1_3_2 is only created on the two-card passthru path, so it can stay null.
        /// </summary>
        Layout layout_1_3_1;
        Layout layout_1_3_1_1;
        Layout layout_1_3_2;

        /// <summary>
        /// descriptionText exists only with two cards; passthruDescriptionText and textTile exist
        /// only when there are also passthru and, for textTile, the soundbar checkbox.
        /// </summary>
        TextBox titleText;
        TextBox subTitleText;
        TextBox descriptionText;
        TextBox passthruDescriptionText;
        ListH listH;
        TextTileSingleLine textTile;
        ButtonBasicText selectButton;
        ButtonBasicText selectLaterButton;

        /// <summary>
        /// Always length two, but only the first cardNums entries are filled. With one card,
        /// myCards[1] stays null, which is why every use of index 1 is guarded by cardNums &gt; 1.
        /// </summary>
        CardWidget[] myCards = new CardWidget[2];

        /// <summary>
        /// Mirrors the soundbar checkbox and is only changed by TextTileClick. It starts true and
        /// is not reset in Destroy, so a recreated page shows the checkbox with the last value
        /// chosen.
        /// </summary>
        bool isUseBixbythroughSoundBar = true;
        /// <summary>
        /// Read once in CreateBodyArea. It decides whether textTile exists, and SetWakeupType and
        /// SelectButtonClick branch on it instead of testing textTile.
        /// </summary>
        bool isShowSourndBarCheckBox;
        /// <summary>
        /// Set by OnFocusGained on a card and read when Up is pressed on the text tile, so focus
        /// goes back to the card the user left.
        /// </summary>
        int lastCardFocusIndex;
        /// <summary>
        /// 1 for Alexa, 2 otherwise, set in CreateBodyArea; Show, the handlers and DestroyBodyArea
        /// all depend on it, so Create must run first.
        /// </summary>
        int cardNums;

        /// <summary>
        /// While true, the next focused card or button speaks the full page summary. Show sets it
        /// again, and only playFirstEnterTts clears it, and only when voice guide is on; with voice
        /// guide off it stays true.
        /// </summary>
        bool firstAccessPage = true;

        public OnboardingWakeUpPage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            VoiceInstantLogger.D("Constructor.");
        }

        /// <summary>
        /// Builds all three areas before template.Update, so one layout pass sees the title, cards
        /// and buttons; mainLayout is left hidden after building.
        /// </summary>
        public override void Create()
        {
            base.Create();

            CreateNeckArea();
            CreateBodyArea();
            CreateButtonArea();

            template.Update();
            mainLayout.Hide();

            VoiceInstantLogger.D("End.");
        }

        /// <summary>
        /// Runs on every display, so the card state always reflects the current settings rather
        /// than what was last clicked.
        /// </summary>
        public override void Show()
        {
            base.Show();

            // Re-armed so the first element focused after showing speaks the page summary.
            firstAccessPage = true;
            // With two cards there are three cases. The first Bixby run (no wake-up-type marker
            // file) preselects the first card. With far-field on, the first card is checked if AOV
            // is on, otherwise the second. With far-field off, neither is checked and focus starts
            // on select later.
            if (cardNums > 1)
            {
                //if it's the First time bixby is activated
                if(VConfKeyControl.IsVABixby() && !CommonFunc.IsFileExist(OnBoaridngUGFile.BIXBY_WAKEUP_TYPE_SET_FILE))
                {
                    VoiceInstantLogger.D("Set AOV as default value for bixby.");
                    myCards[0].Checked = true;
                    // Stops the checked card's radio element with the GO_TO_CURRENT_FRAME_INDEX
                    // end action. The null check covers a card whose "radio" element is missing or
                    // is not a Radio.
                    Radio aovRadio = myCards[0].GetElement("radio") as Radio;
                    if (aovRadio != null)
                    {
                        aovRadio.Stop(FrameImageBox.EndActions.GO_TO_CURRENT_FRAME_INDEX);
                    }
                    myCards[1].Checked = false;
                    // Focus goes to the select button so Return accepts the preselected option at
                    // once.
                    FocusManager.Instance.SetCurrentFocusView(selectButton);
                }
                else if (WakeupSettings.Instance.IsFarfieldOn())
                {
                    VoiceInstantLogger.D("Farfield On.");

                    // This is the reverse of SetWakeupType: far-field on with AOV on means the
                    // first card, far-field on with AOV off means the second.
                    if (CommonFunc.IsAOVOn())
                    {
                        myCards[0].Checked = true;
                        Radio radioA = myCards[0].GetElement("radio") as Radio;
                        if (radioA != null)
                        {
                            radioA.Stop(FrameImageBox.EndActions.GO_TO_CURRENT_FRAME_INDEX);
                        }

                        myCards[1].Checked = false;
                    }
                    else
                    {
                        myCards[0].Checked = false;

                        myCards[1].Checked = true;
                        Radio radioB = myCards[1].GetElement("radio") as Radio;
                        if(radioB != null)
                        {
                            radioB.Stop(FrameImageBox.EndActions.GO_TO_CURRENT_FRAME_INDEX);
                        }
                    }

                    FocusManager.Instance.SetCurrentFocusView(selectButton);
                }
                else
                {
                    VoiceInstantLogger.D("Farfield Off.");

                    myCards[0].Checked = false;
                    myCards[1].Checked = false;

                    // Focusing select later also disables both cards through OnFocusGained until
                    // it loses focus.
                    FocusManager.Instance.SetCurrentFocusView(selectLaterButton);
                }
            }
            else
            {
                // One card (Alexa): focus goes straight to the card, and no Checked state is
                // restored.
                FocusManager.Instance.SetCurrentFocusView(myCards[0]);
            }

            KPILogger.Instance.UIStarted();
        }
        /// <summary>
        /// Hides mainLayout itself before handing over to the base Hide.
        /// </summary>
        public override void Hide()
        {
            mainLayout.Hide();
            base.Hide();
        }
        /// <summary>
        /// Tears down the body first, while cardNums still holds the count it loops over. It then
        /// detaches the button handlers before destroying the buttons, so no event reaches a
        /// destroyed view.
        /// </summary>
        public override void Destroy()
        {
            VoiceInstantLogger.D("Destroy");
            DestroyBodyArea();

            // Reset so that after a rebuild, Up from the text tile returns to the first card.
            lastCardFocusIndex = 0;

            selectButton.FocusGained -= OnFocusGained;
            selectButton.KeyEvent -= SelectButton_KeyEvent;
            selectButton.Execute -= SelectButton_Execute;

            selectLaterButton.FocusGained -= OnFocusGained;
            selectLaterButton.FocusLost -= OnFocusLost;
            selectLaterButton.KeyEvent -= SelectLaterButton_KeyEvent;
            selectLaterButton.Execute -= SelectLaterButton_Execute;

            CommonFunc.ViewDestroy<TextBox>(ref titleText);
            CommonFunc.ViewDestroy<TextBox>(ref subTitleText);

            CommonFunc.ViewDestroy<ButtonBasicText>(ref selectButton);
            CommonFunc.ViewDestroy<ButtonBasicText>(ref selectLaterButton);

            base.Destroy();

            VoiceInstantLogger.D("End");
        }

        /// <summary>
        /// Returns true to skip the page. SetMaintainLastOnboardingPageID runs first, whatever the
        /// result. Alexa shows the page only when the login marker file exists and the far-field
        /// confirm marker does not. Otherwise China AI mode always shows it, and the global Bixby
        /// path shows it only when the current voice language supports far-field.
        /// </summary>
        public override bool WhetherSkip()
        {
            SetMaintainLastOnboardingPageID();
            if (VConfKeyControl.IsVAAlexa())
            {
                if (!CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_LOGIN_SUCCESS_FILE))
                {
                    VoiceInstantLogger.E("[SKIP][Alexa] Alexa Not logged in");
                    return true;
                }
                if (CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE))
                {
                    VoiceInstantLogger.E("[SKIP][Alexa] Alexa farfield already confirmed");
                    return true;
                }
                VoiceInstantLogger.E("[SHOW][Alexa] Alexa logged in && FF not confirmed");
                return false;
            }
            else
            {
                if (FMSInfoControl.IsChinaAIMode())
                {
                    VoiceInstantLogger.D("[SHOW][ChinaVoice]");
                    return false;
                }
                else
                {
                    if (VoiceLanguage.IsCurrentVoiceLangeSupportFarfiled())
                    {
                        VoiceInstantLogger.D("[SHOW][Global][Bixby]CurrentVCLanguage support FF");
                        return false;
                    }
                    else
                    {
                        VoiceInstantLogger.D("[SKIP][Global][Bixby]CurrentVCLanguage NOT support FF");
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the cards' current state through SetWakeupType whenever the page is advanced
        /// from outside its own buttons.
        /// </summary>
        public override void DoActionBeforeGoToNextPage()
        {
            VoiceInstantLogger.E("DoActionBeforeGoToNextPage");
            //when user use bixty second screen button(gear or start button on remote) to wake up, the onboarding page can only be controled by button.
            SetWakeupType();
        }
        /// <summary>
        /// The wake-up word is formatted into the title once, at creation, so a later change to the
        /// word only shows after the page is rebuilt.
        /// </summary>
        private void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            titleText.Text = string.Format(TextResources.Resources.TV_SID_BIXBY_MIX_CCJUL_START_CONVERSATION_BY, WakeupSettings.Instance.GetWakeUpWord());
            template.AddItem(NECK_STR, titleText);

            subTitleText = new TextBox("C_TextBoxMultiLine_01") { MultiLine = true, UnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 14), MaximumUnitSize = new UnitSize(208, 14), PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_500", VerticalAlign = VerticalAlignment.Center, HorizontalAlign = HorizontalAlignment.Center, OverflowOption = 2 };
            subTitleText.Text = TextResources.Resources.TV_SID_BIXBY_CCJUL_USE_FEATURE_WAKEUP_OPTIONS;
            template.AddItem(NECK_STR, subTitleText);
        }
        /// <summary>
        /// Builds the card list, the power-consumption description and, for passthru, the extra
        /// explanation and soundbar checkbox. The two-card-only parts are all guarded by cardNums.
        /// </summary>
        private void CreateBodyArea()
        {
            cardNums = VConfKeyControl.IsVAAlexa() ? 1 : 2;
            VoiceInstantLogger.D("cardNums : " + cardNums.ToString());

            // Cached here; whether the passthru rows exist is decided once per Create.
            isShowSourndBarCheckBox = CommonFunc.IsShowSourndBarCheckBox();

            layout_1_3_1 = new Layout(LayoutTypes.LayoutLinear) { UnitSize = new UnitSize(219, 47), MaximumUnitSize = new UnitSize(219, 47), MinimumUnitSize = new UnitSize(119, 47) };
            layout_1_3_1.LayoutParam.Align = Aligns.Middle;
            layout_1_3_1.LayoutParam.ItemGap = 1;

            // The list is 130 units wide for two cards and 63 for one. Two 49-unit cards plus the
            // 8-unit gap take 106 of the 130.
            listH = new ListH("P_ListH_01") { UnitSize = new UnitSize(cardNums > 1 ? 130 : 63, 38),
                MaximumUnitSize = new UnitSize(cardNums > 1 ? 130 : 63, 38), MinimumUnitSize = new UnitSize(cardNums > 1 ? 130 : 63, 38), ColumnGap = 8,
                Focusable = true, AutoFocusEnabled = true };
            layout_1_3_1.Add(listH);

            // The preset must be registered under "C_VerticalCard_01" before the loop below
            // constructs cards with that name. The single-card case gets a different preset type
            // under the same name.
            if(cardNums > 1)
            {
                PresetManager.RegisterPreset("C_VerticalCard_01", typeof(VerticalCardPreset));
            }
            else
            {
                PresetManager.RegisterPreset("C_VerticalCard_01", typeof(VerticalCardPresetSingle));
            }

            List<Component> objs = new List<Component>();
            // Each card starts unchecked with focus, key and execute handlers attached. objs
            // collects them in order, so list position 0 is myCards[0].
            for (int i = 0; i < cardNums; i++)
            {
                myCards[i] = new CardWidget("C_VerticalCard_01");
                myCards[i].ThemeBackgroundColorPreset = "CP_Plane220";
                myCards[i].UnitSize = new UnitSize(49, 38);
                myCards[i].FocusGained += OnFocusGained;
                myCards[i].FocusLost += OnFocusLost;
                myCards[i].Checked = false;

                myCards[i].KeyEvent += Card_KeyEvent;
                myCards[i].Execute += Card_Execute;

                objs.Add(myCards[i]);
            }
            // Runs after the loop because it writes JsonFilePath and CurrentFrameIndex on cards
            // that must already exist.
            SetCardAnimationFile((SCType)FMSInfoControl.GetSCType());

            // A lone (Alexa) card gets the "when screen is on" text. With two cards the first gets
            // "anytime" and the second the screen-on text.
            if (cardNums > 0)
            {
                if(VConfKeyControl.IsVAAlexa())
                {
                    myCards[0].Text = TextResources.Resources.TV_SID_BIXBY_CCSEP_WAKE_UP_WHEN_SCRN_IS_ON;
                }
                else
                {
                    myCards[0].Text = TextResources.Resources.TV_SID_BIXBY_CCSEP_WAKE_UP_ANYTIME;
                }
            }

            if (cardNums > 1)
            {
                myCards[1].Text = TextResources.Resources.TV_SID_BIXBY_CCSEP_WAKE_UP_WHEN_SCRN_IS_ON;
            }

            // The bridge is built once all cards exist, and UpdateLayout then lays them out in the
            // list.
            ListBridge bridge = new ListBridge(objs);

            listH.SetBridge(bridge);
            listH.UpdateLayout();
            template.AddItem(BODY_STR, layout_1_3_1);

            // Nested inside layout_1_3_1, so the description row sits in the same body item as the
            // cards.
            layout_1_3_1_1 = new Layout(LayoutTypes.LayoutLinear) { UnitSize = new UnitSize(121, 8), MaximumUnitSize = new UnitSize(121, 8), MinimumUnitSize = new UnitSize(119, 8) };
            layout_1_3_1_1.LayoutParam.Align = Aligns.Top;

            layout_1_3_1_1.LayoutParam.ItemGap = 1;
            layout_1_3_1.Add(layout_1_3_1_1);

            if (cardNums > 1)
            {
                // The alignment flips between Begin and End with IsNeedReverse, and the checkbox
                // label below uses the same rule.
                descriptionText = new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(55, 8), MinimumUnitSize = new UnitSize(55, 8), MaximumUnitSize = new UnitSize(55, 8), PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_400", VerticalAlign = VerticalAlignment.Center, 
                    HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End, OverflowOption = 2
                };
                descriptionText.Text = TextResources.Resources.TV_SID_BIXBY_CCJUL_FUNCTION_AFFECT_POWER_CONSUMPTION;
                layout_1_3_1_1.Add(descriptionText);

                // The passthru row is a separate body item. Its text joins two resource strings
                // with a space.
                if (CommonFunc.IsPassthruActivated())
                {
                    layout_1_3_2 = new Layout(LayoutTypes.LayoutLinear) { UnitSize = new UnitSize(219, 19), MaximumUnitSize = new UnitSize(219, 19), MinimumUnitSize = new UnitSize(119, 19) };
                    layout_1_3_2.LayoutParam.Align = Aligns.Middle;
                    layout_1_3_2.LayoutParam.ItemGap = 1;
                    template.AddItem(BODY_STR, layout_1_3_2);

                    passthruDescriptionText = new TextBox("C_TextBoxMultiLine_01")
                    {
                        MultiLine = true,
                        UnitSize = new UnitSize(173, 8), MinimumUnitSize = new UnitSize(119, 8), MaximumUnitSize = new UnitSize(173, 8), PointSize = Constant.T20,
                        TextWeight = "QuavilorOneUI_500", VerticalAlign = VerticalAlignment.Center, HorizontalAlign = HorizontalAlignment.Center, OverflowOption = 2
                    };
                    passthruDescriptionText.Text = TextResources.Resources.TV_SID_VOICE_CBNOV_FROM_NOW_ON_BIXBY_RECOGNIZED_MIC + " " + TextResources.Resources.TV_SID_BIXBY_CCJUL_USE_FEATURE_WAKEUP_OPTIONS;
                    layout_1_3_2.Add(passthruDescriptionText);

                    if (isShowSourndBarCheckBox)
                    {
                        // The tile starts checked from isUseBixbythroughSoundBar. Unlike the
                        // cards, it has no FocusLost handler.
                        textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true) { UnitSize = new UnitSize(85, 8), Focusable = true };
                        textTile.CheckBoxVisibility = true;
                        textTile.MainText = TextResources.Resources.TV_SID_VOICE_CBNOV_USING_BIXBY_WITH_SB;

                        if (textTile.GetElement("MainText") != null)
                        {
                            TextBox mainText = textTile.GetElement("MainText") as TextBox;
                            if (mainText != null)
                            {
                                mainText.HorizontalAlign = CommonFunc.IsNeedReverse() ?  HorizontalAlignment.Begin : HorizontalAlignment.End;
                            }
                        }
                        //If_A20D-210582 redmine,hide SubText1
                        textTile.GetElement("SubText1")?.Hide();

                        textTile.KeyEvent += OnTextTileKeyEvent;
                        textTile.Execute += OnTextTileExecute;
                        textTile.FocusGained += OnFocusGained;
                        textTile.Checked = isUseBixbythroughSoundBar;
                        layout_1_3_2.Add(textTile);
                    }
                }
            }
        }
        /// <summary>
        /// Loops only over the first cardNums entries and skips nulls. Handlers are detached before
        /// each card is destroyed.
        /// </summary>
        private void DestroyBodyArea()
        {
            VoiceInstantLogger.D("DestroyBodyArea");

            for (int i = 0; i < cardNums; i++)
            {
                if (myCards[i] != null)
                {
                    myCards[i].FocusGained -= OnFocusGained;
                    myCards[i].FocusLost -= OnFocusLost;
                    myCards[i].KeyEvent -= Card_KeyEvent;
                    myCards[i].Execute -= Card_Execute;

                    CommonFunc.ViewDestroy<CardWidget>(ref myCards[i]);
                }
            }

            // Uses the view type's boolean conversion, which is false when no tile was created.
            if (textTile)
            {
                textTile.FocusGained -= OnFocusGained;
            }

            CommonFunc.ViewDestroy<TextBox>(ref descriptionText);
            CommonFunc.ViewDestroy<TextBox>(ref passthruDescriptionText);
            CommonFunc.ViewDestroy<TextTileSingleLine>(ref textTile);

            CommonFunc.ViewDestroy<Layout>(ref layout_1_3_1);
            CommonFunc.ViewDestroy<Layout>(ref layout_1_3_1_1);
            CommonFunc.ViewDestroy<Layout>(ref layout_1_3_2);
        }
        /// <summary>
        /// Both buttons share OnFocusGained. Only selectLaterButton also gets OnFocusLost, which
        /// re-enables the cards it disabled on focus.
        /// </summary>
        private void CreateButtonArea()
        {
            selectButton = new ButtonBasicText("C_ButtonBasicText_01");
            selectButton.UnitSize = new UnitSize(49, 9);
            selectButton.Text = TextResources.Resources.COM_SID_SELECT;
            selectButton.Focusable = true;
            selectButton.KeyEvent += SelectButton_KeyEvent;
            selectButton.Execute += SelectButton_Execute;
            selectButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, selectButton);

            selectLaterButton = new ButtonBasicText("C_ButtonBasicText_01");
            selectLaterButton.UnitSize = new UnitSize(49, 9);
            selectLaterButton.Text = TextResources.Resources.TV_SID_BIXBY_CCSEP_SELECT_LATER;
            selectLaterButton.Focusable = true;
            selectLaterButton.KeyEvent += SelectLaterButton_KeyEvent;
            selectLaterButton.Execute += SelectLaterButton_Execute;
            selectLaterButton.FocusGained += OnFocusGained;
            selectLaterButton.FocusLost += OnFocusLost;
            template.AddItem(BUTTONS_STR, selectLaterButton);
        }

        /// <summary>
        /// The second card always uses the far-field animation. The first uses the AOV animation,
        /// or its freestyle variant when IsLuxoModel is true. A lone card uses far-field. Every
        /// used card starts at frame 191, the same frame OnFocusLost restores, so cards at rest
        /// match.
        /// </summary>
        void SetCardAnimationFile(SCType scType)
        {
            VoiceInstantLogger.E("get sc_type:" + scType.ToString());
            if (cardNums > 1)
            {
                if (FMSInfoControl.IsLuxoModel())
                {
                    myCards[1].JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_wakeup_far_field.json";
                    myCards[0].JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_wakeup_aov_freestyle.json";
                }
                else
                {
                    myCards[1].JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_wakeup_far_field.json";
                    myCards[0].JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_wakeup_aov.json";
                }
            }
            else
            {
                myCards[0].JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_wakeup_far_field.json";
            }

            if (cardNums > 0)
            {
                myCards[0].CurrentFrameIndex = 191;
            }

            if (cardNums > 1)
            {
                myCards[1].CurrentFrameIndex = 191;
            }
        }
        
        /// <summary>
        /// Turns the radio state into settings. First card checked means far-field on and AOV on.
        /// Second card checked means far-field on and AOV off. Neither checked means both off. A
        /// single card always turns far-field on, logs KPI "complete" with 1, and marks Alexa
        /// far-field as confirmed.
        /// </summary>
        void SetWakeupType()
        {
            if (cardNums > 1)
            {
                bool aovStatus = myCards[0].Checked;
                bool farfieldStatus = myCards[1].Checked;

                VoiceInstantLogger.E("aovStatus : " + aovStatus.ToString() + ", farfieldStatus : " + farfieldStatus.ToString());

                if (aovStatus == true)
                {
                    WakeupSettings.Instance.SetFarfield(true);
                    CommonFunc.SetAOVOnOff(true);
                }
                else if (farfieldStatus == true)
                {
                    WakeupSettings.Instance.SetFarfield(true);
                    CommonFunc.SetAOVOnOff(false);
                }
                else
                {
                    WakeupSettings.Instance.SetFarfield(false);
                    CommonFunc.SetAOVOnOff(false);
                }

                // Passthru is only written when a wake-up mode was chosen. With the checkbox it
                // follows textTile.Checked, and without it it is turned on; with nothing chosen it
                // is left untouched.
                if (aovStatus || farfieldStatus)
                {
                    if (!isShowSourndBarCheckBox)
                    {
                        CommonFunc.SetPassThruEnable(true);
                    }
                    else 
                    {
                        CommonFunc.SetPassThruEnable(textTile.Checked);
                    }

                }

                // Show reads this marker. Once it exists, later displays restore the real settings
                // instead of defaulting to the first card.
                if(VConfKeyControl.IsVABixby() && !CommonFunc.IsFileExist(OnBoaridngUGFile.BIXBY_WAKEUP_TYPE_SET_FILE))
                {
                    CommonFunc.CreateFile(OnBoaridngUGFile.BIXBY_WAKEUP_TYPE_SET_FILE);
                }
            }
            else
            {
                WakeupSettings.Instance.SetFarfield(true);

                KPILogger.Instance.SendOnboardingLogFarfieldAgreement("complete", 1);
                if (VConfKeyControl.IsVAAlexa() && !CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE))
                {
                    CommonFunc.CreateFile(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE);
                }
            }
        }

        /// <summary>
        /// Only key-down from a TextTileBase is handled. Return toggles the checkbox and consumes
        /// the key. Back goes to the previous page and Up refocuses the last card, but both still
        /// return false.
        /// </summary>
        bool OnTextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            if (!(source is TextTileBase) || e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            string keyName = e.Key.KeyPressedName;
            if (keyName == "Return")
            {
                TextTileClick();
                return true;
            }
            else if (keyName == "XF86Back")
            {
                PageController.Instance.MoveToPrevPage();
            }
            else if (keyName == "Up")
            {
                VoiceInstantLogger.D("lastCardFocusIndex is:" + lastCardFocusIndex.ToString());
                FocusManager.Instance.SetCurrentFocusView(myCards[lastCardFocusIndex]);
            }

            return false;
        }

        /// <summary>
        /// Left goes back unless the app was launched by passthru, Back always goes back, and
        /// Return runs the select logic. It always returns false, and exceptions are logged and
        /// swallowed.
        /// </summary>
        bool SelectButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E(" [SelectButtonKeyPressedName] : " + e.Key.KeyPressedName
                + " [SelectButtonKeyState] : " + e.Key.State.ToString()
                + " [SelectButtonKeyTime] : " + e.Key.Time.ToString()
            );

            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Left")
                    {
                        if (!CommonFunc.IsLaunchedByPassthru)
                        {
                            if (ProgramControl.IsShowUGOnboardingView())
                            {
                                // The "previous" KPI with -1 is only sent while the UG onboarding
                                // view is shown, and the same rule is repeated in every back path
                                // below.
                                KPILogger.Instance.SendOnboardingLogFarfieldAgreement("previous", -1);
                            }
                            PageController.Instance.MoveToPrevPage();
                        }
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        if (ProgramControl.IsShowUGOnboardingView())
                        {
                            KPILogger.Instance.SendOnboardingLogFarfieldAgreement("previous", -1);
                        }
                        PageController.Instance.MoveToPrevPage();
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        SelectButtonClick();
                    }
                }
            }
            catch (Exception t)
            {
                VoiceInstantLogger.E("error : " + t.Message);
            }

            return false;
        }

        /// <summary>
        /// Back goes to the previous page, Return opts out through SelectLaterButtonClick, and
        /// Right opens the "SkipBixbySetup" popup. It always returns false.
        /// </summary>
        bool SelectLaterButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E(" [SelectLaterButtonKeyPressedName] : " + e.Key.KeyPressedName
                + " [SelectLaterButtonKeyState] : " + e.Key.State.ToString()
                + " [SelectLaterButtonKeyTime] : " + e.Key.Time.ToString()
            );

            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back")
                    {
                        if (ProgramControl.IsShowUGOnboardingView())
                        {
                            KPILogger.Instance.SendOnboardingLogFarfieldAgreement("previous", -1);
                        }
                        PageController.Instance.MoveToPrevPage();
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        SelectLaterButtonClick();
                    }
                    else if (e.Key.KeyPressedName == "Right")
                    {
                        PopUpController.Instance.ShowPopup("SkipBixbySetup", false);
                    }
                }
            }
            catch (Exception t)
            {
                VoiceInstantLogger.E("error : " + t.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns true for any non-card source and for each handled key. Right on the second card
        /// opens the skip popup and Left on the first card goes back. Both are suppressed when
        /// launched by passthru, but the key is still consumed.
        /// </summary>
        bool Card_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E(" [KeyPressedName] : " + e.Key.KeyPressedName
                + " [KeyState] : " + e.Key.State.ToString()
                + " [KeyTime] : " + e.Key.Time.ToString()
            );

            try
            {
                CardWidget card = source as CardWidget;
                if (card == null)
                {
                    VoiceInstantLogger.E("card is null.");
                    return true;
                }

                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        CardClick(source);
                        return true;
                    }
                    else if (cardNums > 1 && e.Key.KeyPressedName == "Right" && card == myCards[1])
                    {
                        if (!CommonFunc.IsLaunchedByPassthru)
                        {
                            PopUpController.Instance.ShowPopup("SkipBixbySetup", false);
                        }
                        return true;
                    }
                    else if (cardNums > 1 && e.Key.KeyPressedName == "Left" && card == myCards[0])
                    {
                        if (!CommonFunc.IsLaunchedByPassthru)
                        {
                            if (ProgramControl.IsShowUGOnboardingView())
                            {
                                KPILogger.Instance.SendOnboardingLogFarfieldAgreement("previous", -1);
                            }
                            PageController.Instance.MoveToPrevPage();
                        }
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        if(ProgramControl.IsShowUGOnboardingView())
                        {
                            KPILogger.Instance.SendOnboardingLogFarfieldAgreement("previous", -1);
                        }
                        PageController.Instance.MoveToPrevPage();
                        return true;
                    }
                }
            }
            catch (Exception t)
            {
                VoiceInstantLogger.E("error : " + t.Message);
            }

            return false;
        }

        /// <summary>
        /// For cards it records the focus index, restarts the animation from frame 0 and speaks
        /// either the page summary or the card. For buttons, select later disables the cards, and
        /// select checks the first card if none is checked. For the text tile it speaks the label
        /// and its checked state.
        /// </summary>
        void OnFocusGained(object sender, EventArgs e)
        {
            if (sender is CardWidget)
            {
                CardWidget card = sender as CardWidget;
                if (card == null)
                {
                    VoiceInstantLogger.E("card is null.");
                    return;
                }

                if (card == myCards[0])
                {
                    lastCardFocusIndex = 0;
                }
                else if (cardNums > 1 && card == myCards[1])
                {
                    lastCardFocusIndex = 1;
                }

                card.TextOverflowOption = true;
                card.CurrentFrameIndex = 0;//for run the animation form the first frame
                card.PlayAnimation = true;

                if(firstAccessPage)
                {
                    playFirstEnterTts();
                }
                else
                {
                    playCardTts(card);
                }
            }
            else if (sender is ButtonBasicText)
            {
                ButtonBasicText button = sender as ButtonBasicText;
                if (button == null)
                {
                    VoiceInstantLogger.E("button is null.");
                    return;
                }

                if (button == selectLaterButton)
                {
                    for (int i = 0; i < cardNums; i++)
                    {
                        myCards[i].Disabled = true;
                    }
                }
                else if (button == selectButton)
                {
                    // If Show left both cards unchecked (far-field off), moving focus to select
                    // checks the first card, so a following select turns far-field and AOV on.
                    if (cardNums > 1 && myCards[0].Checked == false && myCards[1].Checked == false)
                    {
                        VoiceInstantLogger.E("set aov card checked.");
                        myCards[0].Checked = true;
                        myCards[1].Checked = false;
                    }
                }

                if(firstAccessPage)
                {
                    playFirstEnterTts();
                }
                else if (AccessibilityControl.IsVoiceGuide())
                {
                    AccessibilityControl.InitTTSString();
                    // Spoken only after the first-entry summary has played; otherwise the summary
                    // replaces the button name.
                    AccessibilityControl.AddTTSString(string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, button.Text), "");
                    AccessibilityControl.PlayTTS();
                }
            }
            else if (sender is TextTileSingleLine)
            {
                TextTileSingleLine textTile = sender as TextTileSingleLine;
                if (textTile == null)
                {
                    VoiceInstantLogger.E("textTile is null.");
                    return;
                }

                if (AccessibilityControl.IsVoiceGuide())
                {
                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString(string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, textTile.MainText), "");
                    AccessibilityControl.AddTTSString(textTile.Checked ? TextResources.Resources.COM_TV_SID_CHECKED : TextResources.Resources.COM_TV_SID_UNCHECKED, "");
                    AccessibilityControl.PlayTTS();
                }
            }
        }

        /// <summary>
        /// Undoes the focus effects: cards stop animating and return to frame 191, and leaving
        /// select later re-enables the cards.
        /// </summary>
        void OnFocusLost(object sender, EventArgs e)
        {
            if (sender is CardWidget)
            {
                CardWidget card = sender as CardWidget;
                if (card == null)
                {
                    VoiceInstantLogger.E("card is null.");
                    return;
                }

                card.TextOverflowOption = false;
                card.CurrentFrameIndex = 191;
                card.PlayAnimation = false;
            }
            else if (sender is ButtonBasicText)
            {
                ButtonBasicText btObj = sender as ButtonBasicText;
                if (btObj == null)
                {
                    VoiceInstantLogger.E("btObj is null.");
                    return;
                }

                if (btObj == selectLaterButton)
                {
                    for (int i = 0; i < cardNums; i++)
                    {
                        myCards[i].Disabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// There are three paths. Launched by passthru, it shows the wake-up-word popup only when
        /// the soundbar checkbox is shown, Bixby is not multi-trigger and soundbar use is on.
        /// Global Bixby with passthru active and no multi-trigger shows the popup unless the
        /// checkbox is shown and unchecked. Every other case applies SetWakeupType and moves on.
        /// The popup paths apply nothing here.
        /// </summary>
        void SelectButtonClick()
        {
            VoiceInstantLogger.E("SelectButtonClick");

            if (CommonFunc.IsLaunchedByPassthru)
            {
                VoiceInstantLogger.D("Launched by passthru.");
                if (isShowSourndBarCheckBox && !VConfKeyControl.IsMultiTriggerForBixby() && isUseBixbythroughSoundBar)
                {
                    PopUpController.Instance.ShowPopup("WakeUpWordPopupForPassThru", true);
                }
                else
                {
                    SetWakeupType();
                    PageController.Instance.MoveToNextPage();
                }
                return;
            }
            if (!FMSInfoControl.IsChinaAIMode() && VConfKeyControl.IsVABixby() && CommonFunc.IsPassthruActivated() && !VConfKeyControl.IsMultiTriggerForBixby())
            {
                // Same as !isShowSourndBarCheckBox || isUseBixbythroughSoundBar.
                if (!isShowSourndBarCheckBox || (isShowSourndBarCheckBox && isUseBixbythroughSoundBar))
                {
                    PopUpController.Instance.ShowPopup("WakeUpWordPopupForPassThru", true);
                }
                else
                {
                    SetWakeupType();
                    PageController.Instance.MoveToNextPage();
                }
                return;
            }

            SetWakeupType();
            PageController.Instance.MoveToNextPage();
        }

        /// <summary>
        /// Turns far-field and AOV off whatever the cards show, leaves passthru unchanged, writes
        /// the Alexa or first-time Bixby marker file and advances.
        /// </summary>
        void SelectLaterButtonClick()
        {
            VoiceInstantLogger.E("SelectLaterButtonClick");

            WakeupSettings.Instance.SetFarfield(false);
            CommonFunc.SetAOVOnOff(false);

            if (ProgramControl.IsShowUGOnboardingView())
            {
                KPILogger.Instance.SendOnboardingLogFarfieldAgreement("complete", 0);
            }

            if (VConfKeyControl.IsVAAlexa())
            {
                if (!CommonFunc.IsFileExist(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE))
                {
                    CommonFunc.CreateFile(OnBoaridngUGFile.ALEXA_FARFIELD_CONFIRM_FILE);
                }
            }
            else if(VConfKeyControl.IsVABixby() && !CommonFunc.IsFileExist(OnBoaridngUGFile.BIXBY_WAKEUP_TYPE_SET_FILE))
            {
                CommonFunc.CreateFile(OnBoaridngUGFile.BIXBY_WAKEUP_TYPE_SET_FILE);
            }

            PageController.Instance.MoveToNextPage();
        }

        /// <summary>
        /// The tile and isUseBixbythroughSoundBar are toggled together, so the field always matches
        /// what the checkbox shows.
        /// </summary>
        void TextTileClick()
        {
            VoiceInstantLogger.E("TextTileClick");
            textTile.Checked = !textTile.Checked;
            isUseBixbythroughSoundBar = textTile.Checked;
            VoiceInstantLogger.D("isUseBixbythroughSoundBar : " + isUseBixbythroughSoundBar.ToString());
        }

        /// <summary>
        /// With two cards the cards act as a radio pair, where checking one unchecks the other. A
        /// lone card is never checked here; Return just moves focus to the select button.
        /// </summary>
        void CardClick(object sender)
        {
            VoiceInstantLogger.E("CardClick");

            CardWidget card = sender as CardWidget;
            if (card == null)
            {
                VoiceInstantLogger.E("card is null.");
                return;
            }

            if (card == myCards[0])
            {
                if (cardNums > 1)
                {
                    myCards[0].Checked = true;
                    myCards[1].Checked = false;
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(selectButton);
                }
            }
            else if (cardNums > 1 && card == myCards[1])
            {
                myCards[1].Checked = true;
                myCards[0].Checked = false;
            }
        }

        void SelectButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SelectButtonClick();
        }

        void SelectLaterButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SelectLaterButtonClick();
        }

        void Card_Execute(object sender, Component.ExecuteEventArgs e)
        {
            CardClick(sender);
        }

        void OnTextTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            TextTileClick();
        }

        /// <summary>
        /// Joins the parts with commas: description, passthru text, checkbox label, checked state.
        /// For example, two cards with passthru and a checked box give
        /// "desc,passthru,label,Checked". Passthru is tested live here, not from the cached
        /// Create-time state.
        /// </summary>
        string GetCardDescriptionText()
        {
            string text = "";
            if (descriptionText != null)
            {
                text = text + descriptionText.Text;
                text = text + ",";
            }
            if (cardNums > 1 && CommonFunc.IsPassthruActivated())
            {
                text = text + passthruDescriptionText.Text + ",";
                if (isShowSourndBarCheckBox)
                {
                    text = text + textTile.MainText + ",";
                    text = text + (textTile.Checked ? TextResources.Resources.COM_TV_SID_CHECKED : TextResources.Resources.COM_TV_SID_UNCHECKED);
                }
            }

            return text;
        }

        void playFirstEnterTts()
        {
            if (AccessibilityControl.IsVoiceGuide())
            {
                string ttsStr = string.Empty;
                VoiceInstantLogger.E("first enter.");

                //step of ?,Page tilte,Page sub title, Itmes,cardCount,card1text,card1state,cardDesc,seletc button
                ttsStr = string.Format(TextResources.Resources.TV_SID_MIX_STEP_OF, pageStep, ProgramControl.TotalPageNum) + "," + titleText.Text + subTitleText.Text + "," + string.Format(TextResources.Resources.TV_SID_VDISCOVERY_MIX_ITEMS, cardNums) + ",";
                // If neither of two cards is checked, no card is named. A lone card is always read
                // as selected, even though its Checked stays false.
                if (cardNums > 1)
                {
                    if (myCards[0].Checked)
                    {
                        ttsStr += myCards[0].Text + "," + TextResources.Resources.TV_SID_SELECTED;
                    }
                    else if (myCards[1].Checked)
                    {
                        ttsStr += myCards[1].Text + "," + TextResources.Resources.TV_SID_SELECTED;
                    }
                }
                else
                {
                    ttsStr += myCards[0].Text + "," + TextResources.Resources.TV_SID_SELECTED;
                }
                ttsStr = ttsStr + "," + GetCardDescriptionText() + "," + string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, selectButton.Text);

                AccessibilityControl.InitTTSString();
                AccessibilityControl.AddTTSString(ttsStr, "");
                AccessibilityControl.PlayTTS();
                // Cleared only after speaking, so later focus changes speak just the focused
                // element.
                firstAccessPage = false;
            }
        }

        /// <summary>
        /// Speaks the card text and the shared description, but not whether the card is selected.
        /// </summary>
        void playCardTts(CardWidget card)
        {
            if (AccessibilityControl.IsVoiceGuide())
            {
                string ttsStr = string.Empty;
                ttsStr = ttsStr + card.Text + "," + GetCardDescriptionText();

                AccessibilityControl.InitTTSString();
                AccessibilityControl.AddTTSString(ttsStr, "");
                AccessibilityControl.PlayTTS();
            }
        }
    }
}
