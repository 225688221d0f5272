/*
 * Defines two view plugin classes. The base class owns one preview view: it builds the view on
 * Create, forwards focus, selection and update events to it, and disposes it on Destroy. The
 * device subclass differs only by choosing DBPreviewDeviceView through GetProperDeviceView. Create
 * must run before any event handler, because the handlers use deviceView without a null check.
 * Each update rebinds the element's UI JSON and resizes the host view to a fixed unfocused size.
 */
using Newtonsoft.Json;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using tlog = Tizen.Log;

using Tizen.Tv.App.ViewPlugin.DigitalButlerPreview;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPDigitalButlerDevice : VPDigitalButlerDeviceBase
    {
        /// <summary>
        /// Factory registers Alloc under this key.
        /// </summary>
        public static readonly string CLASS_ID = Globals.DeviceClassId;

        public static readonly string DOXYGEN = "This ViewPlugin is for Smart Devices";

        public VPDigitalButlerDevice(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            PreviewLogger.Error("DB: VPDigitalButlerDevice");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            PreviewLogger.Entry();
            return new VPDigitalButlerDevice(parent, CLASS_ID, instanceId);
        }

        public override DBPreviewBaseDeviceView GetProperDeviceView()
        {
            return new DBPreviewDeviceView();
        }
    }//end of class VPDigitalButlerDevice

    class VPDigitalButlerDeviceBase : ViewPluginBase
    {
        /// <summary>
        /// Assigned in Create and disposed and nulled in Destroy; calling a handler outside that
        /// window throws a NullReferenceException.
        /// </summary>
        DBPreviewBaseDeviceView deviceView;
        /// <summary>
        /// Grid units. UpdateView converts them to pixels at 8 per unit, so 34 by 19 becomes 272 by
        /// 152.
        /// </summary>
        protected UnitSize unfocusedSize { get; set; } = new UnitSize(34, 19);

        public VPDigitalButlerDeviceBase(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            PreviewLogger.Info("DB: VPDigitalButlerDeviceBase");
        }

        /// <summary>
        /// Subclasses override this to pick the concrete view type; the base class returns the
        /// plain base view.
        /// </summary>
        public virtual DBPreviewBaseDeviceView GetProperDeviceView() {
            return new DBPreviewBaseDeviceView();
        }

        /// <summary>
        /// Presets are registered before the view is built. The view is added to myView before its
        /// data is bound, and it is then moved 2 units down. A null entity or element binds null
        /// JSON.
        /// </summary>
        public override void Create(View myView, Entity entity)
        {
            PreviewLogger.Info(" DB: Create:  - " + InstanceID);

            DBPreviewBaseDeviceView.RegisterPreset();
            base.Create(myView, entity);
            this.deviceView = GetProperDeviceView();
            myView.Add(this.deviceView);
            deviceView.BindItemData(entity?.CurrentElement?.UIJson);
            deviceView.UnitPositionY = 2;
            UpdateView(entity);
        }

        /// <summary>
        /// Follows the same steps as the View overload, for a FluxView host.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            PreviewLogger.Info(" DB: Create:  - " + InstanceID);

            DBPreviewBaseDeviceView.RegisterPreset();
            base.Create(myView, entity);
            this.deviceView = GetProperDeviceView();
            myView.Add(this.deviceView);
            deviceView.BindItemData(entity?.CurrentElement?.UIJson);
            deviceView.UnitPositionY = 2;
            UpdateView(entity);
        }

        public override void Destroy()
        {
            PreviewLogger.Entry();
            
            // The view is disposed before base.Destroy runs. A second Destroy would throw, because
            // the field is null by then.
            this.deviceView.Dispose();
            this.deviceView = null;
            base.Destroy();
        }

        public override void Hide()
        {
            PreviewLogger.Entry();
        }

        public override void Show()
        {
            PreviewLogger.Entry();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            PreviewLogger.Entry();
            base.OnFocused(notifyEvent);
            // The view takes input focus first and is then told it is focused.
            deviceView.SetFocus();
            this.deviceView.OnFocused();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            PreviewLogger.Entry();
            base.OnUnfocused(selected, notifyEvent);
            // Mirrors OnFocused: input focus is released first, then the view is told.
            deviceView.KillFocus();
            this.deviceView.OnUnfocused();
        }

        public override void OnSelected()
        {
            base.OnSelected();
            this.deviceView.OnSelected();
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return "This is a viewplugin for Base class";
        }

        /// <summary>
        /// A null entity or element passes null JSON to UpdateItemData. The pixel size is set only
        /// when MyView exists.
        /// </summary>
        void UpdateView(Entity entity)
        {
            deviceView.UpdateItemData(entity?.CurrentElement?.UIJson);
            if (MyView != null)
            {
                MyView.Size2D = new Size2D(unfocusedSize.Width * 8, unfocusedSize.Height * 8);
            }
        }

        /// <summary>
        /// Returns the pixel size that UpdateView last set, or 0 by 0 when there is no view.
        /// </summary>
        public override Size2D UnfocusedSize()
        {
            return this.MyView?.Size2D ?? new Size2D(0,0);
        }

        /// <summary>
        /// Writes the fixed unit size onto the flux view before returning it, so any other size is
        /// overwritten on each query. With no flux view it returns 0 by 0.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            if (this.MyFluxView != null)
            {
                this.MyFluxView.UnitSize = unfocusedSize;
            }
            return this.MyFluxView?.UnitSize ?? new UnitSize(0, 0);
        }
    }//end of class VPDigitalButlerDeviceBase
}
