/*
 * Concrete MyPage card tile whose size comes from FRAME_MYPAGE_CARD_SIZE for the current
 * PortraitMode. It adds an optional subtitle box: each Update creates the box, reuses it or
 * disposes it, depending on the entity's "subtitle" value, and then hands off to the base update.
 * Create styles the main text box and then calls Update at once, because the base Create fills no
 * content. UpdateSize picks one of two layouts. With main text only, the text is centered. With a
 * subtitle, the main text sits at the bottom and the subtitle at the top.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// LifeStyle(Frame TV) MyPage POI View Plugin Implementation
    /// </summary>
    internal class VPLifestyleMyPageCard : VPLifestyleImageTextBase
    {
        /// <summary>
        /// Alloc passes this as the class id for every instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "VPLifestyleMyPageCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle(Frame TV)  MyPage UI Element";

        protected TextBox subTxtBox = null;

        protected override UnitSize unfocusedSize
        {
            get
            {
                return GUICommonDef.FRAME_MYPAGE_CARD_SIZE(PortraitMode);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="classId">cls Id of this plugin</param>
        /// <param name="instanceId">Instance Id of this plugin</param> 
        public VPLifestyleMyPageCard(ViewPluginBase parent, string classId, string instanceId) :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleMyPageCard");
        }

        /// <summary>
        /// Factory that builds a new card under the given parent with this class's id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleMyPageCard(parent, VPLifestyleMyPageCard.CLASS_ID, instanceId);
        }

        /// <summary>
        /// Create UI component
        /// </summary>
        /// <param name="myView">fluxview</param>
        /// <param name="entity">Bpi entity</param>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);
            // The base builds the text box, so the styling below must come after this call.
            base.Create(myView, entity);
            textbox.TextWeight = "QuavilorOneUI_700";
            textbox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            textbox.HorizontalAlign = HorizontalAlignment.Center;
            textbox.OverflowOption = 2;
            // Fills in the title, subtitle and image from the entity right after the view is
            // built.
            Update(entity);
        }

        /// <summary>
        /// Update entity information to UI component
        /// </summary>
        /// <param name="entity">Bpi entity</param>
        public override void Update(Entity entity)
        {
            // The subtitle box is created or disposed before base.Update, so the layout refresh in
            // the base already sees the final set of children.
            // Read from the new entity: UIJson still holds the last data until base.Update.
            var subtitle = Newtonsoft.Json.Linq.JObject.Parse(entity?.CurrentElement?.UIJson)?.Value<String>("subtitle");
            // An empty or missing subtitle disposes any existing box. Otherwise the box is created
            // once and reused, and later updates replace only its text.
            if (String.IsNullOrEmpty(subtitle))
            {
                EraseUtil.DisposeAndEraseComponent(ref subTxtBox);
            }
            else
            {
                if (subTxtBox == null)
                {
                    subTxtBox = new TextBox("C_TextBoxMultiLine_01")
                    { OverflowOption = 2 };
                    subTxtBox.EnableTouch();
                    subTxtBox.TextWeight = "QuavilorOneUI_400";
                    subTxtBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                    subTxtBox.HorizontalAlign = HorizontalAlignment.Center;
                    // Appended to the wrapper after the main text box, so it sits beside it in the
                    // same centered flex layout.
                    wrapperLayout.Add(subTxtBox);
                }
                
                subTxtBox.Text = subtitle;
            }

            base.Update(entity);
        }

        /// <summary>
        /// Destroy UI component
        /// </summary>
        public override void Destroy()
        {
            // The subtitle box is disposed before base.Destroy disposes the wrapper that holds it.
            EraseUtil.DisposeAndEraseComponent(ref this.subTxtBox);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return VPLifestyleMyPageCard.DOXYGEN;
        }

        /// <summary>
        /// Update Card's size and content's size according to portrait and landscape
        /// </summary>
        public override void UpdateSize()
        {
            // The view and all three containers always share the same card size for the current
            // orientation.
            this.MyFluxView.UnitSize = unfocusedSize;

            this.rootLayout.UnitSize = unfocusedSize;
            this.card.UnitSize = unfocusedSize;
            this.wrapperLayout.UnitSize = unfocusedSize;

            // The layout depends on whether the last Update left a subtitle box, so UpdateSize
            // should run after Update.
            if (subTxtBox == null)
            {
                this.textbox.UnitSize = GUICommonDef.FRAME_MYPAGE_COMMON_MAIN_SIZE(PortraitMode);
                this.textbox.PointSize = GUICommonDef.FRAME_MYPAGE_COMMON_MAIN_POINTSIZE(PortraitMode);
                this.textbox.VerticalAlign = VerticalAlignment.Center;
            }
            else
            {
                this.subTxtBox.UnitSize = GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_SUB_SIZE(PortraitMode);
                this.subTxtBox.PointSize = GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_SUB_POINTSIZE(PortraitMode);
                this.subTxtBox.VerticalAlign = VerticalAlignment.Top;

                // Estimates how many lines the subtitle takes at the subtitle box size, point size
                // and font weight.
                int lineCnt = CommonUtil.GetLineCount(GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_SUB_SIZE(PortraitMode),
                    GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_SUB_POINTSIZE(PortraitMode),
                    this.subTxtBox.Text, "QuavilorOneUI_400");

                // Text that needs more than two lines is set two points smaller. For example, a
                // measured count of 3 with a base size of 20 gives 18. The count is not measured
                // again afterwards.
                if (lineCnt > 2)
                {
                    FSLogger.DebugC(" Lifestyle: {%s1} - SubTextLines {%d1}", InstanceID, lineCnt);
                    this.subTxtBox.PointSize = GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_SUB_POINTSIZE(PortraitMode) - 2;
                }

                this.textbox.UnitSize = GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_MAIN_SIZE(PortraitMode);
                this.textbox.PointSize = GUICommonDef.FRAME_MYPAGE_FREE_TRIAL_MAIN_POINTSIZE(PortraitMode);
                this.textbox.VerticalAlign = VerticalAlignment.Bottom;
            }

            // Only the root is refreshed here. The size changes above must all be done first, so
            // this one refresh picks them up.
            rootLayout.UpdateLayout();
        }
    }
}
