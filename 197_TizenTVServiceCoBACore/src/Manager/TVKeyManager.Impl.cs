/*
 * Builds and refreshes TVKeyManager's cached operator-profile data and pushes status changes to
 * registered listeners. The constructor hands BuildCache and OnTVKeyCacheUpdated to a
 * JsonFileCache and queues RegisterTVKeyStatusEvent as a job on FSLazyThread. When an
 * operator-profile activate or remove signal arrives, OnTVKeySignalCallback asks the cache to
 * update asynchronously. BuildCache reads the installed operator profiles, their channel counts
 * and the LiveTV option. OnTVKeyCacheUpdated stores the LiveTV option if it is unset, then sends
 * one combined enabled flag through FSEventManager to Notify. listNotify is shared with the
 * register and unregister methods and is only touched while its own lock is held.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Security.CA;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class TVKeyManager
    {
        /// <summary>
        /// Created in the constructor; its Data() result is what every public query reads.
        /// </summary>
        JsonFileCache<TVKeyCacheData> cache = null;
        /// <summary>
        /// Weak references mean that registering a listener does not by itself keep it alive; every
        /// access locks the list object itself.
        /// </summary>
        private List<WeakReference<ITVKeyStatusListener>> listNotify = new List<WeakReference<ITVKeyStatusListener>>();

        /// <summary>
        /// Set by RegisterTVKeyStatusEvent; it stays null if no subscriber could be obtained.
        /// </summary>
        SignalSubscriber tvkeySignalSubscriber = null;

        TVKeyManager()
        {
            cache = new JsonFileCache<TVKeyCacheData>(CACHE_FILENAME, BuildCache, OnTVKeyCacheUpdated);
            // Subscription is queued as a job, and its failures, including a missing native
            // library, are caught and logged inside RegisterTVKeyStatusEvent.
            FSLazyThread.RegisterJob(RegisterTVKeyStatusEvent, "TVKeyManager.ctor");

            // The call runs only when that service reports ready, and it receives the two derived
            // names .tvkeyCache.1 and .tvkeyCache.2, keyed "0" and "1".
            if(Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
            {
                Singleton<ServiceManager>.GetInstance().InvokeService(
                    "no_delete_on_smarthub_reset", new Dictionary<string, string>{
                        { "0", CACHE_FILENAME+".1" },
                        { "1", CACHE_FILENAME+".2" }
                    }, null);
            }
        }

        ~TVKeyManager() { cache = null; tvkeySignalSubscriber = null; }

        TVKeyCacheData BuildCache()
        {
            using var _ = new CheckTime();
            var data = new TVKeyCacheData();

            try
            {
                var profile = API.GetOperatorProfile();
                if (profile == null)
                {
                    FSLogger.ErrorC("GetOperatorProfile FAILED.");
                    return data;
                }

                // A false return or a null list yields empty data, with LiveTVEnable still at its
                // default of true.
                if (!profile.GetInstalledOperatorProfiles(out var profiles) || profiles == null)
                    return data;

                FSLogger.ErrorC($"GetInstalledOperatorProfiles profiles count {profiles.Count}");
                foreach (var dbProfile in profiles)
                {
                    // Only entries with slotId 10 or above become profiles: for example, slotId 3
                    // is skipped and slotId 12 is kept.
                    if(dbProfile.slotId < 10)
                    {
                        continue;
                    }

                    var profileInfo = new TVKeyProfileInfo();

                    profileInfo.uuid = dbProfile.m_uuid;
                    // A null name throws inside CovertProfileName and lands in the generic catch,
                    // which empties the profile list.
                    profileInfo.name = CovertProfileName(dbProfile.name);
                    profileInfo.tvMode = new TvMode(dbProfile.tvMode);
                    profileInfo.launcherPosition = dbProfile.launcher_position;
                    profileInfo.launcherLogoPath = dbProfile.launcher_logo_path;
                    profileInfo.sourceLogoPath = dbProfile.source_logo_path;

                    // check profile availability
                    var serviceCount = 0;
                    // A profile is enabled only if its tvMode has at least one service. With a
                    // count of zero or less it is still added, but disabled.
                    Singleton<TVServiceManager>.GetInstance().GetServiceCountWithTVMode(dbProfile.tvMode, ref serviceCount);
                    if(serviceCount <= 0)
                    {
                        FSLogger.ErrorC($"{dbProfile.name} has no channels");
                        profileInfo.enabled = false;
                    }
                    else
                    {
                        profileInfo.enabled = true;
                    }

                    FSLogger.ErrorC($"Add Profile {profileInfo.name} (uuid: {profileInfo.uuid}, enabled: {(profileInfo.enabled? "T":"F")})");
                    data.profiles.Add(profileInfo);
                }

                // The LiveTV option is read only when at least one profile was added. "show" sets
                // true, "hide" sets false, and any other value, including a missing key, keeps the
                // default of true.
                if(data.profiles.Count > 0)
                {
                    var liveTVEnableState = Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE)?.ToString();
                    FSLogger.DebugC($"LiveTVEnable state: {liveTVEnableState}");
                    if(liveTVEnableState == "show")
                    {
                        data.LiveTVEnable = true;
                    }
                    else if(liveTVEnableState == "hide")
                    {
                        data.LiveTVEnable = false;
                    }
                }
            }
            catch (DllNotFoundException e)
            {
                // Both catches clear the profiles, so a partly built list is not returned;
                // LiveTVEnable may already have been set.
                FSLogger.InfoC($"TVKey is NOT Supported. {e.Message}");
                data.profiles.Clear();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Can't build cache {e.Message}");
                FSLogger.Error(e);
                data.profiles.Clear();
            }
            finally
            {
                data.Print("BuildCache");
            }

            return data;
        }

        /// <summary>
        /// Keeps the high byte of each UTF-16 char by shifting it right ONE_BYTE bits, so 0x4100
        /// becomes 0x0041 ('A') and any char below 0x100 becomes 0. The length is unchanged.
        /// </summary>
        string CovertProfileName(string unicodeName)
        {

            var temp = unicodeName.ToCharArray();
            var i = 0;
            while(i < temp.Length)
            {
                temp[i] = (char)(temp[i] >> ONE_BYTE);
                i++;
            }

            return new string(temp);
        }

        void OnTVKeyCacheUpdated(TVKeyCacheData data)
        {
            data.Print("OnTVKeyCacheUpdated");

            // Writes the option only when the key is absent, so a value set through SetTVKeyOption
            // is not overwritten here.
            if(Singleton<Vdb>.GetInstance().DataCustomKey(LIVETV_ENABLE) == null)
            {
                Singleton<Vdb>.GetInstance().SetCustomKey(LIVETV_ENABLE, data.LiveTVEnable ? "show" : "hide");
            }

            var tvKeyEnabled = false;
            // ORs the flags across profiles: the result is true if any profile is enabled and
            // false for an empty list.
            foreach(var it in data.profiles)
            {
                tvKeyEnabled |= it.enabled;
            }

            // Notify is run through FSEventManager, with the flag boxed in userdata.
            FSEventManager.Send((obj) => Notify(obj), new FSEventManager.Object(tvKeyEnabled));
        }

        void Notify(FSEventManager.Object obj)
        {
            var tnowVal = (bool) obj.userdata;
            // Live targets are copied under the lock and called after it is released. This way a
            // listener that registers or unregisters during its callback does not change the list
            // while it is being enumerated.
            List<ITVKeyStatusListener> listener = new List<ITVKeyStatusListener>();
            lock(listNotify)
            {
                foreach(var weakListener in listNotify)
                {
                    weakListener.TryGetTarget(out var l);
                    if(l != null)
                    {
                        listener.Add(l);
                    }
                }
            }
            using var _ = new CheckTime("Notifying TVKeyStatusChanged");
            foreach(var it in listener)
            {
                it.OnTVKeyStatusChanged(tnowVal);
            }
        }

        /// <summary>
        /// Receives the job argument from FSLazyThread but does not use it.
        /// </summary>
        void RegisterTVKeyStatusEvent(object obj)
        {
            using var _ = new CheckTime();

            try
            {
                // 1. Subscription
                tvkeySignalSubscriber = API.GetSignalSubscriber(OnTVKeySignalCallback);
                // Without a subscriber no signals are delivered, and OnTVKeySignalCallback is
                // never invoked.
                if (tvkeySignalSubscriber == null)
                {
                    FSLogger.ErrorC("GetSignalSubscriber FAILED.");
                    return;
                }

                // 2. Activate / Remove Operator Profile
                tvkeySignalSubscriber.Subscribe(
                    SignalSubscriber.SignalType.SIGNALID_OPERATOR_DL_ACTIVATE_SERVICE,
                    IntPtr.Zero, Profile.PROFILE_BROADCASTING);
                // Activate and remove signals for the broadcasting profile both go to the same
                // callback.
                tvkeySignalSubscriber.Subscribe(
                    SignalSubscriber.SignalType.SIGNALID_OPERATOR_DL_REMOVE_SERVICE,
                    IntPtr.Zero, Profile.PROFILE_BROADCASTING);
            }
            catch (DllNotFoundException e)
            {
                FSLogger.InfoC($"TVKey is NOT Supported. {e.Message}");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Can't subscribe event {e.Message}");
            }
        }

        /// <summary>
        /// Every subscribed signal, whatever its type, screen or data, triggers the same
        /// asynchronous rebuild, and the method returns 0 in all cases.
        /// </summary>
        int OnTVKeySignalCallback(SignalSubscriber.SignalType signal_type,
            Profile profile, ushort screenId, SignalData signal_data, IntPtr user_data)
        {
            FSLogger.ErrorC($"{FSLogger.GetEnumName(signal_type)}, {FSLogger.GetEnumName(profile)}, {screenId}");
            using var _ = new CheckTime($"TVKeySignalCallback [{signal_type}]");
            // The null-conditional matters because the finalizer clears cache.
            cache?.UpdateCacheAsync();
            return 0;
        }
    }
}
