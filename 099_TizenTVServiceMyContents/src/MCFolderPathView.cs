/*
 * Shows a folder path as a horizontal breadcrumb. The first name is a text box, and each later
 * name adds an arrow image and then a text box. Folder path events call addPath or deletePath.
 * Both keep g_folderPathArray, g_allWidgetList and g_allWidgetWidthList in step, and both track
 * the used width in g_nextWidgetPos. When a new name would pass maxwidth minus LEFT_GAP, leading
 * widgets are hidden and a "..." text box is shown; deleting a name shows hidden widgets again
 * while they fit. RenderView must run first, because it builds titleView, adds it to the
 * constructor's parent and sets maxwidth.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Typical use is RenderView first, then AddView/RemoveView and ShowView/HideView as needed,
    /// and DestroyView last to dispose the widgets and titleView.
    /// </summary>
    public class MCFolderPathView : FluxView
    {
        /// <summary>
        /// The "..." text box is kept outside g_allWidgetList. It is created on the second addPath,
        /// and its width counts in g_nextWidgetPos only while it is visible.
        /// </summary>
        private View g_ellipsizeWidget = null;
        List<string> g_folderPathArray = new List<string>();
        /// <summary>
        /// Parallel to g_allWidgetList. Index 0 is the root text, odd indices are arrows recorded
        /// as IMAG_WIDTH, and even indices above 0 are the later text boxes.
        /// </summary>
        List<int> g_allWidgetWidthList = new List<int>();
        List<View> g_allWidgetList = new List<View>();

        private Layout titleView = null, parentView = null;

        private int MAX_WIDTH = 100;
        /// <summary>
        /// Running width of the visible widgets, including the "..." width while it is shown.
        /// </summary>
        private int g_nextWidgetPos = 0;
        private int LEFT_GAP = 10;
        private int IMAG_WIDTH = 5;
        private int ARROW_WIDTH = 3;
        private int ellipsizeTxtW = 0;
        private int MUM2 = 2;
        /// <summary>
        /// Number of leading g_allWidgetList entries that are hidden. addPath makes it odd when it
        /// is not zero, so the first visible entry after "..." is an arrow.
        /// </summary>
        private int g_hideWidgetCount = 0;

        /// <summary>
        /// Stays 0 until RenderView or RotateChanged reads the screen width.
        /// </summary>
        private int maxwidth = 0;

        public MCFolderPathView(Layout parent = null)
        {
			this.parentView = parent;
        }

        public void RenderView()
        {
			EventMediator.On("EventTypeAddFolderPath", onAddFolderPath);
			EventMediator.On("EventTypeDelFolderPath", onDeleteFolderPath);
			EventMediator.On("RotationChanged", RotateChanged);

            CreateBGView();
            // Set after CreateBGView; any addPath before this point compares against a limit of 0
            // minus LEFT_GAP.
            maxwidth = MCOSDDefines.Multi_SCREEN_W;
        }
        public void ResetAllPath()
        {
            MCLogger.E("to clear all folder path, creat new path");
            clearAllPath();
            // The device name becomes the root entry, which deletePath never removes.
            addPath(MCLaunchParamters.GetInstance().DeviceName);
        }

        public void onAddFolderPath(object o)
        {
            string path = (string)o;
            addPath(path);
        }

        public void onDeleteFolderPath(object o)
        {
            deletePath();
        }

        public void RotateChanged(object o)
        {
            maxwidth = MCOSDDefines.Multi_SCREEN_W;
            MCLogger.E(String.Format("maxwidth change to = [{0}]", maxwidth));

            // A copy is needed because clearAllPath empties g_folderPathArray before the names are
            // added back.
            List<String> tfolderPathArray = new List<string>();
            foreach (string item in g_folderPathArray)
            {
                tfolderPathArray.Add(item);
            }
            clearAllPath();
            MCLogger.E(String.Format("folder path list addPath tfolderPathArray.Count: [{0}]", tfolderPathArray.Count));
            // Adding every name again rebuilds the widgets and applies the hiding again against
            // the new maxwidth.
            foreach (string item in tfolderPathArray)
            {
                addPath(item);
            }
        }

        public void ShowView()
        {
            titleView.Show();
            Show();
        }

        public void HideView()
        {
            MCLogger.E("HideView!");
            // Only titleView is hidden here, while ShowView also calls Show on this view.
            titleView.Hide();
        }

        public void AddView()
        {
            parentView.Add(titleView);
            MCCommonFunction.UpdateLayout(parentView);
        }

        public void RemoveView()
        {
            parentView.Remove(titleView);
            MCCommonFunction.UpdateLayout(parentView);
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            clearAllPath();
            // clearAllPath runs first because it removes and disposes the children of titleView.
            titleView.Dispose();
        }

        private View createImage()
        {
            // The left-pointing arrow is used when IsReversed is set; otherwise the right-pointing
            // one.
            ImageBox arrowImage = new ImageBox(MCResourceController.GetMyContentsResourcePath(MCGlobal.GetInstance().IsReversed ? "player_arrow_l.png" : "player_arrow_r.png"));
			// The arrow is drawn ARROW_WIDTH units wide, but addPath and deletePath count it as
			// IMAG_WIDTH.
			arrowImage.UnitSize = new UnitSize(ARROW_WIDTH, ARROW_WIDTH);
			titleView.Add(arrowImage);

            return arrowImage;
        }

        private View createTextWidget(int txtWidth, string txt)
        {
            var textBox = new TextBox("C_TextBoxSingleLine_01");
            textBox.Text = txt;
            textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            textBox.UnitSizeWidth = txtWidth;
            textBox.PointSize = FLUX.Component.Constant.T28;

            textBox.MultiLine = false;
            textBox.ThemeTextColorPreset = "CP_Info1100";
            textBox.VerticalAlign = VerticalAlignment.Center;

            // Each widget is appended to titleView, so the display order follows the order of
            // creation.
            titleView.Add(textBox);

            return textBox;
        }

        private void addPath(string text)
        {
            MCLogger.E("folder path list addPath text: [" + text + "]");
            g_folderPathArray.Add(text);
            MCLogger.E(String.Format("path count = [{0}]", g_folderPathArray.Count));

            int txtWidth = 0;

            // First name: only a text box with no arrow. A null first name is recorded in
            // g_folderPathArray but gets no widget.
            if (g_folderPathArray.Count == 1 && text != null)
            {

                txtWidth = MCUtility.GetInstance().GetTextWidth(text, FLUX.Component.Constant.T28);
                MCLogger.E(String.Format("addPath, width: [{0}]", txtWidth));

                // Each name takes at most MAX_WIDTH units; a longer text is cut to that width by
                // the fixed-width text box.
                if (txtWidth > MAX_WIDTH)
                {
                    txtWidth = MAX_WIDTH;
                }

                g_nextWidgetPos = 0;
                View textBox = createTextWidget(txtWidth, text);
                g_allWidgetWidthList.Add(txtWidth);
                g_allWidgetList.Add(textBox);
                g_nextWidgetPos += txtWidth;
            }
            else if (g_folderPathArray.Count >= MUM2)
            {
                // Created once, when the first name after the root is added, so it sits in
                // titleView after the root text and before the first arrow. deletePath keeps it,
                // and only clearAllPath disposes it.
                if (null == g_ellipsizeWidget)
                {
                    MCLogger.E("addPath g_ellipsizeWidget create:");
                    ellipsizeTxtW = MCUtility.GetInstance().GetTextWidth("...", FLUX.Component.Constant.T28);

                    g_ellipsizeWidget = createTextWidget(ellipsizeTxtW, "...");
                    g_ellipsizeWidget.Hide();
                }


                MCLogger.E(String.Format("addPath length >=2 g_next Image WidgetPos: [{0}]", g_nextWidgetPos));

                txtWidth = MCUtility.GetInstance().GetTextWidth(text, FLUX.Component.Constant.T28);

                if (txtWidth > MAX_WIDTH)
                {
                    txtWidth = MAX_WIDTH;
                }

                // Overflow check. Example: with maxwidth 300 the limit is 290. With
                // g_nextWidgetPos 205 and a 100-wide name, 205+100+5=310 is at least 290, so older
                // widgets must be hidden.
                if (g_nextWidgetPos + txtWidth + IMAG_WIDTH >= (maxwidth - LEFT_GAP))
                {
                    // The ellipsis width is added only when it first becomes visible, so it is
                    // never counted twice.
                    if (!g_ellipsizeWidget.Visibility)
                    {
                        MCLogger.E("addPath show g_ellipsizeWidget ");
                        g_ellipsizeWidget.Show();
                        g_nextWidgetPos += ellipsizeTxtW;
                        MCLogger.E(String.Format("after adjust g_nextWidgetPos : [{0}]", g_nextWidgetPos));
                    }

                    MCLogger.E(String.Format("before find  g_hideWidgetCount: [{0}]", g_hideWidgetCount));
                    MCLogger.E(String.Format("before find  g_allWidgetWidthList.length: [{0}]", g_allWidgetWidthList.Count));
                    // Hides entries from the front, continuing after those already hidden, until
                    // the new name fits. Continuing the example with a "..." width of 20: the
                    // position is 225, hiding the root gives 125, and 125+5+100=230 is below 290,
                    // so the loop stops with a count of 1.
                    for (int k = g_hideWidgetCount; k < g_allWidgetWidthList.Count; k++)
                    {
                        g_hideWidgetCount++;
                        MCLogger.E(String.Format("g_hideWidgetCount : [{0}]", g_hideWidgetCount));
                        g_nextWidgetPos -= g_allWidgetWidthList[k];


                        if ((g_nextWidgetPos + IMAG_WIDTH + txtWidth) < (maxwidth - LEFT_GAP))
                        {
                            break;
                        }
                    }
                    // An even count would leave a text box right after "...". Hiding one more
                    // entry makes the first visible entry an arrow.
                    if (g_hideWidgetCount % MUM2 == 0)
                    {
                        g_hideWidgetCount++;
                        g_nextWidgetPos -= g_allWidgetWidthList[g_hideWidgetCount - 1];
                    }

                    // Hides every entry below the count. Entries already hidden are hidden again,
                    // which has no further effect.
                    for (int k = 0; k < g_allWidgetList.Count; k++)
                    {
                        View textbox = g_allWidgetList[k];
                        if (k < g_hideWidgetCount)
                        {
                            textbox.Hide();
                        }
                    }

                }

                MCLogger.E(String.Format("after adjust g_nextWidgetPos : [{0}]", g_nextWidgetPos));

                // An arrow and then a text box are appended, and their widths go into
                // g_allWidgetWidthList in the same order to keep the lists parallel.
                g_allWidgetList.Add(createImage());
                g_allWidgetWidthList.Add(IMAG_WIDTH);

                View textBoxPath = createTextWidget(txtWidth, text);
                g_allWidgetList.Add(textBoxPath);
                g_nextWidgetPos = g_nextWidgetPos + txtWidth + IMAG_WIDTH;
                g_allWidgetWidthList.Add(txtWidth);

                MCLogger.E(String.Format("after adjust g_nextWidgetPos last : [{0}]", g_nextWidgetPos));
            }

            MCCommonFunction.UpdateLayout(titleView);
        }

        private void CreateBGView()
        {
            titleView = new Layout(LayoutTypes.LinearHorizontal);
			titleView.Name = "titleView";
			titleView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
			titleView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            titleView.LayoutParam.Align = Aligns.VerticalCenter;

            titleView.LayoutParam.Padding.Left = MCOSDDefines.COMPONENT_PADDING;

            parentView.Add(titleView);
        }

        public void clearAllPath()
        {
            MCLogger.E(String.Format("Clear all path, path count: [{0}]", g_folderPathArray.Count));

            // The ellipsis is not in g_allWidgetList, so it is removed and disposed separately.
            if (null != g_ellipsizeWidget)
            {
                titleView.Remove(g_ellipsizeWidget);
                g_ellipsizeWidget.Hide();
                g_ellipsizeWidget.Dispose();
                g_ellipsizeWidget = null;
            }

            g_allWidgetWidthList.Clear();
            g_nextWidgetPos = 0;
            g_folderPathArray.Clear();
            g_hideWidgetCount = 0;

            int i = g_allWidgetList.Count;
            // Works back to front so that RemoveAt(j) never shifts an entry that has not been
            // visited yet.
            for (int j = i - 1; j >= 0; j--)
            {
                View widget = g_allWidgetList[j];
                g_allWidgetList.RemoveAt(j);
                titleView.Remove(widget);
                widget.Hide();
                widget.Dispose();
                widget = null;
            }
            g_allWidgetList.Clear();
        }

        private void deletePath()
        {

            MCLogger.E("deletePath");

            int folderCount = g_folderPathArray.Count;
            MCLogger.E(String.Format("deletePath folderCount: [{0}]", folderCount));

            MCLogger.E(String.Format("deletePath g_nextWidgetPos: [{0}]", g_nextWidgetPos));

            // With one name or none, nothing is removed, so the root name always stays.
            if (folderCount >= 2)
            {
                // The last entry is the newest text box, and the one before it is its arrow; both
                // are popped along with their widths.
                View filderTextBox = g_allWidgetList[g_allWidgetList.Count - 1];
                g_allWidgetList.RemoveAt(g_allWidgetList.Count - 1);
                MCLogger.E("deletePath g_WidgetStack last widget folder name: [" + filderTextBox.Name + "]");
                titleView.Remove(filderTextBox);
                filderTextBox.Hide();
                filderTextBox.Dispose();
                filderTextBox = null;

                g_nextWidgetPos -= g_allWidgetWidthList[g_allWidgetWidthList.Count - 1];
                MCLogger.E(String.Format("deletePath g_widgetWidth folder name Width: [{0}]", g_allWidgetWidthList[g_allWidgetWidthList.Count - 1]));
                g_allWidgetWidthList.RemoveAt(g_allWidgetWidthList.Count - 1);

                View filderTextBoxImage = g_allWidgetList[g_allWidgetList.Count - 1];
                g_allWidgetList.RemoveAt(g_allWidgetList.Count - 1);
                titleView.Remove(filderTextBoxImage);
                filderTextBoxImage.Hide();
                filderTextBoxImage.Dispose();
                filderTextBoxImage = null;

                g_nextWidgetPos -= g_allWidgetWidthList[g_allWidgetWidthList.Count - 1];
                MCLogger.E(String.Format("deletePath g_widgetWidth image Width: [{0}]", g_allWidgetWidthList[g_allWidgetWidthList.Count - 1]));
                g_allWidgetWidthList.RemoveAt(g_allWidgetWidthList.Count - 1);

                //del last path
                g_folderPathArray.RemoveAt(g_folderPathArray.Count - 1);

                // Shows hidden widgets again, newest first, while they fit in maxwidth minus
                // LEFT_GAP. It stops when the count reaches zero or when a widget does not fit.
                bool endFlag = false;
                while (g_hideWidgetCount > 0 && !endFlag)
                {
                    if (g_hideWidgetCount >= MUM2)
                    {
                        // With an odd count, i = count-1 is the last hidden text box and i-1 is
                        // its arrow. Example: count 3 tests index 2, and if it fits, indices 1 and
                        // 2 are shown and the count becomes 1.
                        for (int i = g_hideWidgetCount - 1; i > 0; i -= MUM2)
                        {
                            int textWidth = g_allWidgetWidthList[i];
                            if ((g_nextWidgetPos + IMAG_WIDTH + textWidth) >
                                    (maxwidth - LEFT_GAP))
                            {
                                MCLogger.E("No enough space");
                                endFlag = true;
                                break;
                            }
                            else
                            {
                                // Adds the arrow and text widths together, because they are shown
                                // again as a pair.
                                g_nextWidgetPos += g_allWidgetWidthList[i - 1] + g_allWidgetWidthList[i];
                                g_hideWidgetCount -= MUM2;
                            }
                            if (g_hideWidgetCount <= 1)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Only the root text is hidden. It needs no arrow, so only its own width
                        // is tested.
                        MCLogger.E(String.Format("g_hideWidgetCount == 1! g_nextWidgetPos: [{0}]", g_nextWidgetPos));
                        int textWidth = g_allWidgetWidthList[0];
                        MCLogger.E(String.Format("text width w: [{0}]", textWidth));
                        if (g_nextWidgetPos + textWidth > (maxwidth - LEFT_GAP))
                        {
                            endFlag = true;
                            break;
                        }
                        else
                        {
                            g_nextWidgetPos += g_allWidgetWidthList[0];
                            g_hideWidgetCount--;
                            MCLogger.E(String.Format("deletePath after g_nextWidgetPos: [{0}]", g_nextWidgetPos));
                        }
                    }
                }

                // Once nothing is hidden, the ellipsis is hidden and its width is taken back out
                // of g_nextWidgetPos.
                if (g_hideWidgetCount == 0)
                {
                    MCLogger.E("deletePath g_ellipsizeWidget hide");
                    if (null != g_ellipsizeWidget && g_ellipsizeWidget.Visibility)
                    {
                        g_ellipsizeWidget.Hide();
                        g_nextWidgetPos -= ellipsizeTxtW;
                    }

                }

                MCLogger.E(String.Format("deletePath after g_allWidgetList.Count: [{0}]", g_allWidgetList.Count));
                // Shows every entry from the first non-hidden index to the end, including any that
                // were just shown again.
                for (int j = g_hideWidgetCount; j < g_allWidgetList.Count; j++)
                {
                    MCLogger.E(String.Format("deletePath show widget j: [{0}]", j));
                    View textBoxpath = g_allWidgetList[j];
                    textBoxpath.Show();
                }

                MCCommonFunction.UpdateLayout(titleView);
                MCLogger.E("deletePath update widget");
            }

            MCLogger.E(String.Format("deletePath after delete folderCount: [{0}]", g_folderPathArray.Count));
            MCLogger.E(String.Format("deletePath after delete g_nextWidgetPos: [{0}]", g_nextWidgetPos));
        }
    }
}
