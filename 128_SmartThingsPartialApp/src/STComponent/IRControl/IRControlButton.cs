/*
 * Builds one column of IR remote buttons for a single device. Prepare stores the registration
 * flag, device id and two IrCommand values, picks a layout mode, and builds a fixed-size layout of
 * icon buttons and captions that GetView returns. Pressing Return on a button publishes the device
 * id and that button's command on FrwkManager's BlastIRRequested stream. It then gives focus back
 * to the view that was focused before. SetFocus and MakeUnfocusable let a containing panel move
 * focus across the buttons; Prepare must run before any of these, since it creates the layout and
 * the buttons.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.GarvaVel;
using Tizen.TV.UIFW;
using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.SmartThingsCore;

using SmartThingsPartialApp.SmartThingsCore.Event;
using SmartThingsPartialApp.Utility;
using SmartThingsAppResources.TextResources;

namespace SmartThingsPartialApp.STComponent.IRControl
{
    class IRControlButton
    {
        /// <summary>
        /// Shown again, with prevFocusedView refocused, after a command is sent; both are set by
        /// the constructor and never changed here.
        /// </summary>
        View focusParentView;
        View prevFocusedView;
        Layout baseLayout = null;
        IrCommand topCmd;
        IrCommand bottomCmd;
        ButtonBasicIcon firstButton = null;
        ButtonBasicIcon secondButton = null;
        string deviceId = "";
        /// <summary>
        /// Derived in Prepare. Mode 2 is the only one with two buttons that each have their own
        /// caption.
        /// </summary>
        public int iType = 0; //0: single button - single layout, 1: dual button - dual layout, 2: single button - dual layout
        /// <summary>
        /// Copied into each button's Focusable, so an unregistered device starts with no focusable
        /// buttons until SetFocus turns one on.
        /// </summary>
        bool IsRegistered;

        public IRControlButton(View focusedParent, View currentFocusedView)
        {
            focusParentView = focusedParent;
            prevFocusedView = currentFocusedView;
        }

        public void Prepare(bool _IsRegistered, string devID, IrCommand firstCmd, IrCommand secondCmd, bool dual = true)
        {
            IsRegistered = _IsRegistered;
            deviceId = devID;
            topCmd = firstCmd;
            bottomCmd = secondCmd;
            // Worked cases: (POWER, ICE, dual false) gives 0, (POWER, ETC, false) gives 2, and
            // (PLUS, MINUS, true) gives 1 whatever the second command is. ICE is used here to mean
            // no second button.
            iType = dual ? 1 : secondCmd == IrCommand.ICE ? 0 : 2;
            Create();
        }

        void Create()
        {
            // The height of 44 is filled exactly. In mode 1 it is button 11 + caption 20 + button
            // 11, plus 1 top and 1 bottom padding. In mode 2 it is 11 + 7 + gap 6 + 11 + 7, plus
            // the same 2.
            baseLayout = new Layout(LayoutTypes.LinearLayout) { UnitSize = new UnitSize(13, 44) };
            baseLayout.LayoutParam.Align = Aligns.Top;
            baseLayout.LayoutParam.ItemGap = 0;
            baseLayout.LayoutParam.Padding = new Padding() { Left = 0, Top = 1, Bottom = 1, Right = 0 };

            // Only the dual layout gets the shared button-set background; the other modes have
            // none.
            if (iType == 1) {
                baseLayout.BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_btnset_bg.png");
            }

            // The first button is created in every mode, so firstButton is non-null once Prepare
            // has run.
            firstButton = CreateActionButton(topCmd);

            if (iType == 1) // dual button-layout
            {
                // Added between the two buttons, so a single caption taken from the top command
                // sits in the middle of the pair.
                CreateDualTextBox(topCmd, bottomCmd);
                secondButton = CreateActionButton(bottomCmd);
            }
            else // single layout showing single or pair button
            {
                // Mode 0 has one button and its caption; secondButton stays null.
                if (bottomCmd == IrCommand.ICE)
                {
                    CreateSingleTextBox(topCmd);
                }
                else
                {
                    // Mode 2 follows each button with its own caption and puts a 6-unit spacer
                    // between the two pairs.
                    CreateSingleTextBox(topCmd);
                    CreateGap(6);
                    secondButton = CreateActionButton(bottomCmd);
                    CreateSingleTextBox(bottomCmd);
                }
            }
        }
        /// <summary>
        /// Adds the button to baseLayout as a side effect, so call order sets the on-screen order.
        /// The caption is stored in Name, which GetService later returns.
        /// </summary>
        ButtonBasicIcon CreateActionButton(IrCommand topCmd)
        {
            ButtonBasicIcon actionButton = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = GetServiceText(topCmd)
            };
            actionButton.UnitSize = new UnitSize(11, 11);
            actionButton.BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("st_ir_btnbg_n.png");
            actionButton.IconSize = new UnitSize(7, 7);
            actionButton.IconResourceURL = GetServiceIcon(topCmd);
            actionButton.Focusable = IsRegistered;
            actionButton.KeyEvent += ActionBtn_KeyEvent;
            baseLayout.Add(actionButton);
            return actionButton;
        }

        private bool ActionBtn_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only the key-down of Return sends a command; releases and other keys return false so
            // other handlers can take them.
            if (e.Key.KeyPressedName == "Return" && e.Key.State == Key.StateType.Down)
            {
                string btnName = (source as ButtonBasicIcon)?.Name;
                Logger.Info("ir btn click: " + btnName);
                // The command is chosen by which button object was pressed, so commands that share
                // a caption, as PLUS/MINUS or UP/DOWN do, still send their own command.
                if (source == firstButton)
                {
                    FrwkManager.GetInstance().BlastIRRequested.OnNext(new Interaction<(string, IrCommand)>((deviceId, topCmd)));
                }
                else
                {
                    // Any source other than firstButton sends bottomCmd. In mode 0 only the first
                    // button exists.
                    FrwkManager.GetInstance().BlastIRRequested.OnNext(new Interaction<(string, IrCommand)>((deviceId, bottomCmd)));
                }
                // With no earlier focused view, focus and visibility are left as they are.
                if (prevFocusedView != null)
                {
                    focusParentView.Show();
                    FocusManager.Instance.SetCurrentFocusView(prevFocusedView);
                }

                // Returning true marks the key as consumed.
                return true;
            }

            return false;
        }

        void CreateGap(int gap)
        {
            // An empty layout used only as vertical spacing of the given height.
            Layout spaceGap = new Layout(LayoutTypes.LinearLayout) { UnitSize = new UnitSize(11, gap) };

            baseLayout.Add(spaceGap);
        }
        void CreateSingleTextBox(IrCommand topCmd)
        {
            // A 7-unit caption placed right under its button in the single layouts.
            TextBox btnDesc = new TextBox("C_TextBoxSingleLine_01") { Text = GetServiceText(topCmd) };
            btnDesc.UnitSize = new UnitSize(13, 7);
            btnDesc.PointSize = Constant.T24;
            btnDesc.TextWeight = "QuavilorOneUI_400";
            btnDesc.HorizontalAlign = HorizontalAlignment.Center;
            btnDesc.VerticalAlign = VerticalAlignment.Center;
            btnDesc.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            baseLayout.Add(btnDesc);
        }

        void CreateDualTextBox(IrCommand topCmd, IrCommand bottomCmd)
        {
            TextBox btnDesc = new TextBox("C_TextBoxSingleLine_01") { Text = GetServiceText(topCmd) };
            // Height 20 fills the space between the two 11-unit buttons of the dual layout.
            btnDesc.UnitSize = new UnitSize(13, 20);
            btnDesc.TextWeight = "QuavilorOneUI_400";
            btnDesc.PointSize = Constant.T24;
            btnDesc.HorizontalAlign = HorizontalAlignment.Center;
            btnDesc.VerticalAlign = VerticalAlignment.Center;
            btnDesc.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
            baseLayout.Add(btnDesc);
        }
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the caption of the requested button, or null when that button was not created,
        /// as with the second button in mode 0.
        /// </summary>
        public string GetService(bool first)
        {
            return first ? firstButton?.Name : secondButton?.Name;
        }

        /// <summary>
        /// Makes the requested button focusable and gives it focus; asking for a button that does
        /// not exist does nothing. Choosing the second also clears Focusable on the first, so only
        /// the second of the pair stays focusable.
        /// </summary>
        public void SetFocus(bool first)
        {
            if (first && firstButton != null)
            {
                firstButton.Focusable = true;
                FocusManager.Instance.SetCurrentFocusView(firstButton);
            }
            else if (!first && secondButton != null)
            {
                firstButton.Focusable = false;
                secondButton.Focusable = true;
                FocusManager.Instance.SetCurrentFocusView(secondButton);
            }
        }

        /// <summary>
        /// Relies on Prepare having created firstButton; secondButton is checked because mode 0 has
        /// none.
        /// </summary>
        public void MakeUnfocusable()
        {
            firstButton.Focusable = false;
            if (secondButton != null)
            {
                secondButton.Focusable = false;
            }
        }
        /// <summary>
        /// ON and OFF reuse the power icon. Every command without its own case here, such as ETC,
        /// FAN_UP, CAJAN_START_STOP or ICE, gets the toggle icon.
        /// </summary>
        string GetServiceIcon(IrCommand irCmd)
        {
            return GlobalImageResourceManager.GetImageResourcePath(irCmd switch
            {
                IrCommand.POWER => "st_ir_icon_power.svg",
                IrCommand.PLUS => "st_ir_icon_plus.svg",
                IrCommand.MINUS => "st_ir_icon_minus.svg",
                IrCommand.UP => "st_ir_icon_up.svg",
                IrCommand.DOWN => "st_ir_icon_down.svg",
                IrCommand.ON => "st_ir_icon_power.svg",
                IrCommand.OFF => "st_ir_icon_power.svg",
                _ => "st_ir_icon_toggle.svg",
            });
        }

        /// <summary>
        /// Commands without a case, ICE among them, give an empty caption. PLUS and MINUS share the
        /// temperature caption, and FAN_UP, UP and DOWN share the wind caption.
        /// </summary>
        string GetServiceText(IrCommand irCmd)
        {
            string strName = "";

            switch (irCmd)
            {
                case IrCommand.POWER:
                    strName = Resources.SID_POWER;
                    break;
                case IrCommand.ON:
                    // The ON and OFF captions are the power text with the on or off text appended,
                    // with no separator.
                    strName = Resources.SID_POWER + Resources.COM_SID_ON ;
                    break;
                case IrCommand.OFF:
                    strName = Resources.SID_POWER + Resources.COM_SID_OFF;
                    break;
                case IrCommand.MINUS:
                case IrCommand.PLUS:
                    strName = Resources.LFD_TXT_TEMPERATURE;
                    break;
                case IrCommand.FAN_UP:
                case IrCommand.UP:
                case IrCommand.DOWN:
                    strName = Resources.COM_BDP_SID_WEATHER_INFO_WIND_KR_BARAM;
                    break;
                case IrCommand.ETC:
                    strName = Resources.SID_MODE;
                    break;
                case IrCommand.CAJAN_START_STOP:
                    strName = Resources.TV_SID_DEVICEGRAPH_CAJAN_START_STOP;
                    break;
            }

            return strName;
        }

        /// <summary>
        /// Null until Prepare has run.
        /// </summary>
        public Layout GetView()
        {
            return baseLayout;
        }
    }
}
