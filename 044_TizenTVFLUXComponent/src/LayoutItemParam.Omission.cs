namespace Tizen.TV.FLUX.Component
{
    /// <summary>Whether a child may be left out when its layout runs out of room (kept as set; the layout engine leaves none out).</summary>
    public enum OmissionRules
    {
        None,

        // The names the prism source screens (074) use.
        none = None,
        NONE = None,
    }

    public partial class LayoutItemParam
    {
        public OmissionRules Omission { get; set; }
    }
}
