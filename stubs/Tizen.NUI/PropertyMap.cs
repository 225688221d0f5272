// Stand-in for the UI toolkit's property map and value: named values kept as added.
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class PropertyValue : global::System.IDisposable
    {
        public void Dispose()
        {
        }

        public PropertyValue(object value)
        {
            Value = value;
        }

        public PropertyValue(int value) : this((object)value)
        {
        }

        public PropertyValue(Color value) : this((object)value)
        {
        }

        internal object Value { get; }
    }

    public class PropertyMap : global::System.IDisposable
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// Nothing reads these values back here, unlike the toolkit's map, whose entries can be
        /// looked up.
        /// </summary>
        readonly Dictionary<string, PropertyValue> values = new Dictionary<string, PropertyValue>();

        public PropertyMap Add(string key, PropertyValue value)
        {
            values[key] = value;
            return this;
        }
    }
}
