/*
 * Builds a multiscreen layer component that holds a single child tile, the autorun tile, and
 * refreshes itself when a server-error config value changes. The layer's ComponentControl is given
 * CompMultiScreenAutorunLayerList, whose GetItems always returns exactly one class ID,
 * CompMultiScreenAutorunTile.CLASS_ID. Run registers the layer as an int-config listener for
 * ERROR_SERVER_RESULT, and OnExit removes that same registration.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenAutorunLayer : Component, IConfigIntListener
    {
        public static readonly string CLASS_ID = "s/multiscreen.autorun.layer";

        public CompMultiScreenAutorunLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");
            Elements = new Element[] {new AutorunLayerElement(this)};
            CurrentElement = Elements[0];
            
            // The list object supplies the child item IDs that the control loads. Here it is the
            // fixed autorun tile list defined below.
            m_control = new ComponentControl(this, new CompMultiScreenAutorunLayerList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenAutorunLayer(parent, instanceId);
        }

        public override void Run(int syncCount=0)
        {
            base.Run(syncCount);

            // Registration comes after base.Run, so the base run step finishes before
            // config-change callbacks are requested.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ERROR_SERVER_RESULT, this);
        }

        public override void OnExit()
        {
            base.OnExit();

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ERROR_SERVER_RESULT, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info($"[MVP] OnChange key:[{key}] value:[{changedValue}]");

            switch (key)
            {
                case FSConfigAdapter.IntKey.ERROR_SERVER_RESULT:
                    // Any change to the server error result triggers a full UpdateAll, whatever
                    // the new value. Other keys are ignored.
                    UpdateAll();
                    break;
                default:
                    break;
            }
        }
    };

    internal class CompMultiScreenAutorunLayerList : ComponentCache
    {
        public CompMultiScreenAutorunLayerList(Component component): base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("[MVP] ");

            // Exactly one item, so the layer shows one tile regardless of state.
            List<string> itemList = new List<string>()
            {
                CompMultiScreenAutorunTile.CLASS_ID
            };            
            items = itemList.ToArray();

            return true;
        }
    };
}
