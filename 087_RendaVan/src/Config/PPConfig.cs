/*
 * Gives access to one shared PPConfigData loaded through PPConfigFileIO. Unlike AppConfig, the
 * instance can be dropped with Dispose. The next Instance access then builds a new Lazy and loads
 * again from disk, so changes not saved before Dispose are gone.
 */
using RendaVan.Config.Data;
using ZenlaLix.Common;
using System;

namespace RendaVan.Config
{
    public class PPConfig
    {
        public static PPConfig Instance
        {
            get
            {
                // Either condition starts a rebuild: instance is null before first use, and
                // Dispose both clears it and sets the flag.
                if (instance == null || disposedValue)
                {
                    Logger.Info("instance is null or dispoed.");
                    instance = new Lazy<PPConfig>(() =>
                    {
                        return new PPConfig(new Internal.PPConfigFileIO());
                    }
                    );

                    disposedValue = false;
                }

                return instance.Value;
            }
        }

        private static bool disposedValue = false;

        private static Lazy<PPConfig> instance;

        public PPConfigData Data { get { return ppConfigData; } }

        public PPConfig(IConfigIO<PPConfigData> configIO)
        {
            this.configIO = configIO;
            this.ppConfigData = configIO.Load();
        }

        private readonly IConfigIO<PPConfigData> configIO;
        private readonly PPConfigData ppConfigData;

        public void Save()
        {
            configIO.Save(this.ppConfigData);
        }

        /// <summary>
        /// A static method, not an IDisposable implementation. It only forgets the cached instance
        /// and saves nothing, so call Save first to keep changes.
        /// </summary>
        public static void Dispose()
        {
            instance = null;
            disposedValue = true;
            Logger.Info("PPConfig is disposed.");
        }
    }
}
