/*
 * Builds and restyles one tile of a channel list from an ItemData. The constructor sets the normal
 * background, and LoadItem picks a builder by item type to create the shadow, image and text child
 * views. UpdateItem tears down the children and rebuilds them for the data at a new group and item
 * position fetched through LinearBridge, so one control can be recycled. FocusChange swaps the
 * background, text colours, outline, auto-scroll and focused image variants, and GetVoiceText
 * gives the spoken text for the same position. A Focused flag on the data is applied once while
 * building and then cleared.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using TextResourcesShortcut;
using Shortcut.Data;
using Shortcut.Service;

namespace Shortcut.Controls
{
    internal class ChannelItem : Control
    {
        /// <summary>
        /// Child views created by the builders; each stays unset when the data lacks the matching
        /// image or text, which is why the focus code checks them before use.
        /// </summary>
        private ImageView ImageFg;
        private ImageView ImageBg;
        private ImageView ImageOp;
        private ImageView ImageSd;
        private TextLabel TextMain;
        private TextLabel TextSub;
        private TextLabel TextAlt;

        public ChannelItem(object obj)
        {
            // Starts with the unfocused background; FocusChange or a Focused flag on the data
            // switches it to the focused one.
            BackgroundImage = Data.Resource.GetImageResource(Data.Resource.Name.ch_bg_n);
            LoadItem(obj);
        }

        private void LoadItem(object obj)
        {
            // Anything that is not ItemData, or an item type other than the three handled, leaves
            // the tile with only its background.
            if (obj is ItemData data)
            {
                switch (data.Type)
                {
                    case ItemData.ItemType.TEXT_0_IMAGE:
                        ItemText0Image(data, false);
                        break;
                    case ItemData.ItemType.TEXT_2_IMAGE:
                        ItemText2Image(data, false);
                        break;
                    // TEXT_2_IMAGE_D shares the two-text layout but passes true, which enlarges
                    // the foreground image and allows the alternate text label.
                    case ItemData.ItemType.TEXT_2_IMAGE_D:
                        ItemText2Image(data, true);
                        break;
                }
            }
        }

        public void UnloadItem()
        {
            // Unlike UpdateItem, which rebuilds the children, this releases the tile itself.
            Dispose();
        }

        private void UnloadObject(object obj)
        {
            // Non-view or absent arguments are ignored, so fields that were never created can be
            // passed without checks.
            if (obj is View view && view != null)
            {
                Remove(view);
                view.Dispose();
                view = null;
            }
        }

        public void UpdateItem(LinearBridge bridge, int groupIndex, int itemIndex)
        {
            // Every child is detached and disposed before rebuilding, so a recycled tile keeps no
            // views from its previous item. ImageFg is cleared because the focus code tests it
            // against null and the new data may have no foreground image.
            UnloadObject(ImageFg);
            ImageFg = null;
            UnloadObject(ImageBg);
            UnloadObject(ImageSd);
            UnloadObject(ImageOp);
            UnloadObject(TextMain);
            UnloadObject(TextSub);
            UnloadObject(TextAlt);
            // The bridge takes the item index before the group index.
            LoadItem(bridge.GetData(itemIndex, groupIndex));
        }

        public string GetVoiceText(LinearBridge bridge, int groupIndex, int itemIndex)
        {
            // Stays empty for non-ItemData or unhandled types.
            var tts = "";
            if (bridge.GetData(itemIndex, groupIndex) is ItemData data)
            {
                switch (data.Type)
                {
                    case ItemData.ItemType.TEXT_0_IMAGE:
                        // An empty tile announces the fixed resource string rather than any item
                        // text.
                        tts = Resources.TV_SID_SHORTCUT_ADD_CHANNEL;
                        break;
                    case ItemData.ItemType.TEXT_2_IMAGE:
                    case ItemData.ItemType.TEXT_2_IMAGE_D:
                        // Sub text is read before main text, e.g. sub "7" and main "News" give
                        // "7,News".
                        tts = data.TextSub + "," + data.TextMain;
                        break;
                }
            }
            return tts;
        }

        public void FocusChange(LinearBridge bridge, int groupIndex, int itemIndex, bool FlagFocused)
        {
            BackgroundImage = Data.Resource.GetImageResource(FlagFocused ? Data.Resource.Name.ch_bg_f : Data.Resource.Name.ch_bg_n);
            TextFocused(TextMain, FlagFocused);
            TextFocused(TextSub, FlagFocused);
            if (bridge.GetData(itemIndex, groupIndex) is ItemData data)
            {
                ImageFocused(data, FlagFocused);
                // For an inactive TEXT_0_IMAGE tile the dimming moves between the control and its
                // foreground. Because a child's opacity is multiplied by its parent's, the icon
                // stays at 0.3 in both states (1.0 × 0.3 or 0.3 × 1.0), while the tile background
                // is fully visible only while focused.
                if (data.Type == ItemData.ItemType.TEXT_0_IMAGE && !data.Active)
                {
                    if (FlagFocused)
                    {
                        Opacity = 1.0f;
                        if (ImageFg != null) ImageFg.Opacity = 0.3f;
                    }
                    else
                    {
                        Opacity = 0.3f;
                        if (ImageFg != null) ImageFg.Opacity = 1.0f;
                    }
                }
            }
        }

        private void ImageFocused(ItemData data, bool FlagFocused)
        {
            // Each image switches to its focused or normal variant only when the data supplies
            // that path and the view exists; otherwise it keeps its current image.
            if (FlagFocused)
            {
                if (!string.IsNullOrEmpty(data.ImageFgF))
                {
                    if (ImageFg != null)
                    {
                        ImageFg.SetImage(data.ImageFgF);
                    }
                }
                if (!string.IsNullOrEmpty(data.ImageOptionF))
                {
                    if (ImageOp != null)
                    {
                        ImageOp.SetImage(data.ImageOptionF);
                    }
                }
                // The oversized shadow is shown only while focused.
                if (ImageSd)
                {
                    ImageSd.Show();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(data.ImageFg))
                {
                    if (ImageFg != null)
                    {
                        ImageFg.SetImage(data.ImageFg);
                    }
                }
                if (!string.IsNullOrEmpty(data.ImageOption))
                {
                    if (ImageOp != null)
                    {
                        ImageOp.SetImage(data.ImageOption);
                    }
                }
                if (ImageSd)
                {
                    ImageSd.Hide();
                }
            }
        }

        private void TextFocused(TextLabel text, bool FlagFocused, bool ScrollCheck = true)
        {
            // Returns early when the label was never created, using the handle's own negation
            // test.
            if (!text) return;
            Logger.Info("TextFocused " + text.Text);
            try
            {
                if (FlagFocused)
                {
                    // Main text turns black and sub text nearly black on the focused background;
                    // TextAlt is never passed here.
                    if (TextMain != null && text == TextMain) text.TextColor = Color.Black;
                    else if (text == TextSub) text.TextColor = new Color(0.15F, 0.15F, 0.15F, 0.9F);
                    // The old outline map is disposed and a width-0 outline applied, so focused
                    // text has no outline.
                    text.Outline.Dispose();
                    SetTextOutline(text, 0);
                    float naturalSizeWidth = text.NaturalSize2D.Width;
                    // Scrolls only text wider than its label, and never in high contrast mode. The
                    // speed scales the base 50 by the 50-pixel gap: a natural width of 200 gives
                    // (250/200) × 50 = 62.5, truncated to 62.
                    if (ScrollCheck && naturalSizeWidth > text.SizeWidth && !ConfigData.HighContrast)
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
                    if (TextMain != null && text == TextMain) text.TextColor = Color.White;
                    else if (text == TextSub) text.TextColor = new Color(1F, 1F, 1F, 0.95F);
                    text.Outline.Dispose();
                    // Unfocused text gets back the width-1 tinted outline it was built with.
                    SetTextOutline(text, 1);
                    if (ScrollCheck)
                    {
                        // Stopping immediately snaps the text back instead of finishing the
                        // current loop.
                        text.AutoScrollStopMode = AutoScrollStopMode.Immediate;
                        text.EnableAutoScroll = false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures while restyling are logged and swallowed, so a focus change does not
                // throw.
                Logger.Error(exception.Message);
            }
        }

        private void ItemText0Image(ItemData data, bool defaultType)
        {
            // The shadow is 238×262 at x −9, larger than the tile, and starts hidden until focus.
            ImageSd = new ImageView(Data.Resource.GetImageResource(Data.Resource.Name.ch_f_sh))
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                Position2D = new Position2D(-9, 0),
                Size2D = new Size2D(238, 262)
            };
            ImageSd.Hide();
            Add(ImageSd);

            if (!string.IsNullOrEmpty(data.ImageFg))
            {
                ImageFg = new ImageView(data.ImageFg)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Position2D = new Position2D(60, 71),
                    Size2D = new Size2D(100, 100)
                };
                Add(ImageFg);
            }
            // Inactive tiles are dimmed as a whole and active ones are fully opaque. Both branches
            // set the control opacity because a recycled tile may still carry the previous item's
            // value.
            if (!data.Active)
            {
                Opacity = 0.3f;
                if (ImageFg != null) ImageFg.Opacity = 1.0f;
            }
            else
            {
                Opacity = 1.0f;
                if (ImageFg != null) ImageFg.Opacity = 1.0f;
            }

            // A pending focus on the data is applied once and then cleared, so later rebuilds from
            // the same data start unfocused. Inactive tiles get the same opacity swap as in
            // FocusChange.
            if (data.Focused)
            {
                BackgroundImage = Data.Resource.GetImageResource(Data.Resource.Name.ch_bg_f);
                ImageFocused(data, true);
                if (!data.Active)
                {
                    Opacity = 1.0f;
                    if (ImageFg != null) ImageFg.Opacity = 0.3f;
                }
                data.Focused = false;
            }
        }

        private void ItemText2Image(ItemData data, bool defaultType)
        {
            // Same hidden oversized shadow as the empty-tile builder.
            ImageSd = new ImageView(Data.Resource.GetImageResource(Data.Resource.Name.ch_f_sh))
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                Position2D = new Position2D(-9, 0),
                Size2D = new Size2D(238, 262)
            };
            ImageSd.Hide();
            Add(ImageSd);

            if (!string.IsNullOrEmpty(data.TextMain))
            {
                TextMain = new TextLabel(data.TextMain)
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    MatchSystemLanguageDirection = true,
                    TextColor = Color.White,
                    PointSize = 26f,
                    FontFamily = "QuavilorOneUI_600",
                    Position2D = new Position2D(10, 145),
                    Size2D = new Size2D(200, 43)
                };
                // Enlarge mode raises the point size from 26 to 32 (22 to 27 for the sub text).
                if (ConfigData.Enlarge) TextMain.PointSize = 32f;
                SetTextOutline(TextMain, 1);
                Add(TextMain);
            }
            if (!string.IsNullOrEmpty(data.TextSub))
            {
                TextSub = new TextLabel(data.TextSub)
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    MatchSystemLanguageDirection = true,
                    TextColor = new Color(1F, 1F, 1F, 0.95F),
                    PointSize = 22f,
                    FontFamily = "QuavilorOneUI_400",
                    Position2D = new Position2D(10, 179),
                    Size2D = new Size2D(200, 34)
                };
                if (ConfigData.Enlarge) TextSub.PointSize = 27f;
                SetTextOutline(TextSub, 1);
                Add(TextSub);
            }
            if (!string.IsNullOrEmpty(data.ImageBg))
            {
                ImageBg = new ImageView(data.ImageBg)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Position2D = new Position2D(60, 32),
                    Size2D = new Size2D(100, 100)
                };
                Add(ImageBg);
            }
            if (!string.IsNullOrEmpty(data.ImageFg))
            {
                // The default variant uses the same 100×100 frame as ImageBg. Otherwise the image
                // is inset 4 pixels on each side of that frame, at (64,36) and 92×92.
                if (defaultType)
                {
                    ImageFg = new ImageView(data.ImageFg)
                    {
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                        Position2D = new Position2D(60, 32),
                        Size2D = new Size2D(100, 100)
                    };
                }
                else
                {
                    ImageFg = new ImageView(data.ImageFg)
                    {
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                        Position2D = new Position2D(64, 36),
                        Size2D = new Size2D(92, 92)
                    };
                }
                Add(ImageFg);
            }
            if (!string.IsNullOrEmpty(data.ImageOption))
            {
                ImageOp = new ImageView(data.ImageOption)
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    Position2D = new Position2D(193, 6),
                    Size2D = new Size2D(20, 22)
                };
                Add(ImageOp);
            }
            // The alternate text is centred over the 86×86 image area and is built only for the
            // default variant.
            if (!string.IsNullOrEmpty(data.TextAlt) & defaultType)
            {
                TextAlt = new TextLabel(data.TextAlt)
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    MatchSystemLanguageDirection = true,
                    TextColor = Color.White,
                    PointSize = 24f,
                    Position2D = new Position2D(67, 39),
                    Size2D = new Size2D(86, 86)
                };
                Add(TextAlt);
            }

            // Applies and clears a pending focus, as in the empty-tile builder.
            if (data.Focused)
            {
                BackgroundImage = Data.Resource.GetImageResource(Data.Resource.Name.ch_bg_f);
                TextFocused(TextMain, true);
                TextFocused(TextSub, true);
                ImageFocused(data, true);
                data.Focused = false;
            }

            // Always full opacity, overriding any dimming a previous TEXT_0_IMAGE item left on a
            // recycled tile.
            Opacity = 1.0f;
        }

        private void SetTextOutline(TextLabel text, int w = 1)
        {
            // Builds an outline map of the given width. Only width 1 adds the translucent dark
            // colour, so width 0 yields a width-only map.
            using var propertyMap = new PropertyMap();
            PropertyValue propertyValue2;
            var propertyValue1 = new PropertyValue(w);
            if (w == 1)
            {
                using var color = new Color(0.13F, 0.18F, 0.21F, 0.25F);
                propertyValue2 = new PropertyValue(color);
                propertyMap.Add("color", propertyValue2);
                propertyValue2.Dispose();
            }
            propertyMap.Add("width", propertyValue1);
            text.Outline = propertyMap;
            propertyValue1.Dispose();
        }
    }
}
