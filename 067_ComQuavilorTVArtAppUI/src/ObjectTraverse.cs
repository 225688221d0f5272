/*
 * Builds a debug overlay on a sub window that logs the view tree and draws a rectangle over each
 * view it lists. ShowHelpMenu puts a key menu label on a dedicated layer and subscribes
 * OnKeyPressed to the sub window's key events. Digit keys set a static type filter and call
 * StartObjectDump. StartObjectDump walks every layer of the sub window through TraverseObject,
 * which hands each visible FluxView to DumpFluxView for logging and drawing. The filter, the
 * running row counter and the focused view's hash code are static fields that must be set before
 * the walk reads them.
 */
using System;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Window = Tizen.NUI.Window;
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Singleton reached through Instance; all output goes through UIDump under the "DUMP" tag, and
    /// all rectangles go onto the shared overlay layer.
    /// </summary>
    class ObjectTraverse
    {
		/// <summary>
		/// Static overlay layer named "ObjectDisplay"; TraverseObject matches this name to leave
		/// the overlay out of its own dump.
		/// </summary>
		private static Layer displayLayer = null;
		private static ObjectTraverse instance;
        /// <summary>
        /// Lazily creates the single instance on first access, which runs the constructor that
        /// attaches the overlay layer.
        /// </summary>
        public static ObjectTraverse Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ObjectTraverse();
                }
                return instance;
            }
        }
        /// <summary>
        /// Filter read by DumpFluxView to choose which view kinds get a row; keys 1 to 4 set it.
        /// </summary>
        private static OptionType optionType = OptionType.All;
        private TextLabel helpView;
        /// <summary>
        /// Each menu line matches a key that OnKeyPressed handles.
        /// </summary>
        private static readonly string msg = "1: View\n2: Image\n3: Text\n4: Layout\n5: CenterLine\n6: Hide all\n0: Exit";
        /// <summary>
        /// Row number printed in each dump line; reset at the start of every dump and advanced only
        /// when a row is actually written.
        /// </summary>
        private static int objectCnt;
        /// <summary>
        /// Hash code of the view that had focus when the dump or menu started; a row whose view has
        /// the same hash code is tagged "[focused]".
        /// </summary>
        private static int focusObjHashCode;
        private Window subWindow;
        public ObjectTraverse()
        {
            // subWindow is assigned only by the construction that also creates the shared layer.
            if (displayLayer == null)
            {
                displayLayer = new Layer() { Name = "ObjectDisplay" };
                subWindow = WindowControl.Instance.GetSubWindow();
                subWindow.AddLayer(displayLayer);
            }
        }

        public void ShowHelpMenu()
        {
        	UIDebugger.E(nameof(ShowHelpMenu));

            // Records the focused view's hash code here too, so later dump rows can be matched
            // against it.
            var focusObj = FocusManager.Instance.GetCurrentFocusView();
			if (focusObj == null)
			{
				UIDebugger.E("null");
			}
			else
			{
				focusObjHashCode = focusObj.GetHashCode();
				UIDebugger.E("focusObj : " + focusObjHashCode);
			}

			// Only the first call, or the first after HideHelpMenu, builds the label and
			// subscribes to key events, so repeated calls never add the handler twice.
			if (helpView == null)
			{
			helpView = new TextLabel()
            {
                Focusable = true,
                Position2D = new Position2D(10, 860),
                BackgroundColor = Color.Cyan,
                Size2D = new Size2D(200, 220),
                Opacity = 0.5f,
                MultiLine = true,
                PointSize = 20.0f,
                Text = msg,
            };
			displayLayer.Add(helpView);
			subWindow.KeyEvent += OnKeyPressed;
			}
            // Runs on every call so the overlay stays above the sub window's other layers.
            displayLayer.RaiseToTop();
        }

        /// <summary>
        /// Does nothing when no menu is shown; otherwise detaches the label, unsubscribes the key
        /// handler and disposes the label, so a later ShowHelpMenu starts fresh.
        /// </summary>
        public void HideHelpMenu()
        {
            if (helpView != null)
            {
                displayLayer.Remove(helpView);
                subWindow.KeyEvent -= OnKeyPressed;
                helpView.Dispose();
                helpView = null;
            }
        }

        public void ShowCenterLine()
        {
            // Draws onto the same overlay layer the rectangles use, so DestroyAllViewRect on that
            // layer can remove it as well.
            ObjectDisplay.DrawCenterLine(displayLayer);
        }

        public void StartObjectDump()
        {
            // Resets numbering so every dump's rows start at 0.
            objectCnt = 0;
            var startMessage = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> START OBJECT DUMP >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>";
            var focusObj = FocusManager.Instance.GetCurrentFocusView();
			if (focusObj == null)
			{
				UIDump.E("null", "DUMP");
			}
			else
			{
				focusObjHashCode = focusObj.GetHashCode();
				UIDump.E("focusObj : " + focusObjHashCode, "DUMP");
			}

			UIDump.E(startMessage, "DUMP");
            UIDump.E("----------------------------------------------------------------------------------------------------------------------------------------------------------------------", "DUMP");
            UIDump.E("[No]  [Hashcode][   x    y    w    h]", "DUMP");
            // Layer indices are probed upward from 0 until GetLayer returns null, so the loop ends
            // after the last layer.
            var layerCount = 0u;
            while (true)
            {
                var layer = subWindow.GetLayer(layerCount++);
                if (layer == null)
                {
                    break;
                }
                // Each layer starts at depth 1 and passes its own visibility as the inherited
                // visibility for its children.
                TraverseObject(layer, 1, layer.Visibility);
            }

            var endMessage = ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> END OBJECT DUMP >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>";
            UIDump.E("----------------------------------------------------------------------------------------------------------------------------------------------------------------------", "DUMP");
            UIDump.E(endMessage, "DUMP");
        }

        /// <summary>
        /// Works out a view's top-left screen position, skips hidden subtrees and recurses only
        /// through FluxView children and layer children; other objects end the walk on their
        /// branch.
        /// </summary>
        private static void TraverseObject(Animatable obj, int depth, bool parentVisiblity)
        {
            if (obj == null)
            {
                return;
            }
            var appendix = "";
            // Two spaces per level, so depth 3 gives six spaces of indentation in the row.
            for (var i = 0; i < depth; i++)
            {
                appendix += "  ";
            }
            var x = 0.0f;
            var y = 0.0f;
            var myView = obj as View;
            if (myView != null)
            {
                // When the pivot is used for positioning, the pivot offset is subtracted to get
                // the top-left corner; for example ScreenPosition.X 500, PivotPoint.X 0.5 and
                // width 200 give x = 500 - 100 = 400.
                if (myView.PositionUsesPivotPoint)
                {
                    x = myView.ScreenPosition.X - (myView.PivotPoint.X * myView.CurrentSize.Width);
                    y = myView.ScreenPosition.Y - (myView.PivotPoint.Y * myView.CurrentSize.Height);
                }
                else
                {
                    x = myView.ScreenPosition.X;
                    y = myView.ScreenPosition.Y;
                }

                // Only FluxView instances are dumped and descended into; a plain View ends its
                // branch without output.
                var fluxView = obj as FluxView;
                if (fluxView != null)
                {
                    // A hidden view or a hidden ancestor stops both this row and the whole subtree
                    // below it.
                    if (myView.Visibility == false || parentVisiblity == false)
                    {
                        return;
                    }
                    DumpFluxView(fluxView, (int)x, (int)y, appendix, depth, parentVisiblity);

                    for (var i = 0; i < fluxView.ChildCount; i++)
                    {
                        // Children inherit the AND of this view's visibility and its ancestors',
                        // one depth level deeper.
                        TraverseObject(fluxView.GetChildAt((uint)i), depth + 1, myView.Visibility & parentVisiblity);
                    }
                }
            }
            else
            {
                var layer = obj as Layer;
                if (layer != null)
                {
                    // The overlay layer is logged by name only, so its rectangles and help label
                    // never appear as rows.
                    if (layer.Name == "ObjectDisplay") {
                        UIDump.E("ObjectDisplay", "DUMP");
                        return;
                    }
                    // The layer itself writes no row; its children are walked at the next depth.
                    for (var i = 0; i < layer.ChildCount; i++)
                    {
                        TraverseObject(layer.GetChildAt((uint)i), depth + 1, layer.Visibility & parentVisiblity);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one log row for a view when the filter allows its kind, then draws its rectangle.
        /// TextBox rows list text style, color and content; ImageBox rows list resources; other
        /// views list name and background image.
        /// </summary>
        private static void DumpFluxView(FluxView myView, int posX, int posY, string appendix, int depth, bool parentVisiblity)
        {
            var builder = new StringBuilder();
            // Only the TextBox branch uses these values: position in units and size as unit size
            // times world scale, for example width 100 at scale 1.5 gives 150. The other branches
            // print ScreenPosition and Size2D directly.
            var x = DisplayMetrics.Instance.PixelToUnit(posX);
            var y = DisplayMetrics.Instance.PixelToUnit(posY);
            var width = (int)(myView.UnitSize.Width * myView.WorldScale.X);
            var height = (int)(myView.UnitSize.Height * myView.WorldScale.Y);
            var textbox = myView as TextBox;

            if (textbox != null)
            {
                bool isVisible = false;
                // Text rows appear under the All or Text filter.
                if (optionType == OptionType.All || optionType == OptionType.Text)
                    isVisible = true;
                if(isVisible)
                {
                    // The counter advances only here, inside the filtered branch, so row numbers
                    // count written rows; {1,-8} left-pads the hash code to eight characters.
                    builder.Append(string.Format("[{0,2}] : {1,-8}", objectCnt++, textbox.GetHashCode()));
                    builder.Append(string.Format(" [{0,4} {1,4} {2,4} {3,4}] ", x, y, width, height));
                    // "[focused]" takes the place of the depth indentation in a matching row.
                    if (textbox.GetHashCode() == focusObjHashCode)
                    {
                        builder.Append(string.Format("[focused]"));
                    }
                    else
                    {
                        builder.Append(string.Format("{0}", appendix));
                    }
                    builder.Append(string.Format("[{0}] [{1}]", depth, "TextBox"));
                    // Column where the text details start, reused below to indent the text content
                    // so it lines up under them.
                    var startIndex = builder.Length;
                    builder.Append(string.Format("[{0}, {1}", textbox.TextWeight, textbox.PointSize));
                    builder.Append(string.Format("[{0}, {1}", textbox.ThemeTextColorChip, textbox.ThemeTextColorPreset));
                    // Color channels are scaled from the 0 to 1 range to 0 to 255; for example R
                    // 0.5 prints as 127.5.
                    builder.Append(string.Format("[{0},{1},{2},{3}]", 255.0f * textbox.TextColor.R, 255.0f * textbox.TextColor.G, 255.0f * textbox.TextColor.B, 255.0f * textbox.TextColor.A));
                    builder.Append(string.Format("H:{0}, V:{1}, ", textbox.HorizontalAlign.ToString(), textbox.VerticalAlign.ToString()));
                    builder.Append(string.Format("Multiline:{0}, ", textbox.MultiLine.ToString()));
                    builder.Append(string.Format("LineSize:{0}]", textbox.LineGap));
                    // Reported visibility combines the view's own flag with the inherited one.
                    builder.Append(string.Format("[Visible:{0}]", (textbox.Visibility & parentVisiblity)));
                    builder.Append(string.Format("[Focusable:{0}]", textbox.Focusable));
                    builder.Append(string.Format("[Opacity:{0}]", textbox.Opacity));
                    builder.Append(Environment.NewLine);
                    var indentSpace = "";
                    // One space per character before startIndex; a value of 50 gives 50 spaces
                    // before the bracketed text.
                    for (var i = 0; i < startIndex; i++)
                    {
                        indentSpace += " ";
                    }
                    builder.Append(string.Format(indentSpace));
                    builder.Append(string.Format("[{0}]", textbox.Text));
                    builder.Append(Environment.NewLine);
                    ObjectDisplay.DrawRectangle(displayLayer, textbox);
                    UIDump.E(builder.ToString(), "DUMP");
                }
            }
            else
            {
                var imageboxList = myView as ImageBox;
                if (imageboxList != null)
                {
                    bool isVisible = false;
                    // Image rows appear under the All or Image filter.
                    if (optionType == OptionType.All || optionType == OptionType.Image)
                        isVisible = true;
                    if(isVisible)
                    {
                        builder.Append(string.Format("[{0,2}] : {1,-8}", objectCnt++, myView.GetHashCode()));
                        builder.Append(string.Format(" [{0,4} {1,4} {2,4} {3,4}] ", (int)imageboxList.ScreenPosition.X, (int)imageboxList.ScreenPosition.Y, imageboxList.Size2D.Width, imageboxList.Size2D.Height));
                        if (imageboxList.GetHashCode() == focusObjHashCode)
                        {
                            builder.Append(string.Format("[focused]"));
                        }
                        else
                        {
                            builder.Append(string.Format("{0}", appendix));
                        }
                        builder.Append(string.Format("[{0}] [{1}]", depth, "ImageView"));
                        builder.Append(string.Format("[\"{0}\"]", imageboxList.ResourceUrl));
                        builder.Append(string.Format("[Visible:{0}]", (imageboxList.Visibility & parentVisiblity)));
                        builder.Append(string.Format("[Focusable:{0}]", imageboxList.Focusable));
                        builder.Append(string.Format("[Opacity:{0}]", imageboxList.Opacity));
                        builder.Append(string.Format("[BGImg:\"{0}\"]", imageboxList.BackgroundImage));
                        builder.Append(Environment.NewLine);
                        ObjectDisplay.DrawRectangle(displayLayer, imageboxList);
                        UIDump.E(builder.ToString(), "DUMP");
                    }
                }
                else
                {
                    bool isVisible = false;
                    var layout = myView as Layout;
                    if (layout != null)
                    {
                        // A Layout gets a row only under the All or Layout filter and only when
                        // its Name is non-empty.
                        if((optionType == OptionType.All || optionType == OptionType.Layout) && (!String.IsNullOrEmpty(layout.Name)))
                            isVisible = true;
                    }
                    else
                    {
                        // Any other FluxView kind gets a row only under the All filter.
                        if(optionType == OptionType.All)
                            isVisible = true;
                    }
                    if(isVisible)
                    {
                        builder.Append(string.Format("[{0,2}] : {1,-8}", objectCnt++, myView.GetHashCode()));
                        builder.Append(string.Format(" [{0,4} {1,4} {2,4} {3,4}] ", (int)myView.ScreenPosition.X, (int)myView.ScreenPosition.Y, myView.Size2D.Width, myView.Size2D.Height));
                        if (myView.GetHashCode() == focusObjHashCode)
                        {
                            builder.Append(string.Format("[focused]"));
                        }
                        else
                        {
                            builder.Append(string.Format("{0}", appendix));
                        }
                        builder.Append(string.Format("[{0}] [{1}]", depth, "View"));
                        builder.Append(string.Format("[{0}]]", myView.Name));
                        // The background image is added only when it is set.
                        if (!String.IsNullOrEmpty(myView.BackgroundImage))
                        {
                            builder.Append(string.Format("[BackgroundImage: {0}]", myView.BackgroundImage));
                        }
                        builder.Append(string.Format("[Visible:{0}]", (myView.Visibility & parentVisiblity)));
                        builder.Append(string.Format("[Focusable:{0}]", myView.Focusable));
                        builder.Append(string.Format("[Opacity:{0}]", myView.Opacity));
                        builder.Append(Environment.NewLine);
                        ObjectDisplay.DrawRectangle(displayLayer, myView);
                        UIDump.E(builder.ToString(), "DUMP");
                    }
                }
            }
        }
        /// <summary>
        /// Logs every key event but acts only on the Down state, so a key release does not repeat
        /// the action.
        /// </summary>
        private void OnKeyPressed(Object source, Window.KeyEventArgs e)
        {
            UIDump.E(" Key name : " + e.Key.KeyPressedName + " state : " + e.Key.State, "DUMP");
            if (e.Key.State == Key.StateType.Down)
            {
                // Keys 1 to 4 set the filter before StartObjectDump, because DumpFluxView reads it
                // during the walk.
                if (e.Key.KeyPressedName == "1")
                {
                    optionType = OptionType.All;
                    StartObjectDump();
                }
                else if (e.Key.KeyPressedName == "2")
                {
                    optionType = OptionType.Image;
                    StartObjectDump();
                }
                else if (e.Key.KeyPressedName == "3")
                {
                    optionType = OptionType.Text;
                    StartObjectDump();
                }
                else if (e.Key.KeyPressedName == "4")
                {
                    optionType = OptionType.Layout;
                    StartObjectDump();
                }
                else if (e.Key.KeyPressedName == "5")
                {
                    ShowCenterLine();
                }
                else if (e.Key.KeyPressedName == "6")
                {
                    // Clears the rectangles from the overlay but keeps the menu and key handler.
                    ObjectDisplay.DestroyAllViewRect(displayLayer);
                }
                else if (e.Key.KeyPressedName == "0")
                {
                    // Clears the rectangles, then hides the menu; hiding unsubscribes this
                    // handler, so further keys are ignored until ShowHelpMenu runs again.
                    ObjectDisplay.DestroyAllViewRect(displayLayer);
                    HideHelpMenu();
                }
            }
        }
    }
}
