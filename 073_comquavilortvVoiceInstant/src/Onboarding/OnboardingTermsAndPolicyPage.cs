/*
 * Runs a consent page for a list of terms inside an onboarding flow. The terms can already be
 * loaded when `Create` runs, or they arrive later through `LoadBixbyTermsTimer` while a loading
 * indicator is shown. Each term not yet agreed becomes a `TermsItemWidget` row in a vertical
 * scroll view, and the rows are kept in the static `DataList` beside the static
 * `RevisedBixbyTermsList`. `UpdateTermsInfo` derives counters and flags from the rows, and these
 * drive the subtitle wording, whether an agree-all tile exists, whether OK is enabled and what
 * Skip does. On OK or Skip the row states are written back into the list, serialized to JSON and
 * sent through `MessagePortControl` before moving to the next page. A window resize rebuilds the
 * rows and restores focus to the same row.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using com.quavilor.tv.VoiceInstant.Widget;
using com.quavilor.tv.VoiceInstant.PopUp;
using Newtonsoft.Json.Linq;
using VoiceInstantTextResources;
using Constant = Tizen.TV.FLUX.Component.Constant;

namespace com.quavilor.tv.VoiceInstant.Onboarding
{
    /// <summary>
    /// `termsPrepared` is set to true only by `WhetherSkip` and by the timer success path.
    /// `CreateBodyArea` reads it, so `WhetherSkip` has to run before `Create` for the list to be
    /// built at once rather than behind the loading indicator.
    /// </summary>
    public class OnboardingTermsAndPolicyPage : OnboardingPageBase
    {
        /// <summary>
        /// Static, so every instance of the page shares it. It is replaced through the out
        /// parameter of `TermsUtil.GetBixbyTerms`, its `isAgreed` flags are overwritten by
        /// `ProcessBixbyTermsRevisionDone`, and `Destroy` clears it.
        /// </summary>
        private static List<BixbyTerm> RevisedBixbyTermsList = new List<BixbyTerm>();
        /// <summary>
        /// Holds one row per term whose `isAgreed` was false when the rows were built. Positions
        /// here do not match positions in `RevisedBixbyTermsList`; each row's `Index` is what links
        /// it back to its list entry.
        /// </summary>
        private static List<TermsItemWidget> DataList = new List<TermsItemWidget>();

        TextBox titleText;
        TextBox subTitleText;

        ButtonBasicText okButton;
        ButtonBasicText skipButton;

        Layout subTitleLayout;
        Layout termsLayout;
        Layout agreeAllLayout;
        Layout scrollLayoutV;
        ScrollView scrollViewV;
        TextTileSingleLine agreeAllTextTile;

        /// <summary>
        /// These private events serve as handler lists. `NetworkEventHandler` is handed to
        /// `NetworkControl` only after a load timeout, and the timer event is handed to
        /// `LoadBixbyTermsTimer.StartTimer`.
        /// </summary>
        private event EventHandler<ENetworkEventArgs> NetworkEventHandler;
        private event EventHandler<ELoadTimerEventArgs> RevisedTermsLoadTimerEventHandler;

        /// <summary>
        /// True once the terms list has been loaded for this page. `Show` uses it to decide whether
        /// to call `ShowFullPage`, and `GetSubtitleDetail` uses it to choose between its two sets
        /// of wording.
        /// </summary>
        bool termsPrepared = false;
        /// <summary>
        /// `mandatoryTermsNum` counts rows that are not optional. `checkboxTermsNum` counts rows
        /// that need no notification; these are the rows treated as checkbox terms. Both are
        /// recomputed by `UpdateTermsInfo`.
        /// </summary>
        int mandatoryTermsNum = 0;
        int checkboxTermsNum = 0;

        /// <summary>
        /// These flags start true and are only cleared by `UpdateTermsInfo`. When there are no rows
        /// they all stay true, because nothing contradicts them.
        /// </summary>
        bool ifAllTermsOptional = true;
        bool ifAllTermsMandatory = true;
        bool ifAllTermsMandatoryNotification = true;

        /// <summary>
        /// Row indices into `DataList` that held button or tile focus before a resize. -1 means
        /// none.
        /// </summary>
        int lastButtonFocusdItemID = -1;
        int lastTextTileFocusdItemID = -1;

        public OnboardingTermsAndPolicyPage(EPageID id, int step, bool isBackgroundShow = true) : base(id, step, isBackgroundShow)
        {
            VoiceInstantLogger.D($"Constructor.");
        }

        public override void Create()
        {
            base.Create();

            // The handlers are subscribed before the areas are built, because `CreateBodyArea` may
            // start the load timer, which reports through `RevisedTermsLoadTimerEventHandler`.
            NetworkEventHandler += OnNetworkEvent;
            RevisedTermsLoadTimerEventHandler += OnRevisedTermsLoadTimerEvent;
            Window.Instance.Resized += Instance_Resized;

            CreateNeckArea();
            CreateBodyArea();
            CreateButtonArea();

            // The template is laid out once and the main layout is hidden. The page stays
            // invisible until `Show` runs.
            template.Update();
            mainLayout.Hide();

            VoiceInstantLogger.D("End.");
        }

        /// <summary>
        /// Hides only `mainLayout` and does not call the base `Hide`.
        /// </summary>
        public override void Hide()
        {
            VoiceInstantLogger.D("Hide");
            mainLayout.Hide();
        }

        /// <summary>
        /// If the terms are not yet prepared, only the base `Show` runs. The timer success path
        /// calls `ShowFullPage` itself once loading finishes.
        /// </summary>
        public override void Show()
        {
            VoiceInstantLogger.D($"Show");

            base.Show();
            if (termsPrepared)
            {
                ShowFullPage();
            }
        }

        public override void  Destroy()
        {
            VoiceInstantLogger.D($"Enter.");

            // Resets the remembered focus rows so that a later instance does not restore focus to
            // a stale index.
            lastButtonFocusdItemID = -1;
            lastTextTileFocusdItemID = -1;

            Window.Instance.Resized -= Instance_Resized;
            // Removes the network handler, which may have been added after a load timeout.
            // `DestroyTimer` stops any load that is still pending, so its callback cannot reach a
            // destroyed page.
            NetworkControl.RemoveNetworkStateEventHandler(NetworkEventHandler);
            NetworkEventHandler -= OnNetworkEvent;
            RevisedTermsLoadTimerEventHandler -= OnRevisedTermsLoadTimerEvent;
            LoadBixbyTermsTimer.Instance.DestroyTimer();

            // The agree-all tile exists only when more than one checkbox row was shown, so it is
            // checked before its handlers are removed.
            if (null != agreeAllTextTile)
            {
                agreeAllTextTile.KeyEvent -= OnAgreeAllTextTileKeyEvent;
                agreeAllTextTile.Execute -= OnAgreeAllTextTileExecute;
                agreeAllTextTile.FocusGained -= OnFocusGained;
            }

            okButton.KeyEvent -= OKButton_KeyEvent;
            okButton.Execute -= OKButton_Execute;
            okButton.FocusGained -= OnFocusGained;

            skipButton.KeyEvent -= SkipButton_KeyEvent;
            skipButton.Execute -= SkipButton_Execute;
            skipButton.FocusGained -= OnFocusGained;

            // The lists are static, so they are cleared here; otherwise the next page instance
            // would start with this page's terms and rows.
            RevisedBixbyTermsList.Clear();
            DataList.Clear();

            CommonFunc.ViewDestroy(ref titleText);
            CommonFunc.ViewDestroy(ref subTitleText);

            CommonFunc.ViewDestroy(ref scrollLayoutV);
            CommonFunc.ViewDestroy(ref scrollViewV);
            CommonFunc.ViewDestroy(ref agreeAllTextTile);

            CommonFunc.ViewDestroy(ref termsLayout);
            CommonFunc.ViewDestroy(ref agreeAllLayout);
            CommonFunc.ViewDestroy(ref subTitleLayout);

            CommonFunc.ViewDestroy(ref okButton);
            CommonFunc.ViewDestroy(ref skipButton);

            base.Destroy();
        }

   

        /// <summary>
        /// Returns true, meaning the page can be skipped, when `FMSInfoControl.IsChinaAIMode()` is
        /// true, or when the terms were fetched and received and every term is already agreed. As a
        /// side effect it loads `RevisedBixbyTermsList` and sets `termsPrepared`, which `Create`
        /// depends on. An empty received list counts as all accepted, so it also returns true.
        /// </summary>
        public override bool WhetherSkip()
        {
            VoiceInstantLogger.E($"WhetherSkip");

            if (FMSInfoControl.IsChinaAIMode())
            {
                VoiceInstantLogger.E("China Voice, skip");
                return true;
            }

            if (TermsUtil.IsFetchedBixbyTerms())
            {
                if (TermsUtil.IsReceiveBixbyTerms)
                {
                    // If the terms were fetched but `IsReceiveBixbyTerms` is false, this branch is
                    // skipped and `termsPrepared` keeps its previous value.
                    termsPrepared = true;
                    RevisedBixbyTermsList.Clear();
                    TermsUtil.GetBixbyTerms(out RevisedBixbyTermsList);
                    VoiceInstantLogger.E("vBixbyTermsList size is:" + RevisedBixbyTermsList.Count.ToString());
                    if (IfAllTermsAccepted())
                    {
                        return true;
                    }
                }
            }
            else
            {
                //Load terms via loading popup in bixby page when current settings is hidden, so we can't skip bixby page anyway.
                termsPrepared = false;
            }

            return false;
        }

        /// <summary>
        /// The subtitle layout is added empty here. `CreateSubTitle` fills it only after the terms
        /// counters are known.
        /// </summary>
        public void CreateNeckArea()
        {
            //title
            titleText = CreateTitleTextBox();
            titleText.Text = TextResources.Resources.TV_SID_BIXBY_BX_AGREEMENT;
            template.AddItem(NECK_STR, titleText);


            subTitleLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(199, 9),
                MinimumUnitSize = new UnitSize(119, 14),
                MaximumUnitSize = new UnitSize(189, 14)
            };
            subTitleLayout.LayoutParam.Align = Aligns.Center;
            template.AddItem(NECK_STR, subTitleLayout);
        }

        /// <summary>
        /// The body layouts must exist before either branch runs: `CreateFullPage` adds the scroll
        /// view to `termsLayout`, and `ShowLoadingProgress` shows its indicator in it.
        /// </summary>
        public void CreateBodyArea()
        {
            CreateBodyLayout();
            if(termsPrepared)
            {
                CreateFullPage();
            }
            else
            {
                ShowLoadingProgress();
            }
        }

        /// <summary>
        /// Both buttons share `OnFocusGained` for spoken feedback. Each has its own key and execute
        /// handlers, which lead to `OKButtonClick` and `SkipButtonClick`.
        /// </summary>
        public void CreateButtonArea()
        {
            //OK button
            okButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(49, 9),
                Text = TextResources.Resources.COM_SID_OK,
                Focusable = true

            };
            okButton.KeyEvent += OKButton_KeyEvent;
            okButton.Execute += OKButton_Execute;
            okButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, okButton);

            //Skip button
            skipButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(49, 9),
                Text = TextResources.Resources.COM_SID_SKIP,
                Focusable = true
            };
            skipButton.KeyEvent += SkipButton_KeyEvent;
            skipButton.Execute += SkipButton_Execute;
            skipButton.FocusGained += OnFocusGained;
            template.AddItem(BUTTONS_STR, skipButton);
        }

        /// <summary>
        /// Shows the loading indicator over `termsLayout` and starts the timer. Its result arrives
        /// in `OnRevisedTermsLoadTimerEvent`, which hides the indicator and builds the page.
        /// </summary>
        private void ShowLoadingProgress()
        {
            VoiceInstantLogger.E($"Enter");

            if (null != termsLayout)
            {
                LoadingWidget.Instance.ShowLoading(termsLayout);
            }

            LoadBixbyTermsTimer.Instance.StartTimer(RevisedTermsLoadTimerEventHandler);

            VoiceInstantLogger.E($"Exit");
        }

        /// <summary>
        /// The order matters. `CreateTermsList` fills `DataList`, `UpdateTermsInfo` counts from
        /// those rows, the agree-all tile depends on `checkboxTermsNum`, and the subtitle and OK
        /// state read the counters. For example, three rows where one needs notification give
        /// `checkboxTermsNum` 2, so the tile is created.
        /// </summary>
        private void CreateFullPage()
        {
            VoiceInstantLogger.E($"Enter");

            CreateTermsList();
            UpdateTermsInfo();

            if (checkboxTermsNum > 1) //Checkbox term number
            {
                CreateAgreeAllText();
            }

            CreateSubTitle();
            UpdateOKButtonStatus();

            template.Update();

            VoiceInstantLogger.E($"Exit");
        }

        private void CreateSubTitle()
        {
            // Text alignment follows `CommonFunc.IsNeedReverse()`, the same way as the agree-all
            // tile's main text.
            subTitleText = new TextBox("C_TextBoxMultiLine_01")
            {
                MultiLine = true,
                UnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 14),
                MaximumUnitSize = new UnitSize(189, 14),
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_500",
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End,//Quavilor fonts Regular->QuavilorOneUI_500,
                OverflowOption = 2

            };
            subTitleText.Text = GetSubtitleDetail();
            subTitleLayout.Add(subTitleText);
        }
        /// <summary>
        /// Sets initial focus and speaks a summary of the page. With the agree-all tile present,
        /// focus goes to OK when every term is agreed and to the tile otherwise. Without the tile,
        /// it goes to the first row's tile or button, depending on whether that row needs
        /// notification.
        /// </summary>
        private void ShowFullPage()
        {
            VoiceInstantLogger.D("Enter");

            bool IfAllNecessaryTermsAccepted = true;


            if(null != agreeAllTextTile && checkboxTermsNum > 1)
            {
                if (IfAllTermsAccepted())
                {
                    IfAllNecessaryTermsAccepted = true;
                    VoiceInstantLogger.D($"ALL accepted!");
                    agreeAllTextTile.Checked = true;
                    FocusManager.Instance.SetCurrentFocusView(okButton);
                }
                else
                {
                    IfAllNecessaryTermsAccepted = false;
                    VoiceInstantLogger.D($"NOT all accepted!");
                    agreeAllTextTile.Checked = false;

                    FocusManager.Instance.SetCurrentFocusView(agreeAllTextTile);

                }

            }
            else
            {
                //only one checkbox term
                if (!DataList[0].IfNotificationNeeded())
                {
                    VoiceInstantLogger.D($"only one term, Notification false ");

                    FocusManager.Instance.SetCurrentFocusView(DataList[0].Texttile);
                }
                else
                {
                    VoiceInstantLogger.D($"only one term, Notification true ");

                    FocusManager.Instance.SetCurrentFocusView(DataList[0].Button);
                }
            }


            //tts
            string ttsString = titleText.Text + ", " + subTitleText.Text + " " + TextResources.Resources.DREAM_BIX_BODY_I_HAVE_READ_AND_AGREE_TO_ALL_OF_THE_ABOVE;

            if (!IfAllNecessaryTermsAccepted)
            {
                ttsString = ttsString + " " + TextResources.Resources.COM_TV_SID_CHECKBOX + ", " + TextResources.Resources.COM_TV_SID_UNCHECKED;
            }
            else
            {
                ttsString = ttsString + " " + TextResources.Resources.COM_TV_SID_CHECKBOX + ", " + TextResources.Resources.COM_TV_SID_CHECKED + ", ";
                ttsString += string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, TextResources.Resources.COM_SID_OK);
            }


            AccessibilityControl.InitTTSString();
            AccessibilityControl.AddTTSString(ttsString);
            AccessibilityControl.PlayTTS();

            // Reported only once the full page is shown, not while terms are still loading.
            KPILogger.Instance.UIStarted();
        }

        /// <summary>
        /// Acts only on key-down. Back returns to the previous page and Return runs the same path
        /// as executing the button. Other keys, and any exception, return false so the event stays
        /// unhandled.
        /// </summary>
        private bool OKButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E($" [OKButtonKeyPressedName] : {e.Key.KeyPressedName} [OKButtonKeyTime] : {e.Key.Time} [OKButtonKeyState] : {e.Key.State}");

            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "XF86Back")
                    {
                        PageController.Instance.MoveToPrevPage();
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "Return")
                    {
                        OKButtonClick();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E($"error : {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Acts only on key-down. Return runs `SkipButtonClick`. Right moves on when every term is
        /// optional and otherwise shows the `TermsPageInfo` popup; unlike `SkipButtonClick`, it
        /// does not decline the optional rows or send the result message. Back returns to the
        /// previous page.
        /// </summary>
        private bool SkipButton_KeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E($" [SkipButtonKeyPressedName] : {e.Key.KeyPressedName} [SkipButtonKeyTime] : {e.Key.Time} [SkipButtonKeyState] : {e.Key.State}");

            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        SkipButtonClick();
                    }
                    else if (e.Key.KeyPressedName == "Right")
                    {
                        if(ifAllTermsOptional)
                        {
                            VoiceInstantLogger.E($"AllTermsOptional");
                            PageController.Instance.MoveToNextPage();
                        }
                        else
                        {
                            VoiceInstantLogger.E($"Show popup");
                            PopUpController.Instance.ShowPopup("TermsPageInfo", false);
                        }
                        return true;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        PageController.Instance.MoveToPrevPage();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E($"error : {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Copies each row's accepted state into its list entry, serializes the whole list and
        /// sends it to the voice app. Terms agreed before the page opened have no row, so their
        /// `isAgreed` stays true.
        /// </summary>
        private void ProcessBixbyTermsRevisionDone()
        {
            //Update RevisedBixbyTermsList with status
            for (int nIdx = 0; nIdx < DataList.Count; nIdx++)
            {
                // A row's `Index` selects the list entry to update. For example, an `Index` of 2
                // writes into entry 2, while an `Index` of -1 or one past the end of the list is
                // ignored.
                int index = DataList[nIdx].Index;
                if (index < RevisedBixbyTermsList.Count && index >= 0)
                {
                    bool status = DataList[nIdx].IfAccepted();
                    RevisedBixbyTermsList[index].isAgreed = status;
                }
            }

            // Builds `{"UserTerms": [ ... ]}`, with one object of fifteen fields per list entry in
            // list order, including terms that had no row.
            JObject jSlot = new JObject();
            JArray jArray = new JArray();

            for (int nIdx = 0; nIdx < RevisedBixbyTermsList.Count; nIdx++)
            {
                JObject jObject = new JObject();

                VoiceInstantLogger.E($"======[terms item debug]=====bixby terms item [{nIdx}], isOptional[{RevisedBixbyTermsList[nIdx].isOptional}], isAgreed[{RevisedBixbyTermsList[nIdx].isAgreed}], isRevised[{RevisedBixbyTermsList[nIdx].isRevised}]");

                jObject.Add("order", RevisedBixbyTermsList[nIdx].order);
                jObject.Add("viewDetailURL", RevisedBixbyTermsList[nIdx].viewDetailURL);
                jObject.Add("title", RevisedBixbyTermsList[nIdx].title);
                jObject.Add("type", RevisedBixbyTermsList[nIdx].type);
                jObject.Add("clientPresentType", RevisedBixbyTermsList[nIdx].clientPresentType);
                jObject.Add("version", RevisedBixbyTermsList[nIdx].version);
                jObject.Add("code", RevisedBixbyTermsList[nIdx].code);
                jObject.Add("description", RevisedBixbyTermsList[nIdx].description);
                jObject.Add("scope", RevisedBixbyTermsList[nIdx].scope);
                jObject.Add("textSID", RevisedBixbyTermsList[nIdx].textSID);
                jObject.Add("detailContents", RevisedBixbyTermsList[nIdx].detailContents);
                jObject.Add("isOptional", RevisedBixbyTermsList[nIdx].isOptional);
                jObject.Add("isAgreed", RevisedBixbyTermsList[nIdx].isAgreed);
                jObject.Add("isRevised", RevisedBixbyTermsList[nIdx].isRevised);
                jObject.Add("isNotificationNeeded", RevisedBixbyTermsList[nIdx].isNotificationNeeded);

                jArray.Add(jObject);
            }

            jSlot.Add("UserTerms", jArray);
            string jsonStr = Convert.ToString(jSlot);
            VoiceInstantLogger.E($"jsonStr:{jsonStr}");

            // The message name and the JSON text are the only data the voice app receives about
            // the user's choices on this page.
            MessagePortControl.Instance.SendMsgToVoiceApp("ProcessBixbyTermsRevisionDone", jsonStr);
        }

        /// <summary>
        /// `termsLayout` hosts the scroll view, or the loading indicator while terms load.
        /// `agreeAllLayout` stays empty unless `CreateAgreeAllText` runs.
        /// </summary>
        public void CreateBodyLayout()
        {
            termsLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(199, 55),
                MinimumUnitSize = new UnitSize(112, 55),
                MaximumUnitSize = new UnitSize(199, 55),
                ThemeBackgroundColorChip = "CC_BG210"
            };
            termsLayout.LayoutParam.Align = Aligns.Center;
            template.AddItem(BODY_STR, termsLayout);

            agreeAllLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(199, 9),
                MinimumUnitSize = new UnitSize(102, 9),
                MaximumUnitSize = new UnitSize(199, 9)
            };
            agreeAllLayout.LayoutParam.Align = Aligns.Center;
            template.AddItem(BODY_STR, agreeAllLayout);
        }

        /// <summary>
        /// Nests a vertical layout inside a vertical scroll view inside `termsLayout`, then creates
        /// the rows. The inner layout is not focusable, so focus lands on the rows themselves.
        /// </summary>
        private void CreateTermsList()
        {
            VoiceInstantLogger.E("CreateTermsList");

            scrollViewV = new ScrollView("C_ScrollViewV_01")
            {
                Name = "ScrollView",
                UnitSize = new UnitSize(199, 55),
                MinimumUnitSize = new UnitSize(112, 55),
                MaximumUnitSize = new UnitSize(199, 55)
            };
            scrollViewV.LayoutParam.ExpandWidthToUIArea = true;
            scrollViewV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToUIArea;
            scrollViewV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ShrinkToMinimum;
            termsLayout.Add(scrollViewV);

            scrollLayoutV = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "ScrollRoot1"
            };
            scrollLayoutV.LayoutParam.Rearrange = RearrangeRules.Forward;
            scrollLayoutV.LayoutParam.Align = Aligns.TopCenter;
            scrollLayoutV.LayoutParam.ItemGap = 1;
            scrollLayoutV.LayoutParam.Padding.Top = 2;
            scrollLayoutV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToUIArea;
            scrollLayoutV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ShrinkToMaximum;
            scrollLayoutV.Focusable = false;
            scrollViewV.Add(scrollLayoutV);

            CreateBixbyTerms();
        }

        /**
       * @brief Create select All item.
       */
        private void CreateAgreeAllText()
        {
            VoiceInstantLogger.E("Enter");

            // The second constructor argument and `CheckBoxVisibility` give the tile a checkbox.
            // Its `Checked` state is what `AgreeAllTextTileClick` toggles and `TermsItemClick`
            // keeps in step.
            agreeAllTextTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                UnitSize = new UnitSize(99, 9),
                CheckBoxVisibility = true,
                MainText = TextResources.Resources.DREAM_BIX_BODY_I_HAVE_READ_AND_AGREE_TO_ALL_OF_THE_ABOVE,
                Focusable = true
            };
            // The main text element is looked up and cast defensively. Only its alignment changes,
            // to match the subtitle.
            if (null != agreeAllTextTile.GetElement("MainText"))
            {
                TextBox mainTextBox = agreeAllTextTile.GetElement("MainText") as TextBox;
                if (null != mainTextBox)
                {
                    mainTextBox.HorizontalAlign = CommonFunc.IsNeedReverse() ? HorizontalAlignment.Begin : HorizontalAlignment.End;
                }
            }
            // The optional second text line is hidden if the tile has one, leaving a single-line
            // label.
            agreeAllTextTile.GetElement("SubText1")?.Hide();

            agreeAllTextTile.KeyEvent += OnAgreeAllTextTileKeyEvent;
            agreeAllTextTile.Execute += OnAgreeAllTextTileExecute;
            agreeAllTextTile.FocusGained += OnFocusGained;

            agreeAllLayout.Add(agreeAllTextTile);

            VoiceInstantLogger.E("Enter");
        }

        /**
        * @brief get if all the necessary terms accepted
        */
        private bool IfAllNecessaryTermsAccepted()
        {
            bool IfAllNecessaryTermsAccepted = true;

            int listCount = RevisedBixbyTermsList.Count;
            VoiceInstantLogger.E("listCount is:" + listCount.ToString());

            for (int i = 0; i < listCount; i++)
            {
                VoiceInstantLogger.E($"bixby terms item[{i}], isOptional[{RevisedBixbyTermsList[i].isOptional}], isAgreed[{RevisedBixbyTermsList[i].isAgreed}]");

                if (!RevisedBixbyTermsList[i].isOptional && !RevisedBixbyTermsList[i].isAgreed)
                {
                    VoiceInstantLogger.E($"terms item [{i}] is not accepted.");
                    IfAllNecessaryTermsAccepted = false;
                    break;
                }
            }

            return IfAllNecessaryTermsAccepted;
        }

        /**
        * @brief get if all terms accepted
        */
        private bool IfAllTermsAccepted()
        {
            bool IfAllTermsAccepted = true;

            int listCount = RevisedBixbyTermsList.Count;
            VoiceInstantLogger.E("listCount is:" + listCount.ToString());

            for (int i = 0; i < listCount; i++)
            {
                VoiceInstantLogger.E($"bixby terms item[{i}], isOptional[{RevisedBixbyTermsList[i].isOptional}], isAgreed[{RevisedBixbyTermsList[i].isAgreed}]");

                if (!RevisedBixbyTermsList[i].isAgreed)
                {
                    VoiceInstantLogger.E($"terms item [{i}] is not accepted.");
                    IfAllTermsAccepted = false;
                    break;
                }
            }

            return IfAllTermsAccepted;
        }

        /// <summary>
        /// Recomputes the counters and flags from the rows. For example, rows of
        /// mandatory-without-notification, mandatory-with-notification and optional give
        /// `mandatoryTermsNum` 2 and `checkboxTermsNum` 2, with all three flags false. An empty
        /// `DataList` leaves the counters at 0 and the flags true.
        /// </summary>
        private void UpdateTermsInfo()
        {
            mandatoryTermsNum = 0; //Mandatory + Mandatory with Notification
            checkboxTermsNum = 0;
            ifAllTermsMandatory = true;
            ifAllTermsOptional = true;
            ifAllTermsMandatoryNotification = true; //Mandatory with Notification

            if(DataList.Count == 0 )
            {
                VoiceInstantLogger.E($"DataList is empty");
                return;
            }

            for (int i = 0; i < DataList.Count; i++)
            {

                //Ifall terms mandatory
                if (DataList[i].IfOptional())
                {
                    VoiceInstantLogger.E("m_bIfAllTermsMandatory set false");
                    ifAllTermsMandatory = false;
                }

                if (!DataList[i].IfOptional())
                {
                    VoiceInstantLogger.E("m_bIfAllTermsOptional set false");
                    ifAllTermsOptional = false;

                    mandatoryTermsNum++;

                    if (!DataList[i].IfNotificationNeeded())
                    {
                        VoiceInstantLogger.E("m_bIfAllTermsMandatoryNotification set false");
                        ifAllTermsMandatoryNotification = false;
                    }

                }


                if(!DataList[i].IfNotificationNeeded())
                {
                    checkboxTermsNum++;
                }

            }

            VoiceInstantLogger.E($"mandatoryTermsNum:[{mandatoryTermsNum}], checkboxTermsNum:[{checkboxTermsNum}]");
        }

        /// <summary>
        /// When every term is optional, OK is enabled once at least one row is accepted, so no rows
        /// means disabled. Otherwise it is enabled unless some mandatory row without notification
        /// is unaccepted; mandatory rows that need notification are not checked. A disabled button
        /// is also made unfocusable, so focus cannot land on it.
        /// </summary>
        private void UpdateOKButtonStatus()
        {
            bool IfAllNecessaryTermsAccepted = true;

            if (ifAllTermsOptional)
            {
                VoiceInstantLogger.E($"All terms are optional.");
                IfAllNecessaryTermsAccepted = false;

                for (int i = 0; i < DataList.Count; i++)
                {
                    if (null != DataList[i] && DataList[i].IfAccepted())
                    {
                        IfAllNecessaryTermsAccepted = true;
                        break;
                    }
                }
            }
            else
            {
                IfAllNecessaryTermsAccepted = true;
                for (int i = 0; i < DataList.Count; i++)
                {
                    if (null != DataList[i] && !DataList[i].IfOptional() && !DataList[i].IfNotificationNeeded() && !DataList[i].IfAccepted())
                    {
                        IfAllNecessaryTermsAccepted = false;
                        break;
                    }
                }
            }

            if (IfAllNecessaryTermsAccepted)
            {
                VoiceInstantLogger.E($"Enable");
                okButton.Disabled = false;
                okButton.Focusable = true;
            }
            else
            {
                VoiceInstantLogger.E($"Disable");
                okButton.Disabled = true;
                okButton.Focusable = false;
            }
        }

        /**
         * @brief get the string of onboarding subtitle detail
         * @return string of the details
         */
        private string GetSubtitleDetail()
        {
            VoiceInstantLogger.E($"Enter");

            string strSubtitleDetail = "";

            if (termsPrepared)
            {
                VoiceInstantLogger.E($"Case of Bixby Onboarding");
                // With terms already prepared, `ifAllTermsMandatory` is not consulted;
                // mandatory-only and mixed lists share the else branch.
                if (ifAllTermsOptional) //Optional Only
                {
                    VoiceInstantLogger.E($"Optional Only");
                    strSubtitleDetail = TextResources.Resources.BIXBYDIALOG_20190919_0000001 + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                }
                else//Mandatory only Or Mandatory + Optional
                {
                    VoiceInstantLogger.E($"Mandatory + Optional");
                    if (ifAllTermsMandatoryNotification)
                    {
                        VoiceInstantLogger.E($"All Terms CAppUtil Notificarion ");

                        strSubtitleDetail = TextResources.Resources.BIXBYDIALOG_20190919_0000001 + " ";
                        // The null-conditional `Replace` yields null when the resource is missing,
                        // and concatenating null appends nothing, so the subtitle is simply
                        // shorter.
                        string part1 = TextResources.Resources.DREAM_BIX_BODY_PS_USES_YOUR_PERSONAL_DATA_SEE_THE_PRIVACY_POLICY_FOR_DETAILS?.Replace("%s", TextResources.Resources.DREAM_BIX_OPT_BIXBY_VOICE_ABB);
                        strSubtitleDetail += part1;
                        strSubtitleDetail = strSubtitleDetail + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                    }   
                    else
                    {
                        VoiceInstantLogger.E($"have Not Notificarion Mandatory");
                        strSubtitleDetail = TextResources.Resources.BIXBYDIALOG_20190919_0000001 + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                    }

                }
            }
            else
            {
                VoiceInstantLogger.E($"Case of Bixby Terms Revised");
                if (ifAllTermsOptional)//Optional Only
                {
                    VoiceInstantLogger.E($"Optional Only");
                    strSubtitleDetail = TextResources.Resources.DREAM_BIX_BODY_BIXBY_VOICE_PRIVACY_CONTENTS_HAVE_BEEN_UPDATED + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                }
                else if (ifAllTermsMandatory)//Mandatory only
                {
                    VoiceInstantLogger.E($"Mandatory Only");
                    if (ifAllTermsMandatoryNotification)
                    {
                        VoiceInstantLogger.E($"all Mandatory Notification");

                        strSubtitleDetail = TextResources.Resources.DREAM_BIX_BODY_BIXBY_VOICE_PRIVACY_CONTENTS_HAVE_BEEN_UPDATED + " ";
                        // Both numbered placeholders are replaced with empty strings, so the
                        // surrounding resource text is kept without inserted markup.
                        string part1 = TextResources.Resources.DREAM_IDLE_BODY_CHECK_OUR_P1SSPRIVACY_NOTICEP2SS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA?.Replace("%1$s", "")?.Replace("%2$s", "");
                        strSubtitleDetail += part1;

                    }
                    else
                    {
                        VoiceInstantLogger.E($"have Mandatory not Notification");

                        strSubtitleDetail = GetSubtitleDetailInMandatoryNotNotification();
                        strSubtitleDetail = strSubtitleDetail + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                    }
                }
                else
                {
                    VoiceInstantLogger.E($"Mandatory + Optional");

                    if (ifAllTermsMandatoryNotification)
                    {
                        VoiceInstantLogger.E($"all Mandatory CAppUtil");

                        strSubtitleDetail = TextResources.Resources.DREAM_BIX_BODY_BIXBY_VOICE_PRIVACY_CONTENTS_HAVE_BEEN_UPDATED + " ";
                        string part1 = TextResources.Resources.DREAM_IDLE_BODY_CHECK_OUR_P1SSPRIVACY_NOTICEP2SS_TO_SEE_HOW_WE_MANAGE_YOUR_DATA?.Replace("%1$s", "")?.Replace("%2$s", "");
                        strSubtitleDetail += part1;
                    }
                    else
                    {
                        VoiceInstantLogger.E($"have Mandatory not Notification");

                        strSubtitleDetail = GetSubtitleDetailInMandatoryNotNotification();
                    }

                    // In the mixed case the extra sentences are appended after either branch, so
                    // both wordings end with the same two resource strings.
                    strSubtitleDetail = strSubtitleDetail + " " + TextResources.Resources.DREAM_BIX_BODY_YOU_CAN_ALSO_AGREE_TO_THE_BELOW_OPTIONS + " " + TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;
                }
            }
            VoiceInstantLogger.E($"strSubtitleDetail: {strSubtitleDetail}");
            VoiceInstantLogger.E($"Exit");

            return strSubtitleDetail;
        }

        /// <summary>
        /// Fills the placeholders with the `MainText` of the first one, two or three rows in
        /// `DataList` order, whichever rows those are. A `mandatoryTermsNum` of 0, or above 3, adds
        /// nothing after the leading sentence. The `DataList.Count` checks keep the indexing within
        /// range.
        /// </summary>
        private string GetSubtitleDetailInMandatoryNotNotification()
        {
            VoiceInstantLogger.E($"Enter");

            string strSubtitleDetail = TextResources.Resources.DREAM_BIX_BODY_BIXBY_VOICE_PRIVACY_CONTENTS_HAVE_BEEN_UPDATED + " ";

            if (mandatoryTermsNum == 0)
            {
                VoiceInstantLogger.E($"0 == m_nMandatoryTermsNum");
            }
            else if (1 == mandatoryTermsNum && DataList.Count >= 1)
            {
                string part1 = TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_PS?.Replace("%s", DataList[0].MainText);
                strSubtitleDetail += part1;

            }
            else if (2 == mandatoryTermsNum && DataList.Count >= 2)
            {
                string part1 = TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_P1SS_AND_P2SS?.Replace("%1$s", DataList[0].MainText)?.Replace("%2$s", DataList[1].MainText);
                strSubtitleDetail += part1;
            }
            else if (3 == mandatoryTermsNum && DataList.Count >= 3)
            {
                string part1 = TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_P1SS_P2SS_AND_P3SS?.Replace("%1$s", DataList[0].MainText)?.Replace("%2$s", DataList[1].MainText)?.Replace("%3$s", DataList[2].MainText);
                strSubtitleDetail += part1;
            }
            VoiceInstantLogger.E($"strSubtitleDetail: {strSubtitleDetail}");

            return strSubtitleDetail;
        }
        /// <summary>
        /// Return on a `TermsItemWidget` source runs `TermsItemClick` and marks the event handled.
        /// Other keys, other sources and any exception return false.
        /// </summary>
        private bool TermsItemKeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {              
                VoiceInstantLogger.E($"TermsItemKeyEvent : {e.Key.KeyPressedName} Keycode : {e.Key.KeyCode} State : {e.Key.State}");

                if ((source as TermsItemWidget) != null && e.Key.KeyPressedName == "Return")
                {
                    TermsItemClick(source);
                    return true;
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E($"error : {ex.Message}");
            }
            return false;
        }

        /// <summary>
        /// Return toggles agree-all and Back returns to the previous page. Other keys, and sources
        /// that are not text tiles, stay unhandled.
        /// </summary>
        private bool OnAgreeAllTextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            if (!(source is TextTileBase))
            {
                return false;
            }

            //Need to ignore the CallBack while KeyRepeated
            if (e.Key.State != Key.StateType.Down)
                return false;

            var keyPressedName = e.Key.KeyPressedName;
            switch (keyPressedName)
            {
                case "Return":
                    AgreeAllTextTileClick();
                    return true;
                case "XF86Back":
                    PageController.Instance.MoveToPrevPage();
                    return true;                
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Moves on only when no mandatory term in the list is left unagreed, sending the result
        /// first so the voice app has it before the page changes. Otherwise the `TermsPageInfo`
        /// popup is shown and the page stays.
        /// </summary>
        private void OKButtonClick()
        {
            VoiceInstantLogger.E($"OKButtonClick");

            if (IfAllNecessaryTermsAccepted())
            {
                VoiceInstantLogger.E($"OK, move to next page");

                ProcessBixbyTermsRevisionDone();

                PageController.Instance.MoveToNextPage();
            }
            else
            {
                VoiceInstantLogger.E($"Need confirm");
                PopUpController.Instance.ShowPopup("TermsPageInfo", false);
            }
        }

        /// <summary>
        /// Skipping is allowed only when every term is optional. In that case every row is
        /// declined, the result is sent and the flow moves on. With any mandatory term, the
        /// `TermsPageInfo` popup is shown instead.
        /// </summary>
        private void SkipButtonClick()
        {
            VoiceInstantLogger.E($"SkipButtonClick");

            if(ifAllTermsOptional)
            {
                VoiceInstantLogger.E($"AllTermsOptional");

                for (int i = 0; i < DataList.Count; i++)
                {
                    if (DataList[i].IfOptional())
                    {
                        DataList[i].AcceptItem(false);
                    }
                }
                ProcessBixbyTermsRevisionDone();

                PageController.Instance.MoveToNextPage();
            }
            else
            {
                VoiceInstantLogger.E($"Show popup");

                PopUpController.Instance.ShowPopup("TermsPageInfo", false);
            } 
        }

        /// <summary>
        /// The tile's new checked state is applied to every row, so checking accepts all rows and
        /// unchecking declines all. Focus jumps to OK only when checking, and the OK state is
        /// recomputed afterwards.
        /// </summary>
        private void AgreeAllTextTileClick()
        {
            VoiceInstantLogger.E($"AgreeAllTextTileClick");

            agreeAllTextTile.Checked = !agreeAllTextTile.Checked;
            for (int i = 0; i < DataList.Count; i++)
            {
                DataList[i]?.AcceptItem(agreeAllTextTile.Checked);
            }

            if(agreeAllTextTile.Checked)
            {
                FocusManager.Instance.SetCurrentFocusView(okButton);
            }

            UpdateOKButtonStatus();
        }

        /// <summary>
        /// Reads the clicked row's current accepted state. An unaccepted row clears agree-all.
        /// Otherwise the loop stops at the first unaccepted row; for example, with rows 0 and 2
        /// accepted and row 1 not, it stops at row 1 with false and agree-all is left unchanged.
        /// Agree-all is checked only when no row is unaccepted.
        /// </summary>
        private void TermsItemClick(object sender)
        {
            VoiceInstantLogger.E("TermsItemClick");


            TermsItemWidget item = sender as TermsItemWidget;
            if (null != item)
            {
                bool ifAccepted = item.IfAccepted();
                if (!ifAccepted && null != agreeAllTextTile)
                {
                    VoiceInstantLogger.E("terms not agreed");

                    //One terms not checked
                    agreeAllTextTile.Checked = false;
                }
                else
                {
                    VoiceInstantLogger.E("terms agreed, check if all terms agreed");

                    for (int i = 0; i < DataList.Count; i++)
                    {
                        ifAccepted = DataList[i].IfAccepted();
                        if (!ifAccepted)
                        {
                            break;
                        }
                    }
                    if (ifAccepted && null != agreeAllTextTile)
                    {
                        agreeAllTextTile.Checked = true;
                    }
                }

                UpdateOKButtonStatus();
            }
        }


        /// <summary>
        /// The execute handlers follow the same paths as the Return key in the matching key
        /// handlers.
        /// </summary>
        private void TermsItemExecute(object sender, Component.ExecuteEventArgs e)
        {
            TermsItemClick(sender);
        }

        private void OKButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            OKButtonClick();
        }

        private void SkipButton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SkipButtonClick();
        }

        private void OnAgreeAllTextTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            AgreeAllTextTileClick();
        }

        /// <summary>
        /// Subscribed only after a load timeout. It shows a server-connection popup when the
        /// network reports online and a network-confirm popup when offline.
        /// </summary>
        private void OnNetworkEvent(object sender, ENetworkEventArgs e)
        {
            VoiceInstantLogger.E("OnNetworkEvent" + e.networkOnline);
            PopUpController.Instance.ShowPopup((e.networkOnline) ? "VoiceAssistantSetupFailConnectServer" : "NetworkConnectConfirm", true);
        }

        private void OnRevisedTermsLoadTimerEvent(object sender, ELoadTimerEventArgs e)
        {
            VoiceInstantLogger.E("OnRevisedTermsLoadingEventID : " + e.evtID);

            // The timer is destroyed before handling, so each `StartTimer` call yields at most one
            // handled result here.
            LoadBixbyTermsTimer.Instance.DestroyTimer();
            switch (e.evtID)
            {
                // Reloads the list, hides the indicator, and exits the program when every term is
                // already agreed, including an empty list. Otherwise it builds and shows the page
                // and only then sets `termsPrepared`, so later `Show` calls also run
                // `ShowFullPage`.
                case ELoadTimerEventID.FETCH_BIXBY_TERMS_SUCCESS:
                    RevisedBixbyTermsList.Clear();
                    TermsUtil.GetBixbyTerms(out RevisedBixbyTermsList);
                    VoiceInstantLogger.E("RevisedBixbyTermsList size is:" + RevisedBixbyTermsList.Count.ToString());
                    LoadingWidget.Instance.HideLoading();
                    if (IfAllTermsAccepted())
                    {
                        ProgramControl.ExitProgram();
                    }
                    else
                    {
                        CreateFullPage();
                        ShowFullPage();

                        termsPrepared = true;
                    }
                    break;
                // On timeout no page content is built. Network state changes then reach
                // `OnNetworkEvent`, and `Destroy` removes the handler.
                case ELoadTimerEventID.FETCH_BIXBY_TIME_OUT:
                    NetworkControl.AddNetworkStateEventHandler(NetworkEventHandler);
                    break;
                default:
                    VoiceInstantLogger.E($"Not supported event.");
                    break;
            }
        }

        /// <summary>
        /// Speaks only when voice guide is on. Buttons speak their label; text tiles speak their
        /// main text followed by their checked state. In this file only the OK and Skip buttons and
        /// the agree-all tile subscribe to it.
        /// </summary>
        void OnFocusGained(object sender, System.EventArgs e)
        {
            if (sender is ButtonBasicText)
            {
                ButtonBasicText button = sender as ButtonBasicText;
                if (button == null)
                {
                    VoiceInstantLogger.E("button is null.");
                    return;
                }
                if (AccessibilityControl.IsVoiceGuide())
                {
                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString($@"{string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, button.Text)}");
                    AccessibilityControl.PlayTTS();
                }
            }
            else if (sender is TextTileSingleLine)
            {
                TextTileSingleLine textTileObj = sender as TextTileSingleLine;
                if (textTileObj == null)
                {
                    VoiceInstantLogger.E("textTileObj is null.");
                    return;
                }
                if (AccessibilityControl.IsVoiceGuide())
                {
                    AccessibilityControl.InitTTSString();
                    AccessibilityControl.AddTTSString($@"{string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, textTileObj.MainText)}");
                    AccessibilityControl.AddTTSString($@"{((textTileObj as Component).Checked ? TextResources.Resources.COM_TV_SID_CHECKED : TextResources.Resources.COM_TV_SID_UNCHECKED)}");
                    AccessibilityControl.PlayTTS();
                }
            }
        }

        /// <summary>
        /// Rebuilds `DataList` from the list, creating a row only for terms not yet agreed. Rows
        /// are 189 units wide when the window is wider than 135 units and 112 otherwise. Clearing
        /// `DataList` does not remove earlier rows from `scrollLayoutV`; `Instance_Resized`
        /// disposes them before calling this.
        /// </summary>
        private void CreateBixbyTerms()
        {
            DataList.Clear();
            for (int i = 0; i < RevisedBixbyTermsList.Count; i++)
            {
                if (!RevisedBixbyTermsList[i].isAgreed)
                {
                    //Not Agreed terms, Show
                    TermsItemWidget termsItemObject = new TermsItemWidget(ETermsItemType.FULLSCREEN_ITEM, RevisedBixbyTermsList[i])
                    {
                        UnitSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit(Window.Instance.WindowSize.Width) > 135 ? 189 : 112, 10)
                    };
                    termsItemObject.KeyEvent += TermsItemKeyEvent;
                    termsItemObject.Execute += TermsItemExecute;

                    scrollLayoutV.Add(termsItemObject);
                    DataList.Add(termsItemObject);
                }

            }
            // The layouts are updated from the innermost outwards so that the new rows are
            // measured before the template lays out the page.
            scrollLayoutV.Update();
            scrollViewV.Update();
            termsLayout.Update();

            template.Update();
        }

        /// <summary>
        /// Does nothing before the list has been built. Otherwise it records which row's button or
        /// tile had focus, disposes every row, rebuilds the rows at the new width and restores
        /// focus to the same index. For example, focus on row 1's button gives
        /// `lastButtonFocusdItemID` 1 and then `DataList[1].Button`. The rebuild keeps list order,
        /// so an unchanged list maps each index to the same term.
        /// </summary>
        void Instance_Resized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            VoiceInstantLogger.I($"Instance_Resized");
            if (null == scrollLayoutV)
            {
                return;
            }
            lastButtonFocusdItemID = lastTextTileFocusdItemID = -1;
            for (int i = 0; i < DataList.Count; i++)
            {
                if (DataList[i].ButtonFocus)
                {
                    lastButtonFocusdItemID = i;
                }
                else if (DataList[i].TextTileFocus)
                {
                    lastTextTileFocusdItemID = i;
                }
                DataList[i].Dispose();
            }

            CreateBixbyTerms();
            VoiceInstantLogger.I($"lastButtonFocusdItemID :{lastButtonFocusdItemID} lastTextTileFocusdItemID :{lastTextTileFocusdItemID}");
            // A button focus takes priority over a tile focus, matching the order in which the
            // loop records them.
            if (lastButtonFocusdItemID >= 0)
            {
                FocusManager.Instance.SetCurrentFocusView(DataList[lastButtonFocusdItemID].Button);
            }
            else if (lastTextTileFocusdItemID >= 0)
            {
                FocusManager.Instance.SetCurrentFocusView(DataList[lastTextTileFocusdItemID].Texttile);
            }
        }
    }
}
