namespace MimeVex.Scene3DMap
{
    /// <summary>Which devices the floor map shows.</summary>
    public enum MapFilterOption
    {
        AllDevices,
        Favorites,
        Lights,
        Energy,
    }
}
