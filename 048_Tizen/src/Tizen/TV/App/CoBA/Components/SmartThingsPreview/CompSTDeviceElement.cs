/*
 * An element that copies its owner's instance id at construction and, on each Update, replaces
 * UIJson with the device JSON that ResourceManager builds for that id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompSTDeviceElement : Element
    {
        private string InstanceId { get; set;}

        public CompSTDeviceElement(Entity parent) : base(parent)
        {
            PreviewLogger.Entry();
            InstanceId = parent.InstanceID;
        }

        public override void Update()
        {
            UIJson = UIData();
        }

        private string UIData()
        {
            // A fresh ResourceManager is created on every update; nothing is cached between calls.
            ResourceManager resourceMgr = new ResourceManager();
            return resourceMgr.GetDeviceJson(InstanceId);
        }
    }
}
