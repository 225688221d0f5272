namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>The layout styles the Edenview page plug-in (036) names through the class: a column, a row whose flexible child takes the rest.</summary>
        public const LayoutTypes Vertical = LayoutTypes.Vertical;

        public const LayoutTypes HorizontalFlex = LayoutTypes.Horizontal;
    }
}
