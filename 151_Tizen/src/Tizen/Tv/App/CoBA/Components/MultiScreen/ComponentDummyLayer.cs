/*
 * Defines an app-layer component that logs its construction time and gives itself a
 * ComponentControl backed by a ComponentDummyLayerCache. Run and OnExit pass straight through to
 * ComponentAppLayerBase, and the static Alloc factory builds instances for a parent and instance
 * id.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentDummyLayer : ComponentAppLayerBase
    {
        /// <summary>
        /// Passes the app-layer CLASS_ID, unlike the contextual menu layer's system-layer id.
        /// </summary>
        public ComponentDummyLayer(Component parent, string instanceId) : base(parent, ComponentAppLayerBase.CLASS_ID, instanceId)
        {
            FSLogger.CheckTime("Init", ".ctor");

            this.m_control = new ComponentControl(this, new ComponentDummyLayerCache());
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.CheckTime("Alloc");
            return new ComponentDummyLayer(parent, instanceId);
        }
    }
}
