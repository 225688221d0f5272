using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Property values (by name) for the element at Index of a component.</summary>
    public partial class KeyValueOfProperty
    {
        public int Index { get; set; }

        public Dictionary<string, object> PropertyMap { get; set; } = new Dictionary<string, object>();
    }
}
