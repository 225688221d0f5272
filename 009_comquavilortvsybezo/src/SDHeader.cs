/*
 * Builds the top header of the screen. On touch-enabled devices it adds a previous button in the
 * main icon slot and an exit button in the component area, each with a tooltip whose arrow side
 * follows the UI direction. Both buttons share one set of focus, key and execute handlers, which
 * tell the buttons apart by comparing the sender with the stored fields. CreateHeader must run
 * before the button creators and before TouchButtonEnable or TouchButtonDisable, because all of
 * them dereference header. Previous and Back exit the application, while the exit button sends a
 * virtual Exit key instead.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.Application.Utility;


namespace com.quavilor.tv.sybezo
{
    class SDHeader
    {
        private Program program = null;

        private ButtonBasicIcon previousButton = null;
        private ButtonBasicIcon exitButton = null;
        private Tooltip previousTooltip = null;
        private Tooltip exitTooltip = null;
        private Layout previousLayout = null;
        private Layout headerAdditionalAreaLayout = null;
        private Layout headerParam = null;
        /// <summary>
        /// A named virtual key sender that the exit button uses to inject an Exit key-down, rather
        /// than calling program.Exit.
        /// </summary>
        VirtualKey virtualKey = null;
        public ButtonBasicIcon PreviousButton {
            get {
                return this.previousButton;
            }
        }
        
        private Header header = null;

        public SDHeader(Program program)
        {
            this.program = program;
            virtualKey = new VirtualKey("SybeZoKey");
        }

        /// <summary>
        /// Creates both buttons if either one is missing. It then re-adds previousLayout to the
        /// MainIcon element, restores the icon, shows the exit button and moves focus to the
        /// previous button. TouchButtonDisable undoes these steps, but keeps the button objects for
        /// reuse.
        /// </summary>
        public void TouchButtonEnable()
        {
            if (exitButton == null || previousButton == null)
            {
                CreatePreviousButton();
                CreateExitButton();
            }

            header.GetElement("MainIcon").Add(previousLayout);
            header.MainIcon = ResourceSybeZo.GetImageResource("10_10.png");

            exitButton.Show();

            FocusManager.Instance.SetCurrentFocusView(previousButton);
            header.UpdateLayout();
        }

        public void TouchButtonDisable()
        {
            Logger.Error("TouchButtonDisable");
            if (exitButton != null && previousButton != null)
            {
                Logger.Error("TouchButtonDisable44");
                exitButton.Hide();
                header.GetElement("MainIcon").Remove(previousLayout);
                // Clearing MainIcon removes the icon that CreatePreviousButton set. The buttons
                // stay in their fields, so a later TouchButtonEnable takes the no-create path.
                header.MainIcon = "";
            }
            header.UpdateLayout();
            Logger.Error("TouchButtonDisable end");
        }

        public void CreateHeader(ref Template template)
        {
            header = new Header(themeID: "C_Header_01")
            {
                Text = Text.Resources.APPNAME_GUIDE_BODY_QUAVILOR_DEX,
                UnitSizeHeight = 16,
                ExpandBgWidthToUIArea = true,
                BackgroundColor = Color.Transparent
            };

            header.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            // Buttons are built here only when touch is already enabled at startup. Otherwise they
            // are created by the first TouchButtonEnable call.
            if (SystemConfigUtil.Instance.IsTouchEnabled() == true)
            {
                CreatePreviousButton();
                CreateExitButton();
            }
            template.AddItem("TOP", header);
        }
        /// <summary>
        /// Builds a 9x9 icon button wired to the shared handlers, plus a multi-line tooltip
        /// labelled with toolTipSID. The isPrevious flag only chooses the tooltip's arrow side in
        /// ToolTipAttach. The out parameters let callers store the results directly in their
        /// fields.
        /// </summary>
        public void CreateButton(out ButtonBasicIcon button, out Tooltip toolTip, string resourcePath, string toolTipSID, bool isPrevious = false)
        {
            button = new ButtonBasicIcon(themeID: "C_ButtonBasicIcon_01")
            {
                UnitSize = new UnitSize(9, 9),
                IconResourceURL = resourcePath,
                Focusable = true
            };
            button.FocusGained += ViewFocusGained;
            button.FocusLost += ViewFocusLost;
            button.KeyEvent += BtnOnKeyEvent;
            button.Execute += BtnExecute;

            toolTip = new Tooltip(themeID: "C_TooltipMultiLine_02", label: toolTipSID);
            // This subscription lets the tooltip be reattached with a mirrored arrow when the UI
            // direction changes at runtime.
            toolTip.UIDirectionChangedEvent += TooltipUIDirectionChangedEvent;
            toolTip.MultiLineMaxWidth = 95;

            (toolTip.GetElement("Label") as TextBox).AutoHorizontalAlignmentEnabled = true;
            ToolTipAttach(button, toolTip, isPrevious);

            button.UpdateLayout();
        }
        public void CreatePreviousButton()
        {
            header.MainIcon = ResourceSybeZo.GetImageResource("10_10.png");
            
            previousLayout = new Layout(LayoutTypes.HBoxLayout)
            {
                UnitSize = new UnitSize(9, 11),
                BackgroundColor = Color.Transparent,
                Name = "previousLayout"
            };
            previousLayout.LayoutParam.Align = Aligns.Center;
            // The MainIcon element hosts previousLayout. GetElement is null-conditional here, so a
            // header without that element simply skips the add.
            header.GetElement("MainIcon")?.Add(previousLayout);

            CreateButton(
                out previousButton, out previousTooltip,
                ResourceSybeZo.GetImageResource("ic_touch_previous.svg"), Text.Resources.COM_SID_PREVIOUS,
                true);

            previousLayout.Add(previousButton);
            previousLayout.UpdateLayout();
        }

        public void CreateExitButton()
        {
            headerAdditionalAreaLayout = new Layout(LayoutTypes.VBoxLayout)
            {
                Name = "headerAdditionalAreaLayout",
                UnitSizeHeight = 16
            };

            headerAdditionalAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            headerAdditionalAreaLayout.BackgroundColor = Color.Transparent;
            // The 43x16 component area receives the additional-area column only when it exists.
            // headerParam and the exit button are still built even if the column is never
            // attached.
            if (header.ComponentArea != null)
            {
                header.ComponentArea.UnitSize = new UnitSize(43, 16);
                header.ComponentArea.Add(headerAdditionalAreaLayout);
            }
            
            headerParam = new Layout(LayoutTypes.HBoxLayout)
            {
                Name = "headerParam",
                UnitSizeHeight = 16,
                BackgroundColor = Color.Transparent,
                Focusable = true
            };

            headerParam.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            headerParam.LayoutParam.Weight = 1;
            // Filling the width with weight 1 and right alignment pushes the exit button to the
            // far edge of the component area.
            headerParam.LayoutParam.Align = Aligns.Right;
            headerParam.LayoutParam.Padding.Left = 0;
            headerAdditionalAreaLayout.Add(headerParam);
            
            CreateButton(
                out exitButton, out exitTooltip,
                ResourceSybeZo.GetImageResource("ic_touch_close.svg"), Text.Resources.COM_SID_CLOSE
                ,false);

            headerParam.Add(exitButton);
            headerParam.UpdateLayout();
            headerAdditionalAreaLayout.UpdateLayout();
        }
        /// <summary>
        /// Arrow sides are mirrored between the two buttons and between directions. In
        /// left-to-right the previous tooltip points Left and the exit tooltip points Right, and
        /// right-to-left swaps both. Any other UIDirection value attaches nothing.
        /// </summary>
        private void ToolTipAttach(ButtonBasicIcon button, Tooltip tooltip, bool isPrevious = false)
        {
            if (SystemProperty.Instance.UIDirection == UIDirection.LeftToRight)
            {
                button?.AttachTooltip(tooltip, isPrevious ? Tooltip.ArrowImagePosition.Left : Tooltip.ArrowImagePosition.Right);
            }
            else if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                button?.AttachTooltip(tooltip, isPrevious ? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Left);
            }
        }
        private void TooltipUIDirectionChangedEvent(object sender, FluxView.DirectionChangedEventArgs e)
        {
            if (sender is Tooltip sender_tooltip && sender_tooltip != null)
            {
                Logger.Debug(string.Format("sender : {0}, UIDirection : {1}",
                    sender_tooltip.Name, SystemProperty.Instance.UIDirection));
                // Any tooltip other than previousTooltip is treated as the exit tooltip. The old
                // attachment is removed first, so the arrow side is worked out again from the
                // current direction.
                var button = (sender_tooltip == previousTooltip) ? previousButton : exitButton;
                button?.DettachTooltip(sender_tooltip);
                bool isPrevious = false;
                if(null!=button)
                {
                    isPrevious = button.Equals(previousButton);
                }
                ToolTipAttach(button, sender_tooltip, isPrevious);
            }
        }
        /// <summary>
        /// The Execute path sends an Exit key-down through virtualKey for the exit button, but ends
        /// the app directly with program.Exit for the previous button.
        /// </summary>
        private void BtnExecute(object sender, Component.ExecuteEventArgs e)
        {
            if (sender != null)
            {
                if (exitButton != null && sender.Equals(exitButton))
                {
                    virtualKey.Send(KeyCode.KeyExit, ActionType.Down);
                }
                else if (previousButton != null && sender.Equals(previousButton))
                {
                    program.Exit();
                }
            }
        }
        /// <summary>
        /// Return behaves like BtnExecute for each button, and Back exits from either button. Left
        /// and Right hand off to MoveFocus and return its result, and every other key-down is still
        /// marked as handled.
        /// </summary>
        private bool BtnOnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key != null && source != null)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    Logger.Debug("SDHeader : " + e.Key.KeyPressedName + " is pressed");
                    switch (e.Key.KeyPressedName)
                    {
                        case "Return":
                            if (source.Equals(exitButton))
                            {
                                virtualKey.Send(KeyCode.KeyExit, ActionType.Down);
                            }
                            else if (source.Equals(previousButton))
                            {
                                program.Exit();
                            }
                            break;
                        case "XF86Back":
                            program.Exit();
                            break;
                        case "Left":
                            return MoveFocus(source as ButtonBasicIcon);
                        case "Right":
                            return MoveFocus(source as ButtonBasicIcon, false);
                        default:
                            break;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Moves focus between the two header buttons by visual side. From previous, Right in
        /// left-to-right (or Left in right-to-left) goes to exit, and from exit the opposite keys
        /// go back to previous. Example: in left-to-right, pressing Right on the previous button
        /// focuses exitButton. Every path returns true, so arrow keys are always reported as
        /// handled.
        /// </summary>
        private bool MoveFocus(ButtonBasicIcon lastButton, bool isLeft = true)
        {
            bool isAccept = true;
            if (lastButton == null)
            {
                return true;
            }

            if (lastButton.Equals(previousButton))
            {
                if ((isLeft && SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                    || (!isLeft && SystemProperty.Instance.UIDirection == UIDirection.LeftToRight))
                {
                    if (SystemConfigUtil.Instance.IsTouchEnabled() == true && exitButton != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(exitButton);
                        isAccept = true;
                    }
                }
            }
            else if (lastButton.Equals(exitButton))
            {
                if ((isLeft && SystemProperty.Instance.UIDirection == UIDirection.LeftToRight)
                    || (!isLeft && SystemProperty.Instance.UIDirection == UIDirection.RightToLeft))
                {
                    if (SystemConfigUtil.Instance.IsTouchEnabled() == true && previousButton != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(previousButton);
                        isAccept = true;
                    }
                }
            }
            return isAccept;
        }
        private void ViewFocusLost(object sender, EventArgs e)
        {
            Logger.Info("[dev]ViewFocusLost ");
        }
        /// <summary>
        /// Speaks the focused button's tooltip label followed by the button word, so the label also
        /// serves as the spoken name.
        /// </summary>
        private void ViewFocusGained(object sender, EventArgs e)
        {
            Logger.Debug("ViewFocusGained ");
            var btn = sender as ButtonBasicIcon;
            if (btn != null)
            {

                if (previousButton != null && btn.Equals(previousButton))
                {
                    TTSController.PlayTTS(previousTooltip.Label+" "+Text.Resources.COM_TV_SID_BUTTON);
                }
                else if (exitButton != null && btn.Equals(exitButton))
                {
                    TTSController.PlayTTS(exitTooltip.Label+" "+Text.Resources.COM_TV_SID_BUTTON);
                }
            }
            Logger.Debug("ViewFocusGained end");
        }
        /// <summary>
        /// Only the previous button is targeted, so nothing happens when the buttons were never
        /// created.
        /// </summary>
        public void SetFocusHeaderButton()
        {
            if (previousButton != null)
            {
                FocusManager.Instance.SetCurrentFocusView(previousButton);
            }
        }
    }
}
