/*
 * Styles a banner's title and description texts, adds them to rightTopLayout and fills them by
 * calling Update. Unlike type one and type three, it sets no BGSize in the constructor, and it
 * also pushes the whole text block down with a top padding on rightTopLayout. Create relies on
 * base.Create to provide titleText, desText and rightTopLayout before styling them.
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
// This is lifestyle banner type two ui element
    internal class VPLifestyleBannerTypeTwo : VPLifestyleBannerBase
    {
        public static readonly string CLASS_ID = "VPLifestyleBannerTypeTwo";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Banner area UI Elements Type2!";

        /// <summary>
        /// Assigns no BGSize, unlike the type one and type three constructors.
        /// </summary>
        public VPLifestyleBannerTypeTwo(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : {%s1} {%s2}", instanceId, CLASS_ID);
            return new VPLifestyleBannerTypeTwo(parent, CLASS_ID, instanceId);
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

            // The top padding moves both texts down inside rightTopLayout; the title stays
            // bottom-aligned within its own area.
            rightTopLayout.LayoutParam.Padding.Top = GUICommonDef.LF_BANNER_TOP_PANDING_2_3;
            titleText.UnitSize = GUICommonDef.LF_BANNER_TITILE_AREA_SIZE_TYPE_TWO;
            titleText.PointSize = Constant.T64;
            titleText.TextWeight = "QuavilorOneUI_500";
            titleText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            titleText.HorizontalAlign = HorizontalAlignment.Center;
            titleText.VerticalAlign = VerticalAlignment.Bottom;
            titleText.OverflowOption = 2;

            desText.UnitSize = GUICommonDef.LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_TWO;
            desText.PointSize = Constant.T24;
            desText.TextWeight = "QuavilorOneUI_400";
            desText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            // Extents are start, end, top and bottom, so the description gets 2 units of bottom
            // padding.
            desText.UnitPadding = new Extents(0, 0, 0, 2);
            desText.HorizontalAlign = HorizontalAlignment.Center;
            desText.VerticalAlign = VerticalAlignment.Center;
            desText.OverflowOption = 2;
            // The title is added before the description, which fixes their order inside
            // rightTopLayout; the button's colour is not changed here, unlike type one and type
            // three.
            rightTopLayout.Add(titleText);
            rightTopLayout.Add(desText);


            // Update runs last so content is written into texts that are already styled and
            // attached.
            Update(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
