namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A layout inside a scroll area that says what the area keeps in view (ScrollType:
    /// FocusedElement keeps the focused view in view, as ScrollView does).
    /// </summary>
    public partial class ScrollItemLayout : Layout
    {
        public enum ScrollTypes
        {
            FocusedElement,
        }

        public ScrollItemLayout(LayoutTypes layoutType) : base(layoutType)
        {
        }

        public ScrollTypes ScrollType { get; set; } = ScrollTypes.FocusedElement;
    }
}
