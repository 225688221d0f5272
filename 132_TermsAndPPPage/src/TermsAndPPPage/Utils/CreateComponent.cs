/*
 * Static factory helpers build styled widgets with fixed style ids and sizes: a bottom popup, text
 * boxes, text buttons, scrollable text areas, a label and an agree checkbox. Each builder creates
 * a new widget, sets its properties and calls UpdateLayout before returning it, so callers get a
 * widget that is already laid out. Two helpers change objects they are given. InitPopupBottom adds
 * the popup to the supplied layout, and InitScrollBar reconfigures an existing scroll bar for a
 * page count. The class holds no state of its own.
 */
using System.Collections.Generic;
using CSAccount.Common_Util;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using MyAccountTextResources;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;

namespace TermsAndPPPage.Utils
{
    public class CreateComponent
    {
        /// <summary>
        /// Builds a 161x97 popup with the given title, adds it to bgViewLayout and refreshes that
        /// layout so the popup is placed before it is returned.
        /// </summary>
        public static PopupBottom InitPopupBottom(string titleText, Layout bgViewLayout, int buttonCount = 1)
        {
            SSOLogger.Info("initPopupBottom start!!!");

            if (bgViewLayout == null)
            {
                SSOLogger.Info("bgViewLayout is NULL");
            }
            
            WidgetSize unitsize = new WidgetSize(161, 97);
            SSOPopupBottom popupBottom = new SSOPopupBottom("P_PopupLargeBottom_01")
            {
                WidgetSize = unitsize
            };

            popupBottom.TitleText = titleText;
            popupBottom.Focusable = true;
            SSOPopupBottom sspopupBottom = popupBottom;
            sspopupBottom.UpdateLayout();

            bgViewLayout.Add(sspopupBottom);
            bgViewLayout.UpdateLayout();
            
            SSOLogger.Info("initPopupBottom end!!!");
            return sspopupBottom;
        }
        /// <summary>
        /// Setting both WidgetSize and MaxWidgetSize to unitSize keeps the single-line box from
        /// growing past its cell. Text is left-aligned and vertically centred.
        /// </summary>
        public static SSOTextBox CreateTextBox(string text, WidgetSize unitSize, int pointSize = 30)
        {
            SSOLogger.Info("CreateTextBox!!!");
            SSOTextBox textBox = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                Focusable = false,
                WidgetSize = unitSize,
                MaxWidgetSize = unitSize,
                PointSize = pointSize,
                Text = text,
                TextWeight = "QuavilorOneUI_400",
                TextColorPreset = "CP_Info190",
                CellHorizontalAlignment = HorizontalAlignmentType.Left,
                CellVerticalAlignment = VerticalAlignmentType.Center
            };
            textBox.UpdateLayout();

            return textBox;
        }

        /// <summary>
        /// The 40x10 size is also the maximum. Width then fills the parent while height stays
        /// fixed, and the transparent background leaves only the style's text visible.
        /// </summary>
        public static SSOButtonText CreateCloseButton(string buttonName)
        {
            SSOLogger.Info("createCloseButton!!!");
            SSOButtonText button = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Focusable = true,
                WidgetSize = new WidgetSize(40, 10),
                MaxWidgetSize = new WidgetSize(40, 10)
            };

            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            button.Text = buttonName;
            button.BackgroundColor = new Color(0, 0, 0, 0);

            button.UpdateLayout();

            return button;
        }


        /// <summary>
        /// Unlike CreateButtonTextNoPos, no MaxWidgetSize is set here, so the button is not capped
        /// at unitSize.
        /// </summary>
        public static SSOButtonText CreateButtonText(string buttonName, WidgetSize unitSize)
        {
            SSOLogger.Info("createButtonText!!!");
            SSOButtonText button = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Focusable = true,
                WidgetSize = unitSize,
            };

            button.Text = buttonName;
            button.BackgroundColor = new Color(0, 0, 0, 0);

            button.UpdateLayout();

            return button;
        }

        public static SSOButtonText CreateButtonTextNoPos(string buttonName, WidgetSize unitSize)
        {
            SSOLogger.Info("createButtonText!!!");
            SSOButtonText button = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                Focusable = true,
                WidgetSize = unitSize,
                MaxWidgetSize = unitSize
            };

            button.Text = buttonName;
            button.BackgroundColor = new Color(0, 0, 0, 0);

            button.UpdateLayout();

            return button;
        }

        /// <summary>
        /// The area is 149x60 at most, can shrink to 109 wide, and scrolls as a scroll view. The
        /// inner text element, when present, becomes multi-line at size T24.
        /// </summary>
        public static TextArea CreateTextArea(string parseHTMLData)
        {
            SSOLogger.Info("CreateTextAreaType1!!!");
            SSOTextArea textArea = new SSOTextArea("C_TextArea_02")
            {
                Focusable = false,
                WidgetSize = new WidgetSize(149, 60),
                Text = parseHTMLData,
                MaxWidgetSize = new WidgetSize(149, 60),
                MinWidgetSize = new WidgetSize(109, 60),

                // For scroll mode.
                ScrollType = TextArea.ScrollTypes.ScrollViewType,
            };

            TextBox textElement = textArea.GetTextElement();
            if (textElement != null)
            {
                textElement.MultiLine = true;
                textElement.PointSize = Constant.T24;
            }

            textArea.UpdateLayout();

            return textArea;
        }

        /// <summary>
        /// Same sizes and scroll mode as CreateTextArea, but they are set after construction and
        /// the point size is left to the style.
        /// </summary>
        public static TextArea CreateTextAreaType1(string parseHTMLData)
        {
            SSOLogger.Info("CreateTextAreaType1!!!");
            SSOTextArea textArea = new SSOTextArea("C_TextArea_02")
            {
                Focusable = false,
                WidgetSize = new WidgetSize(149, 60),
                Text = parseHTMLData,
            };

            TextBox textElement = textArea.GetTextElement();
            if (textElement != null)
            {
                textElement.MultiLine = true;
            }

            textArea.MaxWidgetSize = new WidgetSize(149, 60);
            textArea.MinWidgetSize = new WidgetSize(109, 60);

            // For scroll mode.
            textArea.ScrollType = TextArea.ScrollTypes.ScrollViewType;
            textArea.UpdateLayout();

            return textArea;
        }

        /// <summary>
        /// The text goes onto the inner element rather than the area itself, so if GetTextElement
        /// returns null the area stays empty. The element's own scroll bar is hidden and disposed,
        /// and text is top-aligned at T28.
        /// </summary>
        public static TextArea CreateTextAreaForTerms(string parseHTMLData, WidgetSize size)
        {
            SSOLogger.Info("CreateTextAreaForTerms!!!");
            SSOTextArea textArea = new SSOTextArea("C_TextArea_02")
            {
                Focusable = true,
                WidgetSize = size,
            };

            TextBox textElement = textArea.GetTextElement();
            if (textElement != null)
            {
                textElement.PointSize = Constant.T28;
                textElement.Text = parseHTMLData;
                textElement.MultiLine = true;
                textElement.VerticalAlign = VerticalAlignment.Top ;

                textElement.GetElement("ScrollBar")?.Hide();
                textElement.GetElement("ScrollBar")?.Dispose();
            }

            textArea.UpdateLayout();
            
            return textArea;
        }


        /// <summary>
        /// Width may shrink to 53 units at the given height but not exceed size. Long lines are
        /// split onto new lines and text starts at the top.
        /// </summary>
        public static SSOTextBox CreateTextBoxForTerms(string parseHTMLData, WidgetSize size)
        {
            SSOLogger.Info("CreateTextBoxForTerms!!!");
            SSOTextBox textbox = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Focusable = true,
                WidgetSize = size,
                PointSize = Constant.T24,
                Text = parseHTMLData,
                MultiLine = true,
                Weight = 500,
                MaxWidgetSize = size,
                MinWidgetSize = new WidgetSize(53, size.Height),
                OverflowOption = SSOTextOverflow.SplitToNewLine,
                VerticalAlign = VerticalAlignment.Top
            };

            textbox.UpdateLayout();

            return textbox;
        }

        /// <summary>
        /// A plain NUI TextLabel rather than a styled widget: it has 24 pt white text at 90%
        /// opacity, is vertically centred and gets no UpdateLayout call.
        /// </summary>
        static public TextLabel CreateOneDepthContentLabel(Size2D size)
        {
            return new TextLabel()
            {
                Focusable = false,
                Size2D = size,
                FontFamily = OSDDefines.TEXT_FONTFAMILY_ONE500,
                MultiLine = true,
                PointSize = 24,
                TextColor = new Color(255, 255, 255, 0.9f),
                Weight = 500,
                MinLineSize = 40,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// The tile starts unchecked with the agree text. Its main image and first sub text are
        /// hidden, and the fixed Name lets other code find it in the view tree.
        /// </summary>
        public static SSOCheckBox CreateCheckboxArea()
        {
            SSOLogger.Info("createCheckboxArea!!!");

            SSOCheckBox checkBoxArea = new SSOCheckBox("C_TextTileSingleLine_02")
            {
                WidgetSize = new WidgetSize(68, 10)
            };

            checkBoxArea.Focusable = true;
            checkBoxArea.CheckBoxVisibility = true;
            checkBoxArea.Checked = false;
            checkBoxArea.MainText = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_I_AGREE;
            SSOCheckBox controls = checkBoxArea;

            controls.GetElement("MainImage").Hide();
            controls.GetElement("SubText1").Hide();

            controls.Name = "DetailView_CheckboxTile";

            SSOLogger.Info($"style name is : {controls.StyleName}");
            controls.UpdateLayout();
            return controls;
        }

        /// <summary>
        /// With one page the bar is reset and hidden. Otherwise its range is 0 to pageNum-1, and
        /// the thumb is height/pageNum tall when pageNum is between 1 and height, else 1. For
        /// example, pageNum 4 and height 60 give MaxValue 3 and a thumb of 15, while pageNum 100
        /// and height 60 give a thumb of 1.
        /// </summary>
        public static void InitScrollBar(SSOScrollBar sbV, uint pageNum, int height, int xpos = 0)
        {
            SSOLogger.Info("initScrollBar Start!!!");

            if (pageNum == 1)
            {
                SSOLogger.Info("pageNum is 1");
                
                sbV.CurrentValue = 0;
                sbV.Hide();

                sbV.UpdateLayout();
            }
            else
            {
                sbV.MinValue = 0;
                sbV.MaxValue = pageNum - 1;

                if (pageNum <= height && pageNum != 0)
                {
                    sbV.ScrollWidgetSize = new WidgetSize(1, height / (int)pageNum);
                }
                else
                {
                    sbV.ScrollWidgetSize = new WidgetSize(1, 1);
                }

                // The bar is taken out of its parent and added back before resizing. If it has no
                // parent, these two calls and the final parent layout refresh are skipped.
                Layout layoutArea = (Layout)sbV.GetParent();
                ((Container)layoutArea)?.Remove(sbV);
                ((Container)layoutArea)?.Add(sbV);
                // The track spans the full height, and the position returns to the first page each
                // time the bar is initialised.
                sbV.WidgetSize = new WidgetSize(1, height);
                sbV.CurrentValue = 0;

                sbV.Show();
                sbV.RaiseToTop();
                sbV.UpdateLayout();
                layoutArea?.UpdateLayout();
            }
            SSOLogger.Info($"scrollsize : {sbV.ScrollSize.Height.ToString()}/ unitsize : {sbV.WidgetSize.Height} / pageNum : {pageNum.ToString()}");
            SSOLogger.Info("initScrollBar Done!!!");
        }
    }
}
