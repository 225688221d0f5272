namespace Tizen.TV.FLUX.Component
{
    public partial class ScrollView
    {
        /// <summary>
        /// A layout in a scroll view that says how the view scrolls while the focus is in it
        /// (ScrollType): kept in place (Repetition), to its top or bottom, centred, item by item ...
        /// </summary>
        public class ScrollItemLayout : Layout
        {
            public enum ScrollTypes
            {
                Repetition,
                Top,
                Bottom,
                CenterAlignment,
                Item,
                VerticalScrollEx,
                // The name the IoT dashboard (071) uses: the focused view is kept in view.
                FocusedElement,
                // The page plug-ins' (130, 036) names: kept at an offset (UnitOffset) / no type set.
                Blocks,
                None,
                // The Edenview page plug-in's (036) horizontal scroll of a page.
                HORIZONTAL,
            }

            public ScrollItemLayout() : base()
            {
            }

            public ScrollItemLayout(LayoutTypes layoutType) : base(layoutType)
            {
            }

            public ScrollTypes ScrollType { get; set; } = ScrollTypes.Repetition;

            /// <summary>With ScrollType Blocks: where the layout stays in the scroll view, in units (kept).</summary>
            public Tizen.NUI.Vector2 UnitOffset { get; set; }
        }
    }
}
