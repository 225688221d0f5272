/*
 * Builds the routine row of the lifestyle home. The component's children are one routine layer per
 * child ID that LifestyleHomeDataManager reports for its instance ID. Run registers the component
 * with ServiceManager under "LifestyleRoutineUpdateCommand", and OnExit unregisters the handle
 * that Run saved. Each incoming command queues a reload and a full update through FSEventManager.
 * The row's own header JSON comes from CompLifestyleContentRoutineElement.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleContentRoutine : Component, IHandleService
    {
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContentRoutine(parent, instanceId);
        }

        public static readonly string CLASS_ID = "d/art.category.routine";
        /// <summary>
        /// Handle returned by RegisterCommand in Run; OnExit hands it back to UnregisterCommand, so
        /// it is only meaningful after Run has executed.
        /// </summary>
        private object serviceCommand;

        public CompLifestyleContentRoutine(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleContentRoutineCache(this));
            Elements = new Element[] { new CompLifestyleContentRoutineElement(this) };
            // The single element is also the current one, so every update of this row renders
            // through it.
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleRoutineUpdateCommand", "Lifestyle Routine Row Component", this);
        }

        public override void OnExit()
        {
            base.OnExit();
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // The command name is only logged and every command triggers the same work; the reload
            // is queued through FSEventManager rather than run inside this callback.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((o) =>
            {
                FSLogger.ErrorC("CompLifestyleContentRoutine  DataUpdate : %s1", command);
                // ReloadChild runs before UpdateAll so the refreshed child set exists before
                // everything is rendered again.
                ReloadChild();
                UpdateAll();
            }));
        }

    }

    internal class CompLifestyleContentRoutineCache : ComponentCache
    {
        public CompLifestyleContentRoutineCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<string> cids = new List<string>();

            foreach (string id in Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID))
            {
                FSLogger.ErrorC("CompLifestyleContentRoutineCache GetItems %s1 SectionId : %s2", m_component.InstanceID, id);
                // Each child ID becomes a routine layer component ID, e.g. child "s1" gives
                // ComponentID(CompLifestyleContentRoutineLayer.CLASS_ID, "s1"); order follows
                // Childs, and no children gives an empty array while still returning true.
                cids.Add(Component.ComponentID(CompLifestyleContentRoutineLayer.CLASS_ID, id));
            }

            items = cids.ToArray();

            return true;
        }
    }
}
