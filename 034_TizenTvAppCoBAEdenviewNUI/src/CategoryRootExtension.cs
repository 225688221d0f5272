namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The "extension" object of a category root's UI JSON: the app (BP) that serves the
    /// category, the id of its root in that app's DB and how many tiles around the focus are
    /// kept in sync (unset = GUIDef.DEFAULT_SYNC_RANGE).
    /// </summary>
    internal class CategoryRootExtension
    {
        public string bp_id { get; set; }

        public string root_id { get; set; }

        public int? sync_range { get; set; }
    }
}
