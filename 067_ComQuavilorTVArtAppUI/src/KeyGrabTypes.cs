namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Types of key grab.
    /// </summary>
    public enum KeyGrabTypes
    {
        /// <summary>
        /// Key grab type will be None.
        /// </summary>
        None,

        /// <summary>
        /// Key grab type will be LifestyleKey.
        /// </summary>
        LifestyleKey,

        /// <summary>
        /// Key grab type will be All.
        /// </summary>
        All
    }
}
