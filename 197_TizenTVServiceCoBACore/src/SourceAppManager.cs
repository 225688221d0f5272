/*
 * A reference-counted singleton that watches the source list and turns add-to-home requests for
 * sources into home component additions. GetInstance counts callers and creates the instance on
 * the first call. The constructor defers setup to a lazy job, which starts a thread that creates
 * the app list manager and the add-to-home handler and subscribes to source-list events. Source
 * list changes go to the handler except on Android TV. OnAddToHome maps each requested source to a
 * component ID, then either adds it in the background or records it for later placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class SourceAppManager : IAddToHome
    {
        static SourceAppManager Instance = null;
        /// <summary>
        /// Incremented on every GetInstance call; the instance is built only when the count goes
        /// from 0 to 1.
        /// </summary>
        static int referenceCount = 0;
        static readonly object autolock = new object();

        AddToHomeHandler addToHomeHandler = null;
        AppListManager alm = null;

        SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        public static SourceAppManager GetInstance()
        {
            lock (autolock) {
                referenceCount++;
                if (referenceCount == 1) {
                    FSPrivilegeUtil.PrivilegeChecker();
                    Instance = new SourceAppManager();
                }
                return Instance;
            }
        }

        SourceAppManager()
        {
            // Setup is queued and then run on its own thread, so alm and addToHomeHandler remain
            // null until InitializingThread has run.
            FSLazyThread.RegisterJob(new DelegateJob(o => {
                Thread t1 = new Thread(InitializingThread);
                t1.Start();
            }), "SourceAppManager.ctor");
        }

        /// <summary>
        /// Decrements the count under the same lock; at zero it unsubscribes from SourceManager and
        /// clears the static instance, so a later GetInstance builds a new one.
        /// </summary>
        ~SourceAppManager()
        {
            lock (autolock) {
                referenceCount--;
                if (referenceCount == 0) {
                    SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                    delegateSourceListChangedEvent = null;
                    addToHomeHandler = null;
                    Instance = null;
                }
            }
        }

        void InitializingThread()
        {
            FSThread.SetName("SrcAppMgr.Init");
            using (CheckTime checkTime = new CheckTime("SourceAppManager - InitializingThread"))
            {
                alm = new AppListManager();
                addToHomeHandler = new AddToHomeHandler(this);

                SourceManager sourceManager = SourceManager.GetInstance();
                // The delegate is stored in a field so the same instance can be passed to
                // UnregisterEventHandler in the finalizer.
                delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
                sourceManager.RegisterEventHandler(delegateSourceListChangedEvent);
            }

        }

        void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Error("OnSourceListChangedEvent");
            if (!FSSystemProperty.IsAndroidTV)
            {
                addToHomeHandler.NotifySourceListChangedEvent(e?.sourceInfoList, AddToHomeHandler.SetupMode.None);
            }
        }

        void IAddToHome.OnAddToHome(FSEventManager.Object context)
        {
            FSLogger.Error("OnAddToHome called!!!");
            // context.param is read by position: [0] maps source ID to add mode, [1] is the
            // AddToHomeFrom origin, [2] is a bool that forces a background add.
            Dictionary<string, AddToHomeHandler.AddToHomeMode> sourceSet = context.param[0] as Dictionary<string, AddToHomeHandler.AddToHomeMode>;

            if (sourceSet != null)
            {
                foreach (KeyValuePair<string, AddToHomeHandler.AddToHomeMode> kv in sourceSet)
                {
                    SourceManager.GetInstance().GetSourceInfo(kv.Key, out SourceInfo si);
                    if (si == null)
                    {
                        FSLogger.Error("requested [{0}] doesn't exist...", kv.Key);
                        continue;
                    }

                    string id = AddToHomeHandler.GenerateComponentID(si.SourceType, kv.Key);
                    if (id == null)
                    {
                        FSLogger.Error("Invliad Source: [{0}|{1}]", FSLogger.GetEnumName(si.SourceType), kv.Key);
                        continue;
                    }

                    AddToHomeManager.AddToHomeFrom from = (AddToHomeManager.AddToHomeFrom)context.param[1];

                    // Forced requests and Manual mode add at once. Otherwise the
                    // auto_source_switching_plus setting decides: a value of 1 adds in the
                    // background, and any other value only records add info of type Source.
                    if ((bool)context.param[2] || kv.Value == AddToHomeHandler.AddToHomeMode.Manual)
                    {
                        AddToHomeManager.GetInstance().AddSourceBackground(id, from);
                    }
                    else
                    {
                        _ = FSConfigAdapter.GetInstance().GetConfigInt("db/menu/system/auto_source_switching_plus", out int size);
                        if (size == 1)
                        {
                            AddToHomeManager.GetInstance().AddSourceBackground(id, from);
                        }
                        else
                        {
                            AddToHomeManager.GetInstance().MakeAddInfo(id, AddToHomeManager.AddType.Source, from);
                        }

                        _ = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.CompKey.CONFIG_AUTOSET_AUTODETECT_MODE, out int autosetAutodetectMode);
                        // When autodetect mode is 1 and add info for sources is pending, the page
                        // is switched and the recorded component is placed.
                        if (autosetAutodetectMode == 1 && AddToHomeManager.GetInstance().HasAddInfo(AddToHomeManager.AddType.Source))
                        {
                            AddToHomeManager.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.Source);
                        }
                    }
                }
            }
        }

        void IAddToHome.OnRemoveFromHome(FSEventManager.Object context)
        {
            //no source remove
        }
    }
}
