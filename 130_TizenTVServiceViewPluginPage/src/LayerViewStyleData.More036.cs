namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class LayerViewStyleData
    {
        /// <summary>The layer's style name (the tile's layer_style, or the forced one; null: none).</summary>
        public string LayerStyle { get; private set; }

        /// <summary>The width (units) a tile of the layer is expected to take before its view knows (0: not given).</summary>
        public int ExpectedWidth { get; private set; }

        private void UpdateLayerStyle(string layerStyle, LayerDetail layerDetail)
        {
            LayerStyle = layerStyle;
            ExpectedWidth = layerDetail?.expected_width ?? 0;
            TitleData.ShowAttribute = TitleData.ShowOnlyFocused ? "focused" : "always";
        }

        public partial class TitleStyleData
        {
            /// <summary>When the title shows: "focused" (only while the layer has the focus) or "always".</summary>
            public string ShowAttribute { get; set; }
        }
    }

    public partial class LayerDetail
    {
        /// <summary>The width (units) a tile of the layer is expected to take (the Edenview rows give it).</summary>
        public int expected_width { get; set; } = 0;
    }
}
