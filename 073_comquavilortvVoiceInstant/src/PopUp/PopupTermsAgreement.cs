/*
 * Shows a large popup that lists the Bixby terms the user still has to accept, with Continue and
 * Cancel buttons. The constructor loads every term into the static BixbyTermsList and builds one
 * item widget for each mandatory term not yet agreed, inside a vertical scroll layout. It also
 * composes the message and the spoken text from those items. Continue marks the listed terms
 * agreed, sends the whole term list as JSON to the voice app and moves onboarding on; Cancel and
 * Back go through BackKeyPressed. A window resize rebuilds the items and puts focus back where it
 * was.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.VoiceInstant.PopUp
{
    public class PopupTermsAgreement : PopupBase
    {
        private Layout customLayout;
        private ScrollView scrollViewV;
        private Layout scrollLayoutV;
        /// <summary>
        /// Number of items shown, set by CreateBixbyTerms; only the values 1 to 3 select a message
        /// template in the constructor.
        /// </summary>
        private int mandatoryTermsNum;
        /// <summary>
        /// Spoken text built in this order: title, message, then the item texts from tempTtsText.
        /// PlayTTS appends the button labels to it.
        /// </summary>
        private string ttsText;
        private string tempTtsText;
        /// <summary>
        /// Positions in TermsItemsList of the item whose button or text tile had focus before a
        /// resize, or -1 when none had.
        /// </summary>
        private int lastButtonFocusdItemID = -1;
        private int lastTextTileFocusdItemID = -1;

        /// <summary>
        /// Static, so all instances share this list. CreateBixbyTerms clears it before refilling
        /// it, and Destroy disposes and clears it.
        /// </summary>
        private static List<VoiceInstant.Widget.TermsItemWidget> TermsItemsList = new List<VoiceInstant.Widget.TermsItemWidget>();
        /// <summary>
        /// Filled in the constructor. Items point into it by their Index, and
        /// SetUserAgreementResult serialises all of it, not only the terms shown.
        /// </summary>
        public static List<VoiceInstant.Common.BixbyTerm> BixbyTermsList = new List<VoiceInstant.Common.BixbyTerm>();

        public PopupTermsAgreement(string popupID) : base (popupID)
        {
            VoiceInstantLogger.E("Enter");
            PopoupType = "P_PopupLargeBottom_01";
            Title = VoiceInstantTextResources.TextResources.Resources.TV_SID_BIXBY_BX_AGREEMENT;
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_MIS_BUTTON_CONTINUE_P);    // index 0
            AddButtonText(VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_CANCEL);            // index 1
            ButtonEvent = PopupTerms_ButtonEvent;
            KeyEvent = PopupTerms_KeyEvent;
            NeedTimeout = false;
            // Unsubscribed in Destroy; the window's event would otherwise keep calling this
            // instance's resize handler after it is destroyed.
            Tizen.NUI.Window.Instance.Resized += Instance_Resized;

            ttsText = Title;
            ttsText += ",";

            customLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = new UnitSize(149, 41),
                MinimumUnitSize = new UnitSize(112, 41),
                MaximumUnitSize = new UnitSize(149, 41),
                Name = "customLayout",
            };
            customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;

            scrollViewV = new ScrollView("C_ScrollViewV_01")
            {
                Name = "ScrollView",
                UnitSize = new UnitSize(149, 41),
                MinimumUnitSize = new UnitSize(112, 41),
                MaximumUnitSize = new UnitSize(149, 41),
            };
            scrollViewV.LayoutParam.ExpandWidthToUIArea = true;
            scrollViewV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;
            scrollViewV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            customLayout.Add(scrollViewV);

            scrollLayoutV = new Layout(LayoutTypes.Linear) { Name = "ScrollRoot1" };
            scrollLayoutV.LayoutParam.Rearrange = RearrangeRules.Vertical;
            scrollLayoutV.LayoutParam.Align = Aligns.Center;
            scrollLayoutV.LayoutParam.ItemGap = 1;
            scrollLayoutV.LayoutParam.Padding.Top = 2;
            scrollLayoutV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;
            scrollLayoutV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            scrollLayoutV.Focusable = false;
            scrollViewV.Add(scrollLayoutV);

            // Must run before CreateBixbyTerms, which reads this list to build the items and count
            // mandatoryTermsNum.
            VoiceInstant.Common.TermsUtil.GetBixbyTerms(out BixbyTermsList);
            CreateBixbyTerms();

            // Placeholders get the items' MainText in list order; with two items, "%1$s" takes the
            // first and "%2$s" the second. With zero items or more than three, no template is
            // applied here and only the consent sentence is appended.
            if (1 == mandatoryTermsNum)
            {
                Message = VoiceInstantTextResources.TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_PS?.Replace("%s", TermsItemsList[0].MainText);
            }
            else if (2 == mandatoryTermsNum)
            {
                Message = VoiceInstantTextResources.TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_P1SS_AND_P2SS;
                Message = Message?.Replace("%1$s", TermsItemsList[0].MainText);
                Message = Message?.Replace("%2$s", TermsItemsList[1].MainText);
            }
            else if (3 == mandatoryTermsNum)
            {
                Message = VoiceInstantTextResources.TextResources.Resources.DREAM_KNOX_BODY_TO_CONTINUE_AGREE_TO_THE_P1SS_P2SS_AND_P3SS;
                Message = Message?.Replace("%1$s", TermsItemsList[0].MainText);
                Message = Message?.Replace("%2$s", TermsItemsList[1].MainText);
                Message = Message?.Replace("%3$s", TermsItemsList[2].MainText);
            }
            Message += VoiceInstantTextResources.TextResources.Resources.DREAM_BIX_BODY_YOUR_CONSENT_WILL_BE_APPLIED_TO_ALL_OF_YOUR_BIXBY_DEVICES;

            // Title and message come first, then the text of each item, each part separated by a
            // comma.
            ttsText += Message;
            ttsText += ",";
            ttsText += tempTtsText;

            CustomLayout = customLayout;
            VoiceInstantLogger.E("Title :" + Title + ", Message :" + Message);
        }

        /// <summary>
        /// Back on a term item is handled the same way as on the popup: the "previous" KPI log,
        /// then close. Any exception is logged and the key is reported as not handled.
        /// </summary>
        private bool TermsItem_KeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {
                VoiceInstantLogger.E("TermsItem_KeyEvent : " + e.Key.KeyPressedName + " Keycode : " + e.Key.KeyCode + " State : " + e.Key.State);
                if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
                {
                    VoiceInstant.Common.KPILogger.Instance.SendLogBixbyTerms("previous");
                    return BackKeyPressed();
                }
            }
            catch (Exception ex)
            {
                VoiceInstantLogger.E("error : " + ex.Message);
            }
            return false;
        }

        public void PopupTerms_ButtonEvent(object sender, PopupBottom.ButtonEventArgs e)
        {
            VoiceInstantLogger.E("PopupTerms_ButtonEvent: type : " + e.EventType + ", index : " + e.ButtonIndex);
            if (e.EventType == PopupBottom.EventTypes.OnButtonClicked)
            {
                // SetUserAgreementResult reads TermsItemsList, which Destroy empties, so it is
                // called before the popup is destroyed.
                if (e.ButtonIndex == 0)
                {
                    SetUserAgreementResult();
                    VoiceInstant.Common.TermsUtil.IsBixbyTermsAgreed = true;
                    VoiceInstant.Common.KPILogger.Instance.SendLogBixbyTerms("complete");
                    PopUpController.Instance.DestroyPopup("TermsAgreement");
                    VoiceInstant.Onboarding.PageController.Instance.MoveToNextPage();
                }
                else if (e.ButtonIndex == 1)
                {
                    VoiceInstant.Common.KPILogger.Instance.SendLogBixbyTerms("skip");
                    BackKeyPressed();
                }
            }
        }

        /// <summary>
        /// Marks each displayed term agreed through its Index, skipping indexes outside
        /// BixbyTermsList. It then serialises every term, optional and already agreed ones
        /// included, and sends the result to the voice app.
        /// </summary>
        private void SetUserAgreementResult()
        {
            for (int i = 0; i < TermsItemsList.Count; i++)
            {
                int index = TermsItemsList[i].Index;
                if (index < BixbyTermsList.Count && index >= 0)
                {
                    BixbyTermsList[index].isAgreed = true;
                }
            }

            for (int i = 0; i < TermsItemsList.Count; i++)
            {
                int index = TermsItemsList[i].Index;
                if (index < BixbyTermsList.Count && index >= 0)
                {
                    BixbyTermsList[index].isAgreed = true;
                }
            }

            // Builds {"UserTerms":[...]} with one object of fifteen fields per term, in list
            // order. With three terms, the array holds three objects whatever the number of items
            // shown.
            JObject result = new JObject();
            JArray userTerms = new JArray();
            for (int i = 0; i < BixbyTermsList.Count; i++)
            {
                JObject item = new JObject();
                VoiceInstantLogger.E("======[terms item debug]=====bixby terms item [" + i + "], isOptional[" + BixbyTermsList[i].isOptional + "], isAgreed[" + BixbyTermsList[i].isAgreed + "], isRevised[" + BixbyTermsList[i].isRevised + "]");
                item.Add("order", BixbyTermsList[i].order);
                item.Add("viewDetailURL", BixbyTermsList[i].viewDetailURL);
                item.Add("title", BixbyTermsList[i].title);
                item.Add("type", BixbyTermsList[i].type);
                item.Add("clientPresentType", BixbyTermsList[i].clientPresentType);
                item.Add("version", BixbyTermsList[i].version);
                item.Add("code", BixbyTermsList[i].code);
                item.Add("description", BixbyTermsList[i].description);
                item.Add("scope", BixbyTermsList[i].scope);
                item.Add("textSID", BixbyTermsList[i].textSID);
                item.Add("detailContents", BixbyTermsList[i].detailContents);
                item.Add("isOptional", BixbyTermsList[i].isOptional);
                item.Add("isAgreed", BixbyTermsList[i].isAgreed);
                item.Add("isRevised", BixbyTermsList[i].isRevised);
                item.Add("isNotificationNeeded", BixbyTermsList[i].isNotificationNeeded);
                userTerms.Add(item);
            }
            result.Add("UserTerms", userTerms);

            // Convert.ToString calls JObject.ToString, which gives indented JSON text.
            string convertString = Convert.ToString(result);
            VoiceInstantLogger.E("convertString:" + convertString);
            VoiceInstant.Control.MessagePortControl.Instance.SendMsgToVoiceApp("SetUserAgreementResult", convertString);
        }

        private bool PopupTerms_KeyEvent(object source, View.KeyEventArgs e)
        {
            // RresetTimer runs for every key. Only Back key-down is consumed; other keys return
            // false so other handlers can process them.
            RresetTimer();
            bool result = false;
            if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                VoiceInstant.Common.KPILogger.Instance.SendLogBixbyTerms("previous");
                return BackKeyPressed();
            }
            return result;
        }

        public override void Destroy()
        {
            // Resets the focus positions, detaches the resize handler and disposes and clears the
            // shared item list. It then destroys the views from innermost to outermost before the
            // base cleanup.
            lastButtonFocusdItemID = -1;
            lastTextTileFocusdItemID = -1;
            Tizen.NUI.Window.Instance.Resized -= Instance_Resized;
            for (int i = 0; i < TermsItemsList.Count; i++)
            {
                TermsItemsList[i]?.Dispose();
            }
            TermsItemsList.Clear();
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref scrollLayoutV);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref scrollViewV);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref customLayout);
            base.Destroy();
        }

        /// <summary>
        /// Marks every non-optional term agreed, whichever items are shown.
        /// </summary>
        public void SetAgreeBixbyTerms()
        {
            int listCount = BixbyTermsList.Count;
            VoiceInstantLogger.E("listCount is" + listCount);
            for (int i = 0; i < listCount; i++)
            {
                if (!BixbyTermsList[i].isOptional)
                {
                    BixbyTermsList[i].isAgreed = true;
                }
            }
        }

        public override void PlayTTS()
        {
            // Each button label is wrapped in the COM_SID_MIX_BUTTON format before the
            // accessibility TTS buffer is reset and the whole text is played.
            ttsText += string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, VoiceInstantTextResources.TextResources.Resources.COM_MIS_BUTTON_CONTINUE_P);
            ttsText += ",";
            ttsText += string.Format(VoiceInstantTextResources.TextResources.Resources.COM_SID_MIX_BUTTON, VoiceInstantTextResources.TextResources.Resources.COM_TV_SID_CANCEL);
            VoiceInstant.Control.AccessibilityControl.InitTTSString();
            VoiceInstant.Control.AccessibilityControl.AddTTSString(ttsText, "");
            VoiceInstant.Control.AccessibilityControl.PlayTTS();
        }

        /// <summary>
        /// Rebuilds the item widgets and their spoken text from scratch, resetting the list, the
        /// count and tempTtsText first, so both the constructor and the resize handler can call it.
        /// A term gets an item only if it is mandatory and isAgreedOriginal is false, and the
        /// item's Index keeps the term's position in BixbyTermsList. For terms [optional, mandatory
        /// agreed, mandatory not agreed], only index 2 gets an item, and mandatoryTermsNum becomes
        /// 1.
        /// </summary>
        private void CreateBixbyTerms()
        {
            tempTtsText = string.Empty;
            mandatoryTermsNum = 0;
            TermsItemsList.Clear();
            for (int i = 0; i < BixbyTermsList.Count; i++)
            {
                if (!BixbyTermsList[i].isOptional && !BixbyTermsList[i].isAgreedOriginal)
                {
                    VoiceInstant.Widget.TermsItemWidget item = new VoiceInstant.Widget.TermsItemWidget(VoiceInstant.Widget.ETermsItemType.POPUP_ITEM, BixbyTermsList[i]);
                    item.Index = i;
                    // Width is 137 units when the window is wider than 135 units, otherwise 112; a
                    // window of 150 units gives 137. Height is 10 units.
                    item.UnitSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit(Tizen.NUI.Window.Instance.WindowSize.Width) > 135 ? 137 : 112, 10);
                    item.KeyEvent += TermsItem_KeyEvent;
                    scrollLayoutV.Add(item);
                    TermsItemsList.Add(item);

                    tempTtsText += VoiceInstantTextResources.TextResources.Resources.GetSidText(BixbyTermsList[i].textSID);
                    tempTtsText += ",";
                    tempTtsText += VoiceInstantTextResources.TextResources.Resources.TV_SID_VIEW_DETAILS;
                    tempTtsText += ",";
                    mandatoryTermsNum++;
                }
            }
        }

        /// <summary>
        /// Records which item had focus, disposes every item and rebuilds the items for the new
        /// window width. Focus is then restored by position. The rebuild reads the same
        /// BixbyTermsList with the same filter, so a position points to the same term afterwards.
        /// </summary>
        private void Instance_Resized(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            VoiceInstantLogger.I("Instance_Resized");
            lastButtonFocusdItemID = lastTextTileFocusdItemID = -1;
            for (int i = 0; i < TermsItemsList.Count; i++)
            {
                // Button focus wins over text tile focus on the same item. If several items report
                // focus, the last one wins.
                if (TermsItemsList[i].ButtonFocus)
                {
                    lastButtonFocusdItemID = i;
                }
                else if (TermsItemsList[i].TextTileFocus)
                {
                    lastTextTileFocusdItemID = i;
                }
                TermsItemsList[i].Dispose();
            }

            CreateBixbyTerms();
            scrollLayoutV.Update();
            scrollViewV.Update();
            customLayout.Update();
            // Focus goes to the popup first, then moves to the remembered item if there is one.
            base.SetFocusToPopup();

            VoiceInstantLogger.I("lastButtonFocusdItemID :" + lastButtonFocusdItemID + " lastTextTileFocusdItemID :" + lastTextTileFocusdItemID);
            if (lastButtonFocusdItemID >= 0)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(TermsItemsList[lastButtonFocusdItemID].Button);
            }
            else if (lastTextTileFocusdItemID >= 0)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(TermsItemsList[lastTextTileFocusdItemID].Texttile);
            }
        }

        /// <summary>
        /// Always returns true, so Back counts as handled. When IsShowUGOnboardingView is true, it
        /// hides the window and asks onboarding to go to its previous page. It then deletes the
        /// last-page file and destroys both the popup and the onboarding page controller. Otherwise
        /// it only closes the popup.
        /// </summary>
        private bool BackKeyPressed()
        {
            if (VoiceInstant.Control.ProgramControl.IsShowUGOnboardingView())
            {
                Tizen.NUI.Window.Instance.Hide();
                VoiceInstant.Control.MessagePortControl.Instance.SendMsgToOnboarding("GotoPrevPage", "");
                VoiceInstant.Common.CommonFunc.DeleteFile(VoiceInstant.Common.OnBoaridngUGFile.LAST_ONBOARDING_PAGE);
                PopUpController.Instance.DestroyPopup("TermsAgreement");
                VoiceInstant.Onboarding.PageController.Instance.Destroy();
                VoiceInstantLogger.E("End.");
            }
            else
            {
                PopUpController.Instance.DestroyPopup("TermsAgreement");
            }
            return true;
        }
    }
}
