/*
 * Provides the common tab frame: a frame root at 1, a background component at 1-1-1, and a list
 * created by CreateTabList at whatever index a subclass passes. Subclasses set TabItemSize and may
 * override CreateTabItemView; the default builds a plain tile from TextTilePreset. Destroy runs
 * the base teardown before dropping the Background and List references.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TabPresetBase : PresetBase
    {
        internal Component Background = null;
        internal ListBase List = null;

        internal bool EnableItemDivider = false;
        internal Divider Underline = null;

        /// <summary>
        /// The preset name used by the default CreateTabItemView and by subclasses that build
        /// custom items.
        /// </summary>
        internal string TextTilePreset { get; set; } = "C_TextTileSingleLine_01";

        internal int ItemDividerUnitHeight = 0;

        public TabPresetBase()
            : base()
        {
            Initialize();
        }

        internal override void Destroy()
        {
            base.Destroy();

            this.Background = null;
            this.List = null;
        }

        /// <summary>
        /// Not set by this class; subclasses set it in their Initialize, and their
        /// CreateTabItemView overrides copy it onto each item.
        /// </summary>
        internal UnitSize TabItemSize { get; set; }

        internal virtual TextTileSingleLine CreateTabItemView()
        {
            return new TextTileSingleLine(TextTilePreset, true);
        }

        /// <summary>
        /// Only the strings Horizontal and Vertical build a list. Any other value leaves List as it
        /// was (null on a first call) and still registers it at treeIndex under the name List.
        /// </summary>
        internal void CreateTabList(string treeIndex, string type)
        {
            switch (type)
            {
                case "Horizontal":
                    {
                        this.List = new ListH("P_ListH_01")
                        {
                            ColumnGap = 0,
                            Padding = new Extents(0, 0, 0, 0),
                            BounceBackEnabled = false,
                            PushedBackEnabled = false,
                            RemindEnabled = false,
                            LongPressMotionEnabled = false,
                            EnableWheelScroll = false,
                            MouseArrowEnabled = false,
                        };

                        // Expands clipping to the screen area, with 2 extra units at the top and
                        // bottom.
                        this.List.ExpandingClippingArea = new ListBase.ClippingArea()
                        {
                            ExpandingType = "ScreenArea",
                            ClippingUnitArea = new Extents(0, 0, 2, 2),
                        };

                        // Both branches hide the scroll bar when the list's preset is a
                        // ListPresetBase; ?. skips the hide if there is no scroll bar.
                        if (this.List.preset is ListPresetBase preset)
                        {
                            preset.ScrollBar?.Hide();
                        }
                    }
                    break;
                case "Vertical":
                    {
                        this.List = new ListV("P_ListV_01")
                        {
                            RowGap = 2,
                            BounceBackEnabled = false,
                            PushedBackEnabled = false,
                            LongPressMotionEnabled = false,
                            Padding = new Extents(8, 7, 3, 3),
                            EnableWheelScroll = false,
                        };

                        if (this.List.preset is ListPresetBase preset)
                        {
                            preset.ScrollBar?.Hide();
                        }
                    }
                    break;
                default: break;
            }

            AddToElementTree(treeIndex, this.List, "List");
        }

        #region private
        private void Initialize()
        {
            Layout root = new Layout(LayoutTypes.Frame);
            AddToElementTree("1", root, "RootLayout");
            ComponentBase BGDummyRoot = new ComponentBase();
            AddToElementTree("1-1", BGDummyRoot, "BGDummyRoot");

            Background = new Component();
            Background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG210";
            AddToElementTree("1-1-1", Background, "Background");
            AddToElementTree("1-1-1", Background, "TabBackground");

            // Already false from the field initializer. Derived Initialize methods run after this
            // one, so a subclass that sets it to true keeps that value.
            EnableItemDivider = false;
        }
        #endregion
    }
}
