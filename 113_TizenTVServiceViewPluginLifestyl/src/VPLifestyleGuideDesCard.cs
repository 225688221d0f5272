/*
 * Shows a single image tile for a lifestyle guide card whose size depends on two values from the
 * "extension" object of the card's JSON: "is_top_row" and "howtoType". Create and Update read
 * those values, size both the view and the tile from unfocusedSize, and refresh the tile's
 * "MainImage" element. Focus changes swap that image between the focused and unfocused icon and
 * move focus onto the tile or off it. Dummy cards show an empty image.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Rectangle = Tizen.NUI.Rectangle;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    /// <summary>
    /// String values compared against the "howtoType" field from the card's JSON.
    /// </summary>
    class HowToType
    {
        public const string ROUTINE = "Routine";
        public const string PHOTO = "Photo";
    }

    /// <summary>
    /// VPLifestyleGuideDesCard
    /// </summary>
    internal class VPLifestyleGuideDesCard : LifestyleViewPluginBase
    {
        #region Static Attributes
        public static readonly string CLASS_ID = "VPLifestyleGuideDesCard";
        public static readonly string DOXYGEN = "This ViewPlugin is for lifestyle guide des UI Element";
        #endregion Static Attributes

        #region Variables
        private bool isTopRow = false;
        /// <summary>
        /// Create and Update overwrite this with the JSON value, which is null when the field is
        /// absent; null sizes the card the same way as Photo.
        /// </summary>
        private string howToType = HowToType.PHOTO;
        private ImageTileBasic tileCard = null;
        /// <summary>
        /// Top-row cards take the top-row size whatever their type; otherwise Routine has its own
        /// size, and every other value, null included, gets the default guide size.
        /// </summary>
        protected UnitSize unfocusedSize
        {
            get
            {
                if (isTopRow)
                {
                    return GUICommonDef.TOP_ROW_GUIDE_DES_CARD_SIZE(PortraitMode);
                }
                else
                {
                    if (howToType == HowToType.ROUTINE)
                        return GUICommonDef.GUIDE_DES_CARD_SIZE_ROUTINE(PortraitMode);
                    else
                        return GUICommonDef.GUIDE_DES_CARD_SIZE(PortraitMode);
                }
            }
        }
        #endregion Variables

        #region Functions
        /// <summary>
        /// constructor VPLifestyleGuideDesCard Class
        /// </summary>
        public VPLifestyleGuideDesCard(ViewPluginBase parent, string classId, string instanceId)
           :base(parent, classId, instanceId)
        {
            FSLogger.DebugC("VPLifestyleGuideDesCard");
        }

        /// <summary>
        /// VPLifestyleGuideDesCard VP Alloc
        /// @param VPLifestyleGuideDesCard(ViewPluginBase parent, string classId, string instanceId) constructor
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleGuideDesCard(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myview, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", ClassID, InstanceID);

            base.Create(myview, entity);
            FocusLine = FocusLineEffect.Bound;
            var order = UIJson?.Value<JObject>("extension");
            howToType = order?.Value<string>("howtoType");
            // Comparing the nullable result with true turns a missing extension object into false.
            isTopRow = order?.Value<bool>("is_top_row") == true;
            tileCard = new ImageTileBasic("C_ImageTileBasic_01");
            // The size is set only after both values are read, because unfocusedSize depends on
            // them.
            tileCard.UnitSize = unfocusedSize;
            tileCard.EnableTouch();
            myview.Add(tileCard);
            myview.UnitSize = unfocusedSize;
            UpdateView(entity);
            tileCard.UpdateLayout();
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Lifestyle: Destroy {%s1} - {%s2}", ClassID, InstanceID);

            EraseUtil.DisposeAndEraseComponent(ref tileCard);

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnFocused {%s1} - {%s2}", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            // Runs after the base handler, so the icon choice reads the focus state that the base
            // call leaves.
            UpdateImageBasedOnDummy();
            tileCard.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC(" Lifestyle: OnUnfocused {%s1} - {%s2}", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            UpdateImageBasedOnDummy();
            tileCard.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", ClassID, InstanceID);
            // Read from the new entity: UIJson still holds the last data until base.Update.
            var order = JObject.Parse(entity?.CurrentElement?.UIJson)?.Value<JObject>("extension");
            howToType = order?.Value<string>("howtoType");
            isTopRow = order?.Value<bool>("is_top_row") == true;
            base.Update(entity);
           
            UpdateView(entity);
            tileCard.UpdateLayout();
        }

        /// <summary>
        /// The entity argument is not read; the icon comes from fields held by the base class.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update Icon - {%s1}", unfocusedIcon);
            UpdateImageBasedOnDummy();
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

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override void UpdateImageBasedOnDummy()
        {
            // Dummy cards show no picture, so the URL is emptied; the check skips reassigning a
            // URL that is already empty.
            if (isDummy)
            {
                var mainImage = tileCard.GetElement("MainImage") as ImageBox;
                if (mainImage != null && String.Empty != mainImage.ResourceUrl)
                {
                    mainImage.ResourceUrl = String.Empty;
                }
            }
            else
            {
                // Both icons are turned into local paths through the download manager; assigning
                // only on change avoids reloading the same image on every focus change.
                string icon = Focused ? focusedIcon : unfocusedIcon;
                icon = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(icon);
                var mainImage = tileCard.GetElement("MainImage") as ImageBox;
                if (mainImage != null && icon != mainImage.ResourceUrl)
                {
                    mainImage.ResourceUrl = icon;
                }
            }
        }

        public override List<ValueTuple<string, LifeStyleIconTypes>> GetRequiredImageUrls(Entity entity)
        {
            return base.GetRequiredImageUrls(entity);
        }

        /// <summary>
        /// Reapplies the size to both the view and the tile, so both follow the current
        /// PortraitMode and the top-row and type values.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            tileCard.UnitSize = unfocusedSize;
        }
    }
}
