/*
 * A mutable pair of integers that the widget wrappers copy into FLUX UnitSize values.
 */
namespace CSAccount.Common_Util.Widget
{
    public class WidgetSize
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public WidgetSize(int w, int y)
        {
            Width = w;
            Height = y;
        }
    }
}
