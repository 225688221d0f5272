/*
 * Builds and sends frame KPI events. The abstract base fills the fields common to all events at
 * construction. Each subclass adds its own fields, fixes a category and event name, and sends
 * itself through KPIFSLogger. The description is "key=value;" pairs from KPIData.Combine, with the
 * final ';' dropped and the whole wrapped in braces; null or empty fields are left out.
 */
using System.Text;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    /// <summary>
    /// Values are read when ToString runs, so fields set after construction but before SendKPI are
    /// included.
    /// </summary>
    abstract class FrameKPIEventData
    {
        public string appver { get; set; }
        public string pp { get; set; }
        public string cp { get; set; }
        public string group_tag { get; set; }
        public string group_title { get; set; }
        public string group_pos { get; set; }
        public string mem_status { get; set; }

        public FrameKPIEventData()
        {
            appver = KPIUtil.ArtEcoAppsVersion;

            pp = CommonUtil.PreviousPage;
            // cp is always "Home", so the combined text is never empty and ToString's removal of
            // the last character always has a ';' to remove.
            cp = "Home";
            mem_status = Singleton<MemberShipStateManager>.GetInstance().MemberShipStatus;
        }

        public abstract void SendKPI();

        /// <summary>
        /// Shared fields in fixed order, each ending in ';'; subclasses append their own pairs
        /// after these.
        /// </summary>
        protected StringBuilder GetCombinedStringBuilder()
        {
            StringBuilder tmpstr = new StringBuilder();
            tmpstr.Append(KPIData.Combine("appver", appver));
            tmpstr.Append(KPIData.Combine("pp", pp));
            tmpstr.Append(KPIData.Combine("cp", cp));
            // group_tag is written using the group_tag property value.
            tmpstr.Append(KPIData.Combine("group_tag", group_tag));
            tmpstr.Append(KPIData.Combine("group_title", group_title));
            tmpstr.Append(KPIData.Combine("group_pos", group_pos));
            tmpstr.Append(KPIData.Combine("mem_status", mem_status));
            return tmpstr;
        }

        public override string ToString()
        {
            // Example: appver "V", pp empty, mem_status "N" and no group fields give
            // "appver=V;cp=Home;mem_status=N;", which becomes "{appver=V;cp=Home;mem_status=N}".
            StringBuilder tmpstr = GetCombinedStringBuilder();

            // Drops the trailing ';' of the last pair.
            tmpstr.Remove(tmpstr.Length - 1, 1);
            tmpstr.Insert(0, "{");
            tmpstr.Append("}");
            return tmpstr.ToString();
        }
    }

    class FrameKPIEvent900Data : FrameKPIEventData
    {
        public FrameKPIEvent900Data() : base() { }
        public string entity_id { get; set; }

        public override string ToString()
        {
            StringBuilder tmpstr = GetCombinedStringBuilder();

            // entity_id comes after all shared fields and is left out when empty.
            tmpstr.Append(KPIData.Combine("entity_id", entity_id));

            tmpstr.Remove(tmpstr.Length - 1, 1);
            tmpstr.Insert(0, "{");
            tmpstr.Append("}");
            return tmpstr.ToString();
        }

        /// <summary>
        /// Sent as EV900 "CONTENT_IMPRESSION"; the description comes from this class's ToString.
        /// </summary>
        public override void SendKPI()
        {
            KPIData kpiData = new KPIData();
            kpiData.category = "EV900";
            kpiData.eventName = "CONTENT_IMPRESSION";
            kpiData.desc = this.ToString();
            KPIFSLogger.GetInstance().SendEvent(kpiData);
        }
    }

    class FrameKPIEvent901Data : FrameKPIEventData
    {
        public string entity_id { get; set; }
        public string action_info { get; set; }

        public FrameKPIEvent901Data() : base() { }

        public override string ToString()
        {
            StringBuilder tmpstr = GetCombinedStringBuilder();

            tmpstr.Append(KPIData.Combine("entity_id", entity_id));
            // Pair order is entity_id then action_info; either is left out when empty.
            tmpstr.Append(KPIData.Combine("action_info", action_info));

            tmpstr.Remove(tmpstr.Length - 1, 1);
            tmpstr.Insert(0, "{");
            tmpstr.Append("}");
            return tmpstr.ToString();
        }

        public override void SendKPI()
        {
            KPIData kpiData = new KPIData();
            kpiData.category = "EV901";
            kpiData.eventName = "CONTENT_CLICK";
            kpiData.desc = this.ToString();
            KPIFSLogger.GetInstance().SendEvent(kpiData);
        }
    }

    /// <summary>
    /// Adds no fields and keeps the base ToString, so its description holds only the shared pairs.
    /// </summary>
    class FrameKPIEvent903Data : FrameKPIEventData
    {
        public FrameKPIEvent903Data() : base() { }

        public override void SendKPI()
        {
            KPIData kpiData = new KPIData();
            kpiData.category = "EV903";
            kpiData.eventName = "GROUP_IMPRESSION";
            kpiData.desc = this.ToString();
            KPIFSLogger.GetInstance().SendEvent(kpiData);
        }
    }

    class FrameKPIEvent905Data : FrameKPIEventData
    {
        public FrameKPIEvent905Data() : base() { }
        public string entity_title { get; set; }

        public override string ToString()
        {
            StringBuilder tmpstr = GetCombinedStringBuilder();

            // entity_title is the only extra pair and is left out when empty.
            tmpstr.Append(KPIData.Combine("entity_title", entity_title));

            tmpstr.Remove(tmpstr.Length - 1, 1);
            tmpstr.Insert(0, "{");
            tmpstr.Append("}");
            return tmpstr.ToString();
        }

        public override void SendKPI()
        {
            KPIData kpiData = new KPIData();
            kpiData.category = "EV905";
            kpiData.eventName = "ENTITY_IMPRESSION";
            kpiData.desc = this.ToString();
            KPIFSLogger.GetInstance().SendEvent(kpiData);
        }
    }

    class FrameKPIEvent906Data : FrameKPIEventData
    {
        public string action_info { get; set; }
        public string entity_title { get; set; }
        public string content_type { get; set; }

        public FrameKPIEvent906Data() : base() { }

        public override string ToString()
        {
            StringBuilder tmpstr = GetCombinedStringBuilder();

            // Extra pairs follow the shared ones in the order action_info, entity_title,
            // content_type.
            tmpstr.Append(KPIData.Combine("action_info", action_info));
            tmpstr.Append(KPIData.Combine("entity_title", entity_title));
            tmpstr.Append(KPIData.Combine("content_type", content_type));

            tmpstr.Remove(tmpstr.Length - 1, 1);
            tmpstr.Insert(0, "{");
            tmpstr.Append("}");
            return tmpstr.ToString();
        }

        public override void SendKPI()
        {
            KPIData kpiData = new KPIData();
            kpiData.category = "EV906";
            kpiData.eventName = "ENTITY_CLICK";
            kpiData.desc = this.ToString();
            KPIFSLogger.GetInstance().SendEvent(kpiData);
        }
    }
}
