namespace CompDigitalButlerPreview.Database
{
    /// <summary>
    /// A row type of the preview's most-used database (MostUsedCache), kept by MostUsedDBManager.
    /// </summary>
    internal interface ICache
    {
    }
}
