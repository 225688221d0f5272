/*
 * Builds a bottom popup message box on the shared popup parent from a parameter object. The
 * constructor stores the parameters and renders at once: first a full-size transparent layout is
 * added to the popup parent, then the popup is created inside it and filled from the parameters.
 * The parent is then updated and raised to the top. ShowView shows the background layout, and
 * HideView passes both the popup and the layout to ComponentDispose.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Multimedia.ContentService;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.MyContents
{
    #region CLASS : MCMessageBox
    /// <summary>
    /// Class     : MCMessageBox  <br/>
    /// Role      : Message Box's Body View.  
    /// </summary>
    public class MCMessageBox
    {
        #region Enum Definitions
        /// <summary>
        /// The values 0 to 2 match the zero-based indices that SetButtonText and FocusedButtonIndex
        /// take.
        /// </summary>
        public enum FocusedButton
        {
            FirstButton,
            SecondButton,
            ThirdButton
        }

        /// <summary>
        /// These values are cast straight to the popup's ButtonCount, so TwoButton asks for 2
        /// buttons.
        /// </summary>
        public enum MessageBoxStyle
        {
            OneButton = 1,
            TwoButton = 2,
            ThreeButton = 3
        }
        #endregion End of Enum Definition

        #region Class Variables
        public PopupBottom msgBoxPopup = null;
        public Layout bgLayout = null;
        /// <summary>
        /// Set only by the constructor; a null argument throws on the first log line in
        /// RenderMessageBox.
        /// </summary>
        private MessageBoxParam para = null;
        #endregion End of Class Variables

        public class MessageBoxParam
        {
            public MessageBoxStyle msgStyle;
            public string title = null;
            public string contentText = null;
            public string button1Text = null;
            public string button2Text = null;
            public string button3Text = null;
            public int defaultfocus = 0;
            public object itemObj = null;

            /// <summary>
            /// defaultfocus stays 0, which is the first button.
            /// </summary>
            public MessageBoxParam()
            {
                title = "Information";
                button1Text = "test";
                button2Text = null;
                button3Text = null;
            }
        }

        public MCMessageBox(MessageBoxParam msgParam)
        {
            MCLogger.Log("IN");
            this.para = msgParam;

            // Rendering happens here, so the popup is already attached to the parent before
            // ShowView is called.
            RenderMessageBox();
        }

        private void RenderMessageBox()
        {
            MCLogger.Log("this.contentText = [" + para.contentText + "]");
            // This must run first, because RenderMsgBoxView adds the popup to bgLayout.
            RenderBgView();
            RenderMsgBoxView();

            //update
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            // Raising the parent keeps the message box drawn above the parent's siblings.
            MCLayoutControl.GetPopupParent().RaiseToTop();
            MCLogger.Log("end");
        }

        public void ShowView()
        {
            if (this.bgLayout != null)
            {
                this.bgLayout.Show();
            }
        }

        public void HideView()
        {
            MCLogger.Log();

            MCUtility.GetInstance().ComponentDispose(this.msgBoxPopup);
            MCUtility.GetInstance().ComponentDispose(this.bgLayout);
        }

        private void RenderBgView()
        {
            MCLogger.Log();

            this.bgLayout = new Layout(LayoutTypes.DEFAULT);
            this.bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.bgLayout.LayoutParam.Align = Aligns.CENTER;
            this.bgLayout.Name = "messageBoxLayout";
            // The fill-to-parent layer covers the parent area with no visible tint.
            this.bgLayout.BackgroundColor = Color.Transparent;
            MCLayoutControl.GetPopupParent().Add(this.bgLayout);
        }

       
        private void RenderMsgBoxView()
        {
            msgBoxPopup = new PopupBottom("P_PopupBasicBottom_01");
            msgBoxPopup.UnitSize = new UnitSize(MCOSDDefines.POPUP_BASIC_BOTTOM_W, MCOSDDefines.POPUP_BASIC_BOTTOM_COMMON_H);
            msgBoxPopup.Name = "MessageBoxPopup";
            bgLayout.Add(msgBoxPopup);

            MCLogger.Log("this.para : [" + para.ToString() + "]");
            MCLogger.Log("this.para.title : [" + para.title + "]");
            msgBoxPopup.TitleText = para.title;
            msgBoxPopup.MessageText = para.contentText;

            // For example, ThreeButton casts to 3, which enables buttons 0, 1 and 2.
            msgBoxPopup.ButtonCount = (int)para.msgStyle;

            // Only non-empty texts are set, so a null or empty text leaves that button's label
            // unchanged.
            if (para.button1Text != null && para.button1Text.Length > 0)
            {
                MCLogger.Log("button1Text:" + para.button1Text);
                msgBoxPopup.SetButtonText(0, para.button1Text);
            }

            if (para.button2Text != null && para.button2Text.Length > 0)
            {
                MCLogger.Log("button2Text:" + para.button2Text);
                msgBoxPopup.SetButtonText(1, para.button2Text);
            }

            if (para.button3Text != null && para.button3Text.Length > 0)
            {
                MCLogger.Log("button3Text:" + para.button3Text);
                msgBoxPopup.SetButtonText(2, para.button3Text);
            }

            MCLogger.Log(" FocusedButtonIndex :" + para.defaultfocus.ToString());
            // This index is zero-based, like the indices used by SetButtonText above.
            msgBoxPopup.FocusedButtonIndex = para.defaultfocus;
        }
    }
    #endregion
}
