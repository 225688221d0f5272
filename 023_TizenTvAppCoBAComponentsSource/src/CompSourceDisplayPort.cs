using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using System;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceDisplayPort : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.displayport";

        public CompSourceDisplayPort(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] { new CompSourceDisplayPortElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceDisplayPort), parent, instanceId);
        }

        public override void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            var elem = CurrentElement as CompSourceDisplayPortElement;
            var resourceInfo = new Tuple<string, string, string, string, string>("", "", "", "", "");
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.Src, SourceInfo.SourceType.ToString(), out resourceInfo);

            if (resourceInfo == null)
            {
                FSLogger.ErrorC($"[{ID}] resourceInfo is null");
                return;
            }

            string id = InstanceID;
            string name = (SourceInfo.DetectedName == null) ? resourceInfo.Item1 : SourceInfo.DetectedName;
            string iconPath = elem?.sourceIconPath ?? resourceInfo.Item2;
            string prefix = elem?.prefixTitle;

            CompSourceCommon.ChangeSource(id, new Tuple<string, string>(name, iconPath), prefix, IsSupportMSLayer);
        }

#if !LCNCASTEST
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }
#endif

        public override bool IsEditable()
        {
            return true;
        }
    }
}
