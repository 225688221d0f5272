/*
 * Shows a single ImageBox whose picture switches between the focused and unfocused icons. Create
 * builds the box and sizes the view; Update and both focus handlers refresh the image through
 * UpdateImageBasedOnDummy. Dummy entries clear the image and use the CC_BG220 color chip, while
 * real entries use CC_BG200. Required image URLs come from the base class unchanged.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VPLifestyleOptionCard : LifestyleViewPluginBase
    {
        public static new readonly string CLASS_ID = "VPLifestyleOptionCard";
        public static new readonly string DOXYGEN = "This ViewPlugin is for lifestyle option UI Element";
        /// <summary>
        /// Created in Create; Update, UpdateImageBasedOnDummy and UpdateSize use it without a null
        /// check, so they need Create to have run first.
        /// </summary>
        private ImageBox tileCard;
        protected override UnitSize unfocusedSize => GUICommonDef.GUIDE_DES_CARD_SIZE(PortraitMode);
        public VPLifestyleOptionCard(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC(nameof(VPLifestyleOptionCard));
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            return new VPLifestyleOptionCard(parent, CLASS_ID, instanceId);
        }

        public override void Destroy()
        {
            FSLogger.DebugC(" Lifestyle: Destroy {%s1} - {%s2}", s1: ClassID, s2: InstanceID);
            EraseUtil.DisposeAndEraseComponent(ref tileCard);
            base.Destroy();
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Create {%s1} - {%s2}", s1: ClassID, s2: InstanceID);

            base.Create(myView, entity);
            tileCard = new ImageBox()
            {
                UnitSize = unfocusedSize
            };
            tileCard.EnableTouch();
            myView.Add(tileCard);

            UpdateView(entity);
            tileCard.UpdateLayout();
        }
        
        public override void OnFocused(bool notifyEvent = true)
        {
            // The base handler runs first, so the icon choice reads Focused only after the base
            // class has handled the focus change.
            base.OnFocused(notifyEvent);
            UpdateImageBasedOnDummy();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            UpdateImageBasedOnDummy();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC(" Lifestyle: Update {%s1} - {%s2}", s1: ClassID, s2: InstanceID);

            base.Update(entity);

            UpdateView(entity);
            // Unlike the NFT card, Update has no null guard, so calling it before Create fails on
            // tileCard.
            tileCard.UpdateLayout();
        }

        private void UpdateView(Entity entity)
        {
            UpdateImageBasedOnDummy();
            
            // Each view update resets the outer view to a new UnitSize built from the unfocused
            // width and height.
            MyFluxView.UnitSize = new UnitSize(unfocusedSize.Width, unfocusedSize.Height);
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                // A dummy entry clears the image only when one is set and switches the plane color
                // chip to CC_BG220.
                if (string.Empty != tileCard.ResourceUrl)
                {
                    tileCard.ResourceUrl = string.Empty;
                }
                tileCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG220";

                return;
            }

            // The icon is chosen by focus state and then resolved through GetPath. The resource is
            // reassigned only when the resolved path differs from the current one.
            string iconPath = Focused ? focusedIcon : unfocusedIcon;
            iconPath = Singleton<LifestyleDownloadManager>.GetInstance().GetPath(iconPath);
            if (iconPath != tileCard.ResourceUrl)
            {
                tileCard.ResourceUrl = iconPath;
            }
            // Non-dummy entries always set the CC_BG200 chip, so the plane color switches back
            // after a dummy entry becomes real.
            tileCard.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG200";
        }

        /// <summary>
        /// Unlike the NFT card, resizing only updates the view and the image box, because this card
        /// has no inner padding or tag image to adjust.
        /// </summary>
        public override void UpdateSize()
        {
            MyFluxView.UnitSize = unfocusedSize;
            tileCard.UnitSize = unfocusedSize;
        }

        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            return base.GetRequiredImageUrls(entity);
        }
    }
}
