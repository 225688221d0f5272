/*
 * A tile for one registered device, keyed by its instance id. The component owns a single element
 * that renders the device JSON. On selection it passes the instance id to MostUsedManager's device
 * click handler. The accelerator and content overrides return fixed strings describing the tile.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using SmartThingsPreview.Enum;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public class CompSTDevice : Component
    {
        /// <summary>
        /// Passed to the base constructor as this component's class id.
        /// </summary>
        public static readonly string CLASS_ID = "d/digitalbutler.st_tile";

        public CompSTDevice(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            PreviewLogger.Entry();
            // The tile holds exactly one element, and CurrentElement points at it, so the base
            // selection and focus calls always target that element.
            Elements = new Element[] { new CompSTDeviceElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Static factory that returns the tile typed as the base Component.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            PreviewLogger.Entry();
            return new CompSTDevice(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            PreviewLogger.Entry();
            // Base selection handling runs first, then the click is forwarded with this tile's
            // instance id.
            base.OnSelected(element);
            Singleton<MostUsedManager>.GetInstance().STDeviceOnClickHandler(InstanceID);
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
        }

        public override void OnExit()
        {
            PreviewLogger.Entry();
            base.OnExit();
            PreviewLogger.Exit();
        }

        public override string AcceleratorSectionInfo() {
          return "Registered Devices";
        }

        public override string AcceleratorType() {
          return "";
        }

        public override string AcceleratorInfo() {
          return "device";
        }

        public override string ContentType() {
          return "Digital Butler";
        }

        public override string ContentInfo() {
          return "com.quavilor.tv.digitalbutler-app";
        }
    }
}
