using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Models
{
    /// <summary>
    /// The window layers MSView draws into, made once on the main window in the order of
    /// MSLayerType: the screens' layout at the bottom, the views kept aside (Reserved) above it,
    /// the popups above those and the debug messages on top.
    /// </summary>
    internal class MSWindowLayer : Singleton<MSWindowLayer>
    {
        public enum MSLayerType
        {
            Layout,
            Reserved,
            Popup,
            DebugMessage,
        }

        private readonly Dictionary<MSLayerType, Layer> layers = new Dictionary<MSLayerType, Layer>();

        private MSWindowLayer()
        {
            foreach (MSLayerType type in global::System.Enum.GetValues(typeof(MSLayerType)))
            {
                var layer = new Layer { Name = "MSView" + type };
                Window.Instance.AddLayer(layer);
                layers[type] = layer;
            }
        }

        /// <summary>The layer of the type.</summary>
        public Layer GetLayer(MSLayerType type)
        {
            return layers[type];
        }
    }
}
