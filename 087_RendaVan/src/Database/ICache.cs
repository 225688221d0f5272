namespace RendaVan.Database
{
    /// <summary>
    /// A row type of the app's cache database (DeviceCache, RoomCache, SceneCache ...), kept by
    /// DatabaseHandler.
    /// </summary>
    internal interface ICache
    {
    }
}
