/*
 * Implements the component lifecycle on top of BPIFactory, where each non-virtual component gets
 * its own GUI node. RunToAddItem and RunToInsertItem drive a component on the main thread: they
 * refresh its elements, create its node through the component's AddItem or InsertItem, mark it
 * valid, then load its children through its control. The item methods ask the ComponentObserver
 * singleton before acting and record a post-condition afterwards, and virtual components skip node
 * creation.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.Core.ComponentObserver;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentBaseCoBA1 : ComponentBase
    {
        public ComponentBaseCoBA1(Component comp) : base(comp)
        {

        }

        internal override bool AddItem(ref object node, bool force = false)
        {
            // A true result from the observer's precondition check aborts the add, which is
            // reported as false, and the node is left untouched.
            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.AddItem, m_component))
            {
                return false;
            }

            // Virtual components get no node but still count as added, so callers continue as if
            // the add succeeded.
            if (m_component.IsVirtual == true)
            {
                FSLogger.DebugC("AddItem:%s1 is virtual component", m_component.ID);
                return true;
            }

            using (CheckTime t1 = new CheckTime("AddItem ID:" + m_component.ID))
            {
                // A root component's node is created with a null parent node; any other
                // component's node is attached under its parent's existing node.
                if (m_component.Parent == null)
                {
                    node = BPIFactory.GetInstance().AddItem(null, m_component);
                }
                else
                {
                    node = BPIFactory.GetInstance().AddItem(m_component.Parent.Node, m_component);
                }

                // Indents the log by four spaces per ancestor, e.g. depth 2 gives eight spaces.
                string depthSpace = new string(' ', m_component.Depth() * 4);
                FSLogger.DebugC("AddItem : %s1%s2,      Parent %s3", depthSpace, m_component.ID, (m_component.Parent?.Node != null) ? "exist" : "null");

                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.AddItem, m_component);

                return true;
            }
        }
        internal override bool InsertItem(Component prevComponent, out object node)
        {
            // node must be assigned on every path because it is an out parameter, and it stays
            // null for aborted and virtual inserts.
            node = null;

            if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.InsertItem, m_component))
            {
                return false;
            }

            if (m_component.IsVirtual == true)
            {
                FSLogger.DebugC("InsertItem:%s1 is virtual component", m_component.ID);
                return true;
            }
            if (m_component.Parent == null)
            {
                node = BPIFactory.GetInstance().AddItem(null, m_component);
            }
            else
            {
                // The new node goes after prevComponent's node; a null prevComponent passes a null
                // reference to the backend.
                node = BPIFactory.GetInstance().InsertItem(m_component.Parent.Node, prevComponent?.Node, m_component);
            }

            string depthSpace = new string(' ', Depth() * 4);

            FSLogger.DebugC("InsItem : %s1%s2", depthSpace, m_component.ID);
            Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.InsertItem, m_component);

            return true;
        }

        internal override void ReplaceItem(Component old, Component replace)
        {
            FSLogger.DebugC("This is only for CoBA_2");
        }

        internal override void RunToAddItem(int syncCount = 0)
        {
            // Only non-virtual components must run on the main thread; from any other thread the
            // run is reported and dropped.
            if ((m_component.IsVirtual == false) && CheckMainThread(true) == false)
            {
                return;
            }

            using (CheckTime t1 = new CheckTime(string.Format("CompRun:{0}, Depth:{1}, LoadDepth:{2}", m_component.ID, m_component.Depth(), m_component.LoadDepth)))
            {
                // Order matters: elements are refreshed before the node is built from them, and
                // Valid is set before the children load, so UpdateItem on this component is no
                // longer skipped.
                m_component.UpdateElements();
                m_component.AddItem();
                m_component.Valid = true;

                // A component without a control is a leaf: it returns before loading children and
                // before the Run notification is sent.
                if (m_component.m_control == null)
                {
                    FSLogger.DebugC("m_control is null. leaf comp: %s1", m_component.ToString());
                    return;
                }

                t1.Check();
                // syncCount is handed on unchanged to the control's Load.
                m_component.m_control.Load(syncCount);
            }
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, m_component);
        }

        internal override void RunToInsertItem(Component prevComponent)
        {
            // Unlike in RunToAddItem, the main-thread check here also applies to virtual
            // components.
            if (CheckMainThread(true) == false)
            {
                return;
            }

            using (CheckTime t1 = new CheckTime(string.Format("CompRun:{0}, Depth:{1}, LoadDepth:{2}", m_component.ID, m_component.Depth(), m_component.LoadDepth)))
            {
                m_component.UpdateElements();
                m_component.InsertItem(prevComponent);
                m_component.Valid = true;

                if (m_component.m_control == null)
                {
                    FSLogger.DebugC("m_control is null. leaf comp: %s1", m_component.ToString());
                    return;
                }

                t1.Check();
                m_component.m_control.Load();
            }
            Singleton<ComponentObserver>.GetInstance().SetNotify(CompNotifyType.Run, m_component);
        }

        internal override void UpdateItem()
        {
            using (CheckDeadlock t0 = new CheckDeadlock("UpdateItem : " + m_component.ID))
            {
                // Valid is set by the Run methods, and while it is false the update is ignored.
                if (m_component.Valid == false)
                {
                    FSLogger.DebugC("%s1 : already removed or not created yet", m_component.ID);
                    return;
                }

                if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.UpdateItem, m_component))
                {
                    return;
                }

                if (m_component.IsVirtual == true)
                {
                    FSLogger.DebugC("UpdateItem:%s1 is virtual component", m_component.ID);
                    return;
                }
                BPIFactory.GetInstance().UpdateItem(m_component.Node, m_component);
                Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.UpdateItem, m_component);
            }
        }

        internal override void ReloadChild()
        {
            if (m_component.m_control == null)
            {
                FSLogger.DebugC("m_control of %s1 is null", m_component.ID);
                return;
            }

            // A non-virtual component must already have its GUI node before its children can be
            // reloaded into it.
            if (m_component.Node == null && m_component.IsVirtual == false)
            {
                FSLogger.DebugC("GUI Node isn't created yet. Skip this request.");
                return;
            }

            m_component.m_control.Load();
        }

        bool CheckMainThread(bool exception = true)
        {
            // Compares the backend's recorded main thread with the current managed thread ID; the
            // exception flag only controls whether a mismatch is reported.
            long mainThreadId = BPIFactory.GetInstance().MainThreadID();
            long nowThreadId = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            if (mainThreadId != nowThreadId)
            {
                if (exception)
                {
                    FSLogger.Exception(new Exception(string.Format("Run() has been called by ThreadID[{0}]  (Main:[{1}])", nowThreadId, mainThreadId)));
                }
                return false;
            }

            return true;
        }
    }
}
