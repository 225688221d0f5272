using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The theme colours of a component by key ("TextColor", "PlaneColorInternal", "OverlayColor"
    /// ...): each names a colour chip or a colour preset of the TV's theme.
    /// </summary>
    public partial class ThemeColor
    {
        public class Value
        {
            public string ColorChip { get; set; }
            public string ColorPreset { get; set; }
        }

        readonly Dictionary<string, Value> items = new Dictionary<string, Value>();

        public Value this[string key]
        {
            get
            {
                if (!items.TryGetValue(key, out var item))
                {
                    item = new Value();
                    items[key] = item;
                }
                return item;
            }
        }

        public bool Contains(string key) => items.ContainsKey(key);
    }
}
