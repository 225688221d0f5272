namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Which service tiles ServiceDataManager.UpdateServiceList lists: 0 every tile but the guide
    /// (the service row), 1 only the guide (my contents), any other value every tile. A tile
    /// launched without its row (CompPConScreenTile with no parent) is looked up among them all.
    /// </summary>
    public enum FeatureServiceType
    {
        SERVICE_LIST = 0,
        SERVICE_MYCONTENTS = 1,
        SERVICE_UPP_LAUNCH = 2,
    }
}
