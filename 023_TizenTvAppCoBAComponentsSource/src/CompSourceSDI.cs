/*
 * Defines the sdi source component, a CompSourceBase with one CompSourceSDIElement, created
 * through CompSourceBase.CreateSourceInstance. DoSourceChange derives a title and an icon path
 * from SourceInfo, the resource table and the element. It then passes them, with the element's
 * prefix title, to CompSourceCommon.ChangeSource.
 */
using System;
using Tizen.Tv.App.CoBA.Components.Source;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using static Tizen.TV.Service.CoBA.Core.ServiceManager;
using static Tizen.Tv.App.CoBA.Components.Source.ResourceSource;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// sdi Source component
    /// </summary>
    public class CompSourceSDI : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.sdi";

        public CompSourceSDI(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Elements
            Elements = new Element[] { new CompSourceSDIElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CompSourceBase.CreateSourceInstance(typeof(CompSourceSDI), parent, instanceId);
        }

        /// <summary>
        /// A missing SourceInfo throws; a null resource lookup is logged and ends the call without
        /// changing source.
        /// </summary>
        public override void DoSourceChange()
        {
            if (this.SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            CompSourceSDIElement currentElement = CurrentElement as CompSourceSDIElement;

            Tuple<String, String, String, String, String> resourceInfo;
            GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out resourceInfo);
            if (resourceInfo == null)
            {
                FSLogger.ErrorC("[%s1] resourceInfo is null", this.ID);
                return;
            }

            String sourceId = InstanceID;
            // DetectedName is used when present. Otherwise the title is the resource name plus
            // InstanceID from its fourth character on, so name "Port" with ID "xy_3" gives
            // "Port3". Substring throws for IDs shorter than three characters.
            String title = (SourceInfo.DetectedName == null ? resourceInfo.Item1 + InstanceID.Substring(3) : SourceInfo.DetectedName.ToString());
            // Falls back to the resource icon only when the element or its icon path is null;
            // prefixTitle below is null in the first case.
            String sourceIconPath = currentElement?.sourceIconPath ?? resourceInfo.Item2;

            CompSourceCommon.ChangeSource(sourceId, new Tuple<String, String>(title, sourceIconPath), currentElement?.prefixTitle, IsSupportMSLayer);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        /// <summary>
        /// Always reports the component as editable.
        /// </summary>
        public override bool IsEditable()
        {
            return true;
        }
    }
}
