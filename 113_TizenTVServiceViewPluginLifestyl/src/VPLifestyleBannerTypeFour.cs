/*
 * Type-four banner. It runs the base Create, then gives the three text boxes their sizes, point
 * sizes, weights, color chips and top-start alignment with ellipsis, and stacks them in the left
 * layout as title, description and extra text. It removes the right shadow layer from the tree and
 * fills content with one Update at the end.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using TextOverflow = Tizen.TV.UIFW.UIConfig.TextOverflow;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VPLifestyleBannerTypeFour : VPLifestyleBannerBase
    {
        public static readonly string CLASS_ID = "VPLifestyleBannerTypeFour";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Banner area UI Elements Type4!";

        /// <summary>
        /// Factory that passes this type's CLASS_ID to the base as the class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPLifestyleBannerTypeFour(parent, CLASS_ID, instanceId);
        }

        public VPLifestyleBannerTypeFour(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC($"Create: {ClassID} - {InstanceID}");

            base.Create(myView, entity);

            titleText.UnitSize = GUICommonDef.LF_BANNER_TITILE_AREA_SIZE_TYPE_FOUR;
            titleText.PointSize = Constant.T64;
            titleText.TextWeight = "QuavilorOneUI_500";
            titleText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            titleText.HorizontalAlign = HorizontalAlignment.Begin;
            titleText.VerticalAlign = VerticalAlignment.Top;
            titleText.OverflowOption = TextOverflow.SpecialEllipsis;

            desText.UnitSize = GUICommonDef.LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_FOUR;
            desText.PointSize = Constant.T36;
            desText.TextWeight = "QuavilorOneUI_400";
            desText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            desText.HorizontalAlign = HorizontalAlignment.Begin;
            desText.VerticalAlign = VerticalAlignment.Top;
            desText.OverflowOption = TextOverflow.SpecialEllipsis;

            moreText.UnitSize = GUICommonDef.LF_BANNER_DESITILE_AREA_SIZE_TYPE_FOUR;
            moreText.PointSize = Constant.T24;
            moreText.TextWeight = "QuavilorOneUI_400";
            moreText.ThemeColor["TextColor"].ColorChip = "CC_Basic150";
            moreText.HorizontalAlign = HorizontalAlignment.Begin;
            moreText.VerticalAlign = VerticalAlignment.Top;
            moreText.OverflowOption = TextOverflow.SpecialEllipsis;

            leftLayout.Add(titleText);
            leftLayout.Add(desText);
            leftLayout.Add(moreText);

            // Only the right shadow layer is detached from its parent; the base Destroy still
            // disposes it through rightLayerLayout.
            rightLayerLayout.Unparent();

            // Runs last, so texts and the image are filled only after the text boxes have been
            // styled and added.
            Update(entity);
        }

        public override string Doxygen()
        {
            return VPLifestyleBannerTypeFour.DOXYGEN;
        }
    }
}
