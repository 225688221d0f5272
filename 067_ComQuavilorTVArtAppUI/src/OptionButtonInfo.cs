namespace Com.Quavilor.TV.ArtApp.UI
{
#if ARTAPP_OWN_COPY // a second copy of OptionButtonType: it is built from Type.cs
    /// <summary>
    /// Option button type
    /// </summary>
    public enum OptionButtonType
    {
        Text1,
        Text2,
        Icon
    }
#endif

    /// <summary>
    /// Size preset per button type; units are layout units as used by UnitSize.
    /// </summary>
    public class OptionButtonInfo
    {
        public OptionButtonType ButtonType { get; set; }
        /// <summary>
        /// Defaults to the window width when the object is created; Update refreshes it later.
        /// </summary>
        public int LayoutW { get; set; } = GUIDefines.WINDOW_WIDTH;
        public int LayoutH { get; set; }
        public int ButtonMinW { get; set; }
        public int ButtonMaxW { get; set; }
        public int ButtonH { get; set; }

        /// <summary>
        /// Option button info
        /// </summary>
        /// <param name="type">option button type</param>
        public OptionButtonInfo(OptionButtonType type)
        {
            ButtonType = type;
            switch (type)
            {
                case OptionButtonType.Text1:
                case OptionButtonType.Icon:
                    LayoutH = 8;
                    ButtonMinW = 37;
                    ButtonMaxW = 37;
                    ButtonH = 8;
                    break;
                case OptionButtonType.Text2:
                    LayoutH = 17;
                    ButtonMinW = 0;
                    ButtonMaxW = 49;
                    ButtonH = 10;
                    break;
                // An unknown type leaves all sizes at 0.
                default:
                    ArtLog.I("default case");
                    break;
            }
        }

        public void Update()
        {
            LayoutW = GUIDefines.WINDOW_WIDTH;
        }
    }
}
