/*
 * Adapts an application layer cache to the component cache interface and adds menu attachment.
 * CompAppLayerCache reports the strings from the wrapped cache's Components(). CompAppLayerControl
 * runs the base add logic, then attaches the launcher menu to each added component.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompAppLayerCache : ComponentCache
    {
        protected AppLayerCache layerApp = null;

        public CompAppLayerCache(AppLayerCache cache)
        {
            layerApp = cache;
        }

        public override bool GetItems(out String[] items)
        {
            // The constructor stores the cache without a null check, so a null cache fails here on
            // first use. Otherwise this always reports success.
            items = layerApp.Components().ToArray();
            return true;
        }
    }

    internal class CompAppLayerControl : ComponentControl
    {
        public CompAppLayerControl(Component comp, ComponentCache list) : base(comp, list)
        {
        }

        public override void OnAddComponent(Component comp)
        {
            base.OnAddComponent(comp);
            LauncherCommon.AttachMenu(comp);
        }
    }




}
