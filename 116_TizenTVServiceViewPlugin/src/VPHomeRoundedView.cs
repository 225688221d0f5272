/*
 * Shows one rounded card that fills the plugin view, with no focus line drawn. Its size comes from
 * a calculation on the unfocused icon, after both icon URLs in the entity JSON are resolved to
 * local paths. Create builds and adds the card once, and Update only refreshes its size and
 * opacity. On signage systems an extension "dim" flag lowers the card's opacity.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeRoundedView : VPFlexibleViewBase
    {
        public static readonly string CLASS_ID = "VPHomeRoundedView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display RoundedView in EdneView\n" +
                "@Required Item : focused_icon. Unfosuced_icon\n";

        //Components
        protected RoundedCard roundCard = null;

        //Variables
        protected string unfocusedIcon = null;
        protected string focusedIcon = null;

        public VPHomeRoundedView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC();
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            
            // This runs after base.Create, so FOCUS_NONE replaces whatever focus line the base set
            // up.
            FocusLine = FocusLineEffect.FOCUS_NONE;

            // The card fills its parent in both directions and takes neither touch nor tap input;
            // its preset name matches the one reported by GetPresetInfo.
            roundCard = new RoundedCard("HomeRoundedViewPreset", true, 1)
            {
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT },
                InputEnabler = { ["Touch"] = false, ["Tap"] = false },
            };
            roundCard.UpdateLayout();
            myView.Add(roundCard);
            UpdateView(entity);

        }

        new public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPHomeRoundedView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Reports the same preset name as the RoundedCard constructor, together with the empty
        /// preset type defined below.
        /// </summary>
        public override void GetPresetInfo(out string preset, out Type presetType)
        {
            preset = "HomeRoundedViewPreset";
            presetType = typeof(HomeRoundedViewPreset);
        }

        public override void OnFocused(bool notifyEvent=true)
        {
            FSLogger.DebugC($"OnFocused {ClassID} - {InstanceID}");
            base.OnFocused(notifyEvent);                             
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            JObject obj = JObject.Parse(entity?.CurrentElement?.UIJson);
            // Resolves both icon URLs through the resource manager into the two fields; a missing
            // key passes null for that icon.
            rmInstance.GetLocalPath(entity, obj["focused_icon"]?.ToString(), obj["unfocused_icon"]?.ToString(),
                                                    out focusedIcon, out unfocusedIcon);

            //update unfocused icon
            CalculateImageSize(unfocusedIcon);
            
            // The view size, read after the calculation on the unfocused icon, is applied to the
            // flux view and the card alike, keeping them the same size.
            MyFluxView.UnitSize = viewSize;
            roundCard.UnitSize = viewSize;

            // Opacity is only set on signage systems; elsewhere the card keeps its current
            // opacity.
            if(FSSystemProperty.IsSignage)
            {
                HomeExtension extension = obj["extension"]?.ToObject<HomeExtension>();
                // Only a dim value of exactly true gives 0.4; a false or missing dim, or a missing
                // extension, gives full opacity 1.0.
                roundCard.Opacity = extension?.dim == true ? 0.4f : 1.0f;
            }
            roundCard.UpdateLayout();

        }

        public override void Destroy()
        {
            // The card is disposed before base.Destroy.
            EraseUtil.DisposeAndEraseComponent(ref roundCard);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
    /// <summary>
    /// Has no members of its own; it exists so GetPresetInfo can return a distinct type for the
    /// card preset.
    /// </summary>
    internal class HomeRoundedViewPreset : CardPresetBase
    {
        public HomeRoundedViewPreset()
        {
        }
    }
}
