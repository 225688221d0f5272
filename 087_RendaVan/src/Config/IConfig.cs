namespace RendaVan.Config
{
    /// <summary>
    /// A settings object that an IConfigIO loads and saves (AppConfigData, PPConfigData).
    /// </summary>
    public interface IConfig
    {
    }
}
