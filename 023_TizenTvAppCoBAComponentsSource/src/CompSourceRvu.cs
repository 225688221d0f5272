/*
 * Defines the Rvu source component: a CompSourceBase with one CompSourceRvuElement, marked
 * editable. Its add-to-home is redirected to a fixed live TV component ID. It builds the edit-menu
 * payload from the source type and activity index together with the resource name and icon found
 * for that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// RVU Source component
    /// </summary>
    public class CompSourceRvu : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.rvu";

        /// <summary>
        /// Built once from Globals.LIVETV_CLASSID and "RVU" when the class is first used.
        /// </summary>
        public static readonly string LIVETV_RVU_ID = ComponentID(Globals.LIVETV_CLASSID, "RVU");

        public CompSourceRvu(Component parent, string instanceId, SourceInfo sourceInfo) 
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Elements
            Elements = new Element[] { new CompSourceRvuElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CompSourceBase.CreateSourceInstance(typeof(CompSourceRvu), parent, instanceId);
        }

        public override bool IsEditable()
        {
            return true;
        }

        public override void DelegateAddToHome()
        {
            FSLogger.DebugC("DelegateAddToHome() called!!!");

            // Only the original component adds to home, and it adds LIVETV_RVU_ID rather than its
            // own ID.
            if (IsOriginalComponent())
            {
                AddToHome(LIVETV_RVU_ID);
            }
        }

        public override void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload)
        {
            FSLogger.DebugC("DelegateGetPayloadForEditMenu() called!!!");

            SourceInfo srcInfo;
            // The resource lookup uses the source info fetched here by InstanceID, while
            // sourceNumber and mbrIndex come from the SourceInfo property.
            SourceManager.GetInstance().GetSourceInfo(this.InstanceID, out srcInfo);

            Tuple<String, String, String, String, String> resourceInfo;
            GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, srcInfo.SourceType.ToString(), out resourceInfo);

            Dictionary<string, string> payloadForMenu = new Dictionary<string, string>
            {
                { "sourceId", this.InstanceID },
                { "sourceNumber", Convert.ToInt32(SourceInfo.SourceType).ToString() },
                { "sourceTypeName", resourceInfo.Item1 },
                { "sourceIcon", resourceInfo.Item2 },
                { "mbrIndex", Convert.ToInt32(SourceInfo.MbrActivityIndex).ToString() },
                { "deviceType", "none" },
                { "sourceName", resourceInfo.Item1 }
            };

            // Keys are copied to a list first because removing from a Dictionary while enumerating
            // it throws. Any entry with an empty value is dropped; for example, an empty resource
            // name removes both sourceTypeName and sourceName.
            List<string> emptyKeys = payloadForMenu.Keys.Where(key => payloadForMenu[key].Length == 0).ToList();
            foreach (string key in emptyKeys)
            {
                payloadForMenu.Remove(key);
            }

            payload = payloadForMenu;

            return;
        }
    }
}
