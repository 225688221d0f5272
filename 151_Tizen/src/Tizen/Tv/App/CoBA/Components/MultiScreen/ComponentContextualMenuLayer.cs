/*
 * Defines a system-layer component that logs its construction time and gives itself a
 * ComponentControl backed by a ComponentContextualMenuLayerCache. Run and OnExit pass straight
 * through to ComponentSystemLayerBase, and the static Alloc factory builds an instance for a
 * parent and instance id.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class ComponentContextualMenuLayer : ComponentSystemLayerBase
    {
        public ComponentContextualMenuLayer(Component parent, string instanceId) : base(parent, ComponentSystemLayerBase.CLASS_ID, instanceId)
        {
            FSLogger.CheckTime("Init", ".ctor");

            // Each instance gets its own cache, which supplies the fixed item ids.
            this.m_control = new ComponentControl(this, new ComponentContextualMenuLayerCache());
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
            return new ComponentContextualMenuLayer(parent, instanceId);
        }
    }
}
