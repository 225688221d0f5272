/*
 * Defines the OPS source component, a CompSourceBase with one CompSourceOPSElement; Alloc creates
 * instances through CompSourceBase.CreateSourceInstance. DoSourceChange turns the stored
 * SourceInfo and a resource lookup for its source type into a title and an icon path. It then
 * hands them, with the element's prefix title, to CompSourceCommon.ChangeSource.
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
    /// OPS Source component
    /// </summary>
    public class CompSourceOPS : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.ops";

        public CompSourceOPS(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Elements
            Elements = new Element[] { new CompSourceOPSElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CompSourceBase.CreateSourceInstance(typeof(CompSourceOPS), parent, instanceId);
        }

        /// <summary>
        /// Throws when SourceInfo is missing, but only logs and returns when the resource lookup
        /// yields null, so no source change happens in that case.
        /// </summary>
        public override void DoSourceChange()
        {
            if (this.SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            CompSourceOPSElement currentElement = CurrentElement as CompSourceOPSElement;

            Tuple<String, String, String, String, String> resourceInfo;
            GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out resourceInfo);
            if (resourceInfo == null)
            {
                FSLogger.ErrorC("[%s1] resourceInfo is null", this.ID);
                return;
            }

            String sourceId = InstanceID;
            // DetectedName wins when set. Otherwise the resource name is joined with InstanceID
            // minus its first three characters, so name "Port" and ID "ab_2" give "Port2". An
            // InstanceID shorter than three characters makes Substring throw.
            String title = (SourceInfo.DetectedName == null ? resourceInfo.Item1 + InstanceID.Substring(3) : SourceInfo.DetectedName);
            // The element's own icon path is preferred; the resource icon is used only when the
            // element is missing or its path is null.
            String sourceIconPath = currentElement?.sourceIconPath ?? resourceInfo.Item2;

            // prefixTitle is null when the current element is not a CompSourceOPSElement.
            CompSourceCommon.ChangeSource(sourceId, new Tuple<String, String>(title, sourceIconPath), currentElement?.prefixTitle, IsSupportMSLayer);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override bool IsEditable()
        {
            return true;
        }
    }
}
