/*
 * Defines a horizontal tab bar whose items are a private TabItem subclass with a fixed background
 * color preset and a focus-lost handler that stops running motion. It also turns on item dividers
 * 3 units high and builds an Underline divider, which Destroy releases before the base teardown.
 * The layout, the list at 1-2-1 and the 49 by 9 item size are set up in Initialize.
 */
using System;

using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class PTabH03 : TabPresetBase
    {
        public PTabH03()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// The null check skips an underline that was never built. The field is passed by ref so
        /// the utility can reset it.
        /// </summary>
        internal override void Destroy()
        {
            if (Underline != null)
            {
                DestroyUtility.DestroyView(ref Underline);
            }

            base.Destroy();
        }

        internal override TextTileSingleLine CreateTabItemView()
        {
            // Uses TextTilePreset, which defaults to C_TextTileSingleLine_01 in the base, rather
            // than a fixed preset name.
            var item = new TabItem(TextTilePreset, true)
            {
                UnitSize = TabItemSize,
            };

            item.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            item.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            return item;
        }

        private void Initialize()
        {
            this.UnitSize = new UnitSize(0, 10);
            this.MinimumUnitSize = new UnitSize(0, 8);

            if (Background != null)
            {
                Background.ParentOrigin = ParentOrigin.TopCenter;
                Background.PivotPoint = PivotPoint.TopCenter;
                Background.PositionUsesPivotPoint = true;
            }

            var horizontalLayout = new Layout(LayoutTypes.FlexH);
            horizontalLayout.LayoutParam.Align = Aligns.Center;
            horizontalLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            AddToElementTree("1-2", horizontalLayout, "MainLayout");
            AddToElementTree("1-2", horizontalLayout, "TabArea");

            CreateTabList("1-2-1", "Horizontal");

            this.TabItemSize = new UnitSize(49, 9);

            this.EnableItemDivider = true;
            this.ItemDividerUnitHeight = 3;

            CreateUnderline();
        }

        private void CreateUnderline()
        {
            Underline = new Divider("I_DividerH")
            {
                Name = "Underline",
            };

            // MainColor and SubColor get the same chip, so the divider shows a single color.
            Underline.ThemeColor["MainColor"].ColorChip = "CC_Point3100";
            Underline.ThemeColor["SubColor"].ColorChip = "CC_Point3100";
        }

        private class TabItem : TextTileSingleLine
        {
            public TabItem(string preset, bool enableUIPlte = true)
                : base(preset, enableUIPlte)
            {
                ThemeBackgroundColorPreset = "CP_Plane200A";

                // to stop focus anim
                FocusLost += OnFocusLost;
            }

            /// <summary>
            /// Returns at once if already disposed, so a repeated call neither unsubscribes nor
            /// disposes twice. The handler is removed only on explicit disposal; the implicit path
            /// leaves the event untouched.
            /// </summary>
            protected override void Dispose(DisposeTypes type)
            {
                if (disposed)
                {
                    return;
                }

                if (type == DisposeTypes.Explicit)
                {
                    FocusLost -= OnFocusLost;
                }

                base.Dispose(type);
            }

            private void OnFocusLost(object sender, EventArgs e)
            {
                StopPlayingMotion();
            }
        }
    }
}
