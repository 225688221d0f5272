/*
 * Represents one selectable icon option, binding the JSON "key" and "url" fields to IconKey and
 * IconPath, with a value copy in Clone and a plain text form.
 */
using System;
using Newtonsoft.Json;

namespace ZenlaLix.AppCoreData
{
    public class PossibleIcon : ICloneable
    {
        [JsonProperty(PropertyName = "key")]
        public string IconKey { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string IconPath { get; set; }

        public object Clone()
        {
            return new PossibleIcon
            {
                IconKey = this.IconKey,
                IconPath = this.IconPath
            };
        }

        public override string ToString()
        {
            return "{IconKey:" + this.IconKey + ", IconPath:" + this.IconPath + "}";
        }
    }
}
