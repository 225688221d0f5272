/*
 * A right-side popup asking the user to choose a channel. It holds a list driven by
 * PresetSelectCustomListBridge, a guide text for when there are no programs, and a single button.
 * The constructor builds the title, the message and a Skip button. UpdateBridge then either fills
 * the list or replaces it with the guide and relabels the button Close. Clicking an item moves the
 * current mark, relabels the button OK, focuses it and reports FocusedItem with the index. The
 * button handler reports according to the button's current label: Skip gives SkipSelection, OK
 * gives SelectedItem and Close gives nothing. Destroy detaches the handlers and disposes the list
 * and layout.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using MSView.Utils;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;

namespace MSView.Views.PopupState
{
    internal class PresetSelectPopup : PopupRight
    {
        /// <summary>
        /// index defaults to -1; only the FocusedItem event passes a real item index.
        /// </summary>
        public delegate void DelegatePopupViewEvent(PresetSelectPopupViewEvent viewEvent, int index = -1);
        public event DelegatePopupViewEvent OnPopupViewEvent;

        private readonly string popupTitle = TextResource.TextResource.Resources.TV_SID_MVIEW_CBAPR_SELELCT_CHANNEL;
        /// <summary>
        /// Both messages are formatted once, when the popup is constructed, with the sports label
        /// inserted.
        /// </summary>
        private readonly string popupMessage = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CBAPR_PROGRAM_WATCH_CREATED_HOME, TextResource.TextResource.Resources.COM_SID_SPORTS);
        private readonly string noProgramMessage = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CBAPR_CURRENTLY_NO_PROGRAM, TextResource.TextResource.Resources.COM_SID_SPORTS);
        private readonly string buttonTextSkip = TextResource.TextResource.Resources.COM_SID_SKIP;
        private readonly string buttonTextClose = TextResource.TextResource.Resources.COM_SID_CLOSE;
        private readonly string buttonTextOK = TextResource.TextResource.Resources.COM_SID_OK;


        PresetSelectCustomLayout customLayout;
        PresetSelectCustomList presetListView;
        /// <summary>
        /// Owns the selected index; ChangeSelectedIndex reads the old value from it and stores the
        /// new one.
        /// </summary>
        PresetSelectCustomListBridge presetListBridge;

        /// <summary>
        /// Not placed in the layout at construction; UpdateBridge adds it only when the list is
        /// empty.
        /// </summary>
        private TextBox NoItemGuideView;

        public PresetSelectPopup()
            : base("P_PopupBasicRight_01")
        {
            FSLogger.Error("PresetSelectPopup");
            InitializePopup();
            InitializeButton();
            InitializeCustomUI();
            KeyEvent += OnKeyEvent;
            ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// Handlers are removed before the list is disposed, so no click reaches a disposed list.
        /// </summary>
        public void Destroy()
        {
            FSLogger.Error("Destroy");
            KeyEvent -= OnKeyEvent;
            ButtonEvent -= OnButtonEvent;
            if(presetListView != null) presetListView.ItemClickEvent -= OnItemClicked;
            EraseUtil.DisposeAndErase(ref presetListView);
            EraseUtil.DisposeAndErase(ref customLayout);
        }

        private void InitializePopup()
        {
            Name = "PresetSelectPopup";
            UnitSize = new UnitSize(121, 94);
            TitleText = popupTitle;
            MessageText = popupMessage;
            Focusable = true;
        }

        private void InitializeButton()
        {
            ButtonCount = 1;
            // The label doubles as the button's state: OnButtonEvent compares it to decide which
            // event a press raises.
            SetButtonText(0, buttonTextSkip);   //관심 없음
        }

        private void InitializeCustomUI()
        {
            presetListView = new PresetSelectCustomList();
            presetListBridge = new PresetSelectCustomListBridge();
            presetListView.SetBridge(presetListBridge);
            presetListView.ItemClickEvent += OnItemClicked;
            presetListView.UpdateLayout();

            NoItemGuideView = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "NoItemGuide",
                UnitSize = new UnitSize(61, 41),
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = 2,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = noProgramMessage
            };
            NoItemGuideView.UpdateLayout();

            customLayout = new PresetSelectCustomLayout();
            customLayout.Add(presetListView);
            customLayout.UpdateLayout();
            AddToCustom(customLayout);

            CustomHeight = 49;
            UpdateLayout();
        }

        /// <summary>
        /// list must not be null. Example: a count of 3 shows the list, reloads the bridge and
        /// focuses item 0. A count of 0 shows the guide, relabels the button Close and focuses it,
        /// so a press then raises nothing.
        /// </summary>
        public void UpdateBridge(List<PresetSelectChannelData> list)
        {
            FSLogger.Error("UpdateBridge ListCount is " + list.Count);
            if(list.Count > 0)
            {
                customLayout.Remove(NoItemGuideView);
                customLayout.Add(presetListView);
                customLayout.UpdateLayout();

                presetListBridge.UpdateBridge(list);
                // Group 0 is the only group the bridge reports.
                presetListView.SetFocusTo(0, 0);
                presetListView.UpdateLayout();
            }
            else
            {
                customLayout.Remove(presetListView);
                customLayout.Add(NoItemGuideView);
                customLayout.UpdateLayout();

                SetButtonText(0, buttonTextClose);
                FocusedButtonIndex = 0;
            }
        }

        public void SetFocus(int index)
        {
            presetListView.SetFocusTo(0, index);
            presetListView.UpdateLayout();
        }

        /// <summary>
        /// Example: with mark on 2 and a click on 5, tile 2 hides its mark, tile 5 shows it and 5
        /// is stored. Clicking 5 again returns early. Only tiles currently loaded are changed;
        /// other tiles pick up the stored index when they are next bound.
        /// </summary>
        private void ChangeSelectedIndex(int focusedIndex)
        {
            int beforeIndex = presetListBridge.GetSelectedIndex();
            FSLogger.Error(string.Format("ShowCurrenChannelIcon index: from {0} to {1}", beforeIndex, focusedIndex));
            if (beforeIndex == focusedIndex)
            {
                return;
            }
            if (beforeIndex != -1 && presetListView.GetLoadedItemView(0, beforeIndex) is PresetSelectCustomListItem beforeItem)
            {
                FSLogger.Error(string.Format("Hide CurrentMark {0}", beforeIndex));
                beforeItem.HideCurrentMark();
            }
            if (focusedIndex != -1 && presetListView.GetLoadedItemView(0, focusedIndex) is PresetSelectCustomListItem item)
            {
                FSLogger.Error(string.Format("Show CurrentMark {0}", focusedIndex));
                item.ShowCurrentMark();
            }
            presetListBridge.SetSelectedIndex(focusedIndex);
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {

            // Only flux button-reset events sent by this popup are handled. The label is compared
            // with the cached strings, so the Close label matches neither branch.
            if (e.EventType == PopupBase.EventTypes.ButtonResetByFlux && sender is PresetSelectPopup popup)
            {
                FSLogger.Error(string.Format("OnButtonClicked - {0} {1}", e.ButtonIndex, popup.GetButtonText(0)));
                if (popup.GetButtonText(0) == buttonTextSkip)
                {
                    OnPopupViewEvent?.Invoke(PresetSelectPopupViewEvent.SkipSelection);
                }
                else if (popup.GetButtonText(0) == buttonTextOK)
                {
                    OnPopupViewEvent?.Invoke(PresetSelectPopupViewEvent.SelectedItem);
                }
            }
        }

        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            // Only key-down events are handled. Back is consumed by returning true. Exit is
            // reported but returns false, so the key still propagates.
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Error(string.Format("OnKeyEvent [KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}", e.Key.KeyCode, e.Key.KeyPressedName, e.Key.State, e.Key.Time));

                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        OnPopupViewEvent?.Invoke(PresetSelectPopupViewEvent.SkipSelection);
                        return true;

                    case "XF86Exit":
                        OnPopupViewEvent?.Invoke(PresetSelectPopupViewEvent.ExitMultiview);
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// A click does not save anything. It marks the item, reports FocusedItem so the channel is
        /// tuned, and moves focus to the OK button, so the next press reports SelectedItem.
        /// </summary>
        private void OnItemClicked(object sender, ListBase.ItemClickEventArgs e)
        {
            ChangeSelectedIndex(e.ItemIndex);
            SetButtonText(0, buttonTextOK);    //선택
            FocusedButtonIndex = 0;
            OnPopupViewEvent?.Invoke(PresetSelectPopupViewEvent.FocusedItem, e.ItemIndex);
        }
    }
}
