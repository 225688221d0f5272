using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Hands the UI's component events (OnShow, OnHide, OnFocused, OnUnfocused) to the entity of
    /// their UID. An event for an entity the cache does not hold yet is kept and handed over when
    /// the entity is added (CheckForAddEntity).
    /// </summary>
    internal class CompEventHandler : Singleton<CompEventHandler>
    {
        private readonly Dictionary<int, List<string>> pending = new Dictionary<int, List<string>>();

        private CompEventHandler()
        {
        }

        internal void SetCompEvent(string strUID, string eventName)
        {
            if (!int.TryParse(strUID, NumberStyles.Any, CultureInfo.InvariantCulture, out int uid))
            {
                FSLogger.ErrorC("Invalid UID(%s1) of %s2", strUID, eventName);
                return;
            }
            if (EntityCache.GetInstance().GetEntity(uid) == null)
            {
                lock (pending)
                {
                    if (!pending.TryGetValue(uid, out var list))
                    {
                        pending[uid] = list = new List<string>();
                    }
                    list.Add(eventName);
                }
                FSLogger.InfoC("%s1 of EntityUID(%s2) is kept until the entity is added", eventName, strUID);
                return;
            }
            Dispatch(strUID, eventName);
        }

        /// <summary>The entity UID was added to the cache: the events kept for it are handed over.</summary>
        internal void CheckForAddEntity(int UID)
        {
            List<string> events;
            lock (pending)
            {
                if (!pending.TryGetValue(UID, out events))
                {
                    return;
                }
                pending.Remove(UID);
            }
            string strUID = UID.ToString(CultureInfo.InvariantCulture);
            events.ForEach(e => Dispatch(strUID, e));
        }

        /// <summary>The events the UI kept while it was not connected: a JSON array of {type, UID}.</summary>
        internal void SetSotredData(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            foreach (JToken item in JArray.Parse(json))
            {
                SetCompEvent(item.Value<string>("UID"), item.Value<string>("type"));
            }
        }

        private void Dispatch(string strUID, string eventName)
        {
            switch (eventName)
            {
                case "OnShow":
                    EntityCache.GetInstance().OnShow(strUID);
                    break;
                case "OnHide":
                    EntityCache.GetInstance().OnHide(strUID);
                    break;
                case "OnFocused":
                    EntityCache.GetInstance().OnFocused(strUID);
                    break;
                case "OnUnfocused":
                    EntityCache.GetInstance().OnUnfocused(strUID);
                    break;
                default:
                    FSLogger.ErrorC("Unknown component event %s1 of EntityUID(%s2)", eventName, strUID);
                    break;
            }
        }
    }
}
