/*
 * Styles a banner's title and description texts, adds them to rightTopLayout and fills them by
 * calling Update. The constructor sets BGSize before anything else runs, and Create then relies on
 * base.Create to provide titleText, desText, button and rightTopLayout before styling them. The
 * title is bottom-aligned above a centred description.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Lifestyle;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
// This is lifestyle banner type one ui element
    internal class VPLifestyleBannerTypeOne : VPLifestyleBannerBase
    {
        public static readonly string CLASS_ID = "VPLifestyleBannerTypeOne";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Banner area UI Elements Type1!";

        public VPLifestyleBannerTypeOne(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // Set in the constructor so the background size is already in place when base.Create
            // runs.
            BGSize = GUICommonDef.LF_BANNER_LEFT_SIZE;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : {%s1} {%s2}", instanceId, CLASS_ID);
            return new VPLifestyleBannerTypeOne(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// When we get the Entiy it will call this interface to create the UI elements
        /// </summary>
        /// <param name="myView"></param>
        /// <param name="entity"></param>

        public override void Create(FluxView myView, Entity entity)
        {

            FSLogger.DebugC("Create: {%s1} - {%s2}", ClassID, InstanceID);
            base.Create(myView, entity);

            // Uses the type-one area sizes; type two and type three use their own sizes for the
            // same texts.
            titleText.UnitSize = GUICommonDef.LF_BANNER_TITILE_AREA_SIZE_TYPE_ONE;
            titleText.PointSize = Constant.T64;
            titleText.TextWeight = "QuavilorOneUI_500";
            titleText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            titleText.HorizontalAlign = HorizontalAlignment.Center;
            titleText.VerticalAlign = VerticalAlignment.Bottom;
            titleText.OverflowOption = 2;

            desText.UnitSize = GUICommonDef.LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_ONE;
            desText.PointSize = Constant.T24;
            desText.TextWeight = "QuavilorOneUI_400";
            desText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            // Extents are start, end, top and bottom, so this adds 2 units of bottom padding only.
            desText.UnitPadding = new Extents(0, 0, 0, 2);
            desText.HorizontalAlign = HorizontalAlignment.Center;
            desText.VerticalAlign = VerticalAlignment.Center;
            desText.OverflowOption = 2;
            // Sets the button plate's colour preset after base.Create has created the button.
            button.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane110";
            // The title is added before the description, which fixes their order inside
            // rightTopLayout.
            rightTopLayout.Add(titleText);
            rightTopLayout.Add(desText);

            // Update runs last so the content goes into texts that are already styled and
            // attached.
            Update(entity);
        }
        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
