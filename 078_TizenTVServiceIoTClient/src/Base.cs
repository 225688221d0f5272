using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// What the objects of the home model share: id, names, icon, and the profile change event.
    /// An object with no id is the "not found" answer of a lookup (IsValidObject is false).
    /// </summary>
    internal class Base : IBase
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Nickname { get; set; } = string.Empty;
        public string Icon { get; set; } = string.Empty;

        public event EventHandler<ProfileEventArgs> ProfileUpdated;

        internal bool IsValidObject()
        {
            return !string.IsNullOrEmpty(Id);
        }

        internal void ProfileNotify(string type, string property)
        {
            ProfileUpdated?.Invoke(this, new ProfileEventArgs(type, property));
        }

        /// <summary>Reads Id, Name, Nickname and Icon where the object has them.</summary>
        internal virtual void BuildDetailInfo(JObject detail)
        {
            Id = Text(detail, "Id", Id);
            Name = Text(detail, "Name", Name);
            Nickname = Text(detail, "Nickname", Nickname);
            Icon = Text(detail, "Icon", Icon);
        }

        /// <summary>Takes the profile of a newer copy of the same object.</summary>
        internal void ApplyProfile(Base newer)
        {
            Name = newer.Name;
            Nickname = newer.Nickname;
            Icon = newer.Icon;
        }

        internal static string Text(JObject detail, string key, string fallback)
        {
            Newtonsoft.Json.Linq.JToken value = detail[key];
            return JToken.IsNull(value) ? fallback : value.ToString();
        }
    }
}
