using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>Which kinds of input the component takes, by name ("Touch", "Tap", ...); a kind not listed is taken.</summary>
        public Dictionary<string, bool> InputEnabler { get; } = new Dictionary<string, bool>();
    }
}
