/*
 * Builds and runs the footer strip of a content browser. The strip is a vertical layout with an
 * information area on top, holding a title line and a detail line, and a column of three drop-down
 * buttons below it for filter, sort and options. The constructor subscribes the EventMediator
 * handlers and binds the view model's update callback. RenderView must then create the layouts and
 * buttons before any handler, UpdateButton or Show/Hide/Add/Remove call uses them, and DestroyView
 * removes the same subscriptions and disposes the widgets. The device type decides which button
 * rows are visible and how width is split between the two areas. The shared MCGlobal singleton
 * keeps the last filter and sort indices that the button captions and the options popup read.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResources.TextResources;
using Tizen.TV.Service.MyContents;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.MyContents.Interop.Streamline;
using LitJson;

namespace Tizen.TV.Service.MyContents
{
    // foot view of MyContent Application.
    public class MCFootView : FluxView
    {
        /// <summary>
        /// Container given to the constructor. RenderView and AddView put InfoAndButtonLayout into
        /// it and RemoveView takes it out. When it is null, the constructor subscribes nothing and
        /// creates no view model.
        /// </summary>
        private Layout parentLayout;
        /// <summary>
        /// Vertical column that holds the three button rows. Its width is always set together with
        /// inforAreaView's width: whatever is added to the information area is taken off this
        /// column, so the sum stays FOOT_INFOR_AREA_WIDTH + FOOT_BUTTON_BG_WIDTH.
        /// </summary>
        private Layout buttonbgLayout;
        /// <summary>
        /// Root of the footer. It holds inforAreaView first and buttonbgLayout second, and it is
        /// the layout refreshed after every width change.
        /// </summary>
        private Layout InfoAndButtonLayout;

        //operation layout
        private Layout buttonLayout1;
        /// <summary>
        /// The button rows are buttonLayout1 for filterBtn, buttonLayout2 for sortBtn and
        /// buttonLayout3 for optionBtn. A button is shown or hidden by calling Show or Hide on its
        /// row, never on the button itself.
        /// </summary>
        private Layout buttonLayout2;
        private Layout buttonLayout3;
        //Information layout to display infor
        private Layout inforAreaView;

        /**
         * operation layout's buttons
         */
        private ButtonDropDown filterBtn;
        /// <summary>
        /// Handlers tell the three buttons apart by Name ("FilterBy", "SortBy", "Options"). These
        /// are the same strings that arrive with the SetFocus event and that go into focusWidgetID
        /// when a popup is opened.
        /// </summary>
        private ButtonDropDown sortBtn;
        private ButtonDropDown optionBtn;
        /// <summary>
        /// Created only when a parent is given. It pushes footer models into update, and
        /// enterOptionView reads its ContentType.
        /// </summary>
        private MCFootViewModel footViewmodel;
        /// <summary>
        /// The top text line of the information area. It shows the item title, or the no-content
        /// string while MCGlobal.NoContentFlag is set.
        /// </summary>
        private TextBox titleText;
        /// <summary>
        /// The detail line under the title. update fills it with folder text, joined media details
        /// or a recording-incomplete message.
        /// </summary>
        private TextBox informationText;
        /// <summary>
        /// The text most recently handed to MCTts by button_FocusGained.
        /// </summary>
        private string voiceText = "";

        /// <summary>
        /// Subscribes eight events whose handlers use widgets that RenderView creates, so
        /// RenderView is expected to run before any of these events is triggered. DestroyView must
        /// remove the same eight handlers.
        /// </summary>
        public MCFootView(Layout parent = null)
        {
            parentLayout = parent;
            if (parent != null)
            {
                MCLogger.E("parentLayout is valid");
                EventMediator.On("SetFocus", onSetFocus);
                EventMediator.On("SortChange", onSortChange);
                EventMediator.On("FilterChange", onFilterChange);
                EventMediator.On("ClearInfor", onClearInformation);
                EventMediator.On("RootNoContent", onRootNoContent);
                EventMediator.On("FilterNoContent", onFilterNoContent);
                EventMediator.On("EnterUhd", onEnterUhd);
                EventMediator.On("ExitUhd", onExitUhd);
                footViewmodel = new MCFootViewModel();
                // From here on, the view model delivers each MCFootModel to update, which rewrites
                // both text lines.
                footViewmodel.BindCmd(update);
            }
            else
            {
                MCLogger.E("parentLayout is null, return");
            }
        }

        /// <summary>
        /// Leaves only the filter row as it was and hides the sort and option rows. It then moves
        /// FOOT_VARIABLE_MAX_WIDTH from the button column to the information area: info becomes
        /// INFOR_AREA + VARIABLE_MAX, buttons become BUTTON_BG − VARIABLE_MAX, and the total is
        /// unchanged.
        /// </summary>
        private void onEnterUhd(object o)
        {
            //If Uhd ON, button don't have sort button, only have filterButton
            MCLogger.E("onEnterUhd :");

            buttonLayout2?.Hide();
            buttonLayout3?.Hide();
            //set the View's width
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            //update layout
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
        }

        /// <summary>
        /// Undoes onEnterUhd by showing the sort and option rows again and restoring the base
        /// widths: info FOOT_INFOR_AREA_WIDTH and buttons FOOT_BUTTON_BG_WIDTH. The rows are shown
        /// whatever the current device type is.
        /// </summary>
        private void onExitUhd(object o)
        {
            //After UHD OFF, button add sortButton back
            MCLogger.E("onExitUhd :");
            buttonLayout2?.Show();
            buttonLayout3?.Show();
            //set the View's width
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
        }

        /// <summary>
        /// With nothing at the root, only the option row stays visible. The widths take the
        /// wide-info split used for smart-view devices, and focus moves to optionBtn because it is
        /// the only visible button.
        /// </summary>
        private void onRootNoContent(object o)
        {
            MCLogger.E("onRootNoContent");
            buttonLayout1?.Hide();
            buttonLayout2?.Hide();
            buttonLayout3?.Show();
            //set the View's width
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            // Refreshes InfoAndButtonLayout after the size changes, as every width-changing method
            // in this class does.
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
            //set focus on optionBtn
            FocusManager.Instance.SetCurrentFocusView(optionBtn);
        }

        /// <summary>
        /// Picks the button that should take focus when a filter yields no content. Smart-view
        /// devices have their filter row hidden by createSmartViewButton, so focus goes to the
        /// option button for them.
        /// </summary>
        private void onFilterNoContent(object o)
        {
            MCLogger.E("onFilterNoContent");
            // The device type comes from the launch parameters, not from the last UpdateButton
            // argument.
            MCCommonDefine.DeviceType curDeviceType = MCLaunchParamters.GetInstance().DeviceType;
            if (curDeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW || MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW == curDeviceType)
            {
                FocusManager.Instance.SetCurrentFocusView(optionBtn);
            }
            else
            {
                // filterBtn is null only before RenderView has run. In that case focus is left
                // where it is.
                if (filterBtn != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(filterBtn);
                }
            }
        }

        /**
         * If it is dlna type, hidden sortByButton
         * If it is smartView type, display option button only.
         * If it is PTP type, display option button
         */
        public void UpdateButton(MCCommonDefine.DeviceType deviceType, bool resetFlag)
        {
            // Re-fits the footer to a new device after RenderView. When resetFlag is true, the
            // captions are rebuilt from MCGlobal's stored indices and FilterChange is triggered.
            // onFilterChange then writes the same index back, and any other subscriber learns the
            // current filter. Every branch ends at the shared UpdateLayout call.
            MCLogger.E($"UpdateButton deviceType: [{deviceType}]");
            if (MCCommonFunction.IsUSBDevice(deviceType))
            {
                // USB devices get all three rows with the base width split.
                createUSBButton();
                if (resetFlag == true)
                {
                    // FilterByLastIndex and SortByLastIndex index the caption arrays from
                    // MCGlobal, so they must be within those arrays' bounds.
                    filterBtn.Text = $"{Resources.COM_SID_FILTER_BY} : {MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex]}";
                    sortBtn.Text = $"{Resources.TV_SID_SORT_BY} : {MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex]}";
                    EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                }
                MCLogger.I("UpdateButton USB FilterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex.ToString());
            }
            else if (MCCommonFunction.IsDLNADevice(deviceType))
            {
                MCLogger.E("UpdateButton DLNA button");
                // DLNA devices keep the filter and option rows, hide the sort row and use the
                // narrower FOOT_VARIABLE_MIN_WIDTH shift between the two areas.
                createDLNAButton();
                //when switch to DLNA device, switch sortBy combination ("Name") to standard
                MCGlobal.GetInstance().SortByLastIndex = 0;

                MCLogger.E("UpdateButton USB type");
                if (resetFlag == true)
                {
                    MCLogger.I("UpdateButton DLNA FilterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex.ToString());
                    filterBtn.Text = $"{Resources.COM_SID_FILTER_BY} : {MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex]}";
                    EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                }
                // Runs on every DLNA call, so filterBtn must already exist.
                MCLogger.E("UpdateButton will change filterBy with = " + filterBtn.Text);
            }
            else if (MCCommonFunction.IsSmartViewDevice(deviceType))
            {
                // Smart-view devices show only the option row. Their filter and sort indices are
                // left as stored, and resetFlag has no effect.
                createSmartViewButton();
            }
            else if (MCCommonFunction.IsPTPDevice(deviceType))
            {
                // only support gear360 device
                if (MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus))
                {
                    // This branch is taken when IsGear360 accepts the PTP address and bus from the
                    // launch parameters. It shows the filter and option rows, hides the sort row
                    // with sort index 0 and applies the MIN width shift, the same layout
                    // createPTPButton gives this case.
                    buttonLayout1?.Show();
                    if (resetFlag == true)
                    {
                        MCLogger.I("PTP update contentType, if the filterBy index is changed");
                        filterBtn.Text = $"{Resources.COM_SID_FILTER_BY} : {MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex]}";
                        EventMediator.Trigger("FilterChange", MCGlobal.GetInstance().FilterByLastIndex);
                    }

                    buttonLayout3?.Show();
                    // sortBtn is non-null once createBt has run. The sort row is then hidden and
                    // the sort index forced to 0.
                    if (sortBtn != null)
                    {
                        buttonLayout2.Hide();
                        MCGlobal.GetInstance().SortByLastIndex = 0;
                    }

                    //set the View's width
                    inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                }
                else
                {
                    // Any other PTP device hides the filter and sort rows and applies the MAX
                    // width shift. The option row is shown only when resetFlag is true; otherwise
                    // it keeps whatever state it had.
                    buttonLayout1?.Hide();
                    // The filter index is set directly, without triggering FilterChange, so
                    // filterBtn's caption is not updated. enterOptionView later sends this stored
                    // value as contentViewType.
                    MCGlobal.GetInstance().FilterByLastIndex = 2;

                    buttonLayout2?.Hide();
                    MCGlobal.GetInstance().SortByLastIndex = 0;
                    MCLogger.E("PTP update to check option button");

                    if (resetFlag == true)
                    {
                        MCLogger.E("PTP update to add option button");
                        buttonLayout3?.Show();
                    }
                    //set the View's width
                    inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                    buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                }
            }
            //update footView layout
            MCCommonFunction.UpdateLayout(InfoAndButtonLayout);
            MCLogger.E("UpdateButton end");
        }

        /// <summary>
        /// Handles ClearInfor, which update triggers before writing new text. The detail line is
        /// always emptied. The title becomes a single space only while NoContentFlag is false, so a
        /// no-content title stays on screen.
        /// </summary>
        private void onClearInformation(object o)
        {
            informationText.Text = "";
            //title have content, retun
            if (MCGlobal.GetInstance().NoContentFlag == false)
            {
                titleText.Text = " ";
            }
        }

        /// <summary>
        /// Rewrites the footer from a model delivered by the view model. It clears through the
        /// ClearInfor event, sets the title (the no-content string wins over footModel.Title), then
        /// sets the detail line by item type. Item types outside the folder and media lists keep
        /// the cleared detail line.
        /// </summary>
        private void update(MCFootModel footModel)
        {
            MCLogger.E($"update NoContentFlag [{MCGlobal.GetInstance().NoContentFlag}]");
            EventMediator.Trigger("ClearInfor", null);
            MCCommonDefine.ContentItemType conType = footModel.ItemType;
            if (MCGlobal.GetInstance().NoContentFlag)
            {
                titleText.Text = Resources.TV_SID_NO_CONTENT_FOUND;
            }
            else
            {
                titleText.Text = footModel.Title;
            }

            // A folder shows inforText1 alone, with no joining.
            if (conType == MCCommonDefine.ContentItemType.eItemFolder)
            {
                informationText.Text = footModel.inforText1;
            }
            else if (conType == MCCommonDefine.ContentItemType.eItemPhoto
                     || conType == MCCommonDefine.ContentItemType.eItem360Photo
                     || conType == MCCommonDefine.ContentItemType.eItem360Video
                     || conType == MCCommonDefine.ContentItemType.eItemUHDVideo
                     || conType == MCCommonDefine.ContentItemType.eItemVideo
                     || conType == MCCommonDefine.ContentItemType.eItemMusic
                     || conType == MCCommonDefine.ContentItemType.eItemPvr
                     || conType == MCCommonDefine.ContentItemType.eItemApk
                     || conType == MCCommonDefine.ContentItemType.eItemWps)
            {
                // A PVR item whose IncompleteReason is one of these three shows the matching
                // resource message instead of its details. Any other reason falls through to the
                // normal joined details.
                if (conType == MCCommonDefine.ContentItemType.eItemPvr && (footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)
                                                                           || footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)
                                                                           || footModel.IncompleteReason.Equals(MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource)))
                {
                    MCLogger.E($"IncompleteReason = [{footModel.IncompleteReason.ToString()}]");
                    if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.InsufficientMemory)
                    {
                        informationText.Text = Resources.TV_SID_RECORDING_IMCOMPLETE_INSUFFICIENT_MEMORY;
                    }
                    else if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.WeakNoSignal)
                    {
                        informationText.Text = Resources.TV_SID_RECORDING_IMCOMPLETE_WEAK_NO_SIGNAL;
                    }
                    else if (footModel.IncompleteReason == MCCommonDefine.IncompleteReasonEnum.LackOfAvailableScrambleResource)
                    {
                        informationText.Text = Resources.TV_SID_RECORDING_IMCOMPLETE_SCRAMBLED_CHANNELS;
                    }
                }
                else
                {
                    // Joins the non-empty parts with "  | ", placing a separator only between two
                    // non-empty parts. For example, texts "A", "", "C" give "A  | C", and "", "B",
                    // "" gives "B".
                    string infor = "";
                    if (!string.IsNullOrEmpty(footModel.inforText1))
                    {
                        infor = footModel.inforText1;
                    }
                    // For WPS items inforText2 is skipped, so "A", "B", "C" gives "A  | C".
                    if (!string.IsNullOrEmpty(footModel.inforText2) && !(conType == MCCommonDefine.ContentItemType.eItemWps))
                    {
                        if (!string.IsNullOrEmpty(infor))
                        {
                            infor += "  | ";
                        }
                        infor += footModel.inforText2;
                    }
                    if (!string.IsNullOrEmpty(footModel.inforText3))
                    {
                        if (!string.IsNullOrEmpty(infor))
                        {
                            infor += "  | ";
                        }
                        infor += footModel.inforText3;
                    }

                    informationText.Text = infor;
                }
            }
        }

        /// <summary>
        /// The payload is cast to string and compared against the button names. An empty name is
        /// only logged and matches no branch, so focus is not moved.
        /// </summary>
        private void onSetFocus(object o)
        {
            string name = (string)o;
            MCLogger.E($"OnsetFocus name: [{name}]");
            if (name.Equals(""))
            {
                MCLogger.E("There is no button");
            }
            if (name.Equals("FilterBy"))
            {
                FocusManager.Instance.SetCurrentFocusView(filterBtn);
            }
            else if (name.Equals("SortBy"))
            {
                FocusManager.Instance.SetCurrentFocusView(sortBtn);
            }
            else if (name.Equals("Options"))
            {
                FocusManager.Instance.SetCurrentFocusView(optionBtn);
            }
            else if (name.Equals("ContentGridList"))
            {
                MCLogger.E("mainView.GetContentView() is null");
                // When asked to focus the content grid, focus goes to the option button only if it
                // exists and is visible. Otherwise focus is left unchanged.
                if (optionBtn != null && optionBtn.Visibility == true)
                {
                    // when no content in different filter selection in root
                    MCLogger.I("when no content in different filter selection in root, Set focus on option button");
                    FocusManager.Instance.SetCurrentFocusView(optionBtn);
                }
            }
        }

        /// <summary>
        /// The payload must be an int that is a valid index into getFilterByText. The caption is
        /// rebuilt first, then the index is stored in MCGlobal, where captions, UpdateButton and
        /// enterOptionView read it.
        /// </summary>
        private void onFilterChange(object o)
        {
            int index = (int)o;
            MCLogger.E($"onFilterChange index: [{index}]");
            String[] str = MCGlobal.GetInstance().getFilterByText();
            filterBtn.Text = $"{Resources.COM_SID_FILTER_BY} : {str[index]}";
            MCGlobal.GetInstance().FilterByLastIndex = index;
        }

        /// <summary>
        /// The sort counterpart of onFilterChange. It takes an int index into getSortText, rewrites
        /// sortBtn's caption and stores SortByLastIndex.
        /// </summary>
        private void onSortChange(object o)
        {
            int index = (int)o;
            MCLogger.E($"onSortChange index: [{index}]");
            String[] str = MCGlobal.GetInstance().getSortText();
            sortBtn.Text = $"{Resources.TV_SID_SORT_BY} : {str[index]}";
            MCGlobal.GetInstance().SortByLastIndex = index;
        }

        /// <summary>
        /// The accessors below return null until RenderView has created the widgets.
        /// </summary>
        public ButtonDropDown GetFilterButton()
        {
            return filterBtn;
        }

        public ButtonDropDown GetSortButton()
        {
            return sortBtn;
        }

        public ButtonDropDown GetOptionButton()
        {
            return optionBtn;
        }

        public TextBox GettitleText()
        {
            return titleText;
        }

        /// <summary>
        /// Builds the whole footer into parentLayout, so the view must have been constructed with a
        /// non-null parent. createInformation has to run before createBt, because createBt's device
        /// branches set inforAreaView's sizes. The info area is added to the vertical root first,
        /// so it sits above the button column.
        /// </summary>
        public void RenderView(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("RenderView");

            InfoAndButtonLayout = new Layout(LayoutTypes.LAYOUT_VERTICAL);
            InfoAndButtonLayout.Name = "InfoAndButtonLayout";
            InfoAndButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            InfoAndButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            InfoAndButtonLayout.LayoutParam.Rearrange = RearrangeRules.LINEAR;
            InfoAndButtonLayout.LayoutParam.ExpandWidthToUIArea = true;
            // Sets the spacing between the information area and the button column.
            InfoAndButtonLayout.LayoutParam.ItemGap = 5;

            //add InfoAndButtonLayout
            parentLayout.Add(InfoAndButtonLayout);

            //__________createInformation____________
            createInformation();

            //_________createButton____________
            createBt(deviceType);

            //update foot view //set panel's position
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        /// <summary>
        /// Shows both children as well as the view itself.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E($"ShowView!]");
            buttonbgLayout.Show();
            inforAreaView.Show();
            Show();
        }

        /// <summary>
        /// Hides the two children only; the view's own visibility is not changed.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E($"HideView!");
            buttonbgLayout.Hide();
            inforAreaView.Hide();
        }

        /// <summary>
        /// Reattaches the pieces detached by RemoveView, in the same order RenderView used, so the
        /// information area stays above the buttons. The parent is then relaid out.
        /// </summary>
        public void AddView(ViewInfo viewInfo = null)
        {
            MCLogger.E($"AddView!");
            parentLayout.Add(InfoAndButtonLayout);
            InfoAndButtonLayout.Add(inforAreaView);
            InfoAndButtonLayout.Add(buttonbgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        /// <summary>
        /// Detaches the children before removing the root from the parent. The widgets stay alive
        /// for a later AddView; only DestroyView disposes them.
        /// </summary>
        public void RemoveView(ViewInfo viewInfo = null)
        {
            MCLogger.E($"RemoveView!");
            InfoAndButtonLayout.Remove(inforAreaView);
            InfoAndButtonLayout.Remove(buttonbgLayout);
            parentLayout.Remove(InfoAndButtonLayout);
        }

        /// <summary>
        /// Unsubscribes the same eight events the constructor registered, then disposes the text
        /// boxes, the buttons, the rows and finally the containers, in that order.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E($"DestroyView!");
            EventMediator.Remove("SetFocus", onSetFocus);
            EventMediator.Remove("SortChange", onSortChange);
            EventMediator.Remove("FilterChange", onFilterChange);
            EventMediator.Remove("ClearInfor", onClearInformation);
            EventMediator.Remove("RootNoContent", onRootNoContent);
            EventMediator.Remove("FilterNoContent", onFilterNoContent);
            EventMediator.Remove("EnterUhd", onEnterUhd);
            EventMediator.Remove("ExitUhd", onExitUhd);
            //FooterView data dispose
            MCUtility.GetInstance().ComponentDispose(titleText);
            MCUtility.GetInstance().ComponentDispose(informationText);
            MCUtility.GetInstance().ComponentDispose(inforAreaView);
            //filterBtn
            if (filterBtn != null)
            {
                filterBtn.KeyEvent -= Btn_KeyEvent;
                // Execute is removed under the same touch-or-mouse condition it was added under,
                // so the subscribe and unsubscribe calls match.
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    filterBtn.Execute -= Btn_Execute;
                }
                filterBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(filterBtn);
            }

            //sortBtn
            if (sortBtn != null)
            {
                sortBtn.KeyEvent -= Btn_KeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    sortBtn.Execute -= Btn_Execute;
                }
                sortBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(sortBtn);
            }

            //optionBtn
            if (optionBtn != null)
            {
                optionBtn.KeyEvent -= Btn_KeyEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    optionBtn.Execute -= Btn_Execute;
                }
                optionBtn.FocusGained -= button_FocusGained;
                MCUtility.GetInstance().ComponentDispose(optionBtn);
            }
            // The rows are disposed after the buttons they hold, and InfoAndButtonLayout comes
            // last.
            MCUtility.GetInstance().ComponentDispose(buttonLayout1);
            MCUtility.GetInstance().ComponentDispose(buttonLayout2);
            MCUtility.GetInstance().ComponentDispose(buttonLayout3);
            MCUtility.GetInstance().ComponentDispose(buttonbgLayout);
            MCUtility.GetInstance().ComponentDispose(InfoAndButtonLayout);
        }

        //create information view
        private void createInformation()
        {
            // Opens a trace span with id 18, closed by StreamLineLog.End(18) at the end of the
            // method.
            StreamLineLog.Start(18, AnnotateColor.Red, "FootView.createInformation");

            MCLogger.E("createInformation!");
            //information view layout
            inforAreaView = new Layout(LayoutTypes.LAYOUT_HORIZONTAL);
            //set the View's width
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            // The base width of the information area. Device handlers later widen it by
            // FOOT_VARIABLE_MIN_WIDTH or FOOT_VARIABLE_MAX_WIDTH.
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            inforAreaView.LayoutParam.Padding.Top = 2;
            inforAreaView.LayoutParam.ItemGap = 0;
            InfoAndButtonLayout.Add(inforAreaView);

            MCLogger.E("informationText start!");

            // The title line uses the larger T28 size. The detail line below uses T24 at 0.9
            // opacity, with markup enabled.
            titleText = new TextBox("C_TextBoxSingleLine_01");
            titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            titleText.UnitSizeHeight = MCOSDDefines.FOOT_TITLE_TEXT_HEIGHT;
            titleText.PointSize = Constant.T28;
            titleText.ThemeTextColorPreset = "CP_Info1100";
            titleText.VerticalAlign = VerticalAlignment.Center;
            inforAreaView.Add(titleText);

            informationText = new TextBox("C_TextBoxSingleLine_01");
            informationText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            informationText.UnitSizeHeight = MCOSDDefines.FOOT_INFO_TEXT_HEIGHT;
            informationText.EnableMarkup = true;
            informationText.VerticalAlign = VerticalAlignment.Center;
            informationText.PointSize = Constant.T24;
            informationText.ThemeTextColorPreset = "CP_Info1100";
            informationText.Text = " ";
            informationText.Opacity = 0.9f;
            inforAreaView.Add(informationText);

            MCLogger.E("createInformation end!");
            StreamLineLog.End(18);
        }

        //If it is usb type, have three buttons
        private void createUSBButton()
        {
            // All three rows are visible with the base widths, the same values createBt starts
            // from.
            buttonLayout1?.Show();
            buttonLayout2?.Show();
            buttonLayout3?.Show();
            //set the View's width
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        //if device type is dlna, filterBy can be displayed, while sortBy can be hidden
        private void createDLNAButton()
        {
            // Filter and option rows are shown and the sort row is hidden. The MIN shift gives
            // info INFOR_AREA + VARIABLE_MIN and buttons BUTTON_BG − VARIABLE_MIN.
            MCLogger.E("createDLNAButton!");

            buttonLayout1?.Show();
            buttonLayout2?.Hide();
            buttonLayout3?.Show();
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        //only display option button
        private void createSmartViewButton()
        {
            // Only the option row is shown, using the larger MAX shift because two rows are
            // hidden.
            MCLogger.E("createSmartViewButton");
            buttonLayout1?.Hide();
            buttonLayout2?.Hide();
            buttonLayout3?.Show();
            inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
        }

        //Option tyep, and only Gear360 device display filterBy button, other PTP device only display option button
        private void createPTPButton()
        {
            // The initial PTP layout chosen in createBt. Unlike UpdateButton's PTP branch, it
            // leaves MCGlobal's indices alone and shows the option row in both cases.
            MCLogger.E("createPTPButton");

            if (MCDeviceProvider.GetInstance().IsGear360(MCLaunchParamters.GetInstance().PtpAddress, MCLaunchParamters.GetInstance().PtpBus))
            {
                buttonLayout1?.Show();
                buttonLayout2?.Hide();
                inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MIN_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            }
            else
            {
                buttonLayout1?.Hide();
                buttonLayout2?.Hide();
                inforAreaView.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_INFOR_AREA_WIDTH + MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                inforAreaView.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH - MCOSDDefines.FOOT_VARIABLE_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
                buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            }
            buttonLayout3?.Show();
        }

        /// <summary>
        /// Builds the button column with three hidden rows, creates the three buttons into their
        /// rows, then shows rows according to the device type. A device type that matches none of
        /// the four checks leaves every row hidden, with the base widths.
        /// </summary>
        private void createBt(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("createBt deviceType = " + deviceType.ToString());
            //_________createButton layout____________
            buttonbgLayout = new Layout(LayoutTypes.LAYOUT_VERTICAL);
            buttonbgLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MinimumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_BUTTON_BG_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.MaximumUnitSize = new Tizen.TV.FLUX.UnitSize(MCOSDDefines.FOOT_MAX_WIDTH, MCOSDDefines.FOOT_HEIGHT);
            buttonbgLayout.LayoutParam.Padding.Top = 4;
            buttonbgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            buttonbgLayout.LayoutParam.ItemGap = 2;
            // The column is aligned to the bottom right of the footer.
            buttonbgLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.BOTTOM_RIGHT;
            InfoAndButtonLayout.Add(buttonbgLayout);

            //____________button operation layout 1___________
            buttonLayout1 = new Layout(LayoutTypes.LAYOUT_HORIZONTAL);
            buttonLayout1.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            buttonLayout1.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            buttonLayout1.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.LEFT;
            buttonLayout1.LayoutParam.ItemGap = 1;
            // All rows start hidden; the device branch below decides which ones to show.
            buttonLayout1?.Hide();
            buttonbgLayout.Add(buttonLayout1);

            //____________button operation layout 2___________
            buttonLayout2 = new Layout(LayoutTypes.LAYOUT_HORIZONTAL);
            buttonLayout2.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            buttonLayout2.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            buttonLayout2.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.LEFT;
            buttonLayout2.LayoutParam.ItemGap = 1;
            buttonLayout2?.Hide();
            buttonbgLayout.Add(buttonLayout2);

            //____________button operation layout 3___________
            buttonLayout3 = new Layout(LayoutTypes.LAYOUT_HORIZONTAL);
            buttonLayout3.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            buttonLayout3.UnitSizeWidth = MCOSDDefines.FOOT_BUTTON_WIDTH;
            buttonLayout3.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.LEFT;
            buttonLayout3.LayoutParam.ItemGap = 1;
            buttonLayout3?.Hide();
            buttonbgLayout.Add(buttonLayout3);
            //********************************************
            //create all three buttons
            createFilterBtn();
            // The button creators add into buttonLayout1, 2 and 3, so the rows must exist before
            // these calls.
            createSortBtn();
            createOptionBtn();
            //initial the button's attribute
            if (MCCommonFunction.IsUSBDevice(deviceType))
            {
                // The same device checks and order as UpdateButton, without resetting captions or
                // indices.
                createUSBButton();
            }
            else if (MCCommonFunction.IsDLNADevice(deviceType))
            {
                createDLNAButton();
            }
            else if (MCCommonFunction.IsSmartViewDevice(deviceType))
            {
                createSmartViewButton();
            }
            else if (MCCommonFunction.IsPTPDevice(deviceType))
            {
                createPTPButton();
            }
            MCLogger.E("createBt end");
        }

        /**
         * create FilterBy button
         */
        private void createFilterBtn()
        {
            // The caption combines the filter label with the entry at MCGlobal's stored filter
            // index. The Name "FilterBy" is what the key, mouse and focus handlers match on.
            MCLogger.E("createFilterBtn");
            filterBtn = new ButtonDropDown("C_ButtonDropdown_01");
            filterBtn.Name = "FilterBy";
            filterBtn.Text = $"{Resources.COM_SID_FILTER_BY} : {MCGlobal.GetInstance().getFilterByText()[MCGlobal.GetInstance().FilterByLastIndex]}";
            filterBtn.Focusable = true;
            filterBtn.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            filterBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            // Hides the element named "Icon" inside the drop-down template, so the caption stands
            // alone.
            filterBtn.GetElement("Icon").Hide();

            //There are two ways to dispose buttons' event, one is mouse mode, another is keyboard mode
            filterBtn.KeyEvent += Btn_KeyEvent;
            //mouse mode disposes of the button's execution event
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                // KeyEvent is always attached, while Execute is attached only when touch or mouse
                // pointing is supported. DestroyView repeats this check.
                filterBtn.Execute += Btn_Execute;
            }
            //button recive focus emit focus view on top event
            filterBtn.FocusGained += button_FocusGained;
            filterBtn.IndicatorDirection = Tizen.TV.FLUX.Component.ButtonDropDown.IndicatorDirectionType.ARROW;
            // The filter and sort buttons use INNER_LIST_OPTION. The option button uses
            // OUTER_LIST_OPTION.
            filterBtn.ListOptionType = ButtonDropDown.ListOptionTypes.INNER_LIST_OPTION;
            filterBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            filterBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout1.Add(filterBtn);
        }

        /**
         * create SortBy button
         */
        private void createSortBtn()
        {
            MCLogger.E("createSortBtn");
            sortBtn = new ButtonDropDown("C_ButtonDropdown_01");
            sortBtn.Name = "SortBy";
            // The caption is built from MCGlobal's stored sort index in the same way as the filter
            // caption.
            sortBtn.Text = $"{Resources.TV_SID_SORT_BY} : {MCGlobal.GetInstance().getSortText()[MCGlobal.GetInstance().SortByLastIndex]}";
            sortBtn.Focusable = true;
            sortBtn.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            sortBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            sortBtn.GetElement("Icon").Hide();
            sortBtn.KeyEvent += Btn_KeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                sortBtn.Execute += Btn_Execute;
            }
            sortBtn.FocusGained += button_FocusGained;
            sortBtn.IndicatorDirection = Tizen.TV.FLUX.Component.ButtonDropDown.IndicatorDirectionType.ARROW;
            sortBtn.ListOptionType = ButtonDropDown.ListOptionTypes.INNER_LIST_OPTION;
            sortBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            sortBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout2.Add(sortBtn);
        }

        /**
         * create Option button
         */
        private void createOptionBtn()
        {
            MCLogger.E("createOptionButton");
            optionBtn = new ButtonDropDown("C_ButtonDropdown_01");
            optionBtn.Name = "Options";
            // The option button has a fixed caption that no handler rewrites.
            optionBtn.Text = Resources.COM_SID_OPTIONS;
            optionBtn.Focusable = true;
            optionBtn.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            optionBtn.UnitSizeHeight = MCOSDDefines.FOOT_BUTTON_HEIGHT;
            optionBtn.GetElement("Icon").Hide();
            optionBtn.KeyEvent += Btn_KeyEvent;
            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                optionBtn.Execute += Btn_Execute;
            }
            optionBtn.FocusGained += button_FocusGained;
            optionBtn.IndicatorDirection = Tizen.TV.FLUX.Component.ButtonDropDown.IndicatorDirectionType.ARROW;
            optionBtn.ListOptionType = ButtonDropDown.ListOptionTypes.OUTER_LIST_OPTION;
            optionBtn.ListOptionItemHeight = MCOSDDefines.BROWSER_OPT_ITEM_HEIGHT;
            optionBtn.ListOptionMaxWrapItemNum = 1;
            buttonLayout3.Add(optionBtn);
        }

        /**
         * key event opens the filter, sort or option view and writes a usage log.
         */
        private bool Btn_KeyEvent(object source, View.KeyEventArgs e)
        {
            // Handles only key-down events. Back triggers FootviewReturn with the button name and
            // consumes the key. Return opens the matching popup, writes a usage event and consumes
            // the key. Any other key or key-up returns false so the event is not consumed.
            MCLogger.E($"button is clicked");
            ButtonBase button = source as ButtonBase;
            if (null == button)
            {
                MCLogger.E($"null button, return");
                return false;
            }
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                EventMediator.Trigger("FootviewReturn", button.Name);
                return true;
            }
            else if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName.Equals("Return"))
            {
                // For example, Return on "SortBy" sets the event key OPEN_SORT_OPTION and opens
                // the sort popup. A name matching none of the three still logs, with an empty
                // event key.
                string kpiEventKey = "";
                MCLogger.E($"button.Name =" + button.Name);
                if (button.Name.Equals("FilterBy"))
                {
                    kpiEventKey = "OPEN_FILTER_OPTION";
                    enterFilterByView();
                }
                else if (button.Name.Equals("SortBy"))
                {
                    kpiEventKey = "OPEN_SORT_OPTION";
                    enterSortByView();
                }
                else if (button.Name.Equals("Options"))
                {
                    kpiEventKey = "OPEN_OPTION";
                    enterOptionView();
                }

                // The usage record holds the current path stack depth as a string and a string for
                // the launch device type.
                JsonData kpiEventLogInfo = new JsonData();
                kpiEventLogInfo["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
                kpiEventLogInfo["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                MCKpiLogger.AddEventLog(kpiEventKey, kpiEventLogInfo);

                return true;
            }
            return false;
        }

        /**
         * mouse mode opens the filter, sort or option view.
         */
        private void Btn_Execute(object sender, ButtonBase.ExecuteEventArgs e)
        {
            // The mouse and touch path. Unlike the key path, it refuses to act while
            // MCGlobal.KeyBlock is set, and it writes no usage event.
            MCLogger.E("mouse mode, button is clicked excuted");
            ButtonBase button = sender as ButtonBase;
            if (null == button)
            {
                MCLogger.E($"null button, return");
                return;
            }
            MCLogger.E($"button.Name =" + button.Name);
            if (MCGlobal.GetInstance().KeyBlock)
            {
                MCLogger.E($"keyBlock status, being requesting data, return");
                return;
            }

            if (button.Name.Equals("FilterBy"))
            {
                enterFilterByView();
            }
            else if (button.Name.Equals("SortBy"))
            {
                enterSortByView();
            }
            else if (button.Name.Equals("Options"))
            {
                enterOptionView();
            }
        }

        //navigate to filterBy popup
        private void enterFilterByView()
        {
            // Records the focused widget and the id "FilterBy" in the current view info, then
            // opens MCFilterByView as a popup with IsDestroyView set and an empty parameter
            // object.
            MCLogger.E("enterFilterByView!");

            ViewInfo viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "FilterBy";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();

            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.PopupView;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            JsonData param = new JsonData();
            viewInfo.navigateViewInfo.Parameter = param;
            MCRouter.GetInstance().Navigate("MCFilterByView", viewInfo, null, null);
        }

        //navigate to sortBy popup
        private void enterSortByView()
        {
            // The same navigation as enterFilterByView, but with the id "SortBy" and the target
            // MCSortView.
            MCLogger.E("enterSortByView!");
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "SortBy";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();

            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.PopupView;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            JsonData param = new JsonData();
            viewInfo.navigateViewInfo.Parameter = param;
            MCRouter.GetInstance().Navigate("MCSortView", viewInfo, null, null);
        }

        //[MyContent] option button, navigate to option type.
        private void enterOptionView()
        {
            // Opens MCOptionView as a popup, storing the focused widget and the id "Options" in
            // the same way as the other popups. The parameter carries contentViewType.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.currentViewInfo.focusWidgetID = "Options";
            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();

            viewInfo.navigateViewInfo.ViewType = Tizen.TV.Service.Flux.SAF.ViewType.PopupView;
            viewInfo.navigateViewInfo.IsDestroyView = true;

            JsonData param = new JsonData();

            int conType = (int)footViewmodel.ContentType;
            MCLogger.E($"conType: [{conType}]");
            MCLogger.E($"FilterByLastIndex: [{MCGlobal.GetInstance().FilterByLastIndex}]");
            //If FilterByLastIndex is different from contentized, need to replace the contentLevel
            if (MCGlobal.GetInstance().FilterByLastIndex != conType)
            {
                conType = MCGlobal.GetInstance().FilterByLastIndex;
            }
            MCLogger.E($"... conType: [{conType}]");
            param["contentViewType"] = conType;

            //mcroute focusview param
            viewInfo.navigateViewInfo.Parameter = param;
            MCRouter.GetInstance().Navigate("MCOptionView", viewInfo, null, null);
        }

        //when a button gains focus, raise it to the top
        private void button_FocusGained(object sender, EventArgs e)
        {
            // Ignores senders that are not named drop-down buttons. Otherwise it raises the
            // matching button to the top of its sibling order and speaks its current caption
            // through MCTts.
            ButtonDropDown button = sender as ButtonDropDown;
            if (button == null || string.IsNullOrEmpty(button.Name))
            {
                MCLogger.E($"button_FocusGained button is null, return");
                return;
            }
            MCLogger.E($"button_FocusGained button Text= [" + button.Text + "], button Name = [" + button.Name + "]");
            if (button.Name.Equals("FilterBy"))
            {
                filterBtn.RaiseToTop();
            }
            else if (button.Name.Equals("SortBy"))
            {
                sortBtn.RaiseToTop();
            }
            else if (button.Name.Equals("Options"))
            {
                optionBtn.RaiseToTop();
            }
            //text play in voice
            voiceText = button.Text;
            MCTts.Play(voiceText, false);
        }
    }
}
