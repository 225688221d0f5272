/*
 * Displays a text-only card that takes no focus: the "title" value from the card's JSON appears in
 * a multi-line text box inside a centered absolute layout that acts as the card's background.
 * Create builds the layout and text box, fills in the text and applies the sizes, and Update
 * refreshes the text after the base update. The card has no image, so its dummy-image hook does
 * nothing.
 */
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Rectangle = Tizen.NUI.Rectangle;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// VPLifestyleMediatorCard
    /// </summary>
    internal class VPLifestyleMediatorCard : LifestyleViewPluginBase
    {
        #region Static Attributes
        public static readonly string CLASS_ID = "VPLifestyleMediatorCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle mediator UI Element";
        #endregion Static Attributes

        #region Variables
        /// <summary>
        /// One fixed size per orientation; unlike the other cards, nothing in the JSON affects it.
        /// </summary>
        protected UnitSize unfocusedSize
        {
            get
            {
                return GUICommonDef.MEDIATOR_CARD_SIZE(PortraitMode);
            }
        }

        Layout wrapperLayout = null;
        TextBox txtBox = null;
        string extraInfoIcon = string.Empty;
        #endregion Variables

        #region Functions
        /// <summary>
        /// constructor VPLifestyleMediatorCard Class
        /// </summary>
        public VPLifestyleMediatorCard(ViewPluginBase parent, string classId, string instanceId)
           :base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleMediatorCard");
        }

        /// <summary>
        /// VPLifestyleMediatorCard VP Alloc
        /// @param VPLifestyleMediatorCard(ViewPluginBase parent, string classId, string instanceId) constructor
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleMediatorCard(parent, CLASS_ID, instanceId);
        }


        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);
            
            base.Create(myView, entity);
            FocusLine = FocusLineEffect.Filled;
            Focusable = false;

            // create wrapper layer as background of whole card
            wrapperLayout = new Layout(LayoutTypes.Absolute);
            wrapperLayout.LayoutParam.Align = Aligns.Center;
            myView.Add(wrapperLayout);

            txtBox = new TextBox("C_TextBoxMultiLine_01")
            {
                PointSize = Constant.T16,
                TextWeight = "QuavilorOneUI_400",
            };

            txtBox.EnableTouch();
            // Set font style and color
            txtBox.ThemeColor["TextColor"].ColorChip = "CC_Basic130";
            // Text starts at the leading edge and the top of its box, so long titles wrap
            // downward.
            txtBox.HorizontalAlign = HorizontalAlignment.Begin;
            txtBox.VerticalAlign = VerticalAlignment.Top;
            wrapperLayout.Add(txtBox);

            // The text is filled in before the sizes are applied and the layout is recalculated.
            UpdateView(entity);
            UpdateSize();
            wrapperLayout.UpdateLayout();
        }


        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);

            EraseUtil.DisposeAndEraseComponent(ref txtBox);

            base.Destroy();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            base.Update(entity);
            // Skips the refresh when the text box was never created or has already been released.
            if (txtBox == null)
            {
                return;
            }
            
            UpdateView(entity);
            wrapperLayout.UpdateLayout();
        }

        /// <summary>
        /// @fn std::string Doxygen()
        /// @return the comments of the class
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
        #endregion Functions

        #region UpdateviewMethod
        /// <summary>
        /// The entity argument is not read; the text comes from UIJson after base.Update has
        /// refreshed it, and a missing "title" leaves the text null.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            string text = UIJson["title"]?.ToString();
            txtBox.Text = text;
        }
        #endregion UpdateviewMethod

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        /// <summary>
        /// Nothing to do here: the card shows no image, so the dummy state changes nothing.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
        }

        /// <summary>
        /// The view and the wrapper share the card size, while the text box gets its own size from
        /// GUICommonDef instead of filling the card.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            wrapperLayout.UnitSize = unfocusedSize;
            txtBox.UnitSize = GUICommonDef.MEDIATOR_TEXTBOX_SIZE(PortraitMode);
        }

    }
}
