namespace MimeVex.STLayout
{
    /// <summary>
    /// The click kinds a dynamic list reports in ListBase.ItemClickEventArgs.Type: the strings
    /// DynamicListView passes to its item click event.
    /// </summary>
    internal static class CardClickTypes
    {
        public const string Click = "Click";
        public const string Execute = "Execute";
        public const string LongPressExecute = "LongPressExecute";
    }
}
