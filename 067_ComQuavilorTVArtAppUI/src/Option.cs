/*
 * Shows a horizontal row of option buttons, text or icon style as chosen by the OptionButtonInfo
 * type, inside an auto-sized vertical layout. It routes each button's key and focus events to
 * handlers carried by its OptionButton. listButtons, buttonList and the three handler lists are
 * kept index-aligned: event handlers find the sender's position in buttonList and use it in the
 * other lists. When the Option gains focus it passes focus to the button at FocusButtonIndex.
 * UpdateButtons rebuilds the whole set, and UpdateOptionButton changes one button in place,
 * matched by display name.
 */
using Com.Quavilor.TV.ArtApp.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{

    public class Option : Layout
    {
        /// <summary>
        /// Starts as an empty list so UpdateButtons and RemoveButtons can read it even when the
        /// constructor rejected its input and returned early.
        /// </summary>
        private List<OptionButton> listButtons = new List<OptionButton>();
        private OptionButtonInfo curOptionButtonInfo = null;
        /// <summary>
        /// This and the three handler lists stay null until the constructor accepts a non-empty
        /// button list; RemoveButtons checks buttonList for null.
        /// </summary>
        private List<Component> buttonList = null;
        private List<OptionButton.OptionButtonSelectHandler> selectHandlers = null;
        private List<OptionButton.OptionButtonFocusGainedHandler> focusGainedHandlers = null;
        private List<OptionButton.OptionButtonFocusLostHandler> focusLostHandlers = null;

        private Layout optionButtonLayout = null;

        public Option(List<OptionButton> listButtons, OptionButtonInfo buttonInfo, int focusButtonIndex = 0) : base(LayoutTypes.VerticalArrayAutoSize)
        {
            curOptionButtonInfo = buttonInfo;
            Name = string.Format("ArtOption_{0}", buttonInfo.ButtonType);
            ArtLog.I(string.Format("type = {0}, focusButtonIndex = {1}", buttonInfo.ButtonType, focusButtonIndex));
            // Width starts at 1 and is replaced by LayoutW only when UpdateOptionButtonInfo sees a
            // type change; height is LayoutH, e.g. 8 for Text1 and Icon, 17 for Text2.
            UnitSize = new UnitSize(1, buttonInfo.LayoutH);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseSizeSet;
            LayoutParam.Align = Aligns.Center;
            // On null or empty input the Option keeps its size but gets no button layout, no
            // buttons and no focus-gained handler.
            if (listButtons == null || listButtons.Count == 0)
            {
                ArtLog.E("Invalid param");
                return;
            }
            this.listButtons = listButtons;
            // An out-of-range index falls back to 0, e.g. 3 buttons with index 5 give 0;
            // CreateButtons can still move it to a button whose IsFocus is set.
            FocusButtonIndex = listButtons.Count > focusButtonIndex ? focusButtonIndex : 0;
            Focusable = true;
            buttonList = new List<Component>();
            selectHandlers = new List<OptionButton.OptionButtonSelectHandler>();
            focusGainedHandlers = new List<OptionButton.OptionButtonFocusGainedHandler>();
            focusLostHandlers = new List<OptionButton.OptionButtonFocusLostHandler>();
            // The button layout must exist first, because AddButton puts every new button into
            // optionButtonLayout.
            CreateButtonLayout();
            CreateButtons();
            FocusGained += delegate (object obj, EventArgs args)
            {
                ArtLog.I(string.Format("Option focus gained. FocusButtonIndex = {0}, button type = {1}, list = {2}",
                    FocusButtonIndex, curOptionButtonInfo.ButtonType, buttonList.Count));
                // Focus is forwarded only while visible. If the stored index is past the end, the
                // first button is used instead, and with no buttons nothing is focused.
                if (buttonList.Count > FocusButtonIndex && Visibility == true)
                {
                    FocusControl.Instance.SetCurrentFocusView(buttonList[FocusButtonIndex]);
                }
                else if (buttonList.Count > 0 && Visibility == true)
                {
                    ArtLog.E(string.Format("buttonList is smaller ({0}) than FocusButtonIndex({1}) !", buttonList.Count, FocusButtonIndex));
                    FocusControl.Instance.SetCurrentFocusView(buttonList[0]);
                }
                else
                {
                    ArtLog.E("No Button!!!");
                }
            };
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.               
                ArtLog.E("Option Dipose");

                // Buttons are unhooked and disposed before the layout that holds them is released.
                RemoveButtons();
                UIUtil.DisposeAndErase<Layout>(ref optionButtonLayout);
                selectHandlers = null;
                focusGainedHandlers = null;
                focusLostHandlers = null;
            }
            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        public bool UpdateButtons(List<OptionButton> listButtons, OptionButtonInfo buttonInfo, int focusButtonIndex = 0)
        {
            // Returns false without rebuilding when every current button is also in the new list
            // and the new list holds no other buttons, compared by reference. An empty current list
            // always matches, so no rebuild happens from the empty state.
            if (this.listButtons.Intersect(listButtons).Count() == this.listButtons.Count
                && (this.listButtons.Count == 0 || listButtons.Count == this.listButtons.Count))
            {
                return false;
            }

            // RemoveButtons empties the list object given earlier, so a caller still holding that
            // object sees it cleared.
            RemoveButtons();

            this.listButtons = listButtons;
            // Same clamp as the constructor, and again a button with IsFocus set overrides it
            // during CreateButtons.
            FocusButtonIndex = listButtons.Count > focusButtonIndex ? focusButtonIndex : 0;
            // The size preset changes only when ButtonType differs; a new info of the same type is
            // ignored even if its sizes differ.
            UpdateOptionButtonInfo(buttonInfo);

            // CreateButtons clears the null slots that RemoveButtons left in buttonList before
            // adding the new buttons.
            CreateButtons();
            UpdateLayout();

            return true;
        }

        public void UpdateOptionButton(OptionButton info)
        {
            for (int i = 0; i < listButtons.Count; i++)
            {
                // Only the first button with the same DisplayName is updated. The handler lists
                // keep the handlers registered for the replaced object.
                if (info.DisplayName == listButtons[i]?.DisplayName)
                {
                    this.listButtons[i] = info;
                    if (info.Disabled)
                    {
                        buttonList[i].Focusable = false;
                    }
                    else
                    {
                        buttonList[i].Focusable = true;
                    }
                    buttonList[i].Disabled = info.Disabled;

                    // Setting IsFocus both records the index and moves focus at once, even if the
                    // Option was not focused.
                    if (info.IsFocus)
                    {
                        FocusButtonIndex = i;
                        FocusControl.Instance.SetCurrentFocusView(buttonList[FocusButtonIndex]);
                    }
                    break;
                }
            }
        }

        public void ResetUI()
        {
            // Only shows the button layout again; the buttons are not rebuilt.
            optionButtonLayout?.Show();
        }

        public int FocusButtonIndex { get; set; }
        /// <summary>
        /// Setting this swaps the data list without rebuilding buttons, while the event handlers
        /// index it with positions taken from buttonList.
        /// </summary>
        public List<OptionButton> ListButtons
        {
            set
            {
                listButtons = value;
            }
            get
            {
                return listButtons;
            }
        }

        public Layout GetButtonLayout()
        {
            return optionButtonLayout;
        }

        private void CreateButtonLayout()
        {
            // Runs only once, so a later call keeps the existing layout and its buttons.
            if (optionButtonLayout == null)
            {
                optionButtonLayout = new Layout(LayoutTypes.HorizontalArrayFixSize)
                {
                    UnitSize = new UnitSize(1, 1),
                    Name = "OptionButtonLayout"
                };
                optionButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                optionButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                optionButtonLayout.LayoutParam.Align = Aligns.Center;
                optionButtonLayout.LayoutParam.ItemGap = 1;
                Add(optionButtonLayout);
            }
        }

        private void CreateButtons()
        {
            // Drops the null entries RemoveButtons left behind, so new buttons start at index 0
            // and line up with listButtons.
            buttonList.Clear();
            int index = 0;
            foreach (OptionButton option in listButtons)
            {
                ArtLog.I(string.Format("[{0}] DisplayText: {1}", index, option?.DisplayName));
                AddButton(curOptionButtonInfo.ButtonType, index, option);
                index += 1;
            }
        }

        private void AddButton(OptionButtonType buttonType, int index, OptionButton info)
        {
            Component newButton = null;
            switch (buttonType)
            {
                case OptionButtonType.Text1:
                case OptionButtonType.Text2:
                // Unknown types fall through to the text style along with Text1 and Text2.
                default:
                    newButton = CreateTextButton(index, info);
                    break;

                case OptionButtonType.Icon:
                    newButton = CreateIconButton(index, info);
                    break;
            }

            // These three adds keep buttonList and the handler lists aligned by index. Info must
            // be non-null here because its handlers are read directly.
            buttonList.Add(newButton);
            selectHandlers.Add(info.SelectHandler);
            newButton.KeyEvent += OnButtonKeyEvent;

            focusGainedHandlers.Add(info.FocusGainedHandler);
            newButton.FocusGained += OnButtonFocusGained;

            focusLostHandlers.Add(info.FocusLostHandler);
            newButton.FocusLost += OnButtonFocusLost;

            // If several buttons set IsFocus, the last one wins, e.g. buttons 0 and 2 both set
            // gives index 2.
            if (info.IsFocus)
            {
                FocusButtonIndex = index;
            }

            // Disabled buttons are made non-focusable so focus cannot land on them;
            // UpdateOptionButton can reverse both flags.
            if (info.Disabled)
            {
                newButton.Disabled = true;
                newButton.Focusable = false;
            }

            optionButtonLayout.Add(newButton);
        }

        private ButtonBasicText CreateTextButton(int index, OptionButton info)
        {
            ButtonBasicText textButton = new ButtonBasicText("C_ButtonBasicText_01");
            textButton.Focusable = true;
            // The Return key is handled in OnButtonKeyEvent, which calls the select handler.
            textButton.SendKeyInsteadExecute = true;

            textButton.Text = info.DisplayName;
            // The button starts at its maximum width and can shrink to the minimum, e.g. Text2
            // allows widths 0 to 49 at height 10.
            textButton.UnitSize = new UnitSize(curOptionButtonInfo.ButtonMaxW, curOptionButtonInfo.ButtonH);
            textButton.MaximumUnitSize = new UnitSize(curOptionButtonInfo.ButtonMaxW, curOptionButtonInfo.ButtonH);
            textButton.MinimumUnitSize = new UnitSize(curOptionButtonInfo.ButtonMinW, curOptionButtonInfo.ButtonH);

            return textButton;
        }

        private ButtonBasicText CreateIconButton(int index, OptionButton info)
        {
            ButtonBasicText iconButton = new ButtonBasicText("C_ButtonBasicText_02");
            iconButton.Focusable = true;
            iconButton.SendKeyInsteadExecute = true;

            iconButton.Text = info.DisplayName;
            iconButton.UnitSize = new UnitSize(curOptionButtonInfo.ButtonMaxW, curOptionButtonInfo.ButtonH);
            iconButton.MaximumUnitSize = new UnitSize(curOptionButtonInfo.ButtonMaxW, curOptionButtonInfo.ButtonH);
            iconButton.MinimumUnitSize = new UnitSize(curOptionButtonInfo.ButtonMinW, curOptionButtonInfo.ButtonH);

            // With no icon path the button has text only. The overlay colour preset is set only
            // when an element named "Icon" is found.
            if (!string.IsNullOrEmpty(info.IconPath))
            {
                iconButton.IconResourceURL = info.IconPath;
                ImageBox icon = iconButton.GetElement("Icon") as ImageBox;
                if (icon != null)
                {
                    icon.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
                }
            }

            return iconButton;
        }

        private void RemoveButtons()
        {
            selectHandlers?.Clear();
            focusGainedHandlers?.Clear();
            focusLostHandlers?.Clear();
            // Clears the caller's list object itself, not a copy.
            listButtons.Clear();

            if (buttonList == null)
            {
                ArtLog.I("buttonList is null!");
                return;
            }
            // Slots are set to null rather than removed, and CreateButtons clears them later. Only
            // entries that are ButtonBase get unhooked and disposed.
            for (int i = 0; i < buttonList.Count; i++)
            {
                ButtonBase button = buttonList[i] as ButtonBase;
                if (button != null)
                {
                    button.KeyEvent -= OnButtonKeyEvent;
                    button.FocusGained -= OnButtonFocusGained;
                    button.FocusLost -= OnButtonFocusLost;
                    UIUtil.DisposeAndErase<ButtonBase>(ref button);
                }
                buttonList[i] = null;
            }
        }

        private bool OnButtonKeyEvent(object sender, View.KeyEventArgs args)
        {
            // Key releases return false, so only presses are acted on.
            if (args.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.I("On button key Event. " + args.Key.KeyPressedName);

            string keyName = args.Key.KeyPressedName;
            // In right-to-left layouts the direction is swapped, e.g. pressing Right on the first
            // button is treated as Left at index 0 and is consumed.
            if (UIUtil.IsRTL())
            {
                if (keyName == "Left")
                {
                    keyName = "Right";
                }
                else if (keyName == "Right")
                {
                    keyName = "Left";
                }
            }

            Component button = sender as Component;
            var index = buttonList.FindIndex(x => x == button);
            if (index == -1 || index > buttonList.Count)
            {
                ArtLog.E(string.Format("Invalid index {0}", index));
                return false;
            }
            ArtLog.E(string.Format("find index : {0}", index));

            // Returning true marks Left on the first button and Right on the last as handled, so
            // the key goes no further at either end of the row.
            if (keyName == "Left" && index == 0)
            {
                return true;
            }
            else if (keyName == "Right" && index == (buttonList.Count - 1))
            {
                return true;
            }
            else if (keyName == "Return")
            {
                // The select handler receives the component, its OptionButton and its index. Other
                // keys return false and are left to other handlers.
                selectHandlers[index]?.Invoke(button, listButtons[index], index);
                return true;
            }
            return false;
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            ArtLog.I("On button focus gained Event. " + sender.GetType()?.ToString());

            Component button = sender as Component;
            if (button != null)
            {
                var index = buttonList.FindIndex(x => x == button);
                if (index == -1 || index > buttonList.Count)
                {
                    ArtLog.E(string.Format("Invalid index {0}", index));
                    return;
                }
                // Raises the focused button above its siblings so it draws on top.
                button.RaiseToTop();
                focusGainedHandlers[index]?.Invoke(button, listButtons[index], index);
                // The read-out plays after the button's own focus handler has run.
                if (listButtons[index].AutoPlayTTS)
                {
                    PlayTTS(listButtons[index]);
                }
            }
        }

        private void OnButtonFocusLost(object sender, EventArgs e)
        {
            ArtLog.I("On button focus lost Event. " + sender.GetType()?.ToString());

            Component button = sender as Component;
            if (button != null)
            {
                var index = buttonList.FindIndex(x => x == button);
                if (index == -1 || index > buttonList.Count)
                {
                    ArtLog.E(string.Format("Invalid index {0}", index));
                    return;
                }
                focusLostHandlers[index]?.Invoke(button, listButtons[index], index);
            }
        }

        private void UpdateOptionButtonInfo(OptionButtonInfo buttonInfo)
        {
            // With the same type nothing changes, including LayoutW.
            if (curOptionButtonInfo.ButtonType == buttonInfo.ButtonType)
            {
                return;
            }

            ArtLog.E(string.Format(" Update Type {0} -> {1}", curOptionButtonInfo.ButtonType, buttonInfo.ButtonType));
            curOptionButtonInfo = buttonInfo;

            // Width becomes LayoutW, which is the window width when the info was created,
            // replacing the initial width of 1.
            UnitSize = new UnitSize(curOptionButtonInfo.LayoutW, curOptionButtonInfo.LayoutH);
        }

        private void PlayTTS(OptionButton button)
        {
            ArtLog.I("playtts");
            string ttsStr = string.Empty;
            // The button's own TtsText is used first; otherwise the read-out is DisplayName
            // followed by ", " and a fixed resource text.
            if (!string.IsNullOrEmpty(button.TtsText))
            {
                ttsStr = button.TtsText;
            }
            else
            {
                ttsStr = button.DisplayName + ", " + ArtAppTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            }
            ArtLog.I("ttsStr = " + ttsStr);
            TTSControl.Instance.Play(ttsStr, false);
        }
    }
}
