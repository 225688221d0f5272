namespace Tizen.TV.Service.ContentsBrowser.ContentsBrowserWidget
{
    /// <summary>
    /// The widget's log tag (its popups log under it; the other lines of the widget write the
    /// same "[CBHome]" prefix into their texts).
    /// </summary>
    internal static class LogTag
    {
        public const string HomeTag = "[CBHome]";
    }
}
