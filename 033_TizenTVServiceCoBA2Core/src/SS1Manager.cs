/*
 * Keeps the "Media" launcher list in step with the SS1 entries returned by a smart-hub data
 * request. CheckSS1 starts a worker only when the wizard mode config is "OFF". The worker's
 * OnComplete callback filters the returned cache for SS1 entries, then finds launcher web-app
 * components that carry the SS1 content id but are no longer in that set. Both lists go through
 * FSEventManager to cbCheckSS1App, which removes the stale components, writes preview fields for
 * each SS1 app, and moves or inserts each one so the apps sit at the front in their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.Core.MakeYourSmarthub;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.Service.CoBA2.Core
{
    public class SS1Manager : Singleton<SS1Manager>
    {
        /// <summary>
        /// Start sends the request with this worker as listener, and the result arrives through
        /// OnComplete; the request object is held in the mysh field.
        /// </summary>
        private class SS1Worker : MakeYourSmarthub.ISmartHubListener
        {
            public void Start()
            {
                mysh.RequestMakeYourSmartHub(this);
            }

            public void OnComplete(bool success)
            {
                DebugC("");
                if (success)
                {
                    var ss1AppList = mysh.GetMakeYourSmartHubCache();
                    // A null or empty cache ends the pass with no event, so stale SS1 components
                    // are not removed on this pass either.
                    if ((ss1AppList == null) || (ss1AppList.Count == 0))
                    {
                        ErrorC("list is null or empty");
                        return;
                    }

                    List<MakeYourSmarthub.Data> CheckAppList = new List<MakeYourSmarthub.Data>();
                    foreach (MakeYourSmarthub.Data item in ss1AppList)
                    {
                        if (string.Equals(item.contentId, "QUAVILOR_SERVICE1") || string.Equals(item.launcherAppType, "SS1"))
                        {
                            DebugC("QUAVILOR_SERVICE1 app is found! appId[%s1] title[%s2]", item.appId, item.title);
                            // Entries matched only by launcherAppType "SS1" get the marker content
                            // id here; cbCheckSS1App stores it as the preview contentId, so the
                            // removal scan recognizes the component on a later pass.
                            item.contentId = "QUAVILOR_SERVICE1";
                            CheckAppList.Add(item);
                        }
                    }

                    PreviewManager pv = new PreviewManager();

                    //remove list
                    List<string> removeList = new List<string>();
                    List<string> launcherList = LauncherListManager.GetInstance().GetCurrentList(launcherType);
                    foreach (string componentID in launcherList)
                    {
                        string category, instanceID;
                        Component.SeperateComponentID(componentID, out category, out instanceID);
                        // Only components in the "d/webapp" category are checked for the SS1
                        // marker.
                        if (category == "d/webapp")
                        {
                            string value = "";
                            pv.Get(instanceID, "contentId", ref value);
                            if (string.Equals(value, "QUAVILOR_SERVICE1"))
                            {
                                // A marked component stays only if some SS1 entry has an appId
                                // equal to its instance id.
                                bool exist = (CheckAppList.Where(item => item.appId == instanceID).FirstOrDefault() != null);
                                if (!exist)
                                {
                                    DebugC("%s1 SS1 -> Launcher App", instanceID);
                                    removeList.Add(componentID);
                                }
                            }
                        }
                    }

                    // Nothing is sent when there is nothing to remove and no SS1 app.
                    // cbCheckSS1App reads the parameters by index, so the remove list must stay
                    // first and the SS1 list second.
                    if ((removeList.Count != 0) || (CheckAppList.Count != 0))
                    {
                        if (CheckAppList.Count != 0)
                        {
                            // The sort is ascending by order, so loop index i in cbCheckSS1App is
                            // each app's target launcher position.
                            CheckAppList.Sort((Data data1, Data data2) => data1.order.CompareTo(data2.order));
                        }
                        FSEventManager.Send(cbCheckSS1App, new FSEventManager.Object(null, new object[] { removeList, CheckAppList }), Priority.HIGH);
                    }
                }
                else
                {
                    ErrorC("Failed to get mysh data");
                }
            }

            /// <summary>
            /// Runs as the event handler. Removals happen before placement, so the indexes used for
            /// moves do not count components that are about to leave.
            /// </summary>
            void cbCheckSS1App(FSEventManager.Object o)
            {
                List<string> removeList = (List<string>)o.param[0];
                List<Data> ss1AppList = (List<Data>)o.param[1];
                DebugC("removeList: %d1, ss1AppList: %d2", removeList.Count, ss1AppList.Count);
                PreviewManager pv = new PreviewManager();
                //remove list
                foreach (string componentID in removeList)
                {
                    DebugC("Remove Component: %s1", componentID);

                    string category, instanceID;
                    Component.SeperateComponentID(componentID, out category, out instanceID);
                    // The marker and fixed position are cleared before the component is removed
                    // from the launcher list.
                    pv.Set(instanceID, "contentId", "", false);
                    pv.Set(instanceID, "fixed_position", "false", true);
                    LauncherListManager.GetInstance().Remove(launcherType, componentID);
                }

                //ss1AppList list
                for (int i = 0; i < ss1AppList.Count; i++)
                {
                    DebugC("SS1 App %s1, %s2, %s3", ss1AppList[i].appId, ss1AppList[i].title, ss1AppList[i].order);
                    string instanceID = ss1AppList[i].appId;
                    string componentID = Component.ComponentID("d/webapp", instanceID);

                    pv.Set(instanceID, "focused_icon", ss1AppList[i].focusedIcon, false);
                    pv.Set(instanceID, "unfocused_icon", ss1AppList[i].normalIcon, false);
                    pv.Set(instanceID, "title", ss1AppList[i].title, false);
                    pv.Set(instanceID, "stored_id", ss1AppList[i].appId, false);
                    pv.Set(instanceID, "contentId", ss1AppList[i].contentId, false);
                    pv.Set(instanceID, "type", "WebAppLauncher", true);
                    pv.Set(instanceID, "fixed_position", "true", true);
                    // The list is re-read on every iteration because earlier Move, Insert and
                    // Remove calls shift the positions.
                    List<string> launcherList = LauncherListManager.GetInstance().GetCurrentList(launcherType);
                    bool isExist = launcherList.Contains(componentID);
                    if (isExist)
                    {
                        int idx = launcherList.IndexOf(componentID);
                        // For example, at i = 0 an app found at index 2 is moved from 2 to 0, and
                        // an app already at index i is left in place.
                        if (idx != i)
                        {
                            LauncherListManager.GetInstance().Move(launcherType, idx, i);
                        }

                        pv.Save();
                    }
                    else
                    {
                        // IsExist is checked again before Insert, which is given a null position
                        // argument.
                        if (!LauncherListManager.GetInstance().IsExist(launcherType, componentID))
                        {
                            DebugC("InsertComponent: %s1", componentID);
                            LauncherListManager.GetInstance().Insert(launcherType, null, componentID);
                        }
                    }
                }
            }

            MakeNextHome mysh = new MakeNextHome();
        }

        /// <summary>
        /// This launcher list name is shared by the removal scan, the moves and the inserts.
        /// </summary>
        internal static string launcherType = "Media";

        public void CheckSS1()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
            DebugC("wizardMode:%s1", wizardMode);

            // Any wizard mode other than "OFF" skips the SS1 check entirely.
            if (wizardMode == "OFF")
            {
                DebugC("");
                SS1Worker sw = new SS1Worker();
                sw.Start();
            }
        }
    }
}
