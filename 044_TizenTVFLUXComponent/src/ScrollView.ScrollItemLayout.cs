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
            }

            public ScrollItemLayout() : base()
            {
            }

            public ScrollItemLayout(LayoutTypes layoutType) : base(layoutType)
            {
            }

            public ScrollTypes ScrollType { get; set; } = ScrollTypes.Repetition;
        }
    }
}
