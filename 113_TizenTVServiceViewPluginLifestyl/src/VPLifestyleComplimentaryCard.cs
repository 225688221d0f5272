/*
 * Runs a complimentary card for the lifestyle (Frame TV) home, built on the image-and-text base
 * class. That base supplies the view, layouts, card and textbox. Create lets the base build its
 * parts, then restyles the textbox as bold, centred text and fills the content through Update.
 * UpdateSize reapplies one size, which depends on portrait mode, to every layer and then relays
 * out the wrapper and the root.
 */
using System.IO;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal class VPLifestyleComplimentaryCard : VPLifestyleImageTextBase
    {
        public static readonly string CLASS_ID = "VPLifestyleComplimentaryCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle(Frame TV) complimentary UI Element";

        /// <summary>
        /// Recomputed on each read, so callers get the size for the current PortraitMode rather
        /// than a value cached at construction.
        /// </summary>
        protected override UnitSize unfocusedSize {
            get { return GUICommonDef.FRAME_COMPLIMENTARY_CARD_SIZE(PortraitMode); }
        }

        public VPLifestyleComplimentaryCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleComplimentaryCard");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleComplimentaryCard(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);
            // The base builds textbox and the layouts, so the styling below must come after this
            // call.
            base.Create(myView, entity);

            // Text Box
            textbox.UnitSize = unfocusedSize;
            textbox.PointSize = GUICommonDef.FRAME_COMPLIMENTARY_CARD_POINTSIZE(PortraitMode);
            textbox.TextWeight = "QuavilorOneUI_700";
            textbox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            textbox.HorizontalAlign = HorizontalAlignment.Center;
            textbox.VerticalAlign = VerticalAlignment.Center;

            // Update runs only after the styling, so the first content is shown with the final
            // text settings.
            Update(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            rootLayout.UnitSize = unfocusedSize;
            wrapperLayout.UnitSize = unfocusedSize;
            card.UnitSize = unfocusedSize;
            textbox.UnitSize = unfocusedSize;
            // The point size is portrait-dependent like the card size, so it is refreshed together
            // with it.
            textbox.PointSize = GUICommonDef.FRAME_COMPLIMENTARY_CARD_POINTSIZE(PortraitMode);
            wrapperLayout.UpdateLayout();            
            rootLayout.UpdateLayout();
        }
    }
}
