/*
 * Base for item caches: GetItems and SetItems report failure by default, and the ID helpers
 * forward to Component's ID formatting and splitting.
 */
using Tizen.TV.Service.CoBA.Common;

 namespace Tizen.TV.Service.CoBA.Core
{
    public class ComponentCache
    {
        protected Component m_component = null;

        /// <summary>
        /// Only the parameterless constructor runs the privilege check; the component-bound one
        /// only stores its component.
        /// </summary>
        public ComponentCache()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        public ComponentCache(Component component)
        {
            m_component = component;
        }

        /// <summary>The item ids a cache lists are component ids (Component.ComponentID).</summary>
        protected static string ComponentID(string classID, string instanceId = null) => Component.ComponentID(classID, instanceId);

        protected static void SeperateComponentID(string id, out string classID, out string instanceID) => Component.SeperateComponentID(id, out classID, out instanceID);

        public virtual bool GetItems(out string[] items)
        {
            // items is null whenever false is returned here.
            items = null;
            return false;
        }

        public bool SetItems(string[] items)
        {
            return false;
        }
    }
}
