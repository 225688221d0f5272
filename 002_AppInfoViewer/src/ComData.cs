namespace AppInfoViewer
{
    /// <summary>
    /// The screen's areas, in pixels of the 1920x1080 window: the title at the top, the list of
    /// apps below it and the info area at the bottom.
    /// </summary>
    static class ComData
    {
        public const int TITLEAREA_H = 100;
        public const int LISTAREA_H = 770;
        public const int INFOAREA_W = 1920;
        public const int INFOAREA_H = 210;
    }
}
