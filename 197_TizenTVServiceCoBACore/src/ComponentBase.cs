/*
 * Abstract strategy attached to one Component, which it holds in m_component. Subclasses implement
 * how that component's item is added, inserted, replaced, run, updated and reloaded, and all of
 * them share the depth computation used for indented logging.
 */
using static Tizen.TV.Service.CoBA.Core.ComponentObserver;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    abstract class ComponentBase
    {
        protected Component m_component = null;
        public ComponentBase(Component component)
        {
            m_component = component;
        }
        abstract internal bool AddItem(ref object node, bool force = false);
        abstract internal bool InsertItem(Component prevComponent, out object node);
        abstract internal void ReplaceItem(Component old, Component replace);
        abstract internal void RunToAddItem(int syncCount = 0);
        abstract internal void RunToInsertItem(Component prevComponent);
        abstract internal void UpdateItem();
        abstract internal void ReloadChild();

        /// <summary>
        /// Counts ancestors by walking the Parent links: a root gives 0, a child of a root gives 1
        /// and a grandchild gives 2.
        /// </summary>
        internal int Depth()
        {
            int depth = 0;
            for (Component cur = m_component.Parent; cur != null; cur = cur.Parent)
            {
                depth++;
            }
            return depth;
        }
    }
}
