/*
 * Styles three banner texts (title, description and a third moreText), adds them to rightTopLayout
 * in that order and fills them by calling Update. The constructor sets BGSize before anything else
 * runs, and Create relies on base.Create to provide the text components, button and rightTopLayout
 * before styling them. Unlike type one, all three texts are top-aligned, so the block stacks
 * downward from the top of each area.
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
// This is lifestyle banner type three ui element
    internal class VPLifestyleBannerTypeThree : VPLifestyleBannerBase
    {
        public static readonly string CLASS_ID = "VPLifestyleBannerTypeThree";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Banner area UI Elements Type3!";

        public VPLifestyleBannerTypeThree(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // Set in the constructor so the background size is in place before base.Create runs.
            BGSize = GUICommonDef.LF_BANNER_LEFT_SIZE;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : {%s1} {%s2}", instanceId, CLASS_ID);
            return new VPLifestyleBannerTypeThree(parent, CLASS_ID, instanceId);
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

            titleText.UnitSize = GUICommonDef.LF_BANNER_TITILE_AREA_SIZE_TYPE_THREE;
            titleText.PointSize = Constant.T64;
            titleText.TextWeight = "QuavilorOneUI_500";
            titleText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            // Adds 2 units of bottom padding to the title; Extents are start, end, top and bottom.
            titleText.UnitPadding = new Extents(0, 0, 0, 2);
            titleText.HorizontalAlign = HorizontalAlignment.Center;
            titleText.VerticalAlign = VerticalAlignment.Top;
            titleText.OverflowOption = 2;

            // The description keeps no padding, while the title and moreText each get 2 units at
            // the bottom.
            desText.UnitSize = GUICommonDef.LF_BANNER_SUBTITILE_AREA_SIZE_TYPE_THREE;
            desText.PointSize = Constant.T24;
            desText.TextWeight = "QuavilorOneUI_400";
            desText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            desText.HorizontalAlign = HorizontalAlignment.Center;
            desText.VerticalAlign = VerticalAlignment.Top;
            desText.OverflowOption = 2;

            // moreText uses the same point size, weight and colour chip as the description, with
            // its own area size.
            moreText.UnitSize = GUICommonDef.LF_BANNER_DESITILE_AREA_SIZE_TYPE_THREE;
            moreText.PointSize = Constant.T24;
            moreText.TextWeight = "QuavilorOneUI_400";
            moreText.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
            moreText.HorizontalAlign = HorizontalAlignment.Center;
            moreText.VerticalAlign = VerticalAlignment.Top;
            moreText.UnitPadding = new Extents(0, 0, 0, 2);
            moreText.OverflowOption = 2;

            // Sets the button plate's colour preset after base.Create has created the button.
            button.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane110";
            // The order of adding gives title, then description, then moreText inside
            // rightTopLayout.
            rightTopLayout.Add(titleText);
            rightTopLayout.Add(desText);
            rightTopLayout.Add(moreText);
            // Update runs last so all three texts are styled and attached before content is filled
            // in.
            Update(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
