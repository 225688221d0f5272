using System;
using System.Globalization;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// The number of virtual services (the TV Plus channels) last seen, kept in a file so that a
    /// change made while the launcher was not running is still noticed at its next start. No file
    /// (or one that cannot be read) counts as 0.
    /// </summary>
    public class VirtualServiceCache : Singleton<VirtualServiceCache>
    {
        private static readonly string VIRTUAL_SERVICE_CACHE_PATH = DB.PATH_DATA + ".virtualServiceCache";
        private readonly object cacheLock = new object();
        private int lastCount = 0;

        private VirtualServiceCache()
        {
            try
            {
                if (File.Exists(VIRTUAL_SERVICE_CACHE_PATH))
                {
                    lastCount = int.Parse(File.ReadAllText(VIRTUAL_SERVICE_CACHE_PATH).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't read %s1: %s2", VIRTUAL_SERVICE_CACHE_PATH, e.Message);
                lastCount = 0;
            }
        }

        public int GetLastCount()
        {
            lock (cacheLock)
            {
                return lastCount;
            }
        }

        public void UpdateCache(int count)
        {
            lock (cacheLock)
            {
                lastCount = count;
                try
                {
                    File.WriteAllText(VIRTUAL_SERVICE_CACHE_PATH, count.ToString(CultureInfo.InvariantCulture));
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't write %s1: %s2", VIRTUAL_SERVICE_CACHE_PATH, e.Message);
                }
            }
        }
    }
}
