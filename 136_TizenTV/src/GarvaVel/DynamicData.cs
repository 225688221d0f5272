/*
 * Gives dynamic member access over a string-keyed dictionary, tagged with a DataType and a
 * DynamicDataKey. Assigning d.Name = x stores x under "Name", and reading d.Name looks that key
 * up. Null assignments are refused.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;

namespace Tizen.TV.GarvaVel
{
    public class DynamicData : DynamicObject
    {
        public int Count { get => data.Count; }
        public DataType Type { get; set; }
        public DynamicDataKey Key { get; set; }

        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public DynamicData(DataType type, DynamicDataKey key)
        {
            Type = type;
            Key = key;
            Logger.Error($"type: {type}, key: {key}");
        }

        public override bool TryGetMember(GetMemberBinder binder, out object value)
        {
            // Returns false for a name never set, so reading it through dynamic throws at the call
            // site instead of yielding null.
            bool result = data.TryGetValue(binder.Name, out value);

            return result;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Logger.Error($"{binder.Name} : {value}");
            if (value == null)
            {
                Logger.Error(binder.Name + " value null! failed to set!");
                // Returning false makes the dynamic assignment fail at the call site, and the
                // dictionary never holds a null.
                return false;
            }
            data[binder.Name] = value;
            return true;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder($"{{Type:{Type}, Key:{Key}, Data:{{");
            if (data.Count > 0)
            {
                foreach (KeyValuePair<string, object> item in data)
                {
                    sb.Append($"{{{item.Key}:{item.Value}}}, ");
                }
                // Drops the trailing ", " after the last entry. With a=1 and b=2 the text is
                // {Type:T, Key:K, Data:{{a:1}, {b:2}}}; with no entries it is {Type:T, Key:K,
                // Data:{}}.
                sb.Remove(sb.Length - 2, 2);
            }
            return sb.Append("}}").ToString();
        }
    }
}
