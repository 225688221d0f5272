/*
 * Builds the launcher's component tree and sets the first focus. LoadApp stops and empties the
 * shared ComponentThreadPool, then runs either the first screen or only the App layer with the
 * pool enabled under its AutoLock, and disables the pool again. It then waits for element updates,
 * picks and focuses a component, and reorders the pool so previews near the focus come first.
 * Restarting the pool and registering voice commands are posted to FSEventManager as MID-priority
 * events rather than done inline.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AppListManagerST
    {

        /// <summary>
        /// Generate the component surrounding the preview component
        /// </summary>
        /// <param name="sel"></param>
        private void PreloadPreview(Component sel)
        {
            // Reorders the pool's work list around sel, interleaving components after and before
            // it by distance, nearest first, and leaving sel out. Example: pool [A, B, C, D, E]
            // with sel C (i = 2) gives j = 1 -> D, B and j = 2 -> E, A, so the list is [D, B, E,
            // A]. If sel is not in the pool, the whole pool list is used in its current order; if
            // sel is null, the pool receives an empty list.
            List<Component> list = new List<Component>();
            FSLogger.CheckTimeC("LoadApp - Prepare preview loading thread");
            if (sel != null)
            {
                List<Component> temp = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(temp);
                foreach (var tmp in temp)
                {
                    FSLogger.DebugC("OLDCOMP: " + tmp.ID);
                }
                var i = temp.FindIndex(item => (item == sel));
                if (i < 0)
                {
                    Singleton<ComponentThreadPool>.GetInstance().GetComponents(list);
                }
                else
                {
                    // The loop bound is the pool size, which is enough for both sides to reach
                    // their ends. Out-of-range indices are skipped by the checks inside the loop.
                    var pre = temp.Count;
                    if (pre < temp.Count - i - 1)
                    {
                        pre = temp.Count - i - 1;
                    }
                    FSLogger.DebugC("   SEL COMP:" + sel.ID);
                    for (int j = 1; j <= pre; j++)
                    {
                        if ((i + j) < temp.Count)
                        {
                            list.Add(temp[i + j]);
                        }
                        if (!((i - j) < 0))
                        {
                            list.Add(temp[i - j]);
                        }
                    }
                }
                foreach (var tmp in list)
                {
                    FSLogger.DebugC("NEWCOMP: " + tmp.ID);
                }
            }
            FSLogger.DebugC("-----");
            Singleton<ComponentThreadPool>.GetInstance().Set(list);
        }

        /// <summary>
        /// Create a component tree as an argument and start first screen
        /// </summary>
        /// <param name="loadDepth">Count of times updating about item to need </param>
        public void LoadApp(int loadDepth)
        {
            FSLogger.CheckTimeC("LoadApp - START : " + loadDepth);
            using (var ct = new CheckTime("LoadApp : " + loadDepth))
            {
                // Stoping componet thread pool 
                Singleton<ComponentThreadPool>.GetInstance().Stop();
                ComponentManager builder = Singleton<ComponentManager>.GetInstance();

                // Clear all threadpool's queue
                Singleton<ComponentThreadPool>.GetInstance().RemoveAll();

                // Queued work from an earlier load is dropped by the stop and RemoveAll above.
                // Running is switched on only while the tree is built under the pool's AutoLock,
                // and switched off again before focus is decided. It comes back on, and the pool
                // starts, only through the event posted near the end.
                lock (Singleton<ComponentThreadPool>.GetInstance().AutoLock())
                {
                    // Enable running
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);

                    FSLogger.CheckTimeC("LoadApp - RunFirstScreen");
                    FSLogger.DebugC("Process LoadApp, start componentSystemLayer !!! : " + (handler?.GetAppListComponent(AppListManager.Type.System) == null ? "null" : "not null") + ", loadDepth:" + loadDepth);
                    // On the first load the whole first screen runs with the requested depth. When
                    // the System layer already exists, only the App layer is run.
                    if (handler?.GetAppListComponent(AppListManager.Type.System) == null)
                    {
                        componentFirstScreen.LoadDepth = loadDepth;
                        componentFirstScreen.Run();
                    }
                    else
                    {
                        // if systemlayer is already created, run appLayer itself only
                        handler?.GetAppListComponent(AppListManager.Type.App)?.Run(ComponentType.SYSTEMLAYER);
                    }
                    FSLogger.DebugC("Process LoadApp, start componentAppLayer ");

                    if (handler != null)
                    {
                        handler.SetAppListComponent(componentFirstScreen);
                    }
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(false);
                }

                // WantToFocus()
                FSLogger.CheckTimeC("LoadApp - WantToFocus");
                // Components now in the pool are the candidates DetermineFocus falls back on when
                // no focus component is already set.
                List<Component> comps = new List<Component>();
                Singleton<ComponentThreadPool>.GetInstance().GetComponents(comps);
                FSLogger.DebugC(" ThreadPool : " + comps.Count);

                // Updates are awaited before focus is chosen, so DetermineFocus sees components
                // after their pending updates have finished or timed out.
                WaitElementUpdate();

                Component focus = DetermineFocus(comps);

                FSLogger.CheckTimeC("LoadApp - SetFocus");
                if (focus != null)
                {
                    // The focus target is run first, with the second argument false, and only then
                    // is its Node passed to BPI.
                    Singleton<ComponentThreadPool>.GetInstance().RunComponent(focus, false);

                    FSLogger.DebugC(
                                    "SetFocus : " + (focus.Node == null ? "null" : focus.Node.ToString()) +
                                    ", ID:" + focus.ID);

                    // the partial treatment about commercial products
                    try
                    {
                        // A failure in the BPI call is logged and does not stop loading, so
                        // preloading and the posted restart still happen.
                        BPIFactory.GetInstance().SetFocus(focus.Node);
                    }
                    catch (global::System.Exception ex)
                    {
                        FSLogger.Exception(ex);
                    }
                }

                PreloadPreview(focus);

                // After finished all, set componentthreadpool start
                FSEventManager.Send((FSEventManager.Object o) =>
                {
                    Singleton<ComponentThreadPool>.GetInstance().SetEnable(true);
                    Singleton<ComponentThreadPool>.GetInstance().Start();
                }, null, FSEventManager.Priority.MID);

                FSLogger.CheckTimeC("LoadApp - Register events");

                ct.Check();

                // After finished all, call about update information
                FSEventManager.Send<FSEventManager.Object>(UpdateNoti, null, FSEventManager.Priority.MID);
            }
            FSLogger.CheckTimeC("LoadApp - END");
        }
        /// <summary>
        /// Registers CompSelect voice commands for the System layer's children, then for the App
        /// layer's children. The last argument is false for the first call and true for the second.
        /// </summary>
        private void UpdateNoti(FSEventManager.Object obj)
        {
            VoiceManager voiceManager = Singleton<VoiceManager>.GetInstance();
            voiceManager.RegisterVoiceCommandList(handler?.GetAppListComponent(AppListManager.Type.System)?.ChildAll(), VCAction.CompSelect, false);
            voiceManager.RegisterVoiceCommandList(handler?.GetAppListComponent(AppListManager.Type.App)?.ChildAll(), VCAction.CompSelect, true);
        }
    }
}
