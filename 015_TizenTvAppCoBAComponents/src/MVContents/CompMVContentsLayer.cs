/*
 * Hosts the multi-view content layer, whose children are held by a ComponentControl built over
 * CompMVContentsLayerList, and refreshes all of them when installed web apps change. Run registers
 * for BPI events and package update progress before starting the base component. OnExit removes
 * both registrations, so the handlers are live only between those two calls. A web app status
 * event, or a completed package update that matches one of the children, triggers UpdateAll.
 */
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    public class CompMVContentsLayer : Component, OnBPIListener
    {
        public static readonly string CLASS_ID = "s/mvcontents.layer";

        public CompMVContentsLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.Elements = new Element[] { new CompMVContentsLayerElement(this) };
            this.CurrentElement = this.Elements[0];
            m_control = new ComponentControl(this, new CompMVContentsLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMVContentsLayer(parent, instanceId);
        }
        public override void Run(int syncCount = 0)
        {
            FSLogger.Info(CLASS_ID + " : Run()");
            BPIFactory.GetInstance().RegisterEvent(this);
            // For app status changed by package updates
            PackageManager.UpdateProgressChanged += packageEventHandler;
            base.Run(syncCount);
        }
        public override void OnExit()
        {
            BPIFactory.GetInstance().UnregisterEvent(this);
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            base.OnExit();
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Info(string.Format("{0}[Event Received] {1}", ClassID, e));
            // Only OnWebAppStatusUpdated causes a refresh; every other event is logged and
            // ignored.
            switch(e)
            {
                case BPIEvent.OnWebAppStatusUpdated:
                    m_UpdateChilds();
                    break;
            }
        }

        private void packageEventHandler(object sender, PackageManagerEventArgs e)
        {
            FSLogger.Info(string.Format("[MVP] packageEventHandler! e.PackageId:{0}, e.Progress:{1}, e.State:{2}", e.PackageId, e.Progress, e.State));
            // Events in any other state are ignored. Each child's instance id is resolved as a
            // store id or an app id, and the match is a substring test, so package abc matches app
            // id abc.main. The break limits UpdateAll to one call per event.
            if (e.State.Equals(PackageEventState.Completed)) {
                foreach (Component item in m_control.listComponent)
                {
                    try
                    {
                        DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(item.InstanceID);
                        if (app != null)
                        {
                            FSLogger.Info("[MVP] packageEventHandler! item: " + item.InstanceID + ", app.AppId: " + app.AppId);
                            if (app.AppId.Contains(e.PackageId)) {
                                m_UpdateChilds();
                                break;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failed lookup for one child is logged, and the scan moves on to the
                        // next child.
                        FSLogger.Error("Fail to get app info:" + exception.Message);
                    }
                }
            }
        }

        ///<summary>
        /// Layer m_UpdateChilds Function
        ///</summary>
        private void m_UpdateChilds()
        {
            FSLogger.Info(this.ClassID + " m_UpdateChilds()");
            this.UpdateAll();
        }
    }
}
