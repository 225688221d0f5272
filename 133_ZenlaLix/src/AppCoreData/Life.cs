/*
 * Represents one installed app in a location, together with its plugin details and a list of data
 * items such as energy readings. Clone copies the scalar values and copies the list through the
 * Clone extension. ToString prints each data item through its own ToString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    /// <summary>
    /// Installed app entry holding its data items. Equality and the hash both use InstalledAppId
    /// only.
    /// </summary>
    public class Life : IEqualityComparer<Life>, ICloneable
    {
        public string InstalledAppId { get; set; }
        public string EndPointAppId { get; set; }
        public string AppInternalName { get; set; }
        public string LocationId { get; set; }

        public LifeType Type { get; set; }

        public string PluginId { get; set; }

        public string PluginUri { get; set; }

        public string RenderingData { get; set; }

        /// <summary>
        /// Starts as an empty list, so items can be added without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<ILifeData> Datas { get; set; } = new List<ILifeData>();

        public Life() : this(string.Empty)
        {
        }

        public Life(string installedAppId)
        {
            this.InstalledAppId = installedAppId;
        }

        public object Clone()
        {
            Life life = new Life
            {
                InstalledAppId = this.InstalledAppId,
                EndPointAppId = this.EndPointAppId,
                AppInternalName = this.AppInternalName,
                LocationId = this.LocationId,
                PluginId = this.PluginId,
                PluginUri = this.PluginUri,
                RenderingData = this.RenderingData,
                Type = this.Type,
                Datas = this.Datas?.Clone()
            };
            return life;
        }

        public bool Equals(Life x, Life y)
        {
            // Calls Equals on x, so x must be non-null.
            return x.Equals(y);
        }

        public override bool Equals(object obj)
        {
            // Needs a non-null InstalledAppId on this instance; an argument that is not a Life
            // compares against null and gives false.
            return this.InstalledAppId.Equals((obj as Life)?.InstalledAppId);
        }

        public override int GetHashCode()
        {
            // Uses InstalledAppId only, matching Equals.
            return this.InstalledAppId?.GetHashCode() ?? 0;
        }

        public int GetHashCode(Life obj)
        {
            return obj.GetHashCode();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder($"{{InstalledAppId:{this.InstalledAppId}, EndPointAppId:{this.EndPointAppId}, AppInternalName:{this.AppInternalName}, LocationId:{this.LocationId}, PluginId:{this.PluginId}, PluginUri:{this.PluginUri}, Type:{this.Type}, RenderingData:{this.RenderingData}, Datas:[");
            if (!this.Datas.IsNullOrEmpty())
            {
                // Each item is followed by ", " and the final separator is removed, so two items
                // print as "Datas:[a, b]".
                this.Datas.ForEach(data => builder.Append(data).Append(", "));
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }
    }
}
