namespace Tizen.TV.FLUX.Component
{
    public partial class FluxLayoutParam
    {
        /// <summary>The margins of the item in its layout, in units (kept; the layout engine reads UnitMargin).</summary>
        public class MarginValues
        {
            public int LeftMargin { get; set; }

            public int RightMargin { get; set; }

            public int TopMargin { get; set; }

            public int BottomMargin { get; set; }
        }

        public MarginValues Margin { get; } = new MarginValues();
    }
}
