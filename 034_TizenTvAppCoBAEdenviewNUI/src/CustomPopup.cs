/*
 * Builds, resizes and tears down the custom body of a message box popup for two message types: a
 * full-size image, or a nudge layout made of a title, a subtitle, body text and a logo panel with
 * a caption. CreateCustom stores the message type and hands off to a builder. Each builder creates
 * its views only when their fields are null, caches them in fields, and records both a height in
 * customHeight and a combined text returned by GetContents. UpdateLayout and DestroyCustom switch
 * on the stored type, so CreateCustom must run first for them to act. DestroyCustom releases the
 * cached views and clears CustomView, so the next CreateCustom builds them again.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin;
using Page = Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class CustomPopup
{
        /// <summary>
        /// Defaults to TOAST, so UpdateLayout or DestroyCustom called before any CreateCustom fall
        /// into their default branches and only log.
        /// </summary>
        MessageBox.MsgType type = MessageBox.MsgType.TOAST;

        Layout bgFlexV = null;
        ImageBox imageBox = null;

        Layout titleFlexV = null;
        TextBox customTitle = null;
        TextBox customSubtitle = null;

        Layout middleFlexH = null;
        Layout customContentsLayout = null;
        TextBox customContents = null;
        Layout imageLayout = null;
        TextBox imageText = null;

        /// <summary>
        /// Starts at 33. CreateCustomImage sets it to 32, and the nudge builder sets it to
        /// bgFlexV's unit height (84 in portrait, 72 in landscape).
        /// </summary>
        int customHeight = 33;
        /// <summary>
        /// Stays null until a builder or the default branch of CreateCustom sets it. A nudge build
        /// rejected for bad extra contents returns before assigning, so the previous value is kept.
        /// </summary>
        string contents = null;

        /// <summary>
        /// Holds whatever the last CreateCustom returned, including null for unsupported types or a
        /// rejected nudge build.
        /// </summary>
        internal View CustomView { get; private set; } = null;

        /// <summary>
        /// Chooses one of four .9.png logo images by two flags, China TV and high contrast, and
        /// adds a "4k/" subfolder prefix on 4K resolution. For example, 4K, not China and high
        /// contrast give "4k/account_img_nudge_logos_hc.9.png".
        /// </summary>
        string nudgeImageUrl
        {
            get
            {
                string part = FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.Type4K ? "4k/" : "";
                if (FSSystemProperty.IsChinaTV)
                {
                    return Tizen.TV.FLUX.SystemProperty.Instance.HighContrast ?
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", part + "account_img_nudge_logos_hc_cn.9.png") :
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", part + "account_img_nudge_logos_cn.9.png");
                }
                else
                {
                    return Tizen.TV.FLUX.SystemProperty.Instance.HighContrast ?
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", part + "account_img_nudge_logos_hc.9.png") :
                        ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", part + "account_img_nudge_logos.9.png");
                }
            }
        }

        /// <summary>
        /// Returns the height recorded by the last build or resize, without measuring anything.
        /// </summary>
        internal int Height()
        {
            return customHeight;
        }

        internal View CreateCustom(MessageBox msgBox)
        {
            // Stored so that later UpdateLayout and DestroyCustom calls pick the branch that
            // matches the views built here.
            type = msgBox.Type();

            switch (type)
            {
                case MessageBox.MsgType.CUSTOM_IMAGE:
                    CustomView = CreateCustomImage(msgBox);
                    break;
                case MessageBox.MsgType.CUSTOM_NUDGE:
                    CustomView = CreateCustomNudge(msgBox);
                    break;
                // Unsupported types still capture the message contents, so GetContents returns
                // text even though no view is produced.
                default:
                    FSLogger.InfoC("Not support custom popup : %s1", FSLogger.GetEnumName(type));
                    contents = msgBox.Contents();
                    CustomView = null;
                    break;
            }
            return CustomView;
        }

        View CreateCustomImage(MessageBox msgBox)
        {
            // The image box is reused if it already exists, and ResourceUrl is set only at
            // creation, so a second call without DestroyCustom keeps the first image.
            if (imageBox is null)
            {
                imageBox = new ImageBox()
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    PositionUsesPivotPoint = true,
                    ResourceUrl = msgBox.Image()
                };
            }
            contents = msgBox.Contents();
            customHeight = 32;
            return imageBox;
        }

        Layout CreateCustomNudge(MessageBox msgBox)
        {
            List<string> extraContents = msgBox.ExtraContents();

            // Exactly two extra strings are required: index 0 becomes the caption under the logo,
            // and index 1 becomes the subtitle. Returning null here makes CreateCustom store a
            // null CustomView.
            if (extraContents == null || extraContents.Count != 2)
            {
                FSLogger.ErrorC("Need 2 extra contents for Nudge popup");
                return null;
            }

            // Joins the parts as subtitle, body, caption. The body is left out in portrait, where
            // its panel is hidden. Example: extras ["A","B"] with contents "C" give "B, C, A" in
            // landscape and "B, A" in portrait.
            if (Page.CurrentState.PortraitMode)
                contents = extraContents[1] + ", " + extraContents[0];
            else
                contents = extraContents[1] + ", " + msgBox.Contents() + ", " + extraContents[0];

            // Each parent is created before its children because the child blocks call Add on the
            // parent field. Since every view is built only when null, a repeated call reuses the
            // existing tree and does not refresh its texts.
            if (bgFlexV is null)
            {
                // The sizes 109x84 for portrait and 149x72 for landscape are repeated in
                // UpdateCustomNudge and must be kept the same in both places.
                bgFlexV = new Layout(LayoutTypes.LINEAR_VERTICAL)
                {
                    Name = "bgFlexV",
                    ParentOrigin = ParentOrigin.TopCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    UnitSizeWidth = (Page.CurrentState.PortraitMode) ? 109 : 149,
                    UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 84 : 72,
                    PositionUsesPivotPoint = true,
                };
                bgFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bgFlexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                bgFlexV.LayoutParam.ItemGap = 0;
                bgFlexV.LayoutParam.Padding.All = 0;
                bgFlexV.LayoutParam.Align = Aligns.VERTICAL_CENTER;
            }

            if (titleFlexV is null)
            {
                // The title column is 37 units high in portrait and 25 in landscape, with 1 unit
                // of side padding only in landscape.
                titleFlexV = new Layout(LayoutTypes.LINEAR_VERTICAL)
                {
                    Name = "bgFlexV",
                    UnitSizeWidth = (Page.CurrentState.PortraitMode) ? 109 : 149,
                    UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 37 : 25,
                };
                titleFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                titleFlexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                titleFlexV.LayoutParam.ItemGap = 1;
                titleFlexV.LayoutParam.Padding.Left = (Page.CurrentState.PortraitMode) ? 0 : 1;
                titleFlexV.LayoutParam.Padding.Right = (Page.CurrentState.PortraitMode) ? 0 : 1;
                titleFlexV.LayoutParam.Align = Aligns.VERTICAL_CENTER;
                bgFlexV.Add(titleFlexV);
            }

            if (customTitle is null)
            {
                // Title and subtitle heights (21 and 15 in portrait, 14 and 10 in landscape) add
                // up to 36 and 24, each leaving 1 unit for the ItemGap in the 37 or 25 column.
                customTitle = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "customTitle",
                    PointSize = Constant.T40,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Bottom,
                    UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 21 : 14,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    Text = msgBox.Title()
                };
                customTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                customTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                titleFlexV.Add(customTitle);
            }

            if (customSubtitle is null)
            {
                customSubtitle = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "customSubtitle",
                    PointSize = Constant.T24,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Top,
                    UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 15 : 10,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_600",
                    Text = extraContents[1]
                };
                customSubtitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                customSubtitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                titleFlexV.Add(customSubtitle);
            }

            // Refreshes the title column after both text boxes are added to it.
            titleFlexV.UpdateLayout();

            // The row is 47 units high in both orientations. In landscape, the 88-unit contents
            // panel, the 1-unit gap and the 60-unit image panel add up to 149, the same as
            // bgFlexV's width.
            if (middleFlexH is null)
            {
                middleFlexH = new Layout(LayoutTypes.LINEAR_HORIZONTAL)
                {
                    Name = "middleFlexH",
                    UnitSizeHeight = 47,
                };
                middleFlexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                middleFlexH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                middleFlexH.LayoutParam.ItemGap = 1;
                middleFlexH.LayoutParam.Padding.All = 0;
                middleFlexH.LayoutParam.Align = Aligns.VERTICAL_CENTER;
                bgFlexV.Add(middleFlexH);
                middleFlexH.UpdateLayout();
            }

            if (customContentsLayout is null)
            {
                customContentsLayout = new Layout(LayoutTypes.LINEAR_HORIZONTAL)
                {
                    Name = "customContentsLayout",
                    UnitSizeWidth = 88,
                    UnitSizeHeight = 47,
                };
                customContentsLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                customContentsLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                customContentsLayout.LayoutParam.Padding.Left = 1;
                customContentsLayout.LayoutParam.Padding.Top = 1;
                customContentsLayout.LayoutParam.Align = Aligns.VERTICAL_CENTER;
                middleFlexH.Add(customContentsLayout);
                // The body panel is hidden in portrait, which matches the contents string leaving
                // the body out in that mode.
                if(Page.CurrentState.PortraitMode)
                {
                    customContentsLayout.Hide();
                }
                else
                {
                    customContentsLayout.Show();
                }
            }

            if (customContents is null)
            {
                customContents = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "customContents",
                    PointSize = Constant.T24,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    UnitSizeWidth = 87,
                    UnitSizeHeight = 45,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_400",
                    Text = msgBox.Contents()
                };
                customContents.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                customContents.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                customContentsLayout.Add(customContents);
            }
            customContentsLayout.UpdateLayout();

            if (imageLayout is null)
            {
                // The background image path is read once here, so later changes to high contrast
                // or resolution show up only after DestroyCustom and a rebuild.
                imageLayout = new Layout(LayoutTypes.LINEAR_VERTICAL)
                {
                    UnitSizeWidth = 60,
                    UnitSizeHeight = 47,
                    BackgroundImage = nudgeImageUrl
                };
                imageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                imageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                imageLayout.LayoutParam.Align = Aligns.TOP;
                middleFlexH.Add(imageLayout);
            }

            if (imageText is null)
            {
                // The caption uses extraContents[0] and fills the image panel's 60-unit width with
                // a 9-unit height.
                imageText = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "imageText",
                    PointSize = Constant.T12,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    UnitSizeWidth = 60,
                    UnitSizeHeight = 9,
                    ThemeTextColorChip = "CC_Basic180",
                    TextWeight = "QuavilorOneUI_400",
                    Text = extraContents[0]
                };
                imageText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                imageText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIXED;
                imageLayout.Add(imageText);
            }
            imageLayout.UpdateLayout();

            // Layouts are refreshed from the inner row out to bgFlexV, whose UnitSizeHeight is
            // then copied as the popup height.
            middleFlexH.UpdateLayout();
            bgFlexV.UpdateLayout();

            customHeight = bgFlexV.UnitSizeHeight;
            return bgFlexV;
        }

        /// <summary>
        /// Returns the text built by the last CreateCustom, or null if none has been built.
        /// </summary>
        public string GetContents() => contents;

        /// <summary>
        /// Re-applies the orientation-dependent sizes, padding and body-panel visibility to views
        /// that already exist. Each step is null-checked, so a partly built or destroyed tree is
        /// safe to pass through. Texts and the contents string are not rebuilt.
        /// </summary>
        void UpdateCustomNudge()
        {
            if (bgFlexV != null)
            {
                bgFlexV.UnitSizeWidth = (Page.CurrentState.PortraitMode) ? 109 : 149;
                bgFlexV.UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 84 : 72;
            }
            if (titleFlexV != null)
            {
                titleFlexV.UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 37 : 25;

                titleFlexV.LayoutParam.Padding.Left = (Page.CurrentState.PortraitMode) ? 0 : 1;
                titleFlexV.LayoutParam.Padding.Right = (Page.CurrentState.PortraitMode) ? 0 : 1;
            }
            if (customTitle != null)
            {
                customTitle.UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 21 : 14;
            }
            if (customSubtitle != null)
            {
                customSubtitle.UnitSizeHeight = (Page.CurrentState.PortraitMode) ? 15 : 10;
            }
            if (middleFlexH != null)
            {
                // Visibility is changed only when both the row and the body panel exist, following
                // the same portrait rule used at creation.
                if(customContentsLayout != null)
                {
                    if(Page.CurrentState.PortraitMode)
                    {
                        customContentsLayout.Hide();
                    }
                    else
                    {
                        customContentsLayout.Show();
                    }
                }
            }

            // Only the three containers are refreshed here. The image panel and body panel keep
            // fixed sizes in both orientations.
            bgFlexV?.UpdateLayout();
            middleFlexH?.UpdateLayout();
            titleFlexV?.UpdateLayout();

            // Keeps Height() in step with the orientation: 84 in portrait, 72 in landscape.
            if (bgFlexV != null)
                customHeight = bgFlexV.UnitSizeHeight;
        }

        /// <summary>
        /// Dispatches on the type stored by CreateCustom. The image case acts only when CustomView
        /// is actually an ImageBox.
        /// </summary>
        internal void UpdateLayout()
        {
            switch (type)
            {
                case MessageBox.MsgType.CUSTOM_IMAGE:
                    (CustomView as ImageBox)?.UpdateLayout();
                    break;
                case MessageBox.MsgType.CUSTOM_NUDGE:
                    UpdateCustomNudge();
                    break;
                default:
                    FSLogger.InfoC("Not support custom popup : %s1", FSLogger.GetEnumName(type));
                    break;
            }
        }

        /// <summary>
        /// CustomView is cleared for every type, including the logged default case.
        /// </summary>
        internal void DestroyCustom()
        {
            switch (type)
            {
                case MessageBox.MsgType.CUSTOM_IMAGE:
                    DestroyCustomImage();
                    break;
                case MessageBox.MsgType.CUSTOM_NUDGE:
                    DestroyCustomNudge();
                    break;
                default:
                    FSLogger.InfoC("Not support custom popup : %s1", FSLogger.GetEnumName(type));
                    break;
            }
            CustomView = null;
        }

        void DestroyCustomImage()
        {
            // The field is passed by ref so the helper can reset it itself, letting the null check
            // in CreateCustomImage build a new box next time.
            EraseUtil.DisposeAndErase(ref imageBox);
        }

        void DestroyCustomNudge()
        {
            // Children are passed before the containers that hold them, with bgFlexV last.
            EraseUtil.DisposeAndErase(ref imageText);
            EraseUtil.DisposeAndErase(ref customSubtitle);
            EraseUtil.DisposeAndErase(ref imageLayout);
            EraseUtil.DisposeAndErase(ref customContents);
            EraseUtil.DisposeAndErase(ref titleFlexV);
            EraseUtil.DisposeAndErase(ref middleFlexH);
            EraseUtil.DisposeAndErase(ref customTitle);
            EraseUtil.DisposeAndErase(ref customContentsLayout);
            EraseUtil.DisposeAndErase(ref bgFlexV);
        }
    }
}
