/*
 * Element for the connection guide entry: each Update reloads the UI JSON from the preview
 * resource keyed by CONNECTION_GUIDE, then extracts the title from it, falling back to "Connection
 * Guide".
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{

    internal class CompSourceConnectionGuideElement : CompSourceElementBase
    {
        public static readonly string TITLE = "Connection Guide";

        public CompSourceConnectionGuideElement(Entity entity) : base(entity, false) { }

        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewWithoutExtension(CompSourceConnectionGuide.CONNECTION_GUIDE);
            FSLogger.DebugC(UIJson);
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, TITLE);
        }
    }
}
