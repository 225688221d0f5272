/*
 * Draws a placeholder tile: a single colored plate whose shape and size come from the tile's entry
 * in ShapeManager. The constructor builds a frame that fills the parent and sets the scale for
 * each state. BindData looks up the tile's aspect ratio and shape and sizes the view to a fixed
 * height. Circles get a round plate inside a bottom-aligned layout, and other shapes get a rect or
 * rounded-rect plate. Binding and focus changes both call SetColor, which applies the color chip
 * pair picked during binding, and DisposeItem releases the child views before the base item.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using V = Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class EmptyTileView : TileView, IBannerItem
    {
        /// <summary>
        /// Used for non-circle shapes, while round and bgLayout serve circles; BindData disposes
        /// whichever set the current shape does not need.
        /// </summary>
        private UIPlate main = null;
        private UIPlate round = null;
        private Layout dummyFrame = null;
        private Layout bgLayout = null;
        /// <summary>
        /// These defaults apply only until the first BindData, which overwrites both chips.
        /// </summary>
        private string unfocusColorChip = "CC_BG200";
        private string focusColorChip = "CC_BG220";

        /// <summary>
        /// A null attribute falls back to the default focused scale, selected scale and content
        /// height.
        /// </summary>
        public EmptyTileView(TileViewAttribute attribute) : base(null)
        {
            dummyFrame = new Layout(LayoutTypes.FrameLayout);
            dummyFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            dummyFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Add(dummyFrame);
            if (attribute == null)
            {
                Attribute = new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
            }
            else
            {
                Attribute = attribute;
            }

            // Only X and Y are scaled in the focused and selected states; Z stays 1.
            UpdateStateProperty(StateUtility.Normal, "Scale", (new V.Vector3(1, 1, 1)));
            UpdateStateProperty(StateUtility.Focused, "Scale", (new V.Vector3(Attribute.FocusedScale, Attribute.FocusedScale, 1)));
            UpdateStateProperty(StateUtility.Selected, "Scale", (new V.Vector3(Attribute.SelectedScale, Attribute.SelectedScale, 1)));

            HighContrastStrokeEnabled = false;
            DefaultSelectMotionEnabled = true;
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            FSLogger.Debug(Name);
            base.OnFocused(tile, tts);
            SetColor();
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug(Name);
            base.OnUnfocused(tile);
            // Runs after the base handler so the chip is chosen from the view's current Focused
            // value.
            SetColor();
        }

        private void SetColor()
        {
            if (Focused)
            {
                dummyFrame.ThemeBackgroundColorChip = focusColorChip;
            }
            else
            {
                dummyFrame.ThemeBackgroundColorChip = unfocusColorChip;
            }
        }

        public override void ResetView()
        {
            base.ResetView();
        }

        internal virtual void ReloadImage()
        {
        }

        public override void BindData(TileViewModel data)
        {
            // Read before base.BindData; a null element is only logged, and binding still goes on.
            TileElement element = data.CurrentElement;
            base.BindData(data);
            if (element == null)
            {
                FSLogger.Exception(new Exception("tile element should not be null"));
            }

            UnitSize unitSize = null;

            ShapeManager.Shape shapeType;

            // A blank tile ID skips the lookup and takes the fallback branch: 16:9, Shape.None and
            // a plain rect plate.
            if (!string.IsNullOrWhiteSpace(data.Tile.ID) && ShapeManager.GetInstance().GetShape(data.Tile.ID, out int ar, out int tp, out shapeType))
            {
                // A zero part would give a zero width or a division by zero in CalculateViewSize,
                // so 16:9 is used instead.
                if (ar == 0 || tp == 0)
                {
                    unitSize = CalculateViewSize(16, 9);
                }
                else
                {
                    unitSize = CalculateViewSize(ar, tp);
                }

                // Circles keep CC_BG200 when unfocused, while other shapes use CC_BG220; the
                // focused chip is the same in both cases.
                if (shapeType != ShapeManager.Shape.Circle)
                {
                    focusColorChip = "CC_BG240";
                    unfocusColorChip = "CC_BG220";
                }
                else
                {
                    focusColorChip = "CC_BG240";
                    unfocusColorChip = "CC_BG200";
                }
            }
            else
            {
                shapeType = ShapeManager.Shape.None;
                unitSize = CalculateViewSize(16, 9);
                focusColorChip = "CC_BG240";
                unfocusColorChip = "CC_BG200";
            }

            if (shapeType == ShapeManager.Shape.Circle)
            {
                // On a switch from a rect shape to a circle, the old plate is disposed; the round
                // plate and its layout are created once and then reused on later binds.
                EraseUtil.DisposeAndErase(ref main);

                if (bgLayout == null)
                {
                    bgLayout = new Layout(LayoutTypes.FrameLayout);
                    bgLayout.LayoutParam.Align = Aligns.BottomCenter;
                    bgLayout.LayoutParam.Padding.Top = 2;
                    dummyFrame.Add(bgLayout);

                    round = new UIPlate();
                    round.PlateType = "Round";
                    // The round plate has a fixed 11x11 size, and the computed size goes to
                    // bgLayout.
                    round.UnitSize = new UnitSize(11, 11);
                    round.UpdateLayout();
                    bgLayout.Add(round);
                }

                bgLayout.UnitSize = unitSize;
                bgLayout.UpdateLayout();

                // The frame and the tile itself take the layout's computed size.
                dummyFrame.UnitSize = bgLayout.UnitSize;
                UnitSize = bgLayout.UnitSize;
            }
            else
            {
                EraseUtil.DisposeAndErase(ref bgLayout);
                EraseUtil.DisposeAndErase(ref round);
                if (main == null)
                {
                    main = new UIPlate();
                    dummyFrame.Add(main);
                }
                
                switch (shapeType)
                {
                    case ShapeManager.Shape.RoundedRectangle:
                        main.PlateType = "RoundRect";
                        break;
                    // An ellipse is drawn as a plain rect, the same as the default case.
                    case ShapeManager.Shape.Ellipse:
                        main.PlateType = "Rect";
                        break;
                    default:
                        main.PlateType = "Rect";
                        break;
                }
                main.UnitSize = unitSize;
                dummyFrame.UnitSize = main.UnitSize;
                UnitSize = main.UnitSize;
            }
            // Runs after the chips are reassigned above, so a rebind with a new shape shows the
            // new colors right away.
            SetColor();
            dummyFrame.UpdateLayout();
            UpdateLayout();

            FSLogger.Debug(string.Format("Tile size = {0}, {1}", UnitSizeWidth, UnitSizeHeight));
        }

        private UnitSize CalculateViewSize(int width, int height)
        {
            // The height stays ViewHeight and the width keeps the ratio; for example, with
            // ViewHeight 90 and 16:9, the width is 16 * 90 / 9 = 160.
            UnitSize unitSize = new UnitSize(width * Attribute.ViewHeight / height, Attribute.ViewHeight);

            return unitSize;
        }

        public override void DisposeItem()
        {
            FSLogger.Debug("DisposeItem");
            // Child plates go first, then the frame that holds them, and the base item last.
            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref round);
            EraseUtil.DisposeAndErase(ref main);
            EraseUtil.DisposeAndErase(ref dummyFrame);
            base.DisposeItem();
        }
        public ButtonBase GetButton()
        {
            // This tile exposes no button.
            return null;
        }
    }
}
