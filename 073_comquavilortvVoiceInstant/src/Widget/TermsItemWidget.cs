/*
 * Builds one row of a terms list: a text tile showing a term's text, a view-details button beside
 * it and a divider below, sized for a setup page or a popup. The row wraps a BixbyTerm: checking
 * the tile by Return, Execute or AcceptItem writes Checked into its isAgreed, and the If* methods
 * read the term's flags back. The constructor needs a term, because Initialize reads its flags
 * while building the tile. Focus handlers record which child holds focus and speak it through the
 * accessibility TTS calls, and Dispose detaches every handler it added before destroying the
 * views.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using VoiceInstantTextResources;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    public class TermsItemWidget : Component
    {
        //********************* Check UI Component  *********************/
        private TextTileSingleLine textTile;    //check Ui

        private ButtonBasicText button;         //checkbox Ui

        private Divider divider;                //divider Ui

        private Layout itemLayout;              //divide section layout
        private Layout deviderLayout;           //divider layout
        private Layout layout;                  //main layout

        /// <summary>
        /// Chooses every size in Initialize; a value other than SETUP_ITEM or POPUP_ITEM leaves the
        /// layouts without a UnitSize and the text tile unset.
        /// </summary>
        private ETermsItemType itemType;        //setup or popup

        private string mainText;                //Content text
        /// <summary>
        /// Set by callers through Index; nothing in this class reads it.
        /// </summary>
        private int index = 0;                  //register order    

        /// <summary>
        /// Both flags are set true and false by the FocusGained and FocusLost handlers below and
        /// cleared in Dispose; callers only read them.
        /// </summary>
        private bool textTileFocus = false;     //check UI statement
        private bool buttonFocus = false;       //button UI statement

        /// <summary>
        /// Supplies the text SID, detail URL and flags; the row writes isAgreed back into it.
        /// </summary>
        private VoiceInstant.Common.BixbyTerm myBixbyTerm = null;

        public ButtonBasicText Button
        {
            get { return button; }
        }

        public string MainText
        {
            get { return mainText; }
        }

        public TextTileSingleLine Texttile
        {
            get { return textTile; }
        }

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public bool TextTileFocus
        {
            get { return textTileFocus; }
        }

        public bool ButtonFocus
        {
            get { return buttonFocus; }
        }

        public bool IfAccepted()
        {
            return myBixbyTerm.isAgreed;
        }

        public bool IfOptional()
        {
            return myBixbyTerm.isOptional;
        }

        public bool IfNotificationNeeded()
        {
            return myBixbyTerm.isNotificationNeeded;
        }

        /// <summary>
        /// Sets the tile's check state and stores the result in the term, whether or not the
        /// checkbox is shown; does nothing when there is no text tile.
        /// </summary>
        public void AcceptItem(bool bAccept)
        {
            VoiceInstantLogger.E();
            if (textTile)
            {
                textTile.Checked = bAccept;
                myBixbyTerm.isAgreed = textTile.Checked;
            }
        }

        public TermsItemWidget(ETermsItemType itemType, VoiceInstant.Common.BixbyTerm bixbyTerm)
        {
            this.itemType = itemType;

            if(bixbyTerm != null)
            {
                myBixbyTerm = bixbyTerm;
                // The displayed text comes from resolving the term's textSID through the text
                // resources.
                mainText = VoiceInstantTextResources.TextResources.Resources.GetSidText(bixbyTerm.textSID);
                VoiceInstantLogger.E("this.viewDetailURL" + myBixbyTerm.viewDetailURL);
                VoiceInstantLogger.E("this.mainText" + mainText);
            }
            
            Initialize(itemType);
        }

        private void Initialize(ETermsItemType itemType)
        {
            VoiceInstantLogger.E("Initialize");
            // Window width in layout units picks compact or wide sizes below: a width of 135 or
            // less gives a row 112 units wide, and 136 or more gives 189 for a setup row or 137
            // for a popup row.
            int width = DisplayMetrics.Instance.PixelToUnit(Window.Instance.WindowSize.Width);

            // Divide by two segments.
            // At the top, create a layout that integrates the three divider sections.
            //--------------------------------------
            // The part that divided to left and right
            //--------------------------------------
            layout = new Layout(LayoutTypes.Frame);
            layout.LayoutParam.Rearrange = RearrangeRules.Align;
            layout.LayoutParam.Align = Aligns.Right;
            // The item row (height 8) and the divider row (height 1) plus this ItemGap of 1 add up
            // to the 10 units given to this frame.
            layout.LayoutParam.ItemGap = 1;
            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                layout.UnitSize = new UnitSize(width <= 135 ? 112 : 189, 10);
            }
            else
            {
                if (itemType == ETermsItemType.POPUP_ITEM)
                {
                    layout.UnitSize = new UnitSize(width <= 135 ? 112 : 137, 10);
                }
            }
            this.Add(layout);

            // Create a layout that houses the category texts
            itemLayout = new Layout(LayoutTypes.Horizontal);
            itemLayout.LayoutParam.Align = Aligns.Middle;
            itemLayout.LayoutParam.ItemGap = 5;
            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                itemLayout.UnitSize = new UnitSize(width <= 135 ? 112 : 189, 8);
            }
            else
            {
                if (itemType == ETermsItemType.POPUP_ITEM)
                {
                    itemLayout.UnitSize = new UnitSize(width <= 135 ? 112 : 137, 8);
                }
            }
            layout.Add(itemLayout);

            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                // Setup tiles hide their sub text, are focusable and report focus to the shared
                // handlers.
                textTile = new TextTileSingleLine("C_TextTileSingleLine_02", enableUIPlte: true);

                ComponentBase subText1 = textTile.GetElement("SubText1");
                if (subText1 != null)
                {
                    subText1.Hide();
                }

                // The checkbox is shown only for terms that need no notification; for the rest the
                // tile shows text alone and focus speech leaves out the checked state.
                if(myBixbyTerm.isNotificationNeeded == false)
                {
                    textTile.CheckBoxVisibility = true;
                }

                textTile.UnitSize = width <= 135 ? new UnitSize(76, 8) : new UnitSize(123, 8);
                textTile.Focusable = true;
                textTile.FocusGained += TermsItemOnFocusGained;
                textTile.FocusLost += TermsItemOnFocusLost;
            }
            else if (itemType == ETermsItemType.POPUP_ITEM)
            {
                textTile = new TextTileSingleLine("C_TextTileSingleLine_01", enableUIPlte: true);
                textTile.UnitSize = width <= 135 ? new UnitSize(76, 8) : new UnitSize(93, 8);
                // Popup tiles take no focus and get no focus handlers, so in a popup only the
                // button can gain focus and be spoken.
                textTile.Focusable = false;
            }


            // For Align
            TextBox textBox = textTile?.GetElement("MainText") as TextBox;
            if (textBox != null)
            {
                // Main text aligns to Begin when CommonFunc.IsNeedReverse returns true and to End
                // otherwise.
                textBox.HorizontalAlign = VoiceInstant.Common.CommonFunc.IsNeedReverse() ? Tizen.NUI.HorizontalAlignment.Begin : Tizen.NUI.HorizontalAlignment.End;
            }

            //Terms Optional contents
            if (myBixbyTerm.isOptional)
            {
                if (textTile)
                {
                    // Optional terms get the optional label in parentheses placed directly before
                    // the text with no space; this prefixed string is also what the detail popup
                    // and the TTS read.
                    textTile.MainText = "(" + TextResources.Resources.TV_SID_CMS_OPTIONAL + ")" + mainText;
                }
            }
            else
            {
                if (textTile)
                {
                    textTile.MainText = mainText;
                }
            }



            if (textTile)
            {
                textTile.KeyEvent += TextTileKeyEvent;
            }
            if (textTile)
            {
                textTile.Execute += TextTileExecute;
            }
            itemLayout.Add(textTile);


            button = new ButtonBasicText();
            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                button.UnitSize = width <= 135 ? new UnitSize(39, 8) : new UnitSize(45, 8);
            }
            else
            {
                if (itemType == ETermsItemType.POPUP_ITEM)
                {
                    button.UnitSize = width <= 135 ? new UnitSize(31, 8) : new UnitSize(39, 8);
                }
            }
            button.Text = TextResources.Resources.TV_SID_VIEW_DETAILS;
            button.Focusable = true;
            button.KeyEvent += OnKeyEvent;
            button.Execute += OnExecuteEvent;
            button.FocusGained += TermsItemOnFocusGained;
            button.FocusLost += TermsItemOnFocusLost;
            itemLayout.Add(button);

            itemLayout.UpdateLayout();

            // divider
            deviderLayout = new Layout(LayoutTypes.Frame);
            deviderLayout.LayoutParam.Align = Aligns.Middle;

            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                deviderLayout.UnitSize = new UnitSize(width <= 135 ? 112 : 189, 1);
            }
            else
            {
                if (itemType == ETermsItemType.POPUP_ITEM)
                {
                    deviderLayout.UnitSize = new UnitSize(width <= 135 ? 112 : 137, 1);
                }
            }
            layout.Add(deviderLayout);

            divider = new Divider("I_DividerH_Center");
            divider.Name = "Divider";
            if (itemType == ETermsItemType.SETUP_ITEM)
            {
                // A compact setup divider is 108 units inside a 112-unit frame and a wide one 183
                // inside 189; popup dividers match the frame width exactly.
                divider.UnitSize = width <= 135 ? new UnitSize(108, 1) : new UnitSize(183, 1);
            }
            else
            {
                if (itemType == ETermsItemType.POPUP_ITEM)
                {
                    divider.UnitSize = width <= 135 ? new UnitSize(112, 1) : new UnitSize(137, 1);
                }
            }
            deviderLayout.Add(divider);

            deviderLayout.UpdateLayout();
            this.layout.UpdateLayout();
        }

        private bool TextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            VoiceInstantLogger.E();
            TextTileBase textTile = source as TextTileBase;
            if (textTile == null)
            {
                return false;
            }

            // Only key-down is handled, so the matching key-up cannot toggle the box a second
            // time.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            // Check
            if (e.Key.KeyPressedName == "Return")
            {
                // Return flips the check state and mirrors it into the term; returning true
                // consumes the key, while every other key returns false.
                textTile.Checked = !textTile.Checked;
                myBixbyTerm.isAgreed = textTile.Checked;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Always returns false, so Return goes on to the row's key handler; the button's Execute
        /// stands for a pointer's press.
        /// </summary>
        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (source is ButtonBasicText)
                { 
                    if(e.Key.KeyPressedName == "Return")
                    {
                        VoiceInstantLogger.E("show detail popup");
                        // The popup gets the tile's current MainText, optional prefix included,
                        // along with the term's viewDetailURL.
                        PopUp.PopUpController.Instance.ShowTermsDetailPopup("TermsPageViewDetail", textTile.MainText, myBixbyTerm.viewDetailURL);
                    }
                }
            }
            return false;
        }

        private void OnExecuteEvent(object sender, Component.ExecuteEventArgs e)
        {
            // Execute on the button opens the same detail popup as Return in OnKeyEvent.
            PopUp.PopUpController.Instance.ShowTermsDetailPopup("TermsPageViewDetail", textTile.MainText, myBixbyTerm.viewDetailURL);
        }

        private void TextTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Execute on the tile toggles exactly as Return does in TextTileKeyEvent.
            textTile.Checked = !textTile.Checked;
            myBixbyTerm.isAgreed = textTile.Checked;
        }

        protected override void Dispose(DisposeTypes type)
        {
            textTileFocus = false;
            buttonFocus = false;

            // Handlers come off before the views are destroyed, and the child views are destroyed
            // before the layouts that hold them, with the base disposed last.
            button.KeyEvent -= OnKeyEvent;
            button.Execute -= OnExecuteEvent;
            button.FocusGained -= TermsItemOnFocusGained;
            button.FocusLost -= TermsItemOnFocusLost;
            textTile.KeyEvent -= TextTileKeyEvent;
            textTile.Execute -= TextTileExecute;
            textTile.FocusGained -= TermsItemOnFocusGained;
            textTile.FocusLost -= TermsItemOnFocusLost;

            VoiceInstant.Common.CommonFunc.ViewDestroy(ref button);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref textTile);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref divider);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref itemLayout);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref deviderLayout);
            VoiceInstant.Common.CommonFunc.ViewDestroy(ref layout);

            base.Dispose(type);
        }

        public override void UpdateLayout()
        {
            VoiceInstantLogger.E("UpdateLayout");
            base.UpdateLayout();
        }

        public override void OnFocusGained()
        {
            VoiceInstantLogger.E("OnFocusGained");
            // Focus changes on the row itself only refresh the layout; the per-child flags are
            // kept by the handlers below.
            UpdateLayout();

        }

        public override void OnFocusLost()
        {
            VoiceInstantLogger.E("OnFocusLost");
            UpdateLayout();

        }

        private void TermsItemOnFocusLost(object sender, EventArgs e)
        {
            // Only ButtonBasicText and TextTileSingleLine senders change a flag; any other sender
            // is ignored.
            if (sender is ButtonBasicText)
            {
                VoiceInstantLogger.E("ButtonBasicText FocusLost");
                buttonFocus = false;
            }
            else if (sender is TextTileSingleLine)
            {
                VoiceInstantLogger.E("TextTileSingleLine FocusLost");
                textTileFocus = false;
            }
        }

        private void TermsItemOnFocusGained(object sender, EventArgs e)
        {
            if (sender is ButtonBasicText)
            {
                VoiceInstantLogger.E("ButtonBasicText FocusGained");
                buttonFocus = true;
                // Each spoken phrase is built the same way: InitTTSString starts it, AddTTSString
                // appends parts, PlayTTS speaks it.
                VoiceInstant.Control.AccessibilityControl.InitTTSString();
                // The button is spoken through the COM_SID_MIX_BUTTON format string filled with
                // the button's text.
                VoiceInstant.Control.AccessibilityControl.AddTTSString(string.Format(TextResources.Resources.COM_SID_MIX_BUTTON, button.Text));
                VoiceInstant.Control.AccessibilityControl.PlayTTS();
            }
            else if (sender is TextTileSingleLine)
            {
                VoiceInstantLogger.E("TextTileSingleLine FocusGained");
                textTileFocus = true;
                VoiceInstant.Control.AccessibilityControl.InitTTSString();
                VoiceInstant.Control.AccessibilityControl.AddTTSString(textTile.MainText);

                // Checked or unchecked follows the text only when the checkbox is shown, that is,
                // for setup rows whose term needs no notification.
                if (textTile.CheckBoxVisibility == true)
                {
                    if (textTile.Checked)
                    {
                        VoiceInstant.Control.AccessibilityControl.AddTTSString(TextResources.Resources.COM_TV_SID_CHECKED);
                    }
                    else
                    {
                        VoiceInstant.Control.AccessibilityControl.AddTTSString(TextResources.Resources.COM_TV_SID_UNCHECKED);
                    }
                }
                VoiceInstant.Control.AccessibilityControl.PlayTTS();
            }
        }
    }
}
