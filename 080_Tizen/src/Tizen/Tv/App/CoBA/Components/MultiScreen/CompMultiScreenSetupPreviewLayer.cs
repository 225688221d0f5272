/*
 * Defines the setup-preview layer component and the list cache that names its children. The layer
 * holds one preview element as its current element and gives its ComponentControl a cache whose
 * GetItems yields exactly one entry, the tile's class id. The layer therefore lists a single
 * preview tile as its only child.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenSetupPreviewLayerList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("[MVP] ");
            List<string> list = new List<string>
            {
                CompMultiScreenSetupPreviewTile.CLASS_ID
            };

            items = list.ToArray();

            // The one-item array is returned with true; this cache has no failure path.
            return true;

        }
    }

    internal class CompMultiScreenSetupPreviewLayer : Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.setuppreview.layer";

        public CompMultiScreenSetupPreviewLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");
            base.Elements = new Element[]
            {
                new CompMultiScreenSetupPreviewElement(this)
            };
            // Elements was just filled with one entry, so index 0 is always the preview element.
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompMultiScreenSetupPreviewLayerList());

        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenSetupPreviewLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug("[MVP]");
            base.Run(syncCount);
        }
    }
}
