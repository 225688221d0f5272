/*
 * Builds and runs the first onboarding page: a title, a language drop-down with a greeting
 * animation and disclaimer, three rows of main and sub description text, and Next and Cancel
 * buttons. Create sends a terms-fetch message and queues a policy request. It then builds the body
 * at once if policy data and a default language are already there, or if IsChinaAIMode holds;
 * otherwise it shows a loading widget. In that case Show starts a one-second poll timer that
 * builds the body once the data arrives, or gives up and waits for a network-state event that
 * raises an error popup. LoadBixbyTermsTimer reports a terms fetch success or timeout through
 * LoadTimerEventHandler, and the Next path uses that result to move on, ask for agreement, or wait
 * again. The vaPolicyInfoPrepared flag is the shared state that gates text updates, Show's focus
 * path and terms-success handling.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.PopUp;
using com.quavilor.tv.VoiceInstant.Widget;
using System;
using System.Collections.Generic;
using static Tizen.TV.FLUX.Component.ListBase;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    public class OnboardingInitialSetupPage : OnboardingPageBase
    {
        /// <summary>
        /// MAX_NUM fixes the number of description rows; textLayout, mainText and subText are
        /// parallel arrays indexed 0 to MAX_NUM-1, and every loop over them expects all three to
        /// hold views, which is only so once CreateRightArea has run.
        /// </summary>
        private static readonly int MAX_NUM = 3;
        private Layout[] textLayout = new Layout [MAX_NUM];
        private TextBox[] mainText = new TextBox [MAX_NUM];
        private TextBox[] subText = new TextBox [MAX_NUM];

        private Layout bodyLayout;
        private Layout layout_1_3_1, layout_1_3_2;
        private Layout disclaimerMessageLayout;

        private TextBox titleText;
        private TextBox disclaimerMessage;
        private ButtonDropDown dropDownButton;
        private FrameImageBox greetingAnimation;

        private ButtonBasicText nextButton, cancelButton;

        /// <summary>
        /// True from Show until the next focus gain, so OnFocusGained reads the whole page aloud
        /// once and afterwards reads only the focused control.
        /// </summary>
        private bool firstAccessPage = true;

        /// <summary>
        /// Created in Show only while policy data is missing; it ticks every second, and retryCount
        /// counts the ticks that found the data still not ready.
        /// </summary>
        private Timer waitVApolicyResultTimer;
        private int retryCount ;
        /// <summary>
        /// Set to true only after the left, right and button areas have been built, so code that
        /// touches those views (UpdateText, the ready path in Show, terms success) checks it first.
        /// </summary>
        bool vaPolicyInfoPrepared = false;

        /// <summary>
        /// These private events act as delegate holders handed to NetworkControl and
        /// LoadBixbyTermsTimer; the value passed is whatever the event holds at that call, so the
        /// handlers must be attached in Create before any such call.
        /// </summary>
        private event EventHandler<ENetworkEventArgs> NetworkEventHandler;
        private event EventHandler<ELoadTimerEventArgs> LoadTimerEventHandler;

        public OnboardingInitialSetupPage(EPageID id, int step, bool isBackgroundShow = true)
            : base(id, step, isBackgroundShow)
        {
            VoiceInstantLogger.D("Constructor.");
        }

        public override void Create()
        {
            VoiceInstantLogger.D("Create.");
            // The terms fetch and the policy request start before any UI is built, so either may
            // finish during layout; CreateBodyArea then checks whether the policy result has
            // already arrived.
            MessagePortControl.Instance.SendMsgToVoiceApp("ProcessFetchTermsForOnBoarding","");
            // The policy request runs as a lazy job, not on this call path, so its result is never
            // known to be ready when Create returns.
            FSLazyThread.RegisterJob(new DelegateJob(x =>
            {
                VAPolicyAdapter.GetVASettingPolicy();
            }), null);

            base.Create();
            // Handlers are attached before the areas are built, so the delegates are complete
            // before Show or the timeout paths pass them on.
            NetworkEventHandler += OnNetworkEvent;
            LoadTimerEventHandler += OnLoadTimerEvent;
            CreateNeckArea();
            CreateBodyArea();

            // The template is refreshed with the neck and body items, and the page is then kept
            // hidden until Show.
            template.Update();
            mainLayout.Hide();
        }

        /// <summary>
        /// Does not call the base Hide; it stops the animation and hides the layout. The
        /// null-conditional calls cover the case where the left area was never built because policy
        /// data never arrived.
        /// </summary>
        public override void Hide()
        {
            VoiceInstantLogger.D("Hide");
            greetingAnimation?.Stop();
            mainLayout?.Hide();
        }

        public override void Show()
        {
            VoiceInstantLogger.D("Show");
            base.Show();

            // Reset on each Show, so the first focus gain after returning to the page reads the
            // full summary again.
            firstAccessPage = true;
            // Ready path: the body already exists (CreateBodyArea always builds it in China mode),
            // so the animation, title and Next button can be used directly.
            if (vaPolicyInfoPrepared || FMSInfoControl.IsChinaAIMode())
            {
                greetingAnimation?.Play();
                titleText.Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_BIXBY;
                FocusManager.Instance.SetCurrentFocusView(nextButton);
            }
            else
            {
                // Polling restarts from zero; any earlier timer is destroyed first so repeated
                // Show calls never leave two timers driving the same handler.
                retryCount = 0;
                CommonFunc.TimerDestroy(waitVApolicyResultTimer, OnWaitVApolicyResultTimeout);
                // 1000 ms interval; the tick handler returns true to keep ticking and false to
                // stop.
                waitVApolicyResultTimer = new Timer(1000);
                waitVApolicyResultTimer.Tick += OnWaitVApolicyResultTimeout;
                waitVApolicyResultTimer.Start();
            }
            // Outside China mode the terms load timer starts on every Show; its outcome is handled
            // in OnLoadTimerEvent.
            if(!FMSInfoControl.IsChinaAIMode())
            {
                LoadBixbyTermsTimer.Instance.StartTimer(LoadTimerEventHandler);
            }
            KPILogger.Instance.UIStarted();
        }

        public override void Destroy()
        {
            VoiceInstantLogger.D("Destroy UI OnboardingInitialSetupPage");
            // The network handler is removed while the event still holds OnNetworkEvent; after the
            // -= below the event would be null and could no longer identify the registered
            // handler, so this order matters.
            NetworkControl.RemoveNetworkStateEventHandler(NetworkEventHandler);
            NetworkEventHandler -= OnNetworkEvent;
            LoadTimerEventHandler -= OnLoadTimerEvent;

            // The buttons and drop-down exist only if the body was built, so each unhook is
            // guarded by the view type's boolean test.
            if (nextButton)
            {
                nextButton.KeyEvent -= NextButton_KeyEvent;
                nextButton.Execute -= NextButton_Execute;
                nextButton.FocusGained -= OnFocusGained;
            }

            if (cancelButton)
            {
                cancelButton.KeyEvent -= CancelButton_KeyEvent;
                cancelButton.Execute -= CancelButton_Execute;
                cancelButton.FocusGained -= OnFocusGained;
            }

            if (dropDownButton)
            {
                dropDownButton.KeyEvent -= OnKeyEvent;
                dropDownButton.Execute -= DropDownButton_Execute;
                dropDownButton.FocusGained -= OnFocusGained;
            }
            // Both timers are stopped before any view is released, so no tick or load event can
            // reach a destroyed view.
            LoadBixbyTermsTimer.Instance.DestroyTimer();
            CommonFunc.TimerDestroy(waitVApolicyResultTimer, OnWaitVApolicyResultTimeout);
            CommonFunc.ViewDestroy(ref titleText);
            CommonFunc.ViewDestroy(ref dropDownButton);
            CommonFunc.ViewDestroy(ref greetingAnimation);
            CommonFunc.ViewDestroy(ref disclaimerMessage);
            CommonFunc.ViewDestroy(ref nextButton);
            CommonFunc.ViewDestroy(ref cancelButton);
            // Row text boxes are released before their row layouts, and the column and body
            // layouts are released last, children before their containers.
            for (int i = 0; i < MAX_NUM; i++)
            {
                CommonFunc.ViewDestroy(ref subText [i]);
                CommonFunc.ViewDestroy(ref mainText [i]);
                CommonFunc.ViewDestroy(ref textLayout [i]);
            }
            CommonFunc.ViewDestroy(ref disclaimerMessageLayout);
            CommonFunc.ViewDestroy(ref layout_1_3_2);
            CommonFunc.ViewDestroy(ref layout_1_3_1);
            CommonFunc.ViewDestroy(ref bodyLayout);
            base.Destroy();
        }

        public override void UpdateText()
        {
            // Texts are reassigned only when the body views exist; the step indicator is always
            // refreshed and put back into the TOP_STR slot.
            VoiceInstantLogger.E();
            if(vaPolicyInfoPrepared)
            {
                titleText.Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_BIXBY;
                disclaimerMessage.Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCDEC_SUPPORTED_FUNCTION_DEPENDING_BIXBY_LANGUAGE;
                UpdateDescriptionText();
                nextButton.Text = VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_NEXT;
                cancelButton.Text = VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_CANCEL;
            }

            StepIndicatorWidget.Instance.Update();
            template.AddItem(TOP_STR, StepIndicatorWidget.Instance.GetObject());
            template.Update();
        }

        private void UpdateTextLayout()
        {
            // Each row's height comes from the combined line count of its two text boxes: 1+3=4
            // lines gives 23, 2+3=5 gives 27, 1+2=3 gives 20, the height CreateRightArea starts
            // with. LineCount must reflect text that has just been set, so this runs after every
            // text change.
            for (int i = 0; i < MAX_NUM; i++)
            {
                int lineCount1 = mainText[i].LineCount;
                int lineCount2 = subText[i].LineCount;
                VoiceInstantLogger.E("lineCount1 is " + lineCount1 + ". lineCount2 is " + lineCount2);

                if (lineCount1 + lineCount2 > 4)
                {
                    textLayout[i].UnitSizeHeight = 27;
                }
                else if (lineCount1 + lineCount2 == 4)
                {
                    textLayout[i].UnitSizeHeight = 23;
                }
                else
                {
                    textLayout[i].UnitSizeHeight = 20;
                }
                textLayout[i].UpdateLayout();
            }
        }

        private void CreateNeckArea()
        {
            titleText = CreateTitleTextBox();
            template.AddItem(NECK_STR, titleText);
        }

        private void CreateBodyArea()
        {
            // Horizontal body row 219 units wide (at least 119) and 74 high; the left column (80)
            // and right column (114) sit side by side with no gap, 194 units in all.
            bodyLayout = new Layout(LayoutTypes.Linear_Horizontal) { UnitSize = new UnitSize(219, 74), MaximumUnitSize = new UnitSize(219, 74), MinimumUnitSize = new UnitSize(119, 74)};
            bodyLayout.LayoutParam.Align = Aligns.Middle;
            bodyLayout.LayoutParam.ItemGap = 0;
            template.AddItem(BODY_STR, bodyLayout);
            // Same readiness test as OnWaitVApolicyResultTimeout, which builds the same three
            // areas later when this test fails here and the loading widget is shown instead.
            if ((VAPolicyAdapter.IsReceiveVASettingsPolicyInfo && VoiceLanguage.IsSetDefaultVCLanguage()) || FMSInfoControl.IsChinaAIMode())
            {
                CreateLeftArea();
                CreateRightArea();
                CreateButtonArea();
                vaPolicyInfoPrepared = true;

            }
            else
            {
                LoadingWidget.Instance.ShowLoading();
            }
        }

        private void CreateLeftArea()
        {
            // Left column, fixed at 80x74, stacking the animation (36 high), the drop-down (9) and
            // the disclaimer (8) with a 1-unit gap.
            layout_1_3_1 = new Layout(LayoutTypes.Linear_Vertical) { UnitSize = new UnitSize(80, 74), MaximumUnitSize = new UnitSize(80, 74), MinimumUnitSize = new UnitSize(80, 74)};
            layout_1_3_1.LayoutParam.Align = Aligns.Start;
            layout_1_3_1.LayoutParam.ItemGap = 1;
            bodyLayout.Add(layout_1_3_1);

            // The animation is loaded from a JSON file under ResourcePath; it is played only in
            // Show or after late policy data, and stopped in Hide.
            greetingAnimation = new FrameImageBox { UnitSize = new UnitSize(62, 36), LoopCount = -1, JsonFilePath = ProgramControl.ResourcePath + "voice_onboarding_greeting.json", LiteAnimationOff = false };
            layout_1_3_1.Add(greetingAnimation);

            dropDownButton = new ButtonDropDown("C_ButtonDropdown_01") { UnitSize = new UnitSize(62, 9) };
            // Both the label and the item list come from VoiceLanguageCN in China mode and from
            // VoiceLanguage otherwise, so a selected index always refers back to the same list.
            dropDownButton.Text = FMSInfoControl.IsChinaAIMode() ? VoiceLanguageCN.GetCurrentVoiceLanguageText() : VoiceLanguage.GetCurrentVoiceLanguageText();
            // Label alignment follows CommonFunc.IsNeedReverse, the same switch used for every
            // text box and layout alignment on this page.
            if (dropDownButton.GetElement("Label") != null)
            {
                TextBox item = dropDownButton.GetElement("Label") as TextBox;
                if (item != null)
                {
                    item.HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End;
                }
            }

            dropDownButton.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Right;
            dropDownButton.ListOptionType = ButtonDropDown.ListOptionTypes.Default;
            dropDownButton.ListOptionItemHeight = 11;
            dropDownButton.KeyEvent += OnKeyEvent;
            dropDownButton.Execute += DropDownButton_Execute;
            dropDownButton.FocusGained += OnFocusGained;
            // One item per language entry in list order, so list index i maps to entry i of the
            // same language list in listOption_ItemClickEvent.
            List<ListOption.ItemData> dropDownButtonListOptionData = new List<ListOption.ItemData>();
            if(FMSInfoControl.IsChinaAIMode())
            {
                for (int i = 0; i < VoiceLanguageCN.BixbyLanguageListCN.Count; i++)
                {
                    ListOption.ItemData itemData = new ListOption.ItemData { MainText = VoiceLanguageCN.BixbyLanguageListCN [i].languageText };
                    dropDownButtonListOptionData.Add(itemData);
                }
            }
            else
            {
                for (int i = 0; i < VoiceLanguage.BixbyLanguageList.Count; i++)
                {
                    ListOption.ItemData itemData = new ListOption.ItemData { MainText = VoiceLanguage.BixbyLanguageList [i].languageText };
                    dropDownButtonListOptionData.Add(itemData);
                }
            }

            dropDownButton.UpdateListOptionData(dropDownButtonListOptionData);
            layout_1_3_1.Add(dropDownButton);

            // The list is preselected at the current language, and its key and click events are
            // routed to this page.
            ListOption listOption = dropDownButton.GetListOption();
            if (listOption != null)
            {
                listOption.ItemDividerEnabled = true;
                listOption.SelectItemIndex = FMSInfoControl.IsChinaAIMode() ? VoiceLanguageCN.GetCurrentVoiceLanguageIndex() : VoiceLanguage.GetCurrentVoiceLanguageIndex();
                listOption.KeyEvent += OnKeyEvent;
                listOption.ItemClickEvent += listOption_ItemClickEvent;
                listOption.UnitSizeHeight = 35;
                var element = listOption.GetElement("ListV") as ListV;
                if (element != null)
                {
                    element.LastItemVisibleRatio = 0.5f;
                }
            }
            dropDownButton.UpdateLayout();
            // When no reversal is needed, the drop-down is pinned to LTR and stops inheriting
            // direction from its parent.
            if (!CommonFunc.IsNeedReverse())
            {
                VoiceInstantLogger.E("not need reverse.");
                dropDownButton.UIDirection = UIDirection.LTR;
                dropDownButton.InheritUIDirection = false;
            }
            // Fixed 80x8 holder for the disclaimer, with a left padding of 10; its alignment flips
            // with IsNeedReverse, like the rows on the right.
            disclaimerMessageLayout = new Layout(LayoutTypes.Linear_Vertical) { UnitSize = new UnitSize(80, 8), MaximumUnitSize = new UnitSize(80, 8), MinimumUnitSize = new UnitSize(80, 8) };
            disclaimerMessageLayout.LayoutParam.Align = CommonFunc.IsNeedReverse() ? Aligns.Left : Aligns.Right;
            disclaimerMessageLayout.LayoutParam.Padding.Left = 10;
            layout_1_3_1.Add(disclaimerMessageLayout);

            disclaimerMessage = new TextBox("C_TextBoxMultiLine_01") { UnitSize = new UnitSize(62, 8), HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End, VerticalAlign = VerticalAlignment.Center, PointSize = Constant.T20, ThemeTextColorPreset = "CP_Info180", OverflowOption = 3 };
            disclaimerMessage.Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCDEC_SUPPORTED_FUNCTION_DEPENDING_BIXBY_LANGUAGE;
            disclaimerMessageLayout.Add(disclaimerMessage);
        }

        private void CreateRightArea()
        {
            // Right column, fixed at 114x74, holding the three description rows with no gap
            // between them.
            layout_1_3_2 = new Layout(LayoutTypes.Linear_Vertical) { UnitSize = new UnitSize(114, 74), MaximumUnitSize = new UnitSize(114, 74), MinimumUnitSize = new UnitSize(114, 74)};
            layout_1_3_2.LayoutParam.Align = Aligns.Start;
            layout_1_3_2.LayoutParam.ItemGap = 0;
            bodyLayout.Add(layout_1_3_2);

            // Each row starts at 114x20 and holds a main text 7 high and a sub text 12 high,
            // separated by a 1-unit gap.
            for (int i = 0; i < MAX_NUM; i++)
            {
                textLayout [i] = new Layout(LayoutTypes.Linear_Vertical) { UnitSize = new UnitSize(114, 20), MaximumUnitSize = new UnitSize(114, 20), MinimumUnitSize = new UnitSize(114, 20)};
                if (CommonFunc.IsNeedReverse())
                {
                    textLayout [i].LayoutParam.Align = Aligns.Left;
                }
                else
                {
                    textLayout [i].LayoutParam.Align = Aligns.Right;
                }
                textLayout [i].LayoutParam.ItemGap = 1;
                textLayout [i].LayoutParam.Padding.Left = 9;
                layout_1_3_2.Add(textLayout [i]);

                mainText [i] = new TextBox("C_TextBoxMultiLine_01") { UnitSize = new UnitSize(100, 7), HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End, VerticalAlign = VerticalAlignment.Center, PointSize = Constant.T32, ThemeTextColorPreset = "CP_Info1100", OverflowOption = 3 };
                textLayout [i].Add(mainText [i]);

                subText [i] = new TextBox("C_TextBoxMultiLine_01") { UnitSize = new UnitSize(100, 12), MinimumUnitSize = new UnitSize(100, 12), MaximumUnitSize = new UnitSize(100, 12), HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End, VerticalAlign = VerticalAlignment.Top, PointSize = Constant.T20, ThemeTextColorPreset = "CP_Info180", OverflowOption = 3 };
                textLayout[i].Add(subText [i]);
            }
            // Runs only after the loop has filled all three arrays, since it writes every entry
            // and then measures line counts.
            UpdateDescriptionText();
        }

        private void UpdateDescriptionText()
        {
            // Three content sets chosen in order: IsSVA first, then IsSupportFarfield, otherwise
            // the default set; only the first match applies.
            if (VConfKeyControl.IsSVA())
            {
                mainText[0].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCSEP_CHANGE_CH_BY_VOICE;
                mainText[1].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_DISCOVER_CONTETN_USEFULL_INFO_VOICE;
                // The string key is built at run time: for a device name X the key is X followed
                // by the suffix, and GetSidText looks it up.
                String idStr = FMSInfoControl.GetDeviceName() + "_SID_BIXBY_CCAUG_CONTROL_DEVICE_EASILY_VOICE";
                VoiceInstantLogger.E("strText : " + idStr);
                mainText[2].Text = VoiceInstantTextResources.TextResources.Resources.GetSidText(idStr);

                // string.Format places the icon or name resource into the sub text's placeholder,
                // so each MIX resource must carry a {0} slot.
                subText[0].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCSEP_U_CAN_CHANGE_CH_EZ_BY_A_BTN_UR_REMOTE, VoiceInstantTextResources.TextResources.Resources.COM_ICON_VOICE);
                subText[1].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCSEP_SEARCH_FOR_CONTENT_WEATHER_MORE_WITH_A, VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_BIXBY);
                subText[2].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCSEP_JUST_A_ON_REMOTE_FEATURE_QUICK_EZ_BY_VOICE, VoiceInstantTextResources.TextResources.Resources.COM_ICON_VOICE);
            }
            else if(FMSInfoControl.IsSupportFarfield())
            {
                mainText[0].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_TALK_BIXBY_EVERYWHERE;
                mainText[1].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_CBNOV_ALWAYS_READY_EVEN_SCRN_OFF;
                mainText[2].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_DISCOVER_CONTETN_USEFULL_INFO_VOICE;

                subText[0].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCJUL_SAY_REMOTE_CONTORL_APPS_DEVICES_MORE, VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CAJAN_HI_BXY);
                subText[1].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_SCREEN_TURNED_OFF_BIXBY_ST;
                subText[2].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_ASK_BIXBY_MSG;
                // In China mode this overwrites the first sub text set just above, using a
                // different name resource for the same format.
                if(FMSInfoControl.IsChinaAIMode())
                {
                    subText[0].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCJUL_SAY_REMOTE_CONTORL_APPS_DEVICES_MORE, VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_FOR_CHI_SSSP);
                }
            }
            else
            {
                // Same device-name key scheme as in the first branch, but here it fills the first
                // row instead of the third.
                String idStr = FMSInfoControl.GetDeviceName() + "_SID_BIXBY_CCAUG_CONTROL_DEVICE_EASILY_VOICE";
                VoiceInstantLogger.E("strText : " + idStr);
                mainText[0].Text = VoiceInstantTextResources.TextResources.Resources.GetSidText(idStr);
                mainText[1].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_EASILY_CONTROL_SMART_HOME;
                mainText[2].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_DISCOVER_CONTETN_USEFULL_INFO_VOICE;

                subText[0].Text = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_MIX_CCJUL_PRESS_ON_REMOTE_COTROL_MSG, VoiceInstantTextResources.TextResources.Resources.COM_ICON_VOICE);
                subText[1].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_CONTROL_DEVICES_ST_EASILYY_VOICE;
                subText[2].Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_CCJUL_SEARCH_MSG_VOICE;
            }
            // Row heights depend on the new texts' line counts, so resizing must follow the
            // assignments.
            UpdateTextLayout();
        }

        private void CreateButtonArea()
        {
            // Next is added to BUTTONS_STR before Cancel; both buttons report focus to
            // OnFocusGained.
            nextButton = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(49, 9), Text = VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_NEXT };
            nextButton.Focusable = true;
            nextButton.KeyEvent += NextButton_KeyEvent;
            nextButton.Execute += NextButton_Execute;
            nextButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, nextButton);

            cancelButton = new ButtonBasicText("C_ButtonBasicText_01") { UnitSize = new UnitSize(49, 9), Text = VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_CANCEL };
            cancelButton.Focusable = true;
            cancelButton.KeyEvent += CancelButton_KeyEvent;
            cancelButton.Execute += CancelButton_Execute;
            cancelButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, cancelButton);
        }

        /// <summary>
        /// With voice guide on, the first focus after Show speaks one string: step x of y, title,
        /// each main and sub text, the language item count, the current language, the focused
        /// control's text and a selected marker. Later focus gains speak only the control. The
        /// count and current language are always taken from VoiceLanguage.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            if (AccessibilityControl.IsVoiceGuide())
            {
                if (firstAccessPage)
                {
                    VoiceInstantLogger.E("first enter.");
                    string ttsText = string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_MIX_STEP_OF, pageStep, ProgramControl.TotalPageNum) + "," + titleText.Text;
                    for (int i = 0; i < MAX_NUM; i++)
                    {
                        ttsText += "," + mainText[i].Text + "," + subText[i].Text;
                    }
                    ttsText += "," + string.Format(VoiceInstantTextResources.TextResources.Resources.TV_SID_VDISCOVERY_MIX_ITEMS, VoiceLanguage.BixbyLanguageList.Count) + "," + VoiceLanguage.GetCurrentVoiceLanguageText() + ",";
                    // A ButtonDropDown speaks its plain text, while a ButtonBasicText is wrapped
                    // in the button format resource.
                    if (sender is ButtonDropDown)
                    {
                        ButtonDropDown btn = sender as ButtonDropDown;
                        if (btn != null)
                        {
                            ttsText += btn.Text;
                        }
                    }
                    else if (sender is ButtonBasicText)
                    {
                        ButtonBasicText btn = sender as ButtonBasicText;
                        if (btn != null)
                        {
                            ttsText += string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, btn.Text);
                        }
                    }
                    ttsText += "," + VoiceInstantTextResources.TextResources.Resources.TV_SID_SELECTED;
                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString(ttsText, "");
                    AccessibilityControl.PlayTTS();
                }
                else
                {
                    if (sender is ButtonDropDown)
                    {
                        ButtonDropDown btn = sender as ButtonDropDown;
                        if (btn != null)
                        {
                            AccessibilityControl.InitTTSString();
                            AccessibilityControl.AddTTSString(btn.Text, "");
                            AccessibilityControl.PlayTTS();
                        }
                    }
                    else if (sender is ButtonBasicText)
                    {
                        ButtonBasicText btn = sender as ButtonBasicText;
                        if (btn != null)
                        {
                            AccessibilityControl.InitTTSString();
                            AccessibilityControl.AddTTSString(string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, btn.Text), "");
                            AccessibilityControl.PlayTTS();
                        }
                    }
                }
            }
            // Cleared whether or not voice guide is on, so the full summary can only come with the
            // first focus after Show.
            firstAccessPage = false;
        }

        /// <summary>
        /// Shared by the drop-down and its list option, and acts only on key-down. Return on the
        /// drop-down opens the list; Return on the list is consumed. Back on the list closes it and
        /// refocuses the drop-down. Back or Right on the drop-down raises the skip popup.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                VoiceInstantLogger.E("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return")
                {
                    if (sender is ButtonDropDown)
                    {
                        DropDownButtonClick();
                    }
                    else if (sender is ListOption)
                    {
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    if (sender is ListOption)
                    {
                        dropDownButton.HideListOption();
                        FocusManager.Instance.SetCurrentFocusView(dropDownButton);
                        return true;
                    }
                    else if (sender is ButtonDropDown)
                    {
                        PopUpController.Instance.ShowPopup("SkipBixbySetup");
                    }
                }
                else if (e.Key.KeyPressedName == "Right" && sender is ButtonDropDown)
                {
                    PopUpController.Instance.ShowPopup("SkipBixbySetup");
                }
            }
            return false;
        }

        /// <summary>
        /// Back raises the skip popup without consuming the key; Return runs NextButtonClick and
        /// returns true. Any exception is logged and the key is reported as unhandled.
        /// </summary>
        private bool NextButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E
                (
                    " [NextButtonKeyPressedName] : " + e.Key.KeyPressedName +
                    " [NextButtonKeyState] : " + e.Key.State +
                    " [NextButtonKeyTime] : " + e.Key.Time
                );
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back")
                    {
                        PopUpController.Instance.ShowPopup("SkipBixbySetup");
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        NextButtonClick();
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                VoiceInstantLogger.E("error : " + exception.Message);
            }
            return false;
        }

        /// <summary>
        /// Right or Back raises the skip popup and Return exits through CancelButtonClick; false is
        /// returned in every case, and exceptions are only logged.
        /// </summary>
        private bool CancelButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E
                (
                    " [KeyPressedName] : " + e.Key.KeyPressedName +
                    " [KeyState] : " + e.Key.State +
                    " [KeyTime] : " + e.Key.Time
                );
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Right" || e.Key.KeyPressedName == "XF86Back")
                    {
                        PopUpController.Instance.ShowPopup("SkipBixbySetup");
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        CancelButtonClick();
                    }
                }
            }
            catch (Exception exception)
            {
                VoiceInstantLogger.E("error : " + exception.Message);
            }
            return false;
        }

        /// <summary>
        /// The pending terms timer is cancelled first, so it cannot report while this decision is
        /// made. If the terms are fetched and received, the page advances or asks for agreement;
        /// China mode advances without terms; otherwise loading is shown and the timer is
        /// restarted, so OnLoadTimerEvent resumes the flow.
        /// </summary>
        private void NextButtonClick()
        {
            VoiceInstantLogger.E();
            LoadBixbyTermsTimer.Instance.DestroyTimer();
            if(TermsUtil.IsFetchedBixbyTerms() && TermsUtil.IsReceiveBixbyTerms)
            {
                if(TermsUtil.IfAllTermsAccepted())
                {
                    VoiceInstantLogger.E("go to next page.");
                    PageController.Instance.MoveToNextPage();
                }
                else
                {
                    VoiceInstantLogger.E("show term agreement popup.");
                    PopUpController.Instance.ShowPopup("TermsAgreement");
                }
            }
            else if(FMSInfoControl.IsChinaAIMode())
            {
                VoiceInstantLogger.E("China Model");
                PageController.Instance.MoveToNextPage();
            }
            else
            {
                VoiceInstantLogger.E("show loading.");
                LoadingWidget.Instance.ShowLoading();
                LoadBixbyTermsTimer.Instance.StartTimer(LoadTimerEventHandler);
            }
        }

        private void CancelButtonClick()
        {
            VoiceInstantLogger.E();
            // The exit KPI entry is only logged when the first page is showing, but the program
            // exits in either case.
            if (PageController.Instance.IsFirstPageShowing())
            {
                KPILogger.Instance.SendLogBixbyGreeting("exit_app");
            }
            ProgramControl.ExitProgram();
        }

        private void DropDownButtonClick()
        {
            VoiceInstantLogger.E();
            if (!dropDownButton.Disabled)
            {
                dropDownButton.ShowListOption();
                // The focused index is set after the list is shown, so the list opens on the
                // current language for that mode.
                dropDownButton.ListOptionFocusedItemIndex = FMSInfoControl.IsChinaAIMode() ? VoiceLanguageCN.GetCurrentVoiceLanguageIndex() : VoiceLanguage.GetCurrentVoiceLanguageIndex();
            }
        }

        private void listOption_ItemClickEvent(object sender, ItemClickEventArgs e)
        {
            VoiceInstantLogger.E();
            // The second test also covers a drop-down whose list option is missing, since every
            // step below reads SelectItemIndex from it.
            if( dropDownButton == null || dropDownButton?.GetListOption() == null)
            {
                VoiceInstantLogger.E("dropDownButton or dropDownButton.GetListOption is null.");
                return;
            }
            if(FMSInfoControl.IsChinaAIMode())
            {
                // The selected index picks the dialect and TTS values from the China list; the
                // list is hidden before the label is set, so the index must still be readable once
                // the list is hidden.
                VoiceLanguageCN.SetCNDialect(VoiceLanguageCN.BixbyLanguageListCN [dropDownButton.GetListOption().SelectItemIndex].languageValue,
                VoiceLanguageCN.BixbyLanguageListCN [dropDownButton.GetListOption().SelectItemIndex].ttsValue);
                dropDownButton.HideListOption();
                dropDownButton.Text = VoiceLanguageCN.BixbyLanguageListCN [dropDownButton.GetListOption().SelectItemIndex].languageText;
            }
            else
            {
                // The marker file is created only if it is missing, before the first language
                // change is applied.
                if (!CommonFunc.IsFileExist(OnBoaridngUGFile.DEFAULT_BIXBY_LANGUAGE_SET_FILE))
                {
                    VoiceInstantLogger.E("create default bixby language set file.");
                    CommonFunc.CreateFile(OnBoaridngUGFile.DEFAULT_BIXBY_LANGUAGE_SET_FILE);
                }
                // SetSVAOnOff must run before the page count is computed, because IsSVA is read
                // from the new state.
                VoiceSetting.SetLanguage(VoiceLanguage.BixbyLanguageList [dropDownButton.GetListOption().SelectItemIndex].languageValue);
                VConfKeyControl.SetSVAOnOff(VoiceLanguage.BixbyLanguageList [dropDownButton.GetListOption().SelectItemIndex].isSVAlanguage);
                // Page total: 2 when the new language is SVA or far-field is unsupported, else 3.
                // For example, a non-SVA language on a far-field device gives 3.
                ProgramControl.TotalPageNum = (VConfKeyControl.IsSVA() || !FMSInfoControl.IsSupportFarfield())? 2 : 3;
                dropDownButton.HideListOption();
                dropDownButton.Text = VoiceLanguage.BixbyLanguageList [dropDownButton.GetListOption().SelectItemIndex].languageText;
            }
            // The drop-down is redrawn with its new label and regains focus once the list has
            // closed.
            dropDownButton.Update();
            FocusManager.Instance.SetCurrentFocusView(dropDownButton);
        }

        /// <summary>
        /// Execute events on the buttons take the same paths as Return in their key handlers.
        /// </summary>
        private void NextButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            NextButtonClick();
        }

        private void CancelButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            CancelButtonClick();
        }

        private void DropDownButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            DropDownButtonClick();
        }
        /// <summary>
        /// Tick handler. A false return stops the timer and true keeps it going. On success it
        /// builds the same areas as the ready path in CreateBodyArea, then updates the template and
        /// sets the flag. Focus moves to Next only when no popup is open, so an open popup keeps
        /// its focus.
        /// </summary>
        private bool OnWaitVApolicyResultTimeout(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E("Enter");
            if (VAPolicyAdapter.IsReceiveVASettingsPolicyInfo && VoiceLanguage.IsSetDefaultVCLanguage())
            {
                VoiceInstantLogger.E("Receive VAPolicy Info Success.");
                LoadingWidget.Instance.HideLoading();
                retryCount = 0;

                CreateLeftArea();
                CreateRightArea();
                CreateButtonArea();
                titleText.Text = VoiceInstantTextResources.TextResources.Resources.TV_SID_VOICE_BIXBY;
                template.Update();
                vaPolicyInfoPrepared = true;
                greetingAnimation?.Play();
                if (PopUpController.Instance.IsPopupListEmpty())
                {
                    FocusManager.Instance.SetCurrentFocusView(nextButton);
                }
                return false;
            }
            // The check comes before the increment: ticks 1 to 31 raise retryCount from 0 to 31,
            // and tick 32 (about 32 s after Show) gives up. It then registers for the next
            // network-state event instead of retrying.
            if (retryCount > 30)
            {
                VoiceInstantLogger.E("Terms are still not ready after 30s, cancel show onboarding");
                retryCount = 0;
                NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);
                return false;
            }
            else
            {
                VoiceInstantLogger.E("VAPolicy are NOT ready, retry " + retryCount);
                retryCount++;
                // The interval is set back to one second on each retry, keeping the poll rate
                // fixed.
                waitVApolicyResultTimer.Interval = 1000;
                return true;
            }
        }

        private void OnNetworkEvent(object sender, ENetworkEventArgs e)
        {
            VoiceInstantLogger.E("OnNetworkEvent" + e.networkOnline);
            // Online means the server could not be reached, so the connect-failure popup is shown;
            // offline shows the network confirm popup instead.
            PopUpController.Instance.ShowPopup(e.networkOnline ? "VoiceAssistantSetupFailConnectServer" : "NetworkConnectConfirm", true);
        }

        /// <summary>
        /// The timer is destroyed on any event, so each StartTimer yields at most one result. A
        /// timeout matters only while loading is still shown. Success acts only if loading is shown
        /// and the body exists; otherwise it is ignored, and a later NextButtonClick reads the
        /// terms state directly.
        /// </summary>
        private void OnLoadTimerEvent(object sender, ELoadTimerEventArgs e)
        {
            VoiceInstantLogger.E("LoadingEventID : " + e.evtID);
            LoadBixbyTermsTimer.Instance.DestroyTimer();
            switch (e.evtID)
            {
                case ELoadTimerEventID.FETCH_BIXBY_TIME_OUT:
                    {
                        if (LoadingWidget.Instance.IsShowing)
                        {
                            NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);
                        }
                    }
                    break;
                case ELoadTimerEventID.FETCH_BIXBY_TERMS_SUCCESS:
                    {
                        if (LoadingWidget.Instance.IsShowing && vaPolicyInfoPrepared)
                        {
                            VoiceInstantLogger.E("Receive Bixby Terms Success.");
                            LoadingWidget.Instance.HideLoading();
                            if (TermsUtil.IfAllTermsAccepted())
                            {
                                VoiceInstantLogger.E("go to next page.");
                                PageController.Instance.MoveToNextPage();
                            }
                            else
                            {
                                VoiceInstantLogger.E("show term agreement popup.");
                                PopUpController.Instance.ShowPopup("TermsAgreement");
                            }
                        }
                    }
                    break;
                // Any other event ID is only logged; the timer has already been destroyed above.
                default:
                    VoiceInstantLogger.E("Not supported event.");
                    break;
            }
        }
    }
}
