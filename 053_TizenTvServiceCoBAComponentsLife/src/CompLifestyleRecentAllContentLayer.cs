/*
 * Provides the layer for the recent-all content row, which refreshes itself when the service
 * manager delivers the "LifestyleFrameRecentRowUpdateCommand" command. Run registers this
 * component as the handler and keeps the returned handle, and OnExit uses that handle to
 * unregister, so the two must be paired. On a command, the reload is posted through
 * FSEventManager, where the children are reloaded from the cache and then every element is
 * updated.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// this class shows a frame with the representative art pieces and has media history
    /// </summary>
    class CompLifestyleRecentAllContentLayer : Component, Core.IHandleService
    {
        public static readonly string CLASS_ID = @"d/art.category.content.recentall.layer";
        /// <summary>
        /// Registration handle from Run, passed back to UnregisterCommand in OnExit; null until Run
        /// has been called.
        /// </summary>
        private object serviceCommand;

        public CompLifestyleRecentAllContentLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleRecentAllContentLayerCache(this));
            Elements = new Element[] { new CompLifestyleLayerElementBase(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleRecentAllContentLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens after the base Run, so commands only arrive once the component
            // is running.
            serviceCommand = Core.ServiceManager.GetInstance().RegisterCommand("LifestyleFrameRecentRowUpdateCommand", "Lifestyle Frame Recent All Layer Component", this);
        }

        public override void OnExit()
        {
            base.OnExit();
            Core.ServiceManager.GetInstance().UnregisterCommand(serviceCommand);
        }

        /// <summary>
        /// IHandleService callback
        /// </summary>
        /// <param name="command"></param>
        /// <param name="values"></param>
        /// <param name="callback"></param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSEventManager.Send(o =>
            {
                FSLogger.ErrorC($"CompLifestyleRecentAllContentLayer  DataUpdate : {command}");
                // Children are rebuilt first so that UpdateAll renders the new child set.
                ReloadChild();
                UpdateAll();
                return;
            });
        }
    }

    class CompLifestyleRecentAllContentLayerCache : CompLifestyleBaseCache
    {
        public CompLifestyleRecentAllContentLayerCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Unlike the content layer cache, this adds no how-to tile: items are exactly the sorted
        /// node values, or false with the base result when data is missing.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC($"CompLifestyleRecentAllContentLayerCache  InstanceID : {m_component.InstanceID}");
            if (base.GetItems(out items) == false)
            {
                FSLogger.ErrorC($"CompLifestyleRecentAllContentLayerCache [{m_component.InstanceID}] data was missing!");
                return false;
            }

            var sortNodes = GetNodes(); //sorted
            var list = new List<string>();

            for (int i = 0; i < sortNodes.Count; i++)
            {
                list.Add(sortNodes[i].Value as string);
                FSLogger.ErrorC(sortNodes[i].Value as string);
            }

            items = list.ToArray();
            return true;
        }
    }
}
