/*
 * Keeps one process-wide settings object: the lazily built Instance loads AppConfigData through
 * the file loader on first access, and Save writes that same in-memory object back through the
 * same loader.
 */
using RendaVan.Config.Data;
using System;

namespace RendaVan.Config
{
    public class AppConfig
    {
        public static AppConfig Instance { get { return instance.Value; } }
        public AppConfigData Data { get { return appConfigData; } }

        private static readonly Lazy<AppConfig> instance = new Lazy<AppConfig>(() =>
                {
                    return new AppConfig(new Internal.AppConfigFileIO());
                }
            );

        /// <summary>
        /// Load runs only here, so changes made through Data reach storage only when Save is
        /// called.
        /// </summary>
        public AppConfig(IConfigIO<AppConfigData> configIO)
        {
            this.configIO = configIO;
            this.appConfigData = configIO.Load();
        }

        private readonly IConfigIO<AppConfigData> configIO;
        private readonly AppConfigData appConfigData;

        public void Save()
        {
            configIO.Save(this.appConfigData);
        }
    }
}
