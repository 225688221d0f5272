/*
 * Shows a single image tile, sized square to the parent height, inside a vertical layout added to
 * the plugin's view, with touch and tap input turned off on the tile. Create builds the layout and
 * tile, then UpdateView resolves the icon paths from the entity's UI JSON, and Update repeats that
 * for new data. Focus changes go straight to the tile, and Destroy disposes the tile and layout
 * before calling the base.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Newtonsoft.Json.Linq;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// @EXCLUDE
    internal class VPHomeImageTileBasic03 : VPFlexibleViewBase
    {
        /// <summary>
        /// Class id that Alloc passes to each instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "HomeImageTileBasic03";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display HomeImageTileBasic03 in Home."
                                                + "\n@Required Item : focused_icon\n";


        protected ImageTileBasic imageTile = null;
        protected Layout bgLayout = null;
        public VPHomeImageTileBasic03(ViewPluginBase parent, string classId, string instanceId)
           : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // Set bgLayout
            bgLayout = new Layout(LayoutTypes.Vertical);
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.PolicyCustom;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.PolicyCustom;
            bgLayout.LayoutParam.Align = Aligns.MiddleLeft;
            myView.Add(bgLayout);

            // SetImageTile
            imageTile = new ImageTileBasic("C_ImageTileBasic_03")
            {
                Name = "ImageTileBasic03",
            };
            // Touch and tap input are turned off on the tile itself.
            imageTile.InputEnabler["Touch"] = false;
            imageTile.InputEnabler["Tap"] = false;

            bgLayout.Add(imageTile);

            UpdateView(entity);
        }

        /// @EXCLUDE
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTileBasic03(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
            base.OnFocused(notifyEvent);

            imageTile.SetFocus();

            FSLogger.DebugC($"OnFocused - end {ClassID} - {InstanceID}");
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC($"OnUnfocused {ClassID} - {InstanceID}");
            base.OnUnfocused(selected, notifyEvent);

            imageTile.KillFocus();
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);

            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            string uiJson = entity?.CurrentElement?.UIJson;
            // Empty or missing UI JSON is not parsed. The null then carries through the lookups,
            // so both icon names reach GetLocalPath as null.
            var jsonObj = string.IsNullOrEmpty(uiJson) ? null : JObject.Parse(uiJson);
            // rmInstance resolves the focused and unfocused icon names to local paths, and the
            // tile shows the unfocused one.
            rmInstance.GetLocalPath(entity, jsonObj?["focused_icon"]?.ToString(), jsonObj?["unfocused_icon"]?.ToString(), out string localFocusedPath, out string localUnfocusedPath);

            // The image URL is reassigned only when the path changed, so an update with the same
            // icon leaves the tile alone.
            if (imageTile.MainImageResourceURL != localUnfocusedPath)
            {
                imageTile.MainImageResourceURL = localUnfocusedPath;
            }

            CalculateImageSize(localUnfocusedPath);
        }

        /// <summary>
        /// Ignores imagePath. When the parent height is positive, the view becomes a square of that
        /// height, otherwise viewSize is kept. Example: ParentHeight 20 gives a 20 x 20 unit size.
        /// </summary>
        public override UnitSize CalculateImageSize(string imagePath)
        {
            if (ParentHeight > 0)
            {
                viewSize = new UnitSize(ParentHeight, ParentHeight);
            }
            return viewSize;
        }

        public override void Destroy()
        {
            // The tile is disposed before the layout that holds it, and both before base.Destroy.
            // This runs directly rather than being queued through the event manager.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);
            EraseUtil.DisposeAndEraseLayout(ref bgLayout);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
