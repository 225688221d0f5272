/*
 * Base banner view plugin. Create builds a fixed view tree under a scalable wrapper: a background
 * image, bottom and right shadow layers, and a root column holding a text area and a right area
 * with one button. Update fills texts, the background color chip, the shadow image and the button
 * focus from the entity's "extension" JSON. Destroy releases the whole tree. The base creates the
 * three text boxes but does not add them to any layout, so subclasses must style and place them
 * after calling base.Create. Create must run before Update, UpdateSize or the focus handlers,
 * because the layout fields are null until then.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ElementType = Tizen.TV.UIFW.UIConfig.ElementType;
using TextOverflow = Tizen.TV.UIFW.UIConfig.TextOverflow;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Common = Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    class VPLifestyleBannerBase : LifestyleViewPluginBase
    {
        /// <summary>
        /// Parent of every other element and the target of portrait scaling, so all children scale
        /// together.
        /// </summary>
        Layout wrapperLayout;
        Layout rootLayout;
        protected Layout bottomLayerLayout;
        protected Layout rightLayerLayout;
        ImageBox bottomShadow;
        ImageBox rightShadow;
        ImageBox bgImage = null;
        protected Layout leftLayout;
        protected Layout rightLayout;
        protected Layout rightTopLayout;
        protected Layout rightBottomLayout;

        protected TextBox titleText;
        protected TextBox desText;
        protected TextBox moreText;
        protected ButtonBasicText button;

        /// <summary>
        /// Read only in Create, so a subclass must change it before calling base.Create for the
        /// background to take another size.
        /// </summary>
        protected UnitSize BGSize = GUICommonDef.LF_BANNER_SIZE;

        public VPLifestyleBannerBase(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            UpdateByRotation = true;

            // for scale animation
            wrapperLayout = new Layout(LayoutTypes.ABSOLUTE);
            wrapperLayout.Name = "wrapperLayout";
            wrapperLayout.UnitSize = GUICommonDef.LF_BANNER_SIZE;

            // UpdateSize scales the wrapper around this pivot.
            wrapperLayout.PivotPoint = GUICommonDef.LF_SCALE_PP;
            myView.Add(wrapperLayout);

            bgImage = new ImageBox();
            bgImage.Name = "";
            // Sized from BGSize, not LF_BANNER_SIZE, so a subclass can size the background apart
            // from the wrapper.
            bgImage.UnitSize = BGSize;
            bgImage.EnableTouch();
            wrapperLayout.Add(bgImage);

            bottomLayerLayout = new Layout(LayoutTypes.FLOW_HORIZONTAL);
            bottomLayerLayout.Name = nameof(bottomLayerLayout);
            // NONE leaves the layer's size to the wrapper (it spans the banner). Align BOTTOM puts
            // the shadow on the lower edge.
            bottomLayerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NONE;
            bottomLayerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.NONE;
            bottomLayerLayout.LayoutParam.ItemGap = 0;
            bottomLayerLayout.LayoutParam.Align = Aligns.BOTTOM;
            wrapperLayout.Add(bottomLayerLayout);

            bottomShadow = new ImageBox();
            bottomShadow.Name = "bottomShadow";
            bottomShadow.UnitSizeHeight = GUICommonDef.LF_BANNER_BOTTOM_SHADOW_HEIGHT;
            bottomShadow.EnableTouch();
            // NONE keeps the layout from computing the width; only the height is fixed here.
            bottomShadow.LayoutParam.WidthResizePolicy = ResizePolicyTypes.NONE;
            // The bottom gradient is set once because it does not depend on text direction. The
            // right one is set in every Update.
            bottomShadow.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.art", "lifestyle_home_banner_gradient_bottom.webp");
            bottomLayerLayout.Add(bottomShadow);

            rightLayerLayout = new Layout(LayoutTypes.FLOW_VERTICAL);
            rightLayerLayout.Name = nameof(rightLayerLayout);
            rightLayerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NONE;
            rightLayerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.NONE;
            rightLayerLayout.LayoutParam.ItemGap = 0;
            // Mirrors the bottom layer: aligned right, and it holds a shadow of fixed width that
            // stretches vertically.
            rightLayerLayout.LayoutParam.Align = Aligns.RIGHT;
            wrapperLayout.Add(rightLayerLayout);

            rightShadow = new ImageBox();
            rightShadow.Name = "rightShadow";
            rightShadow.UnitSizeWidth = GUICommonDef.LF_BANNER_RIGHT_SHADOW_WIDTH;
            rightShadow.EnableTouch();
            rightShadow.LayoutParam.HeightResizePolicy = ResizePolicyTypes.NONE;
            rightLayerLayout.Add(rightShadow);

            // Children are stacked top to bottom in the order they are added: leftLayout first,
            // then rightLayout.
            rootLayout = new Layout(LayoutTypes.FLOW_VERTICAL);
            rootLayout.Name = "rootLayout";
            rootLayout.UnitSize = GUICommonDef.LF_BANNER_SIZE;
            rootLayout.LayoutParam.ItemGap = 0;
            wrapperLayout.Add(rootLayout);

            leftLayout = new Layout(LayoutTypes.FLOW_HORIZONTAL);
            leftLayout.Name = "leftLayout";
            leftLayout.UnitSize = GUICommonDef.LF_BANNER_LEFT_SIZE;
            leftLayout.LayoutParam.ItemGap = 1;
            leftLayout.LayoutParam.Align = Aligns.LEFT;
            leftLayout.LayoutParam.Padding.Top = GUICommonDef.LF_BANNER_TOP_PANDING_2_3;
            rootLayout.Add(leftLayout);

            rightLayout = new Layout(LayoutTypes.FLOW_HORIZONTAL);
            rightLayout.Name = "rightLayout";
            rightLayout.UnitSize = GUICommonDef.LF_BANNER_RIGHT_SIZE;
            rightLayout.LayoutParam.ItemGap = 0;
            rootLayout.Add(rightLayout);

            rightTopLayout = new Layout(LayoutTypes.FLOW_HORIZONTAL);
            rightTopLayout.Name = "rightTopLayout";
            rightTopLayout.UnitSize = GUICommonDef.LF_BANNER_RIGHT_TOP_SIZE;
            rightTopLayout.LayoutParam.ItemGap = 0;
            rightTopLayout.LayoutParam.Align = Aligns.BOTTOM;
            rightLayout.Add(rightTopLayout);

            // Created without size, font or parent; a subclass must size them and add them to a
            // layout, or they are never shown.
            titleText = new TextBox("C_TextBoxMultiLine_01");
            titleText.EnableTouch();
            desText = new TextBox("C_TextBoxMultiLine_01");
            desText.EnableTouch();
            moreText = new TextBox("C_TextBoxMultiLine_01");
            moreText.EnableTouch();

            rightBottomLayout = new Layout(LayoutTypes.FLOW_HORIZONTAL);
            rightBottomLayout.Name = "rightBottomLayout";
            rightBottomLayout.UnitSize = GUICommonDef.LF_BANNER_RIGHT_BOTTOM_SIZE;
            rightBottomLayout.LayoutParam.Align = Aligns.LEFT;
            rightLayout.Add(rightBottomLayout);

            button = new ButtonBasicText("C_ButtonBasicText_01");
            button.Name = "button";
            button.UnitSize = GUICommonDef.LF_BANNER_BUTTON_SIZE;
            // Minimum and maximum equal the size, so WRAPCONTENT cannot make the button grow or
            // shrink with long text. The label is ellipsized instead.
            button.MinimumUnitSize = GUICommonDef.LF_BANNER_BUTTON_SIZE;
            button.MaximumUnitSize = GUICommonDef.LF_BANNER_BUTTON_SIZE;
            button.EnableTouch();
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WRAPCONTENT;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WRAPCONTENT;
            // The ellipsis is set only when the label element is a TextBox; otherwise the label
            // keeps its default overflow.
            if (button.GetElement(ElementType.Label) is TextBox label)
            {
                label.OverflowOption = TextOverflow.EndEllipsis;
            }
            rightBottomLayout.Add(button);
        }

        public override void Destroy()
        {
            // Disposal runs inside the delegate given to FSEventManager.Send. The order is the
            // button and texts, then their layouts, then the shadows and their layers, with
            // rootLayout and wrapperLayout last, so children go before the containers that hold
            // them.
            FSEventManager.Send<FSEventManager.Object>(delegate (FSEventManager.Object o)
            {
                Common.EraseUtil.DisposeAndErase(ref button);
                Common.EraseUtil.DisposeAndErase(ref rightBottomLayout);
                Common.EraseUtil.DisposeAndErase(ref desText);
                Common.EraseUtil.DisposeAndErase(ref moreText);
                Common.EraseUtil.DisposeAndErase(ref titleText);
                Common.EraseUtil.DisposeAndErase(ref rightTopLayout);
                Common.EraseUtil.DisposeAndErase(ref rightLayout);
                Common.EraseUtil.DisposeAndErase(ref leftLayout);
                Common.EraseUtil.DisposeAndErase(ref bgImage);

                Common.EraseUtil.DisposeAndErase(ref rightShadow);
                Common.EraseUtil.DisposeAndErase(ref bottomShadow);
                Common.EraseUtil.DisposeAndErase(ref rightLayerLayout);
                Common.EraseUtil.DisposeAndErase(ref bottomLayerLayout);

                Common.EraseUtil.DisposeAndErase(ref rootLayout);
                Common.EraseUtil.DisposeAndErase(ref wrapperLayout);
            });

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            // Focus is passed on to the button. The null-conditional covers calls made before
            // Create or after Destroy has erased the button.
            button?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            button?.KillFocus();
        }

        /// <summary>
        /// Starts false, so UpdateSize changes nothing until PortraitMode first becomes true, and
        /// again after each later switch.
        /// </summary>
        bool currentPortraitMode = false;

        public override void UpdateSize()
        {
            if (currentPortraitMode != PortraitMode)
            {
                FSLogger.ErrorC($"VPLifestyleBannerBase PortraitMode : {(PortraitMode ? "True" : "False")}");
                currentPortraitMode = PortraitMode;
                // The view size and the wrapper scale switch together. The wrapper keeps its
                // landscape unit size and is scaled to fit the portrait view instead.
                MyFluxView.UnitSize = currentPortraitMode ? GUICommonDef.LF_BANNER_SIZE_PORTRAIT : GUICommonDef.LF_BANNER_SIZE;
                wrapperLayout.Scale = currentPortraitMode ? GUICommonDef.LF_SCALE_PORTRAIT : GUICommonDef.LF_SCALE_NORMAL;
            }
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC($" Lifestyle: Update {ClassID} - {InstanceID}");
            base.Update(entity);

            NoScale = true;
            UpdateImageBasedOnDummy();
            // When "extension" is missing, dataExtension is null and every text below is set to
            // null.
            BannerDataExtension dataExtension = UIJson["extension"]?.ToObject<BannerDataExtension>();

            var isCountTextUpdated = false;

            // Only a title change counts. For example, a new description with the same title
            // leaves isCountTextUpdated false, and no layout refresh is run.
            if (titleText.Text != dataExtension?.bnr_title)
            {
                titleText.Text = dataExtension?.bnr_title;
                isCountTextUpdated = true;
            }
            desText.Text = dataExtension?.bnr_des;
            moreText.Text = dataExtension?.bnr_more_text;
            wrapperLayout.ThemeBackgroundColorChip = dataExtension?.bg_color_chip;

            // In right-to-left layouts the "left" gradient is loaded into rightShadow.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                rightShadow.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.art", "lifestyle_home_banner_gradient_left.webp");
            }
            else
            {
                rightShadow.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.art", "lifestyle_home_banner_gradient_right.webp");
            }
            Focusable = true;

            button.Text = dataExtension?.btn_text;

            // Focus is set again after the button text changes, so the button's look matches the
            // plugin's current focus state.
            if (Focused)
            {
                button.SetFocus();
            }
            else
            {
                button.KillFocus();
            }

            if (isCountTextUpdated)
            {
                // If you use localized string id, you must call UpdateLayout to update layout 
                wrapperLayout.UpdateLayout();
            }
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Returns the current view size, which UpdateSize sets to either the portrait or the
            // landscape banner size.
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return "VPLifestyleBannerBase";
        }

        /// <summary>
        /// Clears the background for dummy items. Otherwise it picks unfocusedIcon in right-to-left
        /// mode when that icon is set, and focusedIcon in every other case, then resolves the URL
        /// to a path through the download manager. ResourceUrl is assigned only when the path
        /// differs, so an unchanged image is not reloaded.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            if (isDummy)
            {
                // do not show image
                if (bgImage.ResourceUrl != String.Empty)
                {
                    bgImage.ResourceUrl = String.Empty;
                }
            }
            else
            {
                string originalIcon = String.Empty;

                if (SystemProperty.Instance.UIDirection == UIDirection.RTL &&
                    !String.IsNullOrEmpty(unfocusedIcon))
                {
                    originalIcon = LifestyleDownloadManager.GetInstance().GetPath(unfocusedIcon);
                }
                else
                {
                    originalIcon = LifestyleDownloadManager.GetInstance().GetPath(focusedIcon);
                }

                if (bgImage.ResourceUrl != originalIcon)
                {
                    FSLogger.DebugC($"BannerBgIcon = {originalIcon} ");
                    bgImage.ResourceUrl = originalIcon;
                }
            }
        }

        public override List<(string, LifeStyleIconTypes)> GetRequiredImageUrls(Entity entity)
        {
            // Step 1. Get required image list for this ViewPlugin Instance to show the item
            // - bg_image , focused_icon and unfocussed_icon image urls
            // - images of the focused state and unfocused state are different
            // - images in the same instance do not need to be updated.

            /* JSON Example
             * 
                "focused": {
                    "shape_info": {
                      "bg_image": {"url": ""},
                      "bgcolor": "#171B1Fff",
                      "focused_icon": {"url": "https://image.tmdb.org/t/p/original/kv7Dld18Xd4zQSQebr1iPdg27e3.jpg"},
                      "unfocused_icon": {"url": "https://image.tmdb.org/t/p/original/64tvXAqTqBnLQtHySzELVLZvx1c.jpg"}
                    },
                ...
             */

            List<(string, LifeStyleIconTypes)> ret = new List<(string, LifeStyleIconTypes)> { };

            // The two conditions exclude each other, so at most one URL is returned. In
            // left-to-right mode only focusedIcon is returned. In right-to-left mode, focusedIcon
            // is returned when unfocusedIcon is empty or equal to it, and unfocusedIcon when it
            // differs. Each URL is returned only when it starts with http. This is the same choice
            // UpdateImageBasedOnDummy makes when it reads the path back.
            if (CommonFunction.StringStartWithHttp(focusedIcon) &&
                (SystemProperty.Instance.UIDirection != UIDirection.RTL || String.IsNullOrEmpty(unfocusedIcon) || unfocusedIcon == focusedIcon))
            {
                ret.Add((focusedIcon, LifeStyleIconTypes.BannerIcon));
                // Each requested URL is also reported to the download manager as being on screen.
                LifestyleDownloadManager.GetInstance().NotifyImageOnShow(focusedIcon);
            }

            if (unfocusedIcon != focusedIcon &&
                CommonFunction.StringStartWithHttp(unfocusedIcon) && SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                ret.Add((unfocusedIcon, LifeStyleIconTypes.BannerIcon));
                LifestyleDownloadManager.GetInstance().NotifyImageOnShow(unfocusedIcon);
            }

            return ret;
        }

    }
}
