/*
 * Singleton that reports whether the device is in its first boot after an OS upgrade and whether a
 * restore must be retried. osuState is set at construction from the flag file or the
 * FirstBootAfterOTM config value, then kept current by OnChange. The retry state lives only in
 * whether retryFlagFile exists: StartRestore creates it, FinishRestore deletes it and
 * NeedToRetryRestore checks it. A restore that never reaches FinishRestore therefore leaves the
 * file behind for a later run.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public class OSUpgradeUtil : Singleton<OSUpgradeUtil>, IConfigIntListener
    {
        readonly string osuFlagFile = DB.PATH_DATA + "/.osuflagfile";
        readonly string retryFlagFile = DB.PATH_DATA + "/.retryFlagfile";
        bool osuState = false;

        /// <summary>
        /// Either the flag file or a config value of 1 is enough to mark an OS upgrade.
        /// </summary>
        OSUpgradeUtil()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstBootAfterOTM, out int state);
            if (File.Exists(osuFlagFile) || state == 1)
            {
                osuState = true;
            }
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FirstBootAfterOTM, this);
        }

        ~OSUpgradeUtil()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FirstBootAfterOTM, this);
        }

        public bool IsOSUpgrade()
        {
            return osuState;
        }

        internal void FinishRestore()
        {
            if (File.Exists(retryFlagFile))
            {
                File.Delete(retryFlagFile);
            }
        }

        internal void StartRestore()
        {
            if (!File.Exists(retryFlagFile))
            {
                // File.Create returns an open stream. Disposing it at once leaves just an empty
                // marker file.
                File.Create(retryFlagFile).Dispose();
            }
        }

        internal bool NeedToRetryRestore()
        {
            return File.Exists(retryFlagFile);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("key: %s1, changedValue : %d1", changedValue, FSLogger.GetEnumName(key));
            switch (key)
            {
                case FSConfigAdapter.IntKey.FirstBootAfterOTM:
                    try
                    {
                        // A value of 1 deletes the flag file and sets the state from the config
                        // value. Any other value clears the state.
                        if (changedValue == 1)
                        {
                            if (File.Exists(osuFlagFile))
                            {
                                File.Delete(osuFlagFile);
                            }

                            osuState = true;
                        }
                        else
                        {
                            osuState = false;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                    break;
                default:
                    // Only FirstBootAfterOTM is registered, so any other key throws.
                    throw new Exception(String.Format("Unknown key:{0}", key));
            }
        }
    }
}
