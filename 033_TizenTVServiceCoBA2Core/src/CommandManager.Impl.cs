/*
 * Turns queued add and destroy requests into changes of the component tree. CreateItem resolves
 * the component for an add, using a dummy when none is known, and either attaches it at once or
 * posts AddItem to FSEventManager. AddItem starts the component, inserts it among its parent's
 * children and announces it; DestroyItem detaches and exits a child and announces the removal.
 * cancelManager is checked both before the component is resolved and again inside AddItem.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using CoBA2Core = Tizen.TV.Service.CoBA2.Core;

using RequestType = Tizen.TV.Service.CoBA2.BPI.RequestType;

namespace Tizen.TV.Service.CoBA2.Core
{
    internal partial class CommandManager : Singleton<CommandManager>
    {

        /// <summary>
        /// A request that is not an AddRequest is logged and ignored; any exception is logged, not
        /// rethrown.
        /// </summary>
        void CreateItem(Request req, bool sync = false)
        {
            try
            {
                var addReq = req as AddRequest;
                if (addReq == null)
                {
                    FSLogger.ErrorC("AddRequest request = req as AddRequest is null");
                    return;
                }

                FSLogger.DebugC(addReq.id);
                if (cancelManager.CheckCancel(addReq.id, addReq.parent, sync) == true)
                    return;

                var comp = ComponentManager.GetInstance().Instance(addReq.id, addReq.parent);
                if (comp == null)
                {
                    FSLogger.InfoC("Create Dummy Component for %s1", addReq.id);
                    // When ComponentManager returns no component, the id is split into group and
                    // type so a CompDummy can still take its place under the parent.
                    Component.SeperateComponentID(addReq.id, out string _group, out string _type);
                    comp = new CompDummy(addReq.parent, _group, _type);
                }

                // Sync adds attach on the current thread; others are posted to FSEventManager,
                // where AddRequestUrgent gets High priority over Normal.
                if (sync == true)
                {
                    AddItem(comp,true);
                }
                else
                {
                    FSEventManager.Priority priority = FSEventManager.Priority.Normal;
                    if (req.type == RequestType.AddRequestUrgent)
                    {
                        priority = FSEventManager.Priority.High;
                    }
                    FSEventManager.Send<FSEventManager.Object>((obj) => { AddItem(comp, false); }, null, priority);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Returns true only when the component was started, placed under its parent if it has one,
        /// and announced; false on cancel or a failed insert.
        /// </summary>
        bool AddItem(Component comp, bool sync)
        {
            FSLogger.DebugC(comp?.ID);

            // Checked again because a cancel can be recorded between CreateItem and this posted
            // call.
            if (cancelManager.CheckCancel(comp.ID, comp.Parent, sync) == true)
            {
                if (comp.m_control?.listComponent.Count > 0)
                    FSLogger.Exception(new Exception("Cancel:" + comp.ID + " Has Child"));

                comp = null;
                return false;
            }

            comp.Run(0);
            FSLogger.DebugC("parent: %s1, parent - parent:%s2", comp.Parent?.ID, comp.Parent?.Parent?.ID);

            if (comp.Parent != null)
            {
                bool insert_failed = true;
                
                if(comp.Parent.m_control != null)
                {
                    // A negative position counts as a failed insert, as does a parent without
                    // m_control: the already-started component is exited and dropped rather than
                    // left outside the tree.
                    var pos = comp.Parent.m_control.FindChildPosition(comp.ID);
                    if(pos >= 0)
                    {
                        comp.Parent.m_control.listComponent.Insert(pos, comp);
                        insert_failed = false;
                    }
                }
                
                if(insert_failed)
                {
                    FSLogger.ErrorC("m_control of parent of %s1 is null", comp.ID);
                    comp.OnExit();
                    comp = null;
                    return false;
                }
                
            }
            comp.AddItem();
            // The component with this id is handed to AppListManager as the root.
            if (comp.ID == "s/firstscreen")
            {
                AppListManager.GetInstance().SetRootComponent(comp);
            }

            ComponentObserver.GetInstance().SetNotify(CompNotifyType.ComponentAdd, comp);

            return true;
        }
        void DestroyItem(Request req)
        {
            var destroyReq = req as DestroyRequest;
            if (destroyReq == null)
            {
                FSLogger.ErrorC("DestroyRequest request = req as DestroyRequest is null");
                return;
            }

            // Looked up only among the given parent's children, so a null parent or unknown id
            // ends in the nothing-to-destroy log.
            var comp = destroyReq.parent?.Child(destroyReq.id);
            FSLogger.DebugC("DestroyItem - %s1", destroyReq.id);
            FSLogger.DebugC("parent: %s1, parent - parent:%s2", destroyReq.parent?.ID, destroyReq.parent?.Parent?.ID);
            
            if (comp != null)
            {
                comp.Parent?.m_control.listComponent.Remove(comp);

                // Children still attached are only logged, not exited here.
                if (comp.m_control?.listComponent.Count > 0)
                    FSLogger.ErrorC("Destroy:%s1 Has Child", destroyReq.id);

                comp.OnExit();
                ComponentObserver.GetInstance().SetNotify(CompNotifyType.ComponentRemove, comp);
                comp = null;
            }
            else
            {
                FSLogger.DebugC("Nothing to destroy: %s1", destroyReq.id);
            }
        }

    }
}
