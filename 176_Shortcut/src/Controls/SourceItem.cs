/*
 * Builds one tile of a source list from ItemData. LoadItem picks a builder by item type to create
 * the shadow, image and option badge, plus, for TEXT_1_IMAGE, a label beside an icon, then fades
 * the tile in. UpdateItem disposes the children and reloads from the bridge position so a tile can
 * be recycled, and each load restarts the fade. FocusChange toggles label auto-scroll and swaps
 * the shadow image and frame, and GetVoiceText returns the main text for the same position.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Shortcut.Data;

namespace Shortcut.Controls
{
    internal class SourceItem : Control
    {
        private ImageView ImageFg;
        private ImageView ImageBg;
        private ImageView ImageSd;
        private ImageView ImageOp;
        private TextLabel TextMain;
        /// <summary>
        /// Fade-in animation created by each LoadItem; UnloadItem disposes it before the tile.
        /// </summary>
        private Animation Ani;
        public SourceItem(object obj)
        {
            // Transparent, so only the child images are visible.
            BackgroundColor = Color.Transparent;
            LoadItem(obj);
        }

        private void LoadItem(object obj)
        {
            if (obj is ItemData data)
            {
                switch (data.Type)
                {
                    case ItemData.ItemType.TEXT_0_IMAGE:
                        ItemText0Image(data, false);
                        break;
                    case ItemData.ItemType.TEXT_1_IMAGE:
                        ItemText1Image(data, false);
                        break;
                }
            }
            // Opacity drops to 0 and ColorAlpha animates to 1 between 0 and 334 ms with a cubic
            // Bezier easing, so every load or reload fades in.
            Opacity = 0;
            Ani = new Animation() { DefaultAlphaFunction = new AlphaFunction(new Vector2(0.30f, 0.0f), new Vector2(0.15f, 1.0f)) };
            Ani.AnimateTo(this, "ColorAlpha", 1f, 0, 334);
            Ani.Play();
        }

        public void UnloadItem()
        {
            // The animation is disposed and its field cleared before the control itself.
            Ani.Dispose();
            Ani = null;
            Dispose();
        }

        private void UnloadObject(object obj)
        {
            if (obj is View view && view != null)
            {
                Remove(view);
                view.Dispose();
                view = null;
            }
        }

        public void UpdateItem(LinearBridge bridge, int groupIndex, int itemIndex)
        {
            UnloadObject(ImageFg);
            UnloadObject(ImageBg);
            UnloadObject(ImageSd);
            // Clearing the shadow field makes FocusChange's presence check fail when the reloaded
            // data has no shadow image.
            ImageSd = null;
            UnloadObject(ImageOp);
            UnloadObject(TextMain);
            LoadItem(bridge.GetData(itemIndex, groupIndex));
        }

        public string GetVoiceText(LinearBridge bridge, int groupIndex, int itemIndex)
        {
            if (bridge.GetData(itemIndex, groupIndex) is ItemData data)
            {
                // Empty string when the data or its main text is missing; sub text is not read
                // here.
                if (!string.IsNullOrEmpty(data.TextMain))
                    return data.TextMain;
            }
            return "";
        }

        public void FocusChange(LinearBridge bridge, int groupIndex, int itemIndex, bool FlagFocused)
        {
            if (bridge.GetData(itemIndex, groupIndex) is ItemData data)
            {
                // TEXT_2_IMAGE items get no focus change. For every other type the shadow view is
                // updated only when it exists.
                if (data.Type != ItemData.ItemType.TEXT_2_IMAGE)
                {
                    TextFocused(TextMain, FlagFocused);
                    if (!ImageSd) return;
                    // The focused shadow grows to 180×122 at (−7,−14), reaching further above the
                    // tile. Unfocused, it returns to the 177×104 frame at (−5,−5) used when built.
                    if (FlagFocused)
                    {
                        ImageSd.SetImage(data.ImageShadowF);
                        ImageSd.Position2D = new Position2D(-7, -14);
                        ImageSd.Size2D = new Size2D(180, 122);
                    }
                    else
                    {
                        ImageSd.SetImage(data.ImageShadow);
                        ImageSd.Position2D = new Position2D(-5, -5);
                        ImageSd.Size2D = new Size2D(177, 104);
                    }
                }
            }
        }

        private void TextFocused(TextLabel text, bool FlagFocused)
        {
            // Only auto-scroll changes here; unlike the channel tile, colours and outline stay
            // fixed.
            if (!text) return;
            if (FlagFocused)
            {
                float naturalSizeWidth = text.NaturalSize2D.Width;
                // Same rule as the channel tile: only overflowing text scrolls, and not in high
                // contrast mode. A natural width of 150 gives (200/150) × 50 ≈ 66.7, truncated to
                // 66.
                if (text.SizeWidth < naturalSizeWidth && !ConfigData.HighContrast)
                {
                    text.EnableAutoScroll = true;
                    text.AutoScrollLoopCount = 0;
                    text.AutoScrollLoopDelay = 1.0f;
                    text.AutoScrollGap = 50.0f;
                    text.AutoScrollSpeed = (int) (((naturalSizeWidth + 50.0f) / naturalSizeWidth) * 50.0f);
                }
            }
            else
            {
                text.AutoScrollStopMode = AutoScrollStopMode.Immediate;
                text.EnableAutoScroll = false;
            }
        }

        private void ItemText0Image(ItemData data, bool defaultType)
        {
            // The shadow's width is fixed, so it keeps its 177×104 size around the 167×94 image.
            if (!string.IsNullOrEmpty(data.ImageShadow))
            {
                ImageSd = new ImageView(data.ImageShadow)
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    Position2D = new Position2D(-5, -5),
                    Size2D = new Size2D(177, 104)
                };
                Add(ImageSd);
            }
            if (!string.IsNullOrEmpty(data.ImageFg))
            {
                ImageFg = new ImageView(data.ImageFg)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Position2D = new Position2D(0, 0),
                    Size2D = new Size2D(167, 94)
                };
                Add(ImageFg);
            }
            // The option badge sits at 26×26 in the top right corner, at (139,2).
            if (!string.IsNullOrEmpty(data.ImageOption))
            {
                ImageOp = new ImageView(data.ImageOption)
                {
                    Position2D = new Position2D(139, 2),
                    Size2D = new Size2D(26, 26)
                };
                Add(ImageOp);
            }
        }

        private void ItemText1Image(ItemData data, bool defaultType)
        {
            if (!string.IsNullOrEmpty(data.ImageShadow))
            {
                ImageSd = new ImageView(data.ImageShadow)
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    Position2D = new Position2D(-5, -5),
                    Size2D = new Size2D(177, 104)
                };
                Add(ImageSd);
            }
            if (!string.IsNullOrEmpty(data.ImageBg))
            {
                ImageBg = new ImageView(data.ImageBg)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Position2D = new Position2D(0, 0),
                    Size2D = new Size2D(167, 94)
                };
                Add(ImageBg);
            }
            if (!string.IsNullOrEmpty(data.ImageFg))
            {
                // The 40×40 icon gets its position only after the label width is known.
                ImageFg = new ImageView(data.ImageFg)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Size2D = new Size2D(40, 40)
                };
                Add(ImageFg);
            }
            if (!string.IsNullOrEmpty(data.ImageOption))
            {
                ImageOp = new ImageView(data.ImageOption)
                {
                    Position2D = new Position2D(139, 2),
                    Size2D = new Size2D(26, 26)
                };
                Add(ImageOp);
            }
            int textWidth;
            if (!string.IsNullOrEmpty(data.TextMain))
            {
                TextMain = new TextLabel(data.TextMain)
                {
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Center,
                    MatchSystemLanguageDirection = true,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    TextColor = Color.White,
                    FontFamily = "QuavilorOneUI_600",
                    PointSize = 26f
                };
                Add(TextMain);
                // Label width is its natural width capped at 100, so icon, 5-pixel gap and text
                // fit within 157 pixels.
                textWidth = TextMain.NaturalSize2D.Width;
                if (textWidth > 100) {
                    textWidth = 100;
                }
            }
            else
            {
                textWidth = 0;
            }

            if (ImageFg)
            {
                // Centres icon plus label in 157 pixels: textWidth 100 puts the icon at (157 −
                // 145) / 2 = 6 and the text at 51; with no text the icon sits at 56.
                ImageFg.Position2D = new Position2D((157 - (45 + textWidth)) / 2, 27);
                // In right-to-left layouts the icon moves past the text: 6 + 100 + 5 = 111, and
                // the text then starts at 111 − 5 − 100 = 6.
                if (ConfigData.RTL)
                {
                    ImageFg.Position2D = new Position2D(ImageFg.Position2D.X + textWidth + 5, 27);
                }
                // The label is positioned and sized only when an icon exists.
                if (TextMain)
                {
                    if (ConfigData.RTL)
                    {
                        TextMain.Position2D = new Position2D(ImageFg.Position2D.X - 5 - textWidth, 22);
                    }
                    else
                    {
                        TextMain.Position2D = new Position2D(ImageFg.Position2D.X + 45, 22);
                    }
                    TextMain.Size2D = new Size2D(textWidth, 50);
                }
            }
        }
    }
}
