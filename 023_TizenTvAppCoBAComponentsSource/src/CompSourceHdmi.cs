using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// An HDMI input's tile (s/source.layer.hdmi@HDMI1 ...): selecting it changes the source to
    /// the input. Written as the other input tiles (CompSourceDVI, CompSourceDisplayPort) are:
    /// the parts name its element (CompSourceHdmiElement) and class id but hold no copy.
    /// </summary>
    public class CompSourceHdmi : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.hdmi";

        public CompSourceHdmi(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] { new CompSourceHdmiElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSourceHdmiList(this));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceHdmi), parent, instanceId);
        }

        public override void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            var elem = CurrentElement as CompSourceHdmiElement;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.Src, SourceInfo.SourceType.ToString(), out Tuple<string, string, string, string, string> resourceInfo);

            string name = SourceInfo.EditName ?? SourceInfo.DetectedName ?? resourceInfo?.Item1;
            string iconPath = elem?.sourceIconPath ?? resourceInfo?.Item2;

            CompSourceCommon.ChangeSource(InstanceID, new Tuple<string, string>(name, iconPath), elem?.prefixTitle, IsSupportMSLayer);
        }

        public override bool IsEditable()
        {
            return true;
        }

        /// <summary>
        /// The input's children: the universal remote's function layer of the device its MBR
        /// activity controls (a Blu-ray or DVD player, a home theatre, a set-top box), else none.
        /// </summary>
        private class CompSourceHdmiList : ComponentCache
        {
            private readonly CompSourceHdmi hdmi;

            public CompSourceHdmiList(CompSourceHdmi hdmi)
            {
                this.hdmi = hdmi;
            }

            public override bool GetItems(out string[] items)
            {
                var type = CompSourceFuncLayer.ConvertSourceLocationToFunctionLayerType(hdmi.GetLayerType());
                items = type == CompSourceFuncLayer.Type.Unknown ? new string[0] : new[] { ComponentID(CompSourceFuncLayer.CLASS_ID, type.ToString()) };
                return true;
            }
        }
    }
}
