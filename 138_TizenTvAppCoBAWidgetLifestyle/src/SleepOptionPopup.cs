/*
 * Shows a bottom popup that lists sleep options, lets the user flip toggle options or pick a value
 * from an overlay list, and speaks each focus change and result through TTS. Show stores the data
 * and reply callback, then builds the popup, the nested layouts, the option list and the
 * description box in that order, because each step adds views into ones the step before created.
 * Rows are fed from the shared sleepOptions list. Both user clicks and incoming OnCommand updates
 * change a row's StateIndex and then ask the bridge to refresh that row. User changes go out
 * through ToUpdate, and Hide disposes the views and unregisters the update command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    class SleepOptionPopup : WidgetBase, ExternalWidget, IHandleService
    {
        private SleepOptionList sleepOptionData;
        private List<SleepOptionItem> sleepOptions;
        private bool isSupportMotionDetector;
        /// <summary>
        /// Row of the last clicked card; the option overlay handlers and OptionListExit use it to
        /// index sleepOptions.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Item type of the last clicked card, used to tag outgoing updates; OptionListExit resets
        /// it to NONE.
        /// </summary>
        private ItemType selectedItemType;

        /// <summary>
        /// Echoed in every ToUpdate reply so the receiver can match it to the Show call that opened
        /// this popup.
        /// </summary>
        private string CallBackId;
        private ServiceManager.ReplyCallback updateCallback;
        /// <summary>
        /// Token returned by RegisterCommand in Initialize, handed back to UnregisterCommand in
        /// Hide.
        /// </summary>
        private object UpdateCommand;

        private string buttonText;
        /// <summary>
        /// SleepOption while the main list has focus, OptionList while the value overlay is open;
        /// OnCommand checks it before touching the overlay.
        /// </summary>
        private FocusType focusType;
        private Layout customLayout;
        private Layout customLayout_1;
        private Layout customLayout_1_1;
        private Layout customLayout_1_2;
        private Layout customLayout_2;
        private Layout descriptionLayout;
        private TextBox descriptionText;
        private ListV sleepOptionList;
        private SleepOptionBridge sleepOptionBridge;
        private ListOption optionList;

        /// <summary>
        /// Each call creates a new popup, so no state carries over from an earlier Show.
        /// </summary>
        public static SleepOptionPopup GetInstance()
        {
            return new SleepOptionPopup();
        }

        /// <summary>
        /// The build steps below must run in this order: Initialize fills sleepOptions before
        /// CreateOptionArea binds them, CreatePopup makes the popup that CreateCustomArea adds
        /// into, and the custom layouts must exist before the list and description box are added.
        /// PopupShow then focuses the list, so it has to come after CreateOptionArea.
        /// </summary>
        public void Show(SleepOptionList PopupData, string buttontext, string callBackId, ServiceManager.ReplyCallback callback)
        {
            sleepOptionData = PopupData;
            buttonText = buttontext;
            CallBackId = callBackId;
            updateCallback = callback;
            Initialize();
            CreateCommonUIElements();
            CreatePopup();
            CreateCustomArea();
            CreateOptionArea();
            CreateDescriptionArea();
            PopupShow(this);
            focusType = FocusType.SleepOption;


            // The opening announcement reads the title, the option count, and the first option's
            // title, current value and description, which requires at least one option. For
            // example, with 3 options the count text has {0} replaced by "3" and the position text
            // reads 1 of 3.
            string ttstr = PopupData.Title;
            ttstr += ", " + ResourceHelper.GetText(ResourceHelper.TextType.MIXItem).Replace("{0}", PopupData.SleepOptions.Count.ToString());
            ttstr += ", " + PopupData.SleepOptions[0].Title + ", " + PopupData.SleepOptions[0].OptionList[PopupData.SleepOptions[0].StateIndex] + ", " + PopupData.SleepOptions[0].Description + ", " + ResourceHelper.GetText(ResourceHelper.TextType.Item) + " ";
            ttstr += ResourceHelper.GetText(ResourceHelper.TextType.MIXOf).Replace("{0}", "1")
            .Replace("{1}", PopupData.SleepOptions.Count.ToString());

            TtsWrapper.GetInstance().Play(ttstr);
        }

        /// <summary>
        /// Focus is moved to the popup's first button before any views are disposed, so focus is
        /// not left on a list that is about to be destroyed. Views are then released children
        /// first, with the popup, dim layer and root released last.
        /// </summary>
        public override void Hide()
        {
            FocusManager.Instance.SetCurrentFocusView(popup);
            popup.FocusedButtonIndex = 0;
            popup.SetFocus();
            
            EraseUtil.DisposeAndEraseComponent<ListOption>(ref optionList);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref customLayout_1_2);
            EraseUtil.DisposeAndEraseComponent<ListV>(ref sleepOptionList);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref customLayout_1_1);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref customLayout_1);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref descriptionText);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref descriptionLayout);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref customLayout_2);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref customLayout);

            EraseUtil.DisposeAndEraseComponent<PopupBase>(ref popup);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref dimView);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref rootLayout);

            // Once these calls run, OnCommand stops receiving SLEEP_OPTION_POPUP_UPDATE commands
            // for this popup.
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(UpdateCommand);
            Singleton<ServiceManager>.GetInstance().UnregisterServiceReady(CobaLifestyleWidget.SLEEP_OPTION_POPUP_UPDATE, this);
            BPIHide(this);
            base.Hide();
        }

        public void OnHide()
        {
            FSLogger.E("OnHide");
            Hide();
        }

        /// <summary>
        /// Kept empty: all setup happens in Show.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// RegisterCommand sets this object as the handler, so later SLEEP_OPTION_POPUP_UPDATE
        /// commands arrive in OnCommand.
        /// </summary>
        public void Initialize()
        {
            sleepOptions = sleepOptionData.SleepOptions;
            isSupportMotionDetector = sleepOptions.Exists(s => s.itemtype == ItemType.MOTIONDETECTOR);
            UpdateCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(CobaLifestyleWidget.SLEEP_OPTION_POPUP_UPDATE, CobaLifestyleWidget.SLEEP_OPTION_POPUP_UPDATE_DOXYGEN, this);
        }

        /// <summary>
        /// The popup is built only when none exists. The sizing below always runs against the
        /// popup's own "RootLayout" element, which is a local lookup and not the widget's
        /// rootLayout field.
        /// </summary>
        public void CreatePopup()
        {
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01")
                {
                    UnitSize = new UnitSize(SleepOptionUIData.PopupWidth, SleepOptionUIData.PopupHeight),
                    Focusable = false,
                    TitleText = sleepOptionData.Title,
                    ThemeCustomAreaColorChip = "CC_BG200",
                    ButtonCount = 1
                };

                popup.SetButtonText(0, buttonText);

                popup.KeyEvent += Popup_KeyEvent;
                popup.ButtonEvent += Popup_ButtonEvent;
                dimView.Add(popup);
            }

            var rootLayout = popup.GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                rootLayout.UnitSizeWidth = SleepOptionUIData.PopupWidth;
                rootLayout.UnitSizeHeight = SleepOptionUIData.PopupHeight;
                // Keeps the popup's root at the fixed popup width and bounds its height between
                // these two unit values.
                rootLayout.MinimumUnitSize = new UnitSize(SleepOptionUIData.PopupWidth, 55);
                rootLayout.MaximumUnitSize = new UnitSize(SleepOptionUIData.PopupWidth, 113);
            }
        }


        /// <summary>
        /// Only key-down matters. Back or Home closes the whole popup and marks the key handled;
        /// any other key-down resets the timeout and returns false so the key keeps propagating.
        /// </summary>
        private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.E(" key is null ");
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home")
                {
                    Hide();
                    return true;
                }

                ResetTimeout();
            }

            return false;
        }
        /// <summary>
        /// The popup has a single button (index 0). Clicking it closes the popup. Focusing it
        /// clears the description box, since no option row is focused, and speaks the button label.
        /// Every button event resets the timeout.
        /// </summary>
        private void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.ButtonIndex == 0)
            {
                if (e.EventType == PopupBase.EventTypes.Click)
                {
                    Hide();
                }
                else if (e.EventType == PopupBase.EventTypes.Focused)
                {
                    descriptionText.Text = "";
                    descriptionText.UpdateLayout();
                    TtsWrapper.GetInstance().Play(buttonText + " " + ResourceHelper.GetText(ResourceHelper.TextType.Button));
                }
            }

            ResetTimeout();
        }

        /// <summary>
        /// Raises the root layout, registers the widget and makes it visible with a dim section,
        /// then puts focus on the first row of the option list.
        /// </summary>
        private void PopupShow(ExternalWidget widget)
        {
            if (widget == null)
            {
                return;
            }

            if (rootLayout != null)
            {
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();
            }

            BPIFactory.GetInstance()?.RegisterWidget(widget);
            BPIFactory.GetInstance()?.VisibleChange(true, true, DimType.HaveDimSection, false);

            // If Hide has already disposed the popup, stop here rather than focusing a list that
            // no longer exists.
            if (popup == null)
            {
                FSLogger.E(" Popup already be destroyed, async call! ");
                return;
            }

            FocusManager.Instance.SetCurrentFocusView(sleepOptionList);
            sleepOptionList.SetFocusTo(0, 0);
            sleepOptionList.Update();
        }

        /// <summary>
        /// Builds the content tree once: a table layout with a gap of 4 holds a flex area
        /// (customLayout_1) and the description area (customLayout_2). The flex area stacks the
        /// option list layer (1_1, with its own background) and the overlay layer (1_2), where
        /// CreateOptionList later places the value picker.
        /// </summary>
        private void CreateCustomArea()
        {
            if (customLayout == null)
            {

                customLayout = new Layout(LayoutTypes.Table)
                {
                    UnitSizeWidth = SleepOptionUIData.CUSTOM_LAYOUT_W,
                    UnitSizeHeight = SleepOptionUIData.CUSTOM_LAYOUT_H
                };

                customLayout.LayoutParam.ItemGap = 4;
                popup.AddToCustom(customLayout);

                customLayout_1 = new Layout(LayoutTypes.Flex)
                {
                    UnitSizeWidth = SleepOptionUIData.CUSTOM_LAYOUT_1_W,
                    UnitSizeHeight = SleepOptionUIData.CUSTOM_LAYOUT_1_H
                };

                customLayout.Add(customLayout_1);

                customLayout_1_1 = new Layout(LayoutTypes.Linear)
                {
                    UnitSizeWidth = SleepOptionUIData.CUSTOM_LAYOUT_1_W,
                    UnitSizeHeight = SleepOptionUIData.CUSTOM_LAYOUT_1_H,
                    ThemeBackgroundColorChip = "CC_BG210"
                };

                customLayout_1_1.LayoutParam.Align = Aligns.TopCenter;
                customLayout_1.Add(customLayout_1_1);

                customLayout_1_2 = new Layout(LayoutTypes.Linear)
                {
                    UnitSizeWidth = SleepOptionUIData.CUSTOM_LAYOUT_1_W,
                    UnitSizeHeight = SleepOptionUIData.CUSTOM_LAYOUT_1_H
                };

                customLayout_1_2.LayoutParam.Align = Aligns.BaseLine;
                customLayout_1.Add(customLayout_1_2);

                customLayout_2 = new Layout(LayoutTypes.Linear)
                {
                    UnitSizeWidth = SleepOptionUIData.CUSTOM_LAYOUT_2_W,
                    UnitSizeHeight = SleepOptionUIData.CUSTOM_LAYOUT_2_H
                };

                customLayout_2.LayoutParam.Align = Aligns.Top;
                customLayout.Add(customLayout_2);
            }
        }

        /// <summary>
        /// Rows come from a SleepOptionBridge built on sleepOptions. Handlers that change a
        /// StateIndex call NotifyDataChanged on the bridge for that row so the card shows the new
        /// value.
        /// </summary>
        private void CreateOptionArea()
        {
            sleepOptionList = new ListV("P_ListV_01")
            {
                BounceBackEnabled = false,
                ItemDividerEnabled = true,
                ScrollBarEnable = false,
                Focusable = false,
                UnitSize = new UnitSize(SleepOptionUIData.LISTV_W, SleepOptionUIData.LISTV_H),
                ItemDividerGap = 0
            };
            sleepOptionList.Padding = new Extents(4, 4, 2, 2);

            sleepOptionBridge = new SleepOptionBridge(sleepOptions);
            sleepOptionList.SetBridge(sleepOptionBridge);

            sleepOptionList.ListEvent += SleepOptionList_ListEvent;
            sleepOptionList.ItemClickEvent += SleepOptionList_ItemClickEvent;
            customLayout_1_1.Add(sleepOptionList);
        }

        /// <summary>
        /// On each focus move, the focused card's description is copied into the description box.
        /// Announcement happens only when e.param is present and e.param[3] is not -1; e.param[3]
        /// is spoken as a one-based position, so a value of 2 with 5 options reads 3 of 5.
        /// </summary>
        private void SleepOptionList_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.E("SleepOptionList_ListEvent  %s1 ", FSLogger.GetEnumName(e.EventType));

            if (e.EventType == ListBase.ListEventType.ItemChanged)
            {
                sleepOptionList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                FSLogger.E(string.Format("groupIndex :{0} itemIndex: {1}", groupIndex, itemIndex));
                // A -1 group or item index means no item is focused, so there is nothing to
                // describe.
                if (groupIndex == -1 || itemIndex == -1)
                {
                    return;
                }

                var tmpView = sleepOptionList.GetLoadedItemView(groupIndex, itemIndex);
                SleepOptionItemCard item = tmpView as SleepOptionItemCard;
                if (item == null)
                {
                    FSLogger.E("tmpView is NOT SleepOptionItemCard");
                    return;
                }

                descriptionText.Text = item.description;

                descriptionText.UpdateLayout();
                descriptionLayout.UpdateLayout();

                if (e.param != null && e.param[3] != -1)
                {
                    string text = "";
                    if (item.optionType == Tizen.TV.Service.LifestyleHome.Util.OptionType.TOGGLE)
                    {
                        // For toggles, StateIndex 1 is read as On and any other value as Off. For
                        // list options, StateIndex selects the current text from OptionList.
                        string state = item.stateIndex == 1 ? ResourceHelper.GetText(ResourceHelper.TextType.On) : ResourceHelper.GetText(ResourceHelper.TextType.Off);
                        text += " " + item.title + ", " + state + ", " + item.description + " ";
                    }
                    else
                    {
                        text += " " + item.title + ", " + item.OptionList[item.stateIndex] + ", " + item.description + ", ";
                    }
                    text += ResourceHelper.GetText(ResourceHelper.TextType.Item) + " ";
                    text += ResourceHelper.GetText(ResourceHelper.TextType.MIXOf).Replace("{0}", (e.param[3] + 1).ToString())
                    .Replace("{1}", sleepOptionData.SleepOptions.Count.ToString());
                    TtsWrapper.GetInstance().Play(text);
                }
            }
        }

        /// <summary>
        /// Handles clicks only. The clicked row and its item type are saved first because both the
        /// overlay path and the toggle path below depend on them.
        /// </summary>
        private void SleepOptionList_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e.Type == "Click")
            {
                SleepOptionItemCard tempView = e.ItemView as SleepOptionItemCard;
                if (tempView == null)
                {
                    FSLogger.E("tempView is NOT SleepOptionItemCard");
                    return;
                }

                tempView.OnSelected();
                selectedItemType = tempView.itemType;
                selectedIndex = e.ItemIndex;

                if (tempView.optionType == Tizen.TV.Service.LifestyleHome.Util.OptionType.OPTION_LIST)
                {
                    // Opens the value overlay and moves focus into it, with the current StateIndex
                    // both focused and selected. The overlay's item order matches OptionList, so
                    // the item index equals StateIndex.
                    CreateOptionList();
                    focusType = FocusType.OptionList;
                    customLayout_1_2.Show();
                    customLayout_1.UpdateLayout();

                    FocusManager.Instance.SetCurrentFocusView(optionList);
                    optionList.SetFocusTo(sleepOptions[selectedIndex].StateIndex);
                    optionList.SelectItemIndex = sleepOptions[selectedIndex].StateIndex;
                    optionList.UpdateLayout();
                }
                else if (tempView.optionType == Tizen.TV.Service.LifestyleHome.Util.OptionType.TOGGLE)
                {
                    // 1 - StateIndex flips a toggle between 0 and 1, so 0 becomes 1 and 1 becomes
                    // 0.
                    sleepOptions[selectedIndex].StateIndex = 1 - sleepOptions[selectedIndex].StateIndex;
                    sleepOptionBridge.NotifyDataChanged(0, selectedIndex, 1);
                    // Toggle changes are reported under the clicked card's item type.
                    ToUpdate(selectedItemType, sleepOptions[selectedIndex].StateIndex.ToString());
                    var stateStr = sleepOptions[selectedIndex].StateIndex == 1 ? ResourceHelper.GetText(ResourceHelper.TextType.On) : ResourceHelper.GetText(ResourceHelper.TextType.Off);
                    string tts = ResourceHelper.GetText(ResourceHelper.TextType.SetTo).Replace("{0}", stateStr);
                    TtsWrapper.GetInstance().Play(tts);
                }

                ResetTimeout();
            }
        }

        /// <summary>
        /// Places the overlay 4 units below the clicked row's screen Y and adds one item per
        /// OptionList string in order, so overlay item i stands for StateIndex i.
        /// </summary>
        private void CreateOptionList()
        {
            UnitPosition pt = sleepOptionList.GetItemScreenPosition(0, selectedIndex);
            optionList = new ListOption("P_ListOption_02")
            {
                UnitPositionY = pt.Y + 4,
                UnitSize = new UnitSize(SleepOptionUIData.OPTION_LIST_W, SleepOptionUIData.OPTION_LIST_H),
                ItemHeight = SleepOptionUIData.OPTION_LIST_ITEM_H,
                Focusable = true,
                Opacity = 1f
            };

            optionList.ItemClickEvent += OptionList_ItemClickEvent;
            optionList.KeyEvent += OptionList_KeyEvent;
            optionList.ListEvent += OptionList_ListEvent;

            var t = sleepOptions[selectedIndex].OptionList;

            for (int i = 0; i < t.Count; ++i)
            {
                ListOption.ItemData data = new ListOption.ItemData()
                {
                    MainText = t[i]
                };
                optionList.AddData(data);
            }

            customLayout_1_2.Add(optionList);
            customLayout_1_2.UpdateLayout();
            customLayout_1_2.Show();
        }

        /// <summary>
        /// Speaks the newly focused value as a one-based number plus its text; for example,
        /// e.param[3] of 0 reads ", 1," followed by OptionList[0]. When e.param[1] is -1, the
        /// announcement starts with the option's title and value count. Every ItemChanged event
        /// resets the timeout, even when nothing is spoken.
        /// </summary>
        private void OptionList_ListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e.EventType == ListBase.ListEventType.ItemChanged)
            {
                if (e.param != null && e.param[3] != -1)
                {
                    string tts = "";
                    if (e.param[1] == -1)
                    {
                        string title = sleepOptions[selectedIndex].Title;

                        tts += title;
                        tts += ", " + ResourceHelper.GetText(ResourceHelper.TextType.MIXItem).Replace("{0}", sleepOptions[selectedIndex].OptionList.Count.ToString());
                    }

                    tts += ", " + (e.param[3] + 1).ToString();
                    tts += "," + sleepOptions[selectedIndex].OptionList[e.param[3]];
                    TtsWrapper.GetInstance().Play(tts);
                }
                ResetTimeout();
            }
        }

        /// <summary>
        /// ToUpdate must run before OptionListExit, because OptionListExit resets selectedItemType
        /// to NONE and the update would then carry the wrong type.
        /// </summary>
        private void OptionList_ItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e.Type == "Click")
            {
                sleepOptions[selectedIndex].StateIndex = e.ItemIndex;
                sleepOptionBridge.NotifyDataChanged(0, selectedIndex, 1);

                ToUpdate(selectedItemType, sleepOptions[selectedIndex].StateIndex.ToString());
                OptionListExit();
                ResetTimeout();
            }
        }

        /// <summary>
        /// Arrow key-downs are marked handled and skip the timeout reset. Back closes only the
        /// value overlay, returns focus to the sleep option list and keeps the popup open.
        /// </summary>
        private bool OptionList_KeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Up" ||
                    e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    OptionListExit();
                    return true;
                }

                ResetTimeout();
            }

            return false;
        }

        /// <summary>
        /// Resets focusType first so that OnCommand no longer writes into the overlay. It then
        /// detaches the overlay, refocuses the row that opened it and speaks the value now stored,
        /// for example OptionList[2] when StateIndex is 2.
        /// </summary>
        private void OptionListExit()
        {
            focusType = FocusType.SleepOption;
            customLayout_1_2.Hide();
            customLayout_1_2.Remove(optionList);
            FocusManager.Instance.SetCurrentFocusView(sleepOptionList);
            sleepOptionList.SetFocusTo(0, selectedIndex);
            optionList = null;
            selectedItemType = ItemType.NONE;

            var tts = ResourceHelper.GetText(ResourceHelper.TextType.SetTo).Replace("{0}", sleepOptions[selectedIndex].OptionList[sleepOptions[selectedIndex].StateIndex]);
            TtsWrapper.GetInstance().Play(tts);
        }

        /// <summary>
        /// The description box sits in customLayout_2. SleepOptionList_ListEvent fills it and
        /// Popup_ButtonEvent clears it.
        /// </summary>
        private void CreateDescriptionArea()
        {
            descriptionLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(SleepOptionUIData.CUSTOM_LAYOUT_2_W, SleepOptionUIData.CUSTOM_LAYOUT_2_H)
            };

            descriptionLayout.LayoutParam.Align = Aligns.Top;
            customLayout_2.Add(descriptionLayout);

            descriptionText = new TextBox("C_TextBoxMultiLine_01")
            {
                Focusable = false,
                PointSize = Tizen.TV.FLUX.Component.Constant.T24,
                TextWeight = "QuavilorOneUI_500",
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin,
                UnitSize = new UnitSize(SleepOptionUIData.CUSTOM_LAYOUT_2_W, SleepOptionUIData.CUSTOM_LAYOUT_2_H)
            };

            descriptionText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            descriptionLayout.Add(descriptionText);
        }

        /// <summary>
        /// Maps the item type to its update-type string, using an empty string when TypeDictionary
        /// has no entry, and sends it with the new StateIndex as text plus the callback id from
        /// Show through the stored reply callback.
        /// </summary>
        private void ToUpdate(ItemType itemType, string stateIndex)
        {
            object args = new object();
            string updatetype = SleepOptionCommonDic.TypeDictionary.ContainsKey(itemType) ? SleepOptionCommonDic.TypeDictionary[itemType] : string.Empty;
            args = new global::System.Collections.Generic.Dictionary<string, string>
            {
                { "KeepCB", "true" },
                { "callbackId", CallBackId },
                { "UpdateType", updatetype },
                { "StateIndex", stateIndex}
            };
            updateCallback.Invoke(args);
        }

        /// <summary>
        /// Applies an external state change. The ItemType string is looked up among
        /// TypeDictionary's values and mapped back to its key, and StateIndex is parsed with the
        /// invariant culture; an ItemType string that is not one of the dictionary's values is
        /// ignored. Missing keys are read as empty strings.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            var itemtype = values.ContainsKey("ItemType") ? values["ItemType"] : string.Empty;
            var stateIndex = values.ContainsKey("StateIndex") ? values["StateIndex"] : string.Empty;
            if (SleepOptionCommonDic.TypeDictionary.ContainsValue(itemtype))
            {
                var itemType = SleepOptionCommonDic.TypeDictionary.FirstOrDefault(i => i.Value == itemtype).Key;
                var listIndex = sleepOptions.FindIndex(i => i.itemtype == itemType);

                sleepOptions[listIndex].StateIndex = int.Parse(stateIndex, NumberStyles.Any, CultureInfo.InvariantCulture);

                // Keeps the open overlay in sync only when the update targets the option whose
                // overlay is showing.
                if (itemType == selectedItemType && focusType == FocusType.OptionList)
                {
                    optionList.SelectItemIndex = sleepOptions[listIndex].StateIndex;
                }

                sleepOptionBridge.NotifyDataChanged(0, listIndex, 1);
            }
        }
    }
}
