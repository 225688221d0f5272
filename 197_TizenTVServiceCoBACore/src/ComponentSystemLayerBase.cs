/*
 * A base component for a system layer, identified by the CLASS_ID string. It hands its constructor
 * arguments to Component and offers an overridable ReloadSmartHub whose base version does nothing.
 */
using System;


namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentSystemLayerBase : Component
    {
        public static readonly String CLASS_ID = "s/system.layer";

        public ComponentSystemLayerBase(Component parent, String classId, String instanceId)
            : base(parent, classId, instanceId)
        {
        }

        public virtual void ReloadSmartHub(bool force = false)
        {

        }

    }
}
