/*
 * Refreshes a layer element's UI JSON from the preview data for its parent entity's instance ID,
 * then logs it.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    internal class CompDHCategoryLayerElement : Element
    {
        public CompDHCategoryLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Plain assignment, so each Update overwrites the previous UIJson instead of merging
            // with it.
            UIJson = PreviewManager.GetInstance().Data(Parent.InstanceID);
            FSLogger.DebugC("UIJson: %s1", s1: UIJson);
        }
    }
}
