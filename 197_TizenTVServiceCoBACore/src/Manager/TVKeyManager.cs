/*
 * Defines TVKeyManager's public surface: the data types stored in its JSON cache, the constants
 * shared with the implementation part, and queries over the cached TVKeyCacheData. Each query
 * reads cache.Data() afresh and returns false when that data is null; most also fail on an empty
 * profile list. Profile data handed to callers goes through the copy constructors, so callers
 * cannot change the cached entries. Listener registration and SetTVKeyOption are the only members
 * that change state; SetTVKeyOption writes the LiveTV option and triggers an asynchronous rebuild.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Security.CA;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class TVKeyManager : Singleton<TVKeyManager>
    {
        /// <summary>
        /// A copyable operator summary with logging; its copy constructor copies all five fields.
        /// </summary>
        public class TVKeyOperatorInfo
        {
            public bool enabled = false;

            public string name = null;
            public string guideLogoPath = null;
            public string sourceLogoPath = null;

            public bool installedOperatorExist = false;

            public TVKeyOperatorInfo()
            {
            }

            public TVKeyOperatorInfo(TVKeyOperatorInfo other)
            {
                enabled = other.enabled;

                name = other.name;
                guideLogoPath = other.guideLogoPath;
                sourceLogoPath = other.sourceLogoPath;

                installedOperatorExist = other.installedOperatorExist;
            }

            public void Print()
            {
                FSLogger.InfoC($"------------ TVKey Operator : {name}");
                FSLogger.InfoC($" Operator Enabled: {(enabled? "T":"F")}");
                FSLogger.InfoC($" Operator Launcher Icon: {guideLogoPath}");
                FSLogger.InfoC($" Operator Source Icon: {sourceLogoPath}");
                FSLogger.InfoC($" Operator Installed: {(installedOperatorExist? "T":"F")}");
            }
        }

        /// <summary>
        /// One cached operator profile as filled by BuildCache; launcherPosition stays -1 when it
        /// is not set.
        /// </summary>
        public class TVKeyProfileInfo
        {
            public bool enabled = false;
            public string uuid = null;
            public string name = null;
            public TvMode tvMode = null;
            public int launcherPosition = -1;
            public string launcherLogoPath = null;
            public string sourceLogoPath = null;

            public TVKeyProfileInfo() {}

            /// <summary>
            /// A null source leaves every default in place; otherwise tvMode is rebuilt through the
            /// TvMode copy constructor instead of being shared.
            /// </summary>
            public TVKeyProfileInfo(TVKeyProfileInfo other)
            {
                if(other != null)
                {
                    enabled = other.enabled;

                    uuid = other.uuid;
                    name = other.name;
                    tvMode = new TvMode(other.tvMode);
                    launcherPosition = other.launcherPosition;
                    launcherLogoPath = other.launcherLogoPath;
                    sourceLogoPath = other.sourceLogoPath;
                }
            }

            public void Print()
            {
                FSLogger.InfoC($"------------ TVKey Profile Data ------------");
                FSLogger.InfoC($" ID: {uuid}");
                FSLogger.InfoC($" Profile Name: {name}");
                FSLogger.InfoC($" Profile Enabled: {(enabled? "T":"F")}");
                FSLogger.InfoC($" Profile Antenna Mode: {FSLogger.GetEnumName(tvMode?.antennaMode)}");
                FSLogger.InfoC($" Profile Service Mode: {FSLogger.GetEnumName(tvMode?.serviceMode)}");
                FSLogger.InfoC($" Profile Position: {launcherPosition}");
                FSLogger.InfoC($" Profile Launcher Logo: {launcherLogoPath}");
                FSLogger.InfoC($" Profile Source Logo: {sourceLogoPath}");
            }
        }

        /// <summary>
        /// Root object of the JSON cache. LiveTVEnable defaults to true, and BuildCache leaves it
        /// there when the option is neither "show" nor "hide".
        /// </summary>
        public class TVKeyCacheData
        {
            public bool LiveTVEnable = true;
            public List<TVKeyProfileInfo> profiles = new List<TVKeyProfileInfo>();
            public TVKeyOperatorInfo opInfo = new TVKeyOperatorInfo();
            public Dictionary<OperatorApplications.OperatorAppType, string> opAppURL = new Dictionary<OperatorApplications.OperatorAppType, string>();

            public TVKeyCacheData() { }
            /// <summary>
            /// Copies LiveTVEnable and passes each profile through its copy constructor; in the
            /// copy, opInfo and opAppURL start as fresh empty instances.
            /// </summary>
            public TVKeyCacheData(TVKeyCacheData other)
            {
                LiveTVEnable = other.LiveTVEnable;
                foreach(var it in other.profiles)
                {
                    profiles.Add(new TVKeyProfileInfo(it));
                }
            }

            public void Print(string message = "")
            {
                FSLogger.InfoC($"------------ TVKey Information ({message}) ------------");
                FSLogger.InfoC($" LiveTV Tile Enabled: {(LiveTVEnable? "T":"F")}");

                FSLogger.InfoC($" Profiles Count: {profiles.Count}");
                foreach(var it in profiles)
                {
                    it.Print();
                }

                FSLogger.InfoC($"-------------------------------------------------------");
            }
        }

        /// <summary>
        /// The values are Home 0, Guide 1 and ChannelList 2.
        /// </summary>
        public enum TVKeyApp
        {
            Home = 0,
            Guide,
            ChannelList
        }

        /// <summary>
        /// Shift width that CovertProfileName uses to drop the low byte of each char.
        /// </summary>
        const int ONE_BYTE = 8;
        /// <summary>
        /// Passed to JsonFileCache; the constructor also derives .tvkeyCache.1 and .tvkeyCache.2
        /// from it.
        /// </summary>
        const string CACHE_FILENAME = ".tvkeyCache";
        /// <summary>
        /// Custom key read by BuildCache, written by OnTVKeyCacheUpdated only when missing, and
        /// overwritten by SetTVKeyOption; the accepted values are "show" and "hide".
        /// </summary>
        const string LIVETV_ENABLE = "livetv_enable";

        /// <summary>
        /// Reports the first cached profile only, enabled or not; the order is that of the
        /// installed-profile list after slotId filtering.
        /// </summary>
        public bool GetTVKeyOperatorInfo(out string name, out string guideLogoPath, out string sourceLogoPath)
        {
            name = null;
            guideLogoPath = null;
            sourceLogoPath = null;

            var data = cache.Data();
            if (data == null)
            {
                FSLogger.DebugC("TVKeyCacheData = null");
                return false;
            }

            if (data.profiles.Count == 0)
            {
                FSLogger.DebugC("profiles is 0");
                return false;
            }

            name = data.profiles[0].name;
            guideLogoPath = data.profiles[0].launcherLogoPath;
            sourceLogoPath = data.profiles[0].sourceLogoPath;
            FSLogger.DebugC($"GetTVKeyOperatorInfo = {(data.profiles[0].enabled ? "T":"F")}, {data.profiles[0].launcherLogoPath}, {data.profiles[0].sourceLogoPath}");

            return true;
        }

        /// <summary>
        /// Returns true as soon as any profile is enabled, meaning its tvMode has at least one
        /// service; an empty list yields false. The installedOperatorExist field is not consulted.
        /// </summary>
        public bool IsinstalledOperatorExist()
        {
            var data = cache.Data();
            if (data == null)
            {
                FSLogger.DebugC("TVKeyCacheData is null");
                return false;
            }

            foreach(var it in data.profiles)
            {
                if(it.enabled)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Searches linearly for an exact uuid string and returns the first match as a copy; an
        /// unknown uuid returns false with profile left null.
        /// </summary>
        public bool GetTVKeyProfileData(string uuid, out TVKeyProfileInfo profile)
        {
            profile = null;

            var data = cache.Data();
            if (data == null || data.profiles.Count == 0)
            {
                FSLogger.DebugC("No profile data");
                return false;
            }

            foreach(var it in data.profiles)
            {
                if(it.uuid == uuid)
                {
                    profile = new TVKeyProfileInfo(it);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a copy of the whole cache, which carries only LiveTVEnable and the profiles.
        /// </summary>
        public bool GetTVKeyProfiles(out TVKeyCacheData tvkeyCache)
        {
            tvkeyCache = null;

            var data = cache.Data();
            if (data == null || data.profiles.Count == 0)
            {
                FSLogger.DebugC("No profile data");
                return false;
            }

            tvkeyCache = new TVKeyCacheData(data);
            tvkeyCache.Print("GetTVKeyProfiles");
            return true;
        }

        public bool CheckTVKeyAppSupport(TVKeyApp app)
        {
            return false;
        }

        public void LaunchTVKeyApplication(TVKeyApp app)
        {
        }

        /// <summary>
        /// There is no duplicate check: registering the same handler twice adds two entries, and
        /// Notify then calls it twice.
        /// </summary>
        public void RegisterEventHandler(ITVKeyStatusListener handler)
        {
            lock (listNotify)
            {
                listNotify.Add(new WeakReference<ITVKeyStatusListener>(handler));
                FSLogger.DebugC($"RegisterEventHandler {handler} Total : {listNotify.Count}");
            }
        }

        /// <summary>
        /// First removes every entry whose Get() equals the handler, then drops entries whose Get()
        /// is null, which also prunes other collected listeners.
        /// </summary>
        public void UnregisterEventHandler(ITVKeyStatusListener handler)
        {
            lock (listNotify)
            {
                listNotify.RemoveAll(item => item.Get() == handler);
                listNotify.RemoveAll(item => item.Get() == null);
                FSLogger.DebugC($"UnregisterEventHandler {handler} Total : {listNotify.Count}");
            }
        }

        // Additional features
        public bool IsTVKeyTvMode(TvMode tvMode)
        {
            // Compares each profile's tvMode using TvMode's == operator and returns true at the
            // first match.
            var data = cache.Data();
            if (data == null || data.profiles.Count == 0)
            {
                FSLogger.DebugC("No profile data");
                return false;
            }

            foreach(var it in data.profiles)
            {
                if(it.tvMode == tvMode)
                {
                    FSLogger.InfoC($"{FSLogger.GetEnumName(tvMode.antennaMode)},{FSLogger.GetEnumName(tvMode.serviceMode)} is tvkey tvmode (profile id: {it.uuid})");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only LIVETV_ENABLE with "show" or "hide" is accepted; any other key or value is ignored
        /// without a log.
        /// </summary>
        public void SetTVKeyOption(string key, string value)
        {
            if(key == LIVETV_ENABLE)
            {
                if(value == "show" || value == "hide")
                {
                    Singleton<Vdb>.GetInstance().SetCustomKey(key, value);
                    // The rebuild makes BuildCache read the key again, but it applies the value
                    // only when at least one profile exists; with none, the cached LiveTVEnable
                    // stays true.
                    cache?.UpdateCacheAsync();
                }
            }
        }
    }
}
