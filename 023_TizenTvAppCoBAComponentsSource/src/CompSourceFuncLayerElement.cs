/*
 * Holds the title shown for a function layer, resolved from a launcher preview resource with the
 * layer's default title as fallback.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceFuncLayerElement : Element
    {
        public string title;
        private string defaultTitle = "";
        /// <summary>
        /// Every element whose parent is a CompSourceFuncLayer overwrites this static, so it holds
        /// the default title of the most recently built one.
        /// </summary>
        public static string DefaultTitle { get; protected set; } = "";

        public CompSourceFuncLayerElement(Entity entity) : base(entity)
        {
            var c = Parent as CompSourceFuncLayer;
            if (c != null)
            {
                defaultTitle = c.DefaultTitle();
                DefaultTitle = defaultTitle;
            }
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourceLauncherPreviewLayer(ResourceKeyForFunctionLayer(Parent?.InstanceID));
            // This element's default title serves here as both the log ID and the fallback.
            title = CompSourceCommon.ExtractTitle(defaultTitle, UIJson, defaultTitle);
        }

        /// <summary>
        /// For instance ID "UHDBD" the key is "FUNCLAYER_UHDBD". A null ID gives just "FUNCLAYER_".
        /// </summary>
        private string ResourceKeyForFunctionLayer(string functionType)
        {
           return "FUNCLAYER_" + functionType;
        }
    }
}
