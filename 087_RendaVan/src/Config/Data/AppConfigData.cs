/*
 * Stores the app's settings: the login user id, the last selected component, the current server
 * values, the multiview camera, and per-user settings keyed first by user id and then by the IoT
 * cloud server value. The four scalar properties share one static lock. UserConfigs is a
 * concurrent dictionary instead. GetCurrentConfig asks SSO for the logged-in uid and returns that
 * user's settings for the current server, creating them when they are missing.
 */
using ZenlaLix.Common;
using System.Collections.Concurrent;
using RendaVan.Config;
using Tizen.TV.Service.Sso;
using ZenlaLix.Enum;

namespace RendaVan.Config.Data
{
    public class AppConfigData : IConfig
    {
        /// <summary>
        /// Static, so every AppConfigData instance locks on the same object. It guards only reading
        /// and replacing the four backing fields, not changes made inside the objects they point
        /// to.
        /// </summary>
        private static readonly object locker = new object();

        private string currentLoginUserUId = string.Empty;
        private string lastSelectedComponent = "LIST";
        /// <summary>
        /// The parameterless CurrentServer constructor reads the system cloud server state, so each
        /// new AppConfigData takes its defaults from there.
        /// </summary>
        private CurrentServer currentServer = new CurrentServer();
        private MultiviewData multiviewData = new MultiviewData();

        public ConcurrentDictionary<string, ConcurrentDictionary<string, CurrentConfig>> UserConfigs { get; private set; } = new ConcurrentDictionary<string, ConcurrentDictionary<string, CurrentConfig>>();
        public string CurrentLoginUserUId
        {
            get
            {
                lock (locker)
                {
                    return currentLoginUserUId;
                }
            }

            set
            {
                lock (locker)
                {
                    currentLoginUserUId = value;
                }
            }
        }
        public string LastSelectedComponent
        {
            get
            {
                lock (locker)
                {
                    return lastSelectedComponent;
                }
            }

            set
            {
                lock (locker)
                {
                    lastSelectedComponent = value;
                }
            }
        }
        public CurrentServer CurrentServer
        {
            get
            {
                lock (locker)
                {
                    return currentServer;
                }
            }
            set
            {
                lock (locker)
                {
                    currentServer = value;
                }
            }
        }
        public MultiviewData MultiviewData
        {
            get
            {
                lock (locker)
                {
                    return multiviewData;
                }
            }
            set
            {
                lock (locker)
                {
                    multiviewData = value;
                }
            }
        }

        /// <summary>
        /// If the SSO call throws, the empty uid is used. Unless an empty-uid entry was already
        /// loaded, that config is built fresh and not stored, so edits to it are not kept.
        /// </summary>
        public CurrentConfig GetCurrentConfig()
        {
            try
            {
                string uId = Sso.GetLoginUid();
                return GetOrCreateUserConfig(uId);
            }
            catch
            {
                Logger.Error("failed to get sso login uid");
                return GetOrCreateUserConfig(string.Empty);
            }
        }

        /// <summary>
        /// A null or empty uid counts as not existing, even if an empty-key entry was loaded from
        /// the file.
        /// </summary>
        public bool IsUserExist(string uId)
        {
            if (uId.IsNullOrEmpty())
            {
                return false;
            }

            return UserConfigs.ContainsKey(uId);
        }
        /// <summary>
        /// Example for uid "a" and server "s": if UserConfigs["a"]["s"] exists, it is returned. If
        /// "a" exists without "s", a default CurrentConfig is added to the existing inner map. If
        /// "a" is absent, a new inner map holding "s" is created and stored under "a".
        /// </summary>
        private CurrentConfig GetOrCreateUserConfig(string uId)
        {
            // Read once, so the lookup, the insert and the final read all use the same server key
            // even if CurrentServer is replaced meanwhile.
            string iotCloudServerState = this.CurrentServer.IoTCloudServer;
            // related to login
            if (UserConfigs.TryGetValue(uId, out var userConfig))
            {
                if (userConfig.TryGetValue(iotCloudServerState, out var serverConfig))
                {
                    return serverConfig;
                }
            }
            else
            {
                userConfig = new ConcurrentDictionary<string, CurrentConfig>();

            }

            // TryAdd leaves any existing entry in place, so the indexer below returns whichever
            // entry is actually stored.
            userConfig.TryAdd(iotCloudServerState, new CurrentConfig());
            // A newly built map for an empty uid is not stored, so settings for a logged-out
            // session are returned but not saved.
            if (!uId.IsNullOrEmpty())
            {
                UserConfigs[uId] = userConfig;
            }

            return userConfig[iotCloudServerState];
        }
    }
}
