/*
 * Shows a membership survey screen on a stacked template: a centered title and subtitle, a
 * checkable list of survey options, and two buttons to keep or cancel the membership. The survey
 * list is fetched while the view info is validated and kept in a field, which the constructor then
 * hands to Initialize. Initialize fills the NECK, BODY and BUTTONS areas, updates the template and
 * attaches the shared key and focus handlers. List events drive checking and spoken feedback. The
 * cancel button calls SetUnsubscribe, sends any checked option IDs to the server and closes the
 * view, while keep only closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using static Com.Quavilor.TV.ArtApp.DataManagement.DataAPI;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI.BaseComponents;
using static ArtAppTextResources.Resources;
using Log = Com.Quavilor.TV.ArtApp.UI.ArtLog;
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// SurveyView
    /// </summary>
    internal class SurveyView : TemplateViewBase
    {
        /// <summary>
        /// Category taken from the view info; it is null when CategoryInfo is not a Category, and
        /// it is passed as-is to the survey list.
        /// </summary>
        private Category currentCategory;
        private TextBox titleText;
        private TextBox subTitle;
        private SurveyListV surveyList;
        private Option option;

        /// <summary>
        /// Assigned only by ThrowIfViewInfoIsInvalid, which throws unless it ends up non-null and
        /// non-empty.
        /// </summary>
        private List<Survey> surveyDataList;
        /// <summary>
        /// Selects the template layout built by TemplateViewBase; the NECK, BODY and BUTTONS areas
        /// used below are read without null checks, so this layout must define them.
        /// </summary>
        protected override string TemplateType { get { return "StackUp1"; } }

        public SurveyView(SurveyViewInfo info, Window uiWindow)
            : base(info, uiWindow)
        {
            currentCategory = info.CategoryInfo as Category;

            // surveyDataList is not assigned in this constructor, so this call relies on
            // ThrowIfViewInfoIsInvalid having filled it, and on the template existing, before the
            // constructor body runs.
            Initialize(surveyDataList);
        }

        public override void Dispose()
        {
            // Guards against a second Dispose, which would otherwise unhook handlers and dispose
            // parts that are already gone.
            if (Disposed)
            {
                Log.E("Already disposed");
                return;
            }

            Log.I(string.Format("{0} dispose", viewInfo.Type));

            // Runs before base.Dispose while the template is still set, because
            // RemoveCommonEventHandler reads the template without a null check.
            RemoveCommonEventHandler();

            // Unhooked before the list is disposed, so the list no longer holds a reference to
            // this view's handler.
            surveyList.ListEventHandler -= OnSurveyListVEvent;
            UIUtil.DisposeAndErase(ref surveyList);
            UIUtil.DisposeAndErase(ref titleText);
            UIUtil.DisposeAndErase(ref subTitle);
            UIUtil.DisposeAndErase(ref option);

            base.Dispose();
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // The view is rejected in any of three cases: the fetch reports failure, it gives
            // null, or it gives an empty list. SetUnsubscribe is called before throwing in each of
            // them.
            if (GetSurveyList(out surveyDataList) == false ||
                surveyDataList == null ||  surveyDataList.Any() != true)
            {
                SetUnsubscribe();
                throw new Exception("GetSurveyList fail! or list count is 0");
            }

       }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            Log.I("SurveyView focus gained");

            // Focus goes to the option buttons rather than the list, starting on the button marked
            // IsFocus; the base class's focus-gained logging is not called.
            if (option != null)
            {
                Log.E("SetCurrentFocusView surveyList");
                FocusControl.Instance.SetCurrentFocusView(option);
            }

            // Play focused page information
            PlayFirstEnteredTTS();
        }
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Returning true asks for this status to be applied when the view appears, unlike
            // ToastPopupView, which returns false.
            appUIStatus = AppUIStatus.UI_02_Casual_Art;
            return true;
        }

        private void Initialize(List<Survey> list)
        {
            // Title
            CreateTitle();

            // Create Body
            CreateSurveyListArea(list);
            // Create Option
            CreateOption();

            // Update runs once after the title, list and buttons are all added; handlers are
            // attached last, so no key or focus event reaches a half-built view.
            Template.Update();

            AddCommonEventHandler();
        }

        private void CreateOption()
        {
            // Both buttons share OnOptionButtonSelected, which tells them apart by Action rather
            // than by index; IsFocus marks Keep as the initially focused button.
            List<OptionButton> list = new List<OptionButton>()
            {
                new OptionButton()
                {
                    DisplayName = TV_SID_FRAME_KEEP_MY_MEMBERSHIP,
                    Action = OptionAction.SurveyKeepMembership,
                    SelectHandler = OnOptionButtonSelected,
                    IsFocus = true
                },
                new OptionButton()
                {
                    DisplayName = TV_SID_FRAMETV_CANCEL_MEMBERSHIP_KR_20,
                    Action = OptionAction.SurveyCancelMembership,
                    SelectHandler = OnOptionButtonSelected
                }
            };

            option = new Option(list, new OptionButtonInfo(OptionButtonType.Text2))
            {
            };
            var buttonLayout = option.GetButtonLayout();
            if (buttonLayout != null)
            {
                // The button row spans the full window width at a fixed height of 17 units,
                // centered horizontally.
                buttonLayout.UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, 17);
                buttonLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
                buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            }
            Template.AddItem(ButtonsName, option);
        }

        private void CreateTitle()
        {
            // set title layout
            var areaLayout = Template.GetAreaLayout(NeckName);
            // The NECK area is sized by weight 25 under SetAsCompWeight, compared with weight 34
            // for the BODY area.
            areaLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            areaLayout.LayoutParam.Padding.Top = 11;
            areaLayout.LayoutParam.ItemGap = 4;
            areaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SetAsCompWeight;
            areaLayout.LayoutParam.Weight = 25;

            // Text 1
            titleText = new TextBox(TextBox.TextBoxSingleLine)
            {
                Name = "Title1",
                MaximumUnitSize = new UnitSize(189, 18),
                MinimumUnitSize = new UnitSize(119, 18),
                UnitSizeHeight = 18,
                Text = TV_SID_FRAME_THANKS_FOR_THE_SUPPORT,
                // Bold
                PointSize = Constant.T60,
                TextColor = ColorChipTable.Instance.GetColor(Colors.Basic1100),
                TextWeight = TextWeight.QUAVILORONEUI_700,
                OverflowOption = OverflowOptions.Ellipsis,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center
            };
            // The title is single-line and ellipsized when too long; its width may range from 119
            // to 189 units, and its height stays at 18.
            Template.AddItem(NeckName, titleText);

            // Text 2
            subTitle = new TextBox(TextBox.TextBoxMultiLine)
            {
                Name = "SubTitle1",
                MaximumUnitSize = new UnitSize(189, 28),
                MinimumUnitSize = new UnitSize(119, 14),
                UnitSizeHeight = 14,
                Text = TV_SID_FRAME_HELP_US_LEARN_MORE_ABOUT_WHY,
                PointSize = Constant.T32,
                TextColor = ColorChipTable.Instance.GetColor(Colors.Basic180),
                TextWeight = TextWeight.QUAVILORONEUI_400,
                OverflowOption = OverflowOptions.Wrap,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            // The subtitle wraps; it starts 14 units high and may grow to 28, which is room for
            // two rows of that height.
            Template.AddItem(NeckName, subTitle);
        }

        private void CreateSurveyListArea(List<Survey> list)
        {
            // Set layout
            var areaLayout = Template.GetAreaLayout(BodyName);
            areaLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            areaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SetAsCompWeight;
            areaLayout.LayoutParam.Weight = 34;

            // currentCategory may be null here; the Survey entries are wrapped by ConvertObjects
            // before the list receives them.
            surveyList = new SurveyListV(currentCategory, ConvertObjects(list));

            // Subscribed here and unsubscribed in Dispose; the handler casts args.ItemData to
            // SurveyListVItemData, which matches what ConvertObjects produces.
            surveyList.ListEventHandler += OnSurveyListVEvent;

            Template.AddItem(BodyName, surveyList);
        }

        private static List<object> ConvertObjects(List<Survey> list)
        {
            // Each Survey becomes one SurveyListVItemData built with false, in the same order, so
            // item index n in the list corresponds to entry n of the input.
            List<SurveyListVItemData> itemDatas = new List<SurveyListVItemData>();
            foreach (Survey item in list)
            {
                SurveyListVItemData data = new SurveyListVItemData(item, false);
                itemDatas.Add(data);
            }

            // A List<SurveyListVItemData> cannot be passed where a List<object> is expected, so
            // each element is cast and copied into a new list.
            return itemDatas.Select(data => (object)data).ToList();
        }

        private void OnSurveyListVEvent(object sender, ComponentEventArgs args)
        {
            Log.E("event. " + args.EventType.ToString());
            // Only ItemFocused and ItemPressed are acted on; any other event type is only logged.
            switch (args.EventType)
            {
                case CompEventType.ItemFocused:
                    PlayFocusMovedTTS(args);
                    break;
                case CompEventType.ItemPressed:

                    Log.I(string.Format("index : {0}-{1}", args.CurrentGroupIndex, args.CurrentItemIndex));

                    var itemData = args.ItemData as SurveyListVItemData;

                    // The group index is fixed at 0, so the list is treated as a single group;
                    // only the item index comes from the event.
                    surveyList.SetChecked(0, args.CurrentItemIndex);

                    Log.I("ItemPressed survey: " + itemData?.Survey?.OptionID);

                    // Called after SetChecked has run, so the Check flag it reads is read after
                    // the press has been handled.
                    PlayChangeStateTTS(args);
                    break;
            }
        }

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Key-up events, and events while the root layout is hidden, return false unhandled;
            // any other key is logged and then passed to the base handler, which closes the view
            // on Back.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            Log.I(string.Format("[{0}] key pressed : {1}", viewInfo.Type, e.Key.KeyPressedName));

            return base.TemplateKeyEventHandler(source, e);
        }

        private void OnOptionButtonSelected(Component obj, OptionButton button, int index)
        {
            Log.E(string.Format("button selected index : {0}, DisplayText:{1}, OptionType:{2}, KPIName:{3}, ExtraData:{4}",
                index, button?.DisplayName, button?.Action, button?.KPIName, button?.ExtraData));

            // A null button gives a null Action and falls through to the default case.
            switch (button?.Action)
            {
                case OptionAction.SurveyKeepMembership:
                    // Keep closes the survey without sending anything.
                    RequestDestroyView();
                    break;
                case OptionAction.SurveyCancelMembership:
                    // Do not subscribe Art
                    SetUnsubscribe();

                    // Checked entries are collected in list order; with none checked, nothing is
                    // sent, but the view still closes below.
                    surveyList.GetCheckedItem(out var checkedSurveyList);
                    if (checkedSurveyList.Count != 0)
                    {
                        List<string> checkedOptionIDs = new List<string>();
                        foreach (var info in checkedSurveyList)
                        {
                            Log.I("OptionID: " + info.OptionID);
                            checkedOptionIDs.Add(info.OptionID);
                        }

                        // response the survey data
                        var currentSurveyID = checkedSurveyList.FirstOrDefault()?.SurveyID;
                        // The SurveyID comes from the first checked entry only; for example, with
                        // the first and third options checked, both OptionIDs are sent under that
                        // first entry's SurveyID.
                        CommandTask.RequestCommand(ServerCommand, new ServerSendSurveyResultCommand(currentSurveyID, checkedOptionIDs));
                    }

                    // The cancel path closes the view whether or not a result was sent.
                    RequestDestroyView();
                    break;
                default:
                    Log.I("default case");
                    break;
            }
        }
        private void PlayFirstEnteredTTS()
        {
            // Builds one utterance in screen order: the title, the subtitle, every option name,
            // the focused button's name and then a button label, with each part except the last
            // followed by a comma and a space.
            string text = string.Empty;

            text += titleText.Text + ", ";
            text += subTitle.Text + ", ";

            // The list is fetched again rather than read from surveyDataList, and the success flag
            // is discarded.
            _ = GetSurveyList(out List<Survey> list);
            foreach (var item in list)
            {
                text += item.OptionName + ", ";
            }

            if (option != null)
            {
                // FocusButtonIndex is checked against the button count, so an out-of-range index
                // is logged instead of read; both button parts are appended only when the index is
                // valid.
                if (option.ListButtons.Count > option.FocusButtonIndex)
                {
                    text += option.ListButtons[option.FocusButtonIndex].DisplayName + ", ";

                    text += COM_IDS_CATEGORY_CALENDAR_BUTTON;
                }
                else
                {
                    Log.E("wrong index : " + option.FocusButtonIndex + " (list size is " + option.ListButtons.Count + " )");
                }
            }
            else
            {
                Log.E("option is null");
            }

            TTSControl.Instance.Play(text);

        }
        private void PlayFocusMovedTTS(ComponentEventArgs args)
        {
            string text = string.Empty;

            // If the item data is missing or is not a SurveyListVItemData, nothing is spoken.
            var itemData = args?.ItemData as SurveyListVItemData;
            if (itemData == null)
            {
                Log.E("fail to get survey item");
                return;
            }


            // The state word is followed directly by the option name with no separator; a null
            // Survey leaves only the state word.
            if (itemData.Check)
            {
                text += COM_TV_SID_CHECKED;
            }
            else
            {
                text += COM_TV_SID_UNCHECKED_KR_UN;
            }

            text += itemData.Survey?.OptionName;
            TTSControl.Instance.Play(text);
        }
        private void PlayChangeStateTTS(ComponentEventArgs args)
        {
            string text = string.Empty;
            // Speaks only the state word, without the option name; missing item data gives an
            // error log and no speech.
            var itemData = args?.ItemData as SurveyListVItemData;
            if (itemData == null)
            {
                Log.E("fail to get survey item");
                return;
            }

            if (itemData.Check)
            {
                text += COM_TV_SID_CHECKED;
            }
            else
            {
                text += COM_TV_SID_UNCHECKED_KR_UN;
            }

            TTSControl.Instance.Play(text);
        }

    }
}
