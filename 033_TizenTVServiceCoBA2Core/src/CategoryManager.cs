/*
 * Decides where apps and input sources are added on the media home launcher. It also carries out
 * those additions, either by sending a launch request with an "addToHome" payload to the media
 * home application, or by editing the launcher component list directly through AppListManager and
 * LauncherListManager. CheckAdd*Pri methods give the priority an add request gets.
 * AddSourceToMediaLauncher sends each request origin to its own path: a batched append, a removal
 * followed by an insert, or an add that is deferred through FSEventManager. Each method is static,
 * and the list managers are created again on every call, so no state is held between calls.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.AddToHomeManager;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA2.Core
{
    public class CategoryManager
    {
        /// <summary>
        /// Key for the media launcher list, used to read and write that list through
        /// LauncherListManager.
        /// </summary>
        static readonly string LauncherTypeMedia = "Media";

        /// <summary>
        /// Filler for the numeric arguments of the FSLogger calls that a format string does not
        /// use; for example, "%s1" alone takes five of them before the string.
        /// </summary>
        private const long LogUnset = 9999999L;

        /// <summary>
        /// Logs each entry of the category's cached list and then reloads the category. Both steps
        /// run only when the cache list exists.
        /// </summary>
        public static void UpdateChild(Component category)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("UpdateChild of %s1", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, category?.ToString());
            List<string> list = category.m_control?.CacheList();
            if (list != null)
            {
                foreach (string i in list)
                {
                    FSLogger.DebugC(i);
                }

                category.m_control?.Load(false, 0);
            }
        }

        /// <summary>
        /// Gives every app the same priority, 10, and always accepts it.
        /// </summary>
        public static bool CheckAddAppPri(ref int priority, string storeId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("");
            priority = 10;
            return true;
        }

        /// <summary>
        /// Asks the media home application to add the app, rather than changing the launcher list
        /// in this process.
        /// </summary>
        public static void AddAppToMedia(string storeId)
        {
            FSLogger.DebugC("");
            var payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "app");
            payload.Add("addToHomeId", storeId);
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Adds the app in this process through WebAppCommon, with no launch request.
        /// </summary>
        public static void AddAppToMediaLauncher(string storeId)
        {
            FSLogger.DebugC("");
            Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(storeId);
        }

        /// <summary>
        /// TV key and TV plus instances get priority 100. A cable-box source with no setting
        /// method, or any normal source, gets 10. A source with no info, or a non-cable-box source
        /// with no setting method, is refused. Any other setting method is accepted with the
        /// caller's priority left as it was.
        /// </summary>
        public static bool CheckAddSourcePri(ref int priority, string componentId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("");
            // Splits the component id into its component part and instance id; the instance id
            // drives the checks below.
            Component.SeperateComponentID(componentId, out var comp, out var instanceID);
            // Upper-casing first makes the match ignore case, so "tvkey" and "TVKey" both qualify.
            if (instanceID.ToUpperInvariant().Contains("TVKEY") || instanceID.ToUpperInvariant().Contains("TVPLUS"))
            {
                priority = 100;
                FSLogger.DebugC("%s1, priority: %d1", priority, LogUnset, LogUnset, LogUnset, LogUnset, componentId);
                return true;
            }
            else
            {
                SourceManager.GetInstance().GetSourceInfo(instanceID, out var info);
                if (info == null)
                {
                    FSLogger.ErrorC("requested [%s1] source info doesn't exist...", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, instanceID);
                    return false;
                }

                switch (info.SettingMethod)
                {
                    case SourceSettingMethod.NONE:
                        if (SourceManager.GetInstance().IsLiveTVCableBox(info))
                        {
                            priority = 10;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case SourceSettingMethod.NORMAL:
                        priority = 10;
                        break;
                }
                return true;
            }
        }

        /// <summary>
        /// Same payload as AddAppToMedia, with type "source" and the origin added as the enum's
        /// text.
        /// </summary>
        public static void AddSourceToMedia(string componentId, AddToHomeFrom from)
        {
            FSLogger.DebugC("%s1, %s2", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, componentId, FSLogger.GetEnumName(from));
            var payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "source");
            payload.Add("addToHomeId", componentId);
            payload.Add("addToHomeFrom", $"{from}");
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Differs from AddSourceToMedia only in the "sourceBG" type value.
        /// </summary>
        public static void AddSourceBGToMedia(string componentId, AddToHomeFrom from)
        {
            FSLogger.DebugC("%s1, %s2", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, componentId, FSLogger.GetEnumName(from));
            var payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "sourceBG");
            payload.Add("addToHomeId", componentId);
            payload.Add("addToHomeFrom", $"{from}");
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Changes the launcher list in this process according to where the request came from.
        /// Origins that are not handled below do nothing.
        /// </summary>
        public static void AddSourceToMediaLauncher(string componentId, AddToHomeFrom from, bool background = false)
        {
            FSLogger.InfoC("[%s1] %s2", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, FSLogger.GetEnumName(from), componentId);
            // At initial launch the id may hold several components joined by '|'. They are
            // appended later in one batch on the event queue.
            if (from == AddToHomeFrom.InitialLaunch)
            {
                FSEventManager.Send<FSEventManager.Object>(delegate
                {
                    AddSetupComponent(componentId);
                }, new FSEventManager.Object(null), FSEventManager.Priority.Normal);
                return;
            }

            Component.SeperateComponentID(componentId, out var comp, out var instanceID);
            switch (from)
            {
                case AddToHomeFrom.Setup:
                    // Removes the requested id before it is placed again, so the entry is not
                    // duplicated.
                    CheckAndRemoveComponent(componentId);
                    if (instanceID.ToUpperInvariant().Contains("TVKEY"))
                    {
                        // The profile name is the instance id with its first six characters
                        // dropped.
                        var name = instanceID.Substring(6);
                        Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(name, out TVKeyManager.TVKeyProfileInfo profile);
                        if (profile == null)
                        {
                            FSLogger.ErrorC("There is no profile data for %s1", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, instanceID);
                            break;
                        }
                        // Inserts at the position stored in the profile, adjusted by
                        // InsertComponentToSpecificPosition.
                        InsertComponentToSpecificPosition(profile.launcherPosition, Component.ComponentID("s/livetv", instanceID), false, null);
                    }
                    else
                    {
                        SourceManager.GetInstance().GetSourceInfo(instanceID, out var info);
                        // Builds the form of the id made from the source type, and removes it so
                        // it is not listed next to the live TV form.
                        string componentId2 = Component.ComponentID(comp, info?.SourceType.ToString());
                        CheckAndRemoveComponent(componentId2);
                        // The insert runs later through the event queue, after the removals have
                        // been made.
                        FSEventManager.Send<FSEventManager.Object>(delegate
                        {
                            CheckAndInsertComponent(null, Component.ComponentID("s/livetv", instanceID), false, null);
                        }, null, FSEventManager.Priority.Normal);
                    }
                    break;
                case AddToHomeFrom.IoHot:
                    {
                        SourceManager.GetInstance().GetSourceInfo(instanceID, out var info2);
                        SourceCategory sourceCategory = info2?.SourceCategory ?? SourceCategory.NONE;
                        // AV sources are listed under the live TV component; all other sources
                        // keep the requested id.
                        string id = ((sourceCategory == SourceCategory.AV) ? Component.ComponentID("s/livetv", instanceID) : componentId);
                        string componentId3 = Component.ComponentID(comp, info2?.SourceType.ToString());
                        bool num = CheckAndRemoveComponent(componentId3);
                        num |= CheckAndRemoveComponent(componentId);
                        // If anything was removed, the add is queued so it follows the removal.
                        // Otherwise it runs at once. A background request does not move focus and
                        // passes no hotplug postfix.
                        if (num)
                        {
                            FSEventManager.Send<FSEventManager.Object>(delegate
                            {
                                CheckAndAddComponent(id, !background, background ? null : Globals.HOTPLUG_POSTFIX);
                            }, null, FSEventManager.Priority.Normal);
                            break;
                        }
                        CheckAndAddComponent(id, !background, background ? null : Globals.HOTPLUG_POSTFIX);
                        break;
                    }
                case AddToHomeFrom.AddZoneChanged:
                    CheckAndAddComponent(componentId);
                    break;
            }
        }

        /// <summary>
        /// Makes up to tryTimes attempts. Only a rejected launch or a timeout is retried; a success
        /// or any other exception ends the loop. With 3: a timeout, then a rejection, then a third
        /// failure makes three attempts in all.
        /// </summary>
        private static void LaunchMedia(int tryTimes, Dictionary<string, string> payload)
        {
            do
            {
                try
                {
                    // Decrementing before the attempt lets "continue" in the catch reach the while
                    // test with one attempt fewer left.
                    tryTimes--;
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "com.quavilor.tv.home.media";
                    foreach (KeyValuePair<string, string> item in payload)
                    {
                        appControl.ExtraData.Add(item.Key, item.Value);
                    }

                    // No reply callback is given, so success here means only that the request was
                    // sent.
                    AppControl.SendLaunchRequest(appControl, null);
                    tryTimes = 0;
                }
                catch (Exception ex)
                {
                    if (ex is Tizen.Applications.Exceptions.LaunchRejectedException || ex is TimeoutException)
                    {
                        FSLogger.InfoC("Remain retry(%d1), Launch Fail: %s1", tryTimes, LogUnset, LogUnset, LogUnset, LogUnset, ex.Message);
                        continue;
                    }
                    tryTimes = 0;
                    FSLogger.InfoC("Launch Error: %s1", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, ex.Message);
                }
            }
            while (tryTimes > 0);
        }

        /// <summary>
        /// Appends each non-empty, non-AV component from the '|'-joined id to the media launcher
        /// list, skipping any already present. The list is written back only if something was
        /// appended. For example, "a||b" with "a" already listed appends only "b".
        /// </summary>
        private static void AddSetupComponent(string id)
        {
            string[] array = id.Split('|');
            List<string> currentList = Singleton<LauncherListManager>.GetInstance().GetCurrentList(LauncherTypeMedia);
            bool flag = false;
            string[] array2 = array;
            foreach (string text in array2)
            {
                FSLogger.DebugC("comp :%s1", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, text);
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }

                Component.SeperateComponentID(text, out var companyName, out var name);
                SourceManager.GetInstance().GetSourceInfo(name, out var info);
                SourceCategory sourceCategory = info?.SourceCategory ?? SourceCategory.NONE;
                if (sourceCategory == SourceCategory.AV)
                {
                    continue;
                }

                if (currentList.Contains(text))
                {
                    FSLogger.DebugC("%s1 is exist", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, text);
                    continue;
                }
                flag = true;
                currentList.Add(text);
            }
            if (flag)
            {
                Singleton<LauncherListManager>.GetInstance().SetLauncherList(LauncherTypeMedia, currentList.ToArray());
            }
        }

        /// <summary>
        /// Returns whether the component was present and removed. AddSourceToMediaLauncher uses
        /// this to decide whether to defer the add that follows.
        /// </summary>
        private static bool CheckAndRemoveComponent(string componentId)
        {
            AppListManager appListManager = new AppListManager(null);
            if (appListManager.CheckComponent(componentId))
            {
                FSLogger.ErrorC("Remove duplicate [%s1] from Launcher", LogUnset, LogUnset, LogUnset, LogUnset, LogUnset, componentId);
                appListManager.RemoveComponent(componentId);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Adds only when the component is missing, so calling it again for the same id does
        /// nothing.
        /// </summary>
        private static void CheckAndAddComponent(string componentId, bool move = true, object userdata = null)
        {
            AppListManager appListManager = new AppListManager(null);
            if (!appListManager.CheckComponent(componentId))
            {
                appListManager.AddComponent(componentId, move, userdata);
            }
        }

        private static void CheckAndInsertComponent(string previous, string componentId, bool move = true, object userdata = null)
        {
            AppListManager appListManager = new AppListManager(null);
            if (!appListManager.CheckComponent(componentId))
            {
                appListManager.InsertComponent(previous, componentId, move, userdata);
            }
        }

        /// <summary>
        /// Clamps the requested position to the list length. Positions held by components whose
        /// preview content id equals a fixed marker are skipped. The new component is then inserted
        /// after the entry just before the final position. A position of 0, or a negative one,
        /// gives no previous entry.
        /// </summary>
        private static void InsertComponentToSpecificPosition(int position, string componentId, bool move = true, object userdata = null)
        {
            AppListManager appListManager = new AppListManager(null);
            List<string> list = appListManager.Components();
            int num = Math.Min(position, list.Count);
            // The position is kept within the component count, including after it has been moved
            // forward, so a position past the end inserts after the last entry.
            while (num >= 0 && num < list.Count)
            {
                string arg = list[num];
                Component.SeperateComponentID(arg, out var _, out var name);
                PreviewManager previewManager = new PreviewManager();
                string text = "";
                // Reads the "contentId" preview value of the component at the current position; it
                // is empty when nothing is stored.
                previewManager.Get(name, "contentId", ref text);
                if (text == "QUAVILOR_SERVICE1")
                {
                    FSLogger.InfoC("MODIFIED. %d1 is SS1. (%s1)", num, LogUnset, LogUnset, LogUnset, LogUnset, arg);
                    num++;
                }
                else
                {
                    break;
                }
            }
            // Example: with position 2, entries 2 and 3 marked, and five entries, num ends at 4,
            // and the insert goes after entry 3.
            int num2 = num - 1;
            string text2 = null;
            if (num2 >= 0)
            {
                text2 = list[num2];
            }

            FSLogger.InfoC("Requested Position %d1, Modified Position %d2, previous %s1", position, num, LogUnset, LogUnset, LogUnset, text2);
            appListManager.InsertComponent(text2, componentId, move, userdata);
        }
    }
}
