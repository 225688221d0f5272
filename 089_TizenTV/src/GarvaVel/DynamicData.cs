/*
 * Stores the members of a dynamic object in a private dictionary: reading a member looks up its
 * name, and setting one stores the value under that name. Each instance is tagged with a DataType
 * and a DynamicDataKey, and its creation is logged.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;

namespace Tizen.TV.GarvaVel
{
    public class DynamicData : DynamicObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();
        public int Count { get { return data.Count; } }
        public DataType Type { get; set; }
        public DynamicDataKey Key { get; set; }

        public DynamicData(DataType type, DynamicDataKey key)
        {
            Type = type;
            Key = key;
            Logger.Error($"type: {type}, key: {key}");
        }

        public override bool TryGetMember(GetMemberBinder binder, out object value)
        {
            // A member name that was never set returns false, which the dynamic binder turns into
            // an exception at the call site.
            return data.TryGetValue(binder.Name, out value);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Logger.Error($"{binder.Name} : {value}");
            // Null is refused; returning false makes the dynamic assignment throw rather than
            // store anything.
            if (value == null)
            {
                Logger.Error(binder.Name + " value null! failed to set!");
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
                foreach (var item in data)
                {
                    sb.Append($"{{{item.Key}:{item.Value}}}, ");
                }
                // Drops the ", " left after the last entry. For example, one entry a=1 gives
                // {Type:T, Key:K, Data:{{a:1}}}.
                sb.Remove(sb.Length - 2, 2);
            }
            return sb.Append("}}").ToString();
        }
    }
}
