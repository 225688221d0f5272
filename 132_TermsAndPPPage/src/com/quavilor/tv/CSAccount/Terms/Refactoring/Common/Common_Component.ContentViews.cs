/*
 * Builds the terms screen's content widgets: a paged multi-line text box that shows the body text
 * of whichever title is focused, and a row that pairs a label with a button. TextBoxContents needs
 * SetBodyData and CreateTextBoxContents before any UpdateTextBoxContents call. It paginates each
 * title's body lazily, keeps one TextPageUtil per title, shows one page at a time and moves a
 * vertical scroll bar one step per page. PageUp and PageDown step through the pages and read each
 * new page aloud through the shared ttsText field. A window resize discards all pagination and
 * rebuilds the focused title.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using CSAccount.Common_Util.Widget;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Utility;
using Tizen.TV.FLUX.Component;
using static TermsAndPPPage.Utils.CreateComponent;
using Color = Tizen.NUI.Color;
using Window = Tizen.NUI.Window;
using Timer = Tizen.NUI.Timer;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.Common
{
    public static partial class Common_Component
    {
        /// <summary>
        /// Shared by every instance; it holds the page being spoken and is emptied right after
        /// StartTts.
        /// </summary>
        public static String ttsText = String.Empty;

        /// <summary>
        /// Read by CreateInvalidRequestPopup: when true, backing out of that popup does not exit
        /// the app.
        /// </summary>
        public static bool isLauncherInner = false;

        /// <summary>
        /// Focus target handed to the invalid-request popup's BackFocusView.
        /// </summary>
        public static Tizen.NUI.BaseComponents.View backFocusView = null;

        /// <summary>
        /// Static, so every TextBoxContents instance shares this one timer for deferred pagination.
        /// </summary>
        private static readonly SSOTimer titleChangeTimer = new SSOTimer();

        public class TextBoxContents : SSOTextBox
        {
            private SSOScrollBar sbV;

            // textpageUtil
            private int titleListFocusedIdx;
            /// <summary>
            /// One-based page of the focused title now shown; reset to 1 on every title change or
            /// resize.
            /// </summary>
            private int textBoxPageIdx;
            /// <summary>
            /// Full body text per title, indexed the same way as titleListFocusedIdx.
            /// </summary>
            private string[] bodyData;

            /// <summary>
            /// Created lazily by InitTextPageUtils, one per title; a util whose first page is empty
            /// is treated as not yet paginated.
            /// </summary>
            private TextPageUtil[] textPageUtil;
            /// <summary>
            /// Page count per title, filled in from SetText when that title is first paginated.
            /// </summary>
            private Int32[] totalPageCount;
            private int titleCount;

            public TextBoxContents(bool focusable) : base("C_TextBoxMultiLine_01", focusable)
            {
                // -1 means no title is shown yet, so WindowResized does nothing and any
                // non-negative index counts as a change.
                titleListFocusedIdx = -1;
                textBoxPageIdx = 1;
            }

            /// <summary>
            /// Only subscribes to resizes; the text itself is set later by AddBodyData.
            /// </summary>
            private void CreateTextBox()
            {
                SSOLogger.Start();

                //window size change
                Window.Instance.Resized += WindowResized;

                SSOLogger.End();
            }

            private void WindowResized(object sender, Window.ResizedEventArgs e)
            {
                SSOLogger.Start();
                if (titleListFocusedIdx == -1) return;

                // Page breaks depend on the old size, so every title's pagination is dropped. Only
                // the focused title is repaginated now; the others are repaginated when next
                // selected, because their first page is then empty.
                for (int i = 0; i < titleCount; i++)
                {
                    textPageUtil[i] = null;
                }

                textPageUtil = null;

                // The old page index may exceed the new page count, so the view restarts at page
                // 1.
                textBoxPageIdx = 1;

                InitTextPageUtils();
                AddBodyData();
                SSOLogger.End();
            }

            private void CreateScrollBar(DetailViewHeight detailViewHeight)
            {
                SSOLogger.Start();

                // Height is the DetailViewHeight value minus 3: Normal gives 61 - 3 = 58 and
                // Agreement gives 48 - 3 = 45.
                sbV = new SSOScrollBar("C_ScrollBarV_01")
                {
                    Focusable = false,
                    WidgetSize = new WidgetSize(1, (int)detailViewHeight - 3),
                    ScrollWidgetSize = new WidgetSize(1, 1)
                };
                SSOLogger.End();
            }

            /// <summary>
            /// Lets a caller check whether the given title is the one whose body is currently
            /// shown.
            /// </summary>
            public bool CompareTitleListIndex(int itemIndex)
            {
                return titleListFocusedIdx == itemIndex;
            }


            private void AddBodyData()
            {
                SSOLogger.Start();

                // An empty first page marks an unpaginated title. It is split once using a label
                // of 8 by 8 units, and the returned page count is cached, so returning to the
                // title skips this step.
                if (textPageUtil[titleListFocusedIdx].GetText(1).Equals(String.Empty))
                {
                    SSOLogger.Err("width, height is : " + UnitSizeWidth.ToString() + " / " + UnitSizeHeight.ToString());
                    var textLabel = CreateOneDepthContentLabel(new Size2D(UnitSizeWidth * 8, UnitSizeHeight * 8));
                    totalPageCount[titleListFocusedIdx] = textPageUtil[titleListFocusedIdx].SetText(textLabel, bodyData[titleListFocusedIdx]);
                }

                // The scroll bar range follows the page count of the focused title.
                InitScrollBar(sbV, (uint)(totalPageCount[titleListFocusedIdx]), UnitSizeHeight);

                Text = textPageUtil[titleListFocusedIdx].GetText(textBoxPageIdx);

                SSOLogger.End();
            }

            /// <summary>
            /// Allocates the per-title arrays only when they are absent, so existing pagination
            /// survives title changes; titleCount must already come from SetBodyData.
            /// </summary>
            private void InitTextPageUtils()
            {
                SSOLogger.Start();

                if (textPageUtil == null)
                {
                    textPageUtil = new TextPageUtil[titleCount];
                    totalPageCount = new int[titleCount];

                    for (int i = 0; i < titleCount; i++)
                    {
                        textPageUtil[i] = new TextPageUtil();
                    }
                }

                SSOLogger.End();
            }

            public void UpdateTextBoxContents(int _titleListFocusedIdx)
            {
                SSOLogger.Start();

                // Selecting the title that is already shown is ignored, so its current page is
                // kept.
                if (titleListFocusedIdx != _titleListFocusedIdx)
                {
                    SSOLogger.Err("Different index");

                    try
                    {
                        // Unpaginated titles are deferred through the timer. The index is stored
                        // first, so the tick renders whichever title is focused when it fires.
                        if (String.IsNullOrEmpty(textPageUtil[_titleListFocusedIdx].GetText(1)))
                        {
                            SSOLogger.Err("Need to setText, Launch Timer");

                            titleListFocusedIdx = _titleListFocusedIdx;
                            titleChangeTimer.Reset(600, TermsTitleChangeEvent);
                        }
                        else
                        {
                            // Already paginated, so it is shown right away with no delay.
                            titleListFocusedIdx = _titleListFocusedIdx;

                            UpdateTextBoxData();
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached on the first call, while textPageUtil is still null, and for an
                        // index beyond the arrays. The immediate update allocates the utils, and
                        // any later failure is logged by UpdateTextBoxData.
                        SSOLogger.Err("textPage util is null : " + e.Message);

                        titleListFocusedIdx = _titleListFocusedIdx;

                        UpdateTextBoxData();
                    }
                }

                SSOLogger.End();
            }

            /// <summary>
            /// Shows page 1 of the focused title, creating and paginating as needed; an exception,
            /// such as an index outside the arrays, is logged and the text is left as it was.
            /// </summary>
            public void UpdateTextBoxData()
            {
                SSOLogger.Start();
                try
                {
                    textBoxPageIdx = 1;

                    InitTextPageUtils();
                    AddBodyData();
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " : " + e.StackTrace);
                }
                SSOLogger.End();
            }

            /// <summary>
            /// Timer callback for deferred title changes; returning false is the NUI tick result
            /// that stops the timer from repeating.
            /// </summary>
            private bool TermsTitleChangeEvent(object source, Timer.TickEventArgs e)
            {
                SSOLogger.Start();

                UpdateTextBoxData();

                SSOLogger.End();

                return false;
            }

            /// <summary>
            /// Marks the box as focused: the scroll bar gets focus, the parent gets a white
            /// background and the text takes the focused colour chip; the parent is cast to Layout.
            /// </summary>
            public void TextBoxContents_FocusGained()
            {
                SSOLogger.Start();

                sbV.SetFocus();

                Layout parent = (Layout)GetParent();
                if (parent != null)
                {
                    parent.BackgroundColor = Color.White;
                }

                TextBoxColorSet.SetTextColorChip(this, "CC_Basic2100");

                SSOLogger.End();
            }

            /// <summary>
            /// Reverses TextBoxContents_FocusGained, using the theme background and the unfocused
            /// colour chip.
            /// </summary>
            public void TextBoxContents_FocusLosted()
            {
                SSOLogger.Start();

                sbV.KillFocus();

                Layout parent = (Layout)GetParent();
                if (parent != null)
                {
                    parent.ThemeBackgroundColorChip = "CC_BG210";
                }

                TextBoxColorSet.SetTextColorChip(this, "CC_Basic190");

                SSOLogger.End();
            }

            /// <summary>
            /// Must run before any update, because AddBodyData and paging both use the scroll bar
            /// created here.
            /// </summary>
            public void CreateTextBoxContents(DetailViewHeight detailViewHeight)
            {
                SSOLogger.Start();

                CreateTextBox();
                CreateScrollBar(detailViewHeight);

                SSOLogger.End();
            }

            /// <summary>
            /// Only stores the values; titleCount sizes the arrays the next time InitTextPageUtils
            /// finds them absent, which is on the first update or after a resize.
            /// </summary>
            public void SetBodyData(int _titleCount, string[] _bodyData)
            {
                SSOLogger.Start();

                titleCount = _titleCount;
                bodyData = _bodyData;

                SSOLogger.End();
            }

            public TextBox GetTextBox()
            {
                return this;
            }

            public ScrollBar GetScrollBar()
            {
                return sbV;
            }

            public int GetTitleListIndex()
            {
                return titleListFocusedIdx;
            }

            /// <summary>
            /// On the first page nothing changes and true is still returned. Otherwise it moves
            /// back one page, steps the scroll bar back by one to match, and reads the new page
            /// aloud.
            /// </summary>
            public bool PageUp()
            {
                SSOLogger.Start();

                if (textBoxPageIdx == 1)
                {
                    SSOLogger.End("First Page");

                    return true;
                }

                textBoxPageIdx--;

                Text = textPageUtil[titleListFocusedIdx].GetText(textBoxPageIdx);

                // updating scrollBar event handler
                sbV.SetCurrentValue(sbV.CurrentValue - 1);
                sbV.UpdateLayout();

                // Updating new text
                UpdateLayout();

                // ttsText is shared static state, so it holds the page only for the StartTts call.
                ttsText = Text;
                Common_Data.StartTts(ttsText);
                ttsText = string.Empty;

                SSOLogger.End();

                return true;
            }

            /// <summary>
            /// Returns false only when already on the last page of the focused title, for example
            /// page 3 of 3 pages; otherwise it advances the page index and returns true.
            /// </summary>
            public bool PageDown()
            {
                SSOLogger.Start();

                if (textBoxPageIdx == totalPageCount[titleListFocusedIdx])
                {
                    SSOLogger.End("Last Page");

                    return false;
                }

                textBoxPageIdx++;

                Text = textPageUtil[titleListFocusedIdx].GetText(textBoxPageIdx);

                // The scroll bar and speech are updated only when the new page has text.
                if (string.IsNullOrEmpty(Text))
                {
                    SSOLogger.Err("Pagedown text is null or empty");
                }
                else
                {
                    // updating scrollBar event handler
                    sbV.SetCurrentValue(sbV.CurrentValue + 1);
                    sbV.UpdateLayout();

                    // Updating new text
                    UpdateLayout();

                    ttsText = Text;
                    Common_Data.StartTts(ttsText);
                    ttsText = string.Empty;
                }

                SSOLogger.End();

                return true;
            }
        }

        /// <summary>
        /// Row holding a single-line label and a button, built by CreateContentLayout; the getters
        /// return null until that call.
        /// </summary>
        public class TermsContentLayout : Layout
        {
            SSOLayout layout;
            TextBox textBox;
            ButtonBasicText button;

            /// <summary>
            /// Stored only so GetURL can return it; nothing in this class opens it.
            /// </summary>
            string strURL;

            public TermsContentLayout() : base()
            {
            }

            public SSOLayout GetContentLayout()
            {
                return layout;
            }

            public ButtonBasicText GetButton()
            {
                return button;
            }

            public TextBox GetTextBox()
            {
                return textBox;
            }

            public string GetURL()
            {
                return strURL;
            }

            public void CreateContentLayout(string layoutName, string strTextSID, string strButtonSID, FocusHandler focusAction, detailViewFunc func, string strUrl = "")
            {
                SSOLogger.Start();

                // create Ok/Cancel button and text
                layout = new SSOLayout(LayoutTypes.Horizontal)
                {
                    Name = layoutName,
                    WidgetSize = new WidgetSize(143, 9),
                    MinWidgetSize = new WidgetSize(109, 9),
                    MaxWidgetSize = new WidgetSize(143, 9),
                    LayoutParam =
                {
                    Padding =
                    {
                        Left = 3,
                        Right = 3,
                    }
                }
                };

                // The label is not focusable, and it shows strTextSID exactly as given.
                layout[nameof(textBox)] = textBox = new SSOTextBox("C_TextBoxSingleLine_01", false)
                {
                    Name = "TextBox_" + strTextSID,
                    WidgetSize = new WidgetSize(103, 6),
                    MinWidgetSize = new WidgetSize(71, 6),
                    MaxWidgetSize = new WidgetSize(103, 6),
                    Text = strTextSID,
                    PointSize = 30,
                    TextWeight = "QuavilorOneUI_400",
                    TextColorPreset = "CP_Info190",
                    CellHorizontalAlignment = HorizontalAlignmentType.Left,
                    CellVerticalAlignment = VerticalAlignmentType.Center,
                };

                // PlayText starts as the label text and is refreshed from the label each time the
                // button gains focus, before the caller's focusAction runs; a click only invokes
                // func.
                layout[nameof(button)] = button = new SSOButtonText("C_ButtonBasicText_01", false, false)
                {
                    Name = "Button_" + layoutName,
                    WidgetSize = new WidgetSize(39, 9),
                    MinWidgetSize = new WidgetSize(31, 9),
                    MaxWidgetSize = new WidgetSize(39, 9),
                    Text = strButtonSID,
                    PlayText = textBox.Text,
                    FocusAction = (v) =>
                    {
                        if (v is SSOButtonText button)
                        {
                            button.PlayText = textBox?.Text;
                            focusAction?.Invoke(button);
                        }
                    },
                    ClickAction = (v) =>
                    {
                        func?.Invoke();
                    }
                };

                strURL = strUrl;

                SSOLogger.End();
            }

            /// <summary>
            /// Needs CreateContentLayout first. Focus goes to the button both directly and through
            /// FocusManager, then the row is laid out again and the resulting focus view is logged.
            /// </summary>
            public void SetFocus()
            {
                SSOLogger.Start();

                SSOLogger.Info("Set Focus : " + button.Name);
                button?.SetFocus();
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(button);
                layout?.UpdateLayout();

                SSOLogger.Info("get Focus : " + Tizen.NUI.FocusManager.Instance.GetCurrentFocusView().Name);

                SSOLogger.End();
            }

        }
    }
}
