using Tizen.NUI;
using Tizen.TV.NUI;

namespace AppInfoViewer
{
    /// <summary>The look of the info area's On/Off items: black text the size of the info lines.</summary>
    static class RadioItemStyle
    {
        public static RadioItem.Attributes GetAttributes()
        {
            var black = new Color(0x26 / 255.0f, 0x26 / 255.0f, 0x26 / 255.0f, 1.0f);
            return new RadioItem.Attributes
            {
                TextPointSize = 40.0f,
                TextColor = black,
                IndicatorColor = black,
            };
        }
    }
}
