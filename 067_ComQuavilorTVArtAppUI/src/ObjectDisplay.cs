/*
 * Draws debug outlines on a layer. DrawRectangle frames one view with four thin coloured views,
 * and DrawCenterLine adds two yellow crossing lines. Every view created is recorded in the shared
 * static viewDic. DestroyAllViewRect walks viewDic to remove and dispose these views, then clears
 * it, so outlines build up across calls until it runs.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ObjectDisplay
    {
        /// <summary>
        /// Thickness of each outline edge; it is truncated to int, giving 2 pixels.
        /// </summary>
        public static readonly float lineThickness = 2.0f;
        public static View[] viewList = new View[0];
        /// <summary>
        /// Maps each outline view to its kind label (image, text, layout or view); destruction uses
        /// only the keys. Each Add in this class passes a newly created view, so the duplicate-key
        /// exception does not arise from these calls.
        /// </summary>
        public static Dictionary<View, string> viewDic = new Dictionary<View, string>();

        public static void DrawRectangle(Layer displayLayer, View view)
        {
            UIDebugger.E("############### NAME : " + view.Name);

            string prefix = "";
            // Text boxes get red, layouts blue, and image boxes and all other views green. The
            // type checks are ordered, so a view matching several types takes the first match.
            Color color = Color.Green;

            if (view is ImageBox)
            {
                prefix = "image";
            }
            else if (view is TextBox)
            {
                prefix = "text";
                color = Color.Red;
            }
            else if (view is Layout)
            {
                prefix = "layout";
                color = Color.Blue;
            }
            else
            {
                prefix = "view";
            }

            // The outline starts from the view's screen position and its integer size, converted
            // to float.
            float originX = view.ScreenPosition.X;
            float originY = view.ScreenPosition.Y;
            float width = view.Size2D.Width;
            float height = view.Size2D.Height;

            // When position uses the pivot, the origin is shifted back to the top-left corner for
            // the eight listed non-top-left pivots. For example, pivot (0.5, 0.5) with screen
            // position (500, 300) and size 200x100 gives origin (400, 250). Any pivot not listed,
            // including (0, 0), leaves the origin unchanged.
            if (view.PositionUsesPivotPoint == true)
            {
                if (view.PivotPoint.X == 0.5 && view.PivotPoint.Y == 0.0)
                {
                    originX -= (float)(width / 2f);
                }
                else if (view.PivotPoint.X == 1.0 && view.PivotPoint.Y == 0.0)
                {
                    originX -= width;
                }
                else if (view.PivotPoint.X == 0.0 && view.PivotPoint.Y == 0.5)
                {
                    originY -= (float)(height / 2f);
                }
                else if (view.PivotPoint.X == 0.5 && view.PivotPoint.Y == 0.5)
                {
                    originX -= (float)(width / 2f);
                    originY -= (float)(height / 2f);
                }
                else if (view.PivotPoint.X == 1.0 && view.PivotPoint.Y == 0.5)
                {
                    originX -= width;
                    originY -= (float)(height / 2f);
                }
                else if (view.PivotPoint.X == 0.0 && view.PivotPoint.Y == 1.0)
                {
                    originY -= height;
                }
                else if (view.PivotPoint.X == 0.5 && view.PivotPoint.Y == 1.0)
                {
                    originX -= (float)(width / 2f);
                    originY -= height;
                }
                else if (view.PivotPoint.X == 1.0 && view.PivotPoint.Y == 1.0)
                {
                    originX -= width;
                    originY -= height;
                }
            }

            // View
            // TopLeft
            View viewTopLeft = new View()
            {
                Position2D = new Position2D((int)(originX), (int)(originY)),
                Size2D = new Size2D((int)(width), (int)(lineThickness)),
                BackgroundColor = color
            };
            // Top edge: full width and lineThickness tall, starting at the origin.
            displayLayer.Add(viewTopLeft);
            viewDic.Add(viewTopLeft, prefix);

            UIDebugger.E(" x : " + viewTopLeft.PositionX.ToString()
             + " y : " + viewTopLeft.PositionY.ToString()
             + " w : " + viewTopLeft.SizeWidth.ToString()
             + " h: " + viewTopLeft.SizeHeight.ToString());

            // View
            // TopLeft Left
            View viewTopLeftLeft = new View()
            {
                Position2D = new Position2D(
                    (int)(originX), (int)(originY)),
                Size2D = new Size2D((int)(lineThickness), (int)(height)),
                BackgroundColor = color
            };
            // Left edge: lineThickness wide and full height, starting at the origin.
            displayLayer.Add(viewTopLeftLeft);
            viewDic.Add(viewTopLeftLeft, prefix);

            UIDebugger.E(viewTopLeftLeft.PositionX.ToString(),
            viewTopLeftLeft.PositionY.ToString(), viewTopLeftLeft.SizeWidth.ToString(), viewTopLeftLeft.SizeHeight.ToString());

            // View 
            // TopRight
            View viewTopRight = new View()
            {
                Position2D = new Position2D(
                    (int)(originX + width), (int)(originY)),
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.TopRight,
                Size2D = new Size2D((int)(lineThickness), (int)(height)),
                BackgroundColor = color
            };
            // Right edge: placed at origin plus width with a top-right pivot, so the line ends
            // flush with the view's right side.
            displayLayer.Add(viewTopRight);
            viewDic.Add(viewTopRight, prefix);

            UIDebugger.E(viewTopRight.PositionX.ToString(),
             viewTopRight.PositionY.ToString(), viewTopRight.SizeWidth.ToString(), viewTopRight.SizeHeight.ToString());

            // View 
            // BottomLeft
            View viewBottomLeft = new View()
            {
                Position2D = new Position2D(
                    (int)(originX), (int)(originY + height)),
                      PositionUsesPivotPoint = true,
                    PivotPoint = PivotPoint.BottomLeft,
                Size2D = new Size2D((int)(width), (int)(lineThickness)),
                BackgroundColor = color
            };
            // Bottom edge: placed at origin plus height with a bottom-left pivot, so the line ends
            // flush with the view's bottom side.
            displayLayer.Add(viewBottomLeft);
            viewDic.Add(viewBottomLeft, prefix);

            UIDebugger.E(viewBottomLeft.PositionX.ToString(),
             viewBottomLeft.PositionY.ToString(), viewBottomLeft.SizeWidth.ToString(), viewBottomLeft.SizeHeight.ToString());
        }

        public static void DestroyAllViewRect(Layer displayLayer)
        {
            // Views are removed and disposed, then viewDic is cleared so that later drawing starts
            // from an empty set.
            foreach (KeyValuePair<View, string> item in viewDic)
            {
                View view = item.Key;

                if (view != null)
                {
                    // Removal uses the layer passed in, which needs to be the layer the outlines
                    // were drawn on.
                    displayLayer.Remove(view);
                    view.Dispose();
                    view = null;
                }
            }

            // Clearing the map after the loop avoids changing the dictionary while it is being
            // enumerated.
            viewDic.Clear();
        }

        public static void DrawCenterLine(Layer displayLayer)
        {
            View viewVertical = new View()
            {
                Position2D = new Position2D(0, (GUIDefines.WINDOW_HEIGHT * 4)),
                Size2D = new Size2D(GUIDefines.WINDOW_WIDTH * 8, 1),
                BackgroundColor = Color.Yellow
            };

            displayLayer.Add(viewVertical);
            // Registered under "view" so DestroyAllViewRect removes these lines together with the
            // rectangles.
            viewDic.Add(viewVertical, "view");

            View viewHorizontal = new View()
            {
                Position2D = new Position2D((GUIDefines.WINDOW_WIDTH * 4), 0),
                Size2D = new Size2D(1, GUIDefines.WINDOW_HEIGHT * 8),
                BackgroundColor = Color.Yellow
            };
            displayLayer.Add(viewHorizontal);
            viewDic.Add(viewHorizontal, "view");
        }
    }
}
