/*
 * Builds and refreshes an on-screen panel for the content that is playing now. The panel has a
 * title row, an info row (logos and badge, a metadata strip of price, season, rating, year, HDR
 * text, HDR logo and IMDB, and a description line) and a fade-in animation. The constructor
 * creates only the root layout and the animation. Child parts are built by CreatePart on the first
 * UpdateDescription that gets a non-null detail, and DestroyPart tears them down again.
 * UpdateDescription runs ClearLogoImage, UpdateInfomation and UpdateTitleLayout in that order,
 * which set visibility flags; UpdateLayoutSize then reads those flags to size the widths from
 * descriptionWidth. Destroy releases everything, including the root.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    ///  Description is a layout within information layer and has information about content which is playing now.
    /// </summary>
    public class Description
    {
        /// <summary>
        /// Root vertical container that lives from construction to Destroy; every other layout and
        /// component is created inside it by CreatePart and removed by DestroyPart.
        /// </summary>
        private Layout rootLayout = null;
        private Layout titleLayout = null;
        private TextBox title = null;
        private Layout infoLayout = null;
        private Layout logoLayout = null;
        private Layout titleLogoLayout = null;
        private Layout infoLogoLayout = null;
        private Layout contentLayout = null;
        private Layout contentFirstLayer = null;
        private Layout contentSecondLayer = null;
        private Layout descriptionTextLayout = null;
        private TextBox descriptionText = null;
        /// <summary>
        /// Always holds maxLogoImageCount slots once built; code indexes it by position, so it must
        /// be empty before CreateLogoInfo refills it.
        /// </summary>
        private List<ImageBox> logoImage = new List<ImageBox>();
        private TextBox extraLogoinfo = null;
        private TextBox badgeInfo = null;
        /// <summary>
        /// Trailing dot images for the metadata strip, indexed 0 to 5 in the order price, season,
        /// rating, year, hdr, hdr logo.
        /// </summary>
        private List<ImageBox> divider = new List<ImageBox>();
        private TextBox price = null;
        private TextBox discountInfo = null;
        private TextBox seasonAndEpisode = null;
        private TextBox year = null;
        private TextBox hdr = null;
        private TextBox parentalGuidance = null;
        private ImageBox hdrLogoImage = null;
        private Layout imdbLayout = null;
        private TextBox imdbScore = null;
        private ImageBox imdbImage = null;
        private FluxAnimation textAppearAnimation = null;
        /// <summary>
        /// Width budget in layout units, given on each UpdateDescription and used by
        /// UpdateLayoutSize to size the content, description and title widths.
        /// </summary>
        private int descriptionWidth = 0;
        /// <summary>
        /// Set by ClearLogoImage from the detail; true moves the logo row into the title row, false
        /// keeps it in the info row.
        /// </summary>
        private bool showTitleLogo = false;
        /// <summary>
        /// Portrait flag captured at build time; unit sizes and point sizes are fixed from it, so a
        /// change forces a rebuild.
        /// </summary>
        private bool currentPortraitMode = false;
        /// <summary>
        /// Visibility results stored by UpdateTitleLayout and UpdateInfomation; UpdateLayoutSize
        /// reads them to decide which widths to set.
        /// </summary>
        private bool titleVisible = false;
        private bool titleLogoLayoutVisible = false;
        private bool logoLayoutVisible = false;
        private bool descriptionLayoutVisible = false;
        private bool contentLayoutVisible = false;
        /// <summary>
        /// True when the strip plus the info-row logo is wider than 80 units; in portrait this
        /// moves IMDB to the second row.
        /// </summary>
        private bool contentMaxCase = false;
        /// <summary>
        /// Type in effect for the built parts; CreateTitleInfo reads it when building, and
        /// UpdateTitleLayout compares it with the new type.
        /// </summary>
        private string descriptionType = "full";
        /// <summary>
        /// Number of logo slots; icons past this count are not shown, and only extra_logo_count is
        /// shown as a "+N" text.
        /// </summary>
        private static readonly int maxLogoImageCount = 3;
        private static readonly int maxDividerImage = 6;

        public Description()
        {
            // The root sizes to its children, so hiding a row shrinks the panel.
            rootLayout = new Layout(LayoutTypes.Vertical);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;
            rootLayout.LayoutParam.ItemGap = 0;

            if (textAppearAnimation == null)
            {
                textAppearAnimation = new FluxAnimation(500);
            }
            // Sets up a fade of rootLayout to opacity 1.0; it runs only when UpdateDescription
            // sets opacity to 0 and calls Play.
            textAppearAnimation.AnimateTo(rootLayout, "Opacity", 1.0f, 0, 500, new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2));
        }

        /// <summary>
        /// titleLayout acts as the built marker: parts are created only while it is null, so
        /// repeated updates reuse the same components. Rows are added title first, then info,
        /// giving their vertical order in the root.
        /// </summary>
        private void CreatePart()
        {
            if (titleLayout == null)
            {
                FSLogger.InfoC("CreatePart", "CreatePart");

                // title
                titleLayout = new Layout(LayoutTypes.Horizontal);
                titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
                titleLayout.UnitSizeHeight = (currentPortraitMode ? 7 : 8);
                titleLayout.LayoutParam.ItemGap = 3;
                rootLayout.Add(titleLayout);

                // Starts hidden; it gets logoLayout only when a detail asks for the title logo.
                titleLogoLayout = new Layout(LayoutTypes.Horizontal);
                titleLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;
                titleLogoLayout.UpdateLayout();
                titleLogoLayout.Hide();
                titleLayout.Add(titleLogoLayout);

                // The title size depends on descriptionType at this moment, which is why
                // UpdateDescription records the type before parts exist.
                CreateTitleInfo();

                // info
                infoLayout = new Layout(LayoutTypes.Horizontal);
                infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
                infoLayout.LayoutParam.Align = Aligns.Left;
                infoLayout.UnitSizeHeight = (currentPortraitMode ? 11 : 13);
                infoLayout.LayoutParam.ItemGap = 3;
                rootLayout.Add(infoLayout);

                // First child of infoLayout, so logos sit left of the metadata and description.
                infoLogoLayout = new Layout(LayoutTypes.Horizontal);
                infoLogoLayout.UnitSize = new UnitSize(10, (currentPortraitMode ? 7 : 8));
                infoLogoLayout.LayoutParam.Align = Aligns.Center;
                infoLogoLayout.UpdateLayout();
                infoLayout.Add(infoLogoLayout);

                // Order matters: CreateLogoInfo needs infoLogoLayout, and contentLayout is added
                // before descriptionTextLayout, so the strip comes before the description in the
                // row.
                CreateLogoInfo();
                CreateContentInfo();
                CreateDescriptionTextInfo();
            }
        }

        /// <summary>
        /// Creates three image slots followed by the "+N" extra-count text and the badge, in that
        /// order; all start empty and UpdateLogo fills them.
        /// </summary>
        private void CreateLogoInfo()
        {
            logoLayout = new Layout(LayoutTypes.Horizontal);
            logoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;
            logoLayout.LayoutParam.Align = Aligns.Center;
            logoLayout.LayoutParam.ItemGap = 1;
            infoLogoLayout.Add(logoLayout);

            for (int count = 0; count < maxLogoImageCount; count++)
            {
                ImageBox image = new ImageBox();
                image.UnitSize = new UnitSize(7, 7);
                logoImage.Add(image);
                logoLayout.Add(logoImage[count]);
            }

            // The ref argument stores the new TextBox in the field; the caller must still add it
            // to a layout.
            CreateTextBox(ref badgeInfo, "QuavilorOneUI_600", "CC_Basic1100", new UnitSize(8, 4), Constant.T20, 3);
            CreateTextBox(ref extraLogoinfo, "QuavilorOneUI_500", "CC_Basic170", new UnitSize(3, (currentPortraitMode ? 4 : 5)), (currentPortraitMode ? Constant.T20 : Constant.T24), 3);

            logoLayout.Add(extraLogoinfo);
            logoLayout.Add(badgeInfo);
            logoLayout.UpdateLayout();
            infoLogoLayout.UpdateLayout();
        }

        /// <summary>
        /// Holds the description as one row of fixed height 8; its width is set later by
        /// UpdateLayoutSize, and the text box grows to its content.
        /// </summary>
        private void CreateDescriptionTextInfo()
        {
            descriptionTextLayout = new Layout(LayoutTypes.Horizontal);
            descriptionTextLayout.UnitSizeHeight = 8;
            descriptionTextLayout.LayoutParam.Align = Aligns.Center;
            descriptionTextLayout.LayoutParam.ItemGap = 0;
            descriptionTextLayout.UpdateLayout();

            descriptionText = new TextBox("C_TextBoxMultiLine_01")
            {
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_700",
                ThemeTextColorChip = "CC_Basic190",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
            };

            descriptionText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
            descriptionText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;
            descriptionTextLayout.Add(descriptionText);

            descriptionText.UpdateLayout();
            descriptionTextLayout.UpdateLayout();
            infoLayout.Add(descriptionTextLayout);
        }

        /// <summary>
        /// The text is a placeholder that UpdateTitle replaces. A "dynamiclinetitle" type gets a
        /// smaller font and row, for example T32 with height 7 in landscape, against T44 with
        /// height 8 for other types.
        /// </summary>
        private void CreateTitleInfo()
        {
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "Description Title",
                PointSize = (descriptionType == "dynamiclinetitle" ? (currentPortraitMode ? Constant.T24 : Constant.T32) : (currentPortraitMode ? Constant.T36 : Constant.T44)),
                TextWeight = "QuavilorOneUI_600",
                Name = "descriptionTitle",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 4,
                UnitSize = new UnitSize(120, descriptionType == "dynamiclinetitle" ? (currentPortraitMode ? 5 : 7) : (currentPortraitMode ? 7 : 8))
            };
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;

            titleLayout.Add(title);
            titleLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds a centred single-line TextBox with the given weight, colour chip, size and
        /// overflow option, and writes it into the field passed by ref; it is not added to any
        /// layout here.
        /// </summary>
        private void CreateTextBox(ref TextBox texbox, string textWight, string colorChip, UnitSize unitsize, int pointSize, int overflow)
        {
            texbox = new TextBox("C_TextBoxSingleLine_01")
            {
                PointSize = pointSize,
                TextWeight = textWight,
                ThemeTextColorChip = colorChip,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                UnitSize = unitsize,
                OverflowOption = overflow
            };
            texbox.UpdateLayout();
        }

        /// <summary>
        /// Adds the text and then its divider, so each metadata item is followed by a dot.
        /// dividerCount must be a filled index of the divider list.
        /// </summary>
        private void CreateContentInfoText(ref TextBox texbox, string textWight, string colorChip, UnitSize unitsize, int pointSize, int overflow, int dividerCount)
        {
            CreateTextBox(ref texbox, textWight, colorChip, unitsize, pointSize, overflow);
            contentFirstLayer.Add(texbox);
            contentFirstLayer.Add(divider[dividerCount]);
        }

        /// <summary>
        /// contentLayout stacks two horizontal rows. The first holds the metadata items with
        /// dividers 0 to 5; the second is used only for IMDB in the portrait overflow case.
        /// </summary>
        private void CreateContentInfo()
        {
            contentLayout = new Layout(LayoutTypes.Vertical);
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToContent;
            contentLayout.LayoutParam.Align = Aligns.Left;
            contentLayout.LayoutParam.ItemGap = 0;
            contentLayout.UpdateLayout();
            infoLayout.Add(contentLayout);

            contentFirstLayer = new Layout(LayoutTypes.Horizontal);
            contentFirstLayer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
            contentFirstLayer.UnitSizeHeight = (currentPortraitMode ? 7 : 8);
            contentFirstLayer.LayoutParam.Align = Aligns.Center;
            contentFirstLayer.LayoutParam.Padding.Right = 5;
            contentFirstLayer.LayoutParam.ItemGap = 0;
            contentFirstLayer.UpdateLayout();
            contentLayout.Add(contentFirstLayer);

            contentSecondLayer = new Layout(LayoutTypes.Horizontal);
            contentSecondLayer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToContent;
            contentSecondLayer.UnitSizeHeight = (currentPortraitMode ? 4 : 5);
            contentSecondLayer.LayoutParam.Align = Aligns.Center;
            contentSecondLayer.LayoutParam.Padding.Right = 5;
            contentSecondLayer.LayoutParam.ItemGap = 0;
            contentSecondLayer.UpdateLayout();
            contentLayout.Add(contentSecondLayer);

            //divider
            for (int count = 0; count < maxDividerImage; count++)
            {
                // The dividers are created before any item because CreatePriceInfo and
                // CreateContentInfoText index into this list.
                ImageBox dividerImage = new ImageBox();
                dividerImage.UnitSize = (currentPortraitMode ? new UnitSize(3, 3) : new UnitSize(4, 4));
                dividerImage.ResourceUrl = VPGUIConfig.DIVIDER;
                divider.Add(dividerImage);
                divider[count].UpdateLayout();
            }

            //infomation area
            int pointSize = (currentPortraitMode ? Constant.T20 : Constant.T24);
            // Every metadata text box shares this height and point size, chosen from the portrait
            // flag.
            int textHeight = (currentPortraitMode ? 4 : 5);
            // priceinfo
            CreatePriceInfo(textHeight, pointSize, 0);

            // season&episode
            CreateContentInfoText(ref seasonAndEpisode, "QuavilorOneUI_700", "CC_Basic1100", new UnitSize(8, textHeight), pointSize, 3, 1);
            // Parental Guidance
            CreateContentInfoText(ref parentalGuidance, "QuavilorOneUI_500", "CC_Basic170", new UnitSize(4, textHeight), pointSize, 3, 2);
            // year
            CreateContentInfoText(ref year, "QuavilorOneUI_500", "CC_Basic170", new UnitSize(5, textHeight), pointSize, 3, 3);
            //hdr
            CreateContentInfoText(ref hdr, "QuavilorOneUI_500", "CC_Basic170", new UnitSize(4, textHeight), pointSize, 3, 4);
            //hdrLogo
            CreateHdrLogoImage(5);
            //imdb
            CreateIMDB();

            contentLayout.UpdateLayout();
        }

        /// <summary>
        /// Price and discount share divider 0, which is added after the discount, so the pair reads
        /// as one item.
        /// </summary>
        private void CreatePriceInfo(int textHeight, int pointSize, int dividerCount)
        {
            // price
            CreateTextBox(ref price, "QuavilorOneUI_700", "CC_Point190", new UnitSize(CurrentState.PortraitMode ? 7 : 8, textHeight), pointSize, 3);
            contentFirstLayer.Add(price);
            //discountinfo
            CreateTextBox(ref discountInfo, "QuavilorOneUI_600", "CC_Point590", new UnitSize(CurrentState.PortraitMode ? 10 : 13, textHeight), pointSize, 3);
            // Only the discount is end-aligned among the strip items.
            discountInfo.HorizontalAlign = HorizontalAlignment.End;
            contentFirstLayer.Add(discountInfo);
            contentFirstLayer.Add(divider[dividerCount]);
        }

        /// <summary>
        /// The HDR logo takes the last divider, index 5.
        /// </summary>
        private void CreateHdrLogoImage(int dividerCount)
        {
            hdrLogoImage = new ImageBox();
            hdrLogoImage.UnitSize = (currentPortraitMode ? new UnitSize(14, 3) : new UnitSize(15, 4));
            hdrLogoImage.UpdateLayout();
            contentFirstLayer.Add(hdrLogoImage);
            contentFirstLayer.Add(divider[dividerCount]);
        }

        /// <summary>
        /// Builds the IMDB logo and score group without attaching it; SetIMDBPosition puts it into
        /// a row on each update.
        /// </summary>
        private void CreateIMDB()
        {
            imdbLayout = new Layout(LayoutTypes.Horizontal);
            imdbLayout.UnitSize = (currentPortraitMode ? new UnitSize(17, 4) : new UnitSize(19, 5));
            imdbLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParent;
            imdbLayout.LayoutParam.Align = Aligns.Center;
            imdbLayout.LayoutParam.ItemGap = 0;

            imdbImage = new ImageBox();
            imdbImage.UnitSize = new UnitSize(9, 4);
            imdbImage.UpdateLayout();
            imdbLayout.Add(imdbImage);

            CreateTextBox(ref imdbScore, "QuavilorOneUI_700", "CC_Basic1100", (currentPortraitMode ? new UnitSize(8, 4) : new UnitSize(10, 5)), (currentPortraitMode ? Constant.T20 : Constant.T24), 3);
            imdbLayout.Add(imdbScore);
            imdbLayout.UpdateLayout();
        }

        /// <summary>
        /// The caller places this layout in its view; it is the same object for the life of the
        /// instance.
        /// </summary>
        public Layout GetRootLayout()
        {
            return rootLayout;
        }

        /// <summary>
        /// Runs first on every update. It decides which row hosts logoLayout, clears each slot's
        /// background when its icon changed or the slot is beyond the list, and hides all slots so
        /// UpdateLogo can show only the ones it fills. Example: with 2 icons, slots 0 and 1 are
        /// cleared only if their image differs, and slot 2 is always cleared.
        /// </summary>
        private void ClearLogoImage(ContentDetail contentDetail)
        {
            showTitleLogo = contentDetail?.show_title_logo ?? false;
            // Detaching first keeps logoLayout in exactly one container when it moves between
            // rows.
            logoLayout.Unparent();
            if (showTitleLogo)
            {
                infoLogoLayout.Hide();
                titleLogoLayout.Add(logoLayout);
            }
            else
            {
                titleLogoLayout.Hide();
                infoLogoLayout.Add(logoLayout);
            }
            // With no detail or no icon list, slots keep their images; the later UpdateLogo call
            // hides them.
            if (contentDetail == null || contentDetail.logo_icon_list == null)
            {

            }
            else
            {
                for (int logoCount = 0; logoCount < maxLogoImageCount; logoCount++)
                {
                    // Caps at the slot count; for example, 5 icons give 3 and 2 icons give 2.
                    int maxCount = (contentDetail.logo_icon_list.Count > maxLogoImageCount ? maxLogoImageCount : contentDetail.logo_icon_list.Count);
                    if (maxCount > logoCount)
                    {
                        if(logoImage[logoCount].BackgroundImage != contentDetail.logo_icon_list[logoCount])
                        {
                            logoImage[logoCount].ClearBackground();
                        }
                    }
                    else
                    {
                        logoImage[logoCount].ClearBackground();
                    }
                    logoImage[logoCount].Hide();
                }
            }
        }

        /// <summary>
        /// With destroy true, child parts are released and the next non-null update rebuilds them,
        /// while the root and the animation stay. The title may be null after DestroyPart, hence
        /// the null-conditional call.
        /// </summary>
        public void HideDescription(bool destroy = false)
        {
            if (destroy)
            {
                DestroyPart();
            }
            title?.KillFocus();
            textAppearAnimation.Stop();
            rootLayout.Hide();
        }

        /// <summary>
        /// Refreshes the panel from contentDetail and returns true only when the title row or the
        /// info row has something to show. A null contentDetail hides the panel, records the type
        /// only while no parts are built, and returns false without building any parts.
        /// </summary>
        public bool UpdateDescription(ContentDetail contentDetail, string descriptionType, int descriptionWidth, bool withAni)
        {
            // Sizes are fixed at build time, so a portrait change destroys the parts; CreatePart
            // below rebuilds them with the new mode.
            if (currentPortraitMode != CurrentState.PortraitMode)
            {
                currentPortraitMode = CurrentState.PortraitMode;
                DestroyPart();
            }
            this.descriptionWidth = descriptionWidth;
            FSLogger.DebugC("descriptionWidth = %d1", descriptionWidth);

            if (contentDetail == null)
            {
                // The type is stored here only while no parts exist, because CreateTitleInfo reads
                // it when building. Once built, the old value must stay until UpdateTitleLayout
                // has compared it.
                if (titleLayout == null)
                {
                    this.descriptionType = descriptionType;
                }
                rootLayout.Hide();
                return false;
            }
            else
            {
                CreatePart();

                bool ret = false;

                // Stops any running fade before visibility and opacity are changed below.
                textAppearAnimation.Stop();

                try
                {
                    // Must come before the two updates: it sets showTitleLogo, which both read to
                    // decide which of them calls UpdateLogo.
                    ClearLogoImage(contentDetail);

                    // UpdateInfomation sets logoLayoutVisible, which its UpdateContent call reads
                    // for the IMDB overflow check.
                    bool isInfomationAreaVisable = UpdateInfomation(contentDetail);
                    bool isTitleLayoutVisable = UpdateTitleLayout(contentDetail, descriptionType);

                    if (isInfomationAreaVisable | isTitleLayoutVisable)
                    {
                        ret = true;
                        rootLayout.Show();
                        infoLayout.UpdateLayout();
                        titleLayout.UpdateLayout();
                        rootLayout.UpdateLayout();

                        // Called after the layout passes so the logo widths that UpdateLogo stored
                        // are in place when widths are computed.
                        UpdateLayoutSize();

                        if (withAni)
                        {
                            // Opacity starts at 0 so the animation fades the panel in; without
                            // animation it is shown fully at once.
                            rootLayout.Opacity = 0.0f;
                            textAppearAnimation.Play();
                        }
                        else
                        {
                            rootLayout.Opacity = 1.0f;
                        }
                        title.SetFocus();
                    }
                    else
                    {
                        rootLayout.Hide();
                    }

                    // Types other than "full" keep only the title row; "off" hides the whole
                    // panel. The return value still reflects content, so "off" can return true
                    // while nothing is shown.
                    if (descriptionType != "full")
                    {
                        infoLayout.Hide();
                        if (descriptionType == "off")
                        {
                            rootLayout.Hide();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure during the update is logged and the panel is hidden instead of
                    // being left half-updated.
                    FSLogger.Exception(new Exception("Exception" + e?.ToString()));
                    rootLayout.Hide();
                }

                rootLayout.UpdateLayout();
                // Stored only at the end, so UpdateTitleLayout above compared against the previous
                // type.
                this.descriptionType = descriptionType;
                return ret;
            }
        }

        /// <summary>
        /// Shows the title only for non-blank text; whitespace-only counts as empty. The text is
        /// reassigned, and the layout redone, only when it changed.
        /// </summary>
        private bool UpdateTitle(ContentDetail contentDetail)
        {
            bool ret = false;
            string titleText = contentDetail.content_title;
            if (!string.IsNullOrWhiteSpace(titleText))
            {
                title.Show();
                ret = true;
                if (title.Text != titleText)
                {
                    title.Text = titleText;
                    title.UpdateLayout();
                }
            }
            else
            {
                title.Hide();
            }
            return ret;
        }

        /// <summary>
        /// The title row is visible if either the logo (only when showTitleLogo) or the title text
        /// is visible.
        /// </summary>
        private bool UpdateTitleLayout(ContentDetail contentDetail, string descriptionType)
        {
            bool ret = false;
            titleLogoLayoutVisible = showTitleLogo == true ? UpdateLogo(contentDetail) : false;
            titleVisible = UpdateTitle(contentDetail);
            if (titleLogoLayoutVisible || titleVisible)
            {
                ret = true;
                titleLayout.Show();
            }
            else
            {
                titleLayout.Hide();
            }

            // Font and height change only on a type change: switching to "dynamiclinetitle"
            // shrinks the title, and switching away from it restores the large size. A change
            // between two other types leaves it unchanged. Example: "full" to "dynamiclinetitle"
            // in landscape sets T32 and height 7.
            if ((this.descriptionType != descriptionType) && (titleLayout != null) && (title != null))
            {
                if (descriptionType == "dynamiclinetitle")
                {
                    title.PointSize = (currentPortraitMode ? Constant.T24 : Constant.T32);
                    title.UnitSizeHeight = (currentPortraitMode ? 5 : 7);
                }
                else if (this.descriptionType == "dynamiclinetitle")
                {
                    title.PointSize = (currentPortraitMode ? Constant.T36 : Constant.T44);
                    title.UnitSizeHeight = (currentPortraitMode ? 7 : 8);
                }
            }
            titleLayout.UpdateLayout();
            return ret;
        }

        /// <summary>
        /// Each visible part gets descriptionWidth minus the width of a visible logo next to it
        /// plus 8, or minus 5 when there is none. Example: width 100 with an info-row logo of 27
        /// gives content and description 65; with no logo they get 95.
        /// </summary>
        private void UpdateLayoutSize()
        {
            if (contentLayoutVisible)
            {
                contentLayout.UnitSizeWidth = descriptionWidth - (logoLayoutVisible ? logoLayout.UnitSizeWidth + 8 : 5);
                contentLayout.UpdateLayout();
            }

            if (descriptionLayoutVisible)
            {
                descriptionTextLayout.UnitSizeWidth = descriptionWidth - (logoLayoutVisible ? logoLayout.UnitSizeWidth + 8 : 5);
            }

            if (titleVisible)
            {
                title.UnitSizeWidth = descriptionWidth - (titleLogoLayoutVisible ? titleLogoLayout.UnitSizeWidth + 8 : 5);
            }
        }

        /// <summary>
        /// IMDB goes to the second row only when the strip overflows in portrait; in landscape it
        /// stays in the first row even on overflow. Unparent avoids a double attachment.
        /// </summary>
        private void SetIMDBPosition()
        {
            imdbLayout.Unparent();
            if ((contentMaxCase == true) && (currentPortraitMode == true))
            {
                contentSecondLayer.Add(imdbLayout);
            }
            else
            {
                contentFirstLayer.Add(imdbLayout);
            }
        }

        /// <summary>
        /// The info row shows if the logo (only when not in the title row), the metadata strip or
        /// the description is visible. logoLayoutVisible is assigned before UpdateContent because
        /// that method reads it.
        /// </summary>
        private bool UpdateInfomation(ContentDetail contentDetail)
        {
            bool ret = false;
            logoLayoutVisible = showTitleLogo == false ? UpdateLogo(contentDetail) : false;
            contentLayoutVisible = UpdateContent(contentDetail);
            descriptionLayoutVisible = UpdateDescriptionText(contentDetail);
            if (logoLayoutVisible || contentLayoutVisible || descriptionLayoutVisible)
            {
                ret = true;
                infoLayout.Show();
            }
            else
            {
                infoLayout.Hide();
            }

            infoLayout.UpdateLayout();
            return ret;
        }

        /// <summary>
        /// Newlines, carriage returns and tabs are removed so the description stays in its single
        /// fixed-height row.
        /// </summary>
        private bool UpdateDescriptionText(ContentDetail contentDetail)
        {
            bool ret = false;
            if (!string.IsNullOrWhiteSpace(contentDetail.content_description))
            {
                ret = true;
                descriptionTextLayout.Show();
                if (descriptionText.Text != contentDetail.content_description)
                {
                    string tempDesc = contentDetail.content_description;
                    descriptionText.Text = tempDesc.Replace("\n", "").Replace("\r", "").Replace("\t", "");
                    descriptionText.UpdateLayout();
                }
            }
            else
            {
                descriptionTextLayout.Hide();
            }
            descriptionTextLayout.UpdateLayout();
            return ret;
        }

        /// <summary>
        /// Fills up to three icon slots, resolving each path through ResourceManager and falling
        /// back to the raw string when no local path comes back. It sums logoWidth, using a gap of
        /// 1 between icons, 1 plus the width for "+N", and the badge width. Example: landscape info
        /// row, 2 icons, extra count 3 and a badge gives 7 + (7+1) + (1+3) + 8 = 27.
        /// </summary>
        private bool UpdateLogo(ContentDetail contentDetail)
        {
            bool ret = false;
            int logoWidth = 0;
            if ((contentDetail.logo_icon_list?.Count ?? 0) > 0)
            {
                ret = true;
                int maxCount = (contentDetail.logo_icon_list.Count > maxLogoImageCount ? maxLogoImageCount : contentDetail.logo_icon_list.Count);
                for (int logoCount = 0; logoCount < maxLogoImageCount; logoCount++)
                {
                    if (maxCount > logoCount)
                    {
                        logoImage[logoCount].Show();
                        string filePath;
                        ResourceManager.GetInstance().GetLocalPath(null, contentDetail.logo_icon_list[logoCount], out filePath);
                        filePath = string.IsNullOrWhiteSpace(filePath) ? contentDetail.logo_icon_list[logoCount] : filePath;
                        if (logoImage[logoCount].BackgroundImage != filePath)
                        {
                            logoImage[logoCount].BackgroundImage = filePath;
                        }
                        if (showTitleLogo == true)
                        {
                            if (logoCount == 0)
                            {
                                // In the title row the first icon is wider (8x4) than the rest
                                // (4x4).
                                logoImage[logoCount].UnitSize = new UnitSize(8, 4);
                            }
                            else
                            {
                                logoImage[logoCount].UnitSize = new UnitSize(4, 4);
                            }
                        }
                        else
                        {
                            logoImage[logoCount].UnitSize = (currentPortraitMode ? new UnitSize(6, 6) : new UnitSize(7, 7));
                        }
                        logoWidth += logoImage[logoCount].UnitSizeWidth + (logoCount > 0 ? 1 : 0);
                    }
                    else
                    {
                        logoImage[logoCount].Hide();
                    }
                }
                // The extra count is shown only inside the icon branch, so it never appears
                // without at least one icon.
                if (contentDetail.extra_logo_count > 0)
                {
                    extraLogoinfo.Show();
                    extraLogoinfo.Text = "+" + contentDetail.extra_logo_count.ToString();
                    logoWidth += 1 + extraLogoinfo.UnitSizeWidth;
                }
                else
                {
                    extraLogoinfo.Hide();
                }
            }
            else
            {
                for (int logoCount = 0; logoCount < maxLogoImageCount; logoCount++)
                {
                    logoImage[logoCount].Hide();
                }
                extraLogoinfo.Hide();
            }

            // A badge alone is enough to make the logo area visible.
            if (!string.IsNullOrWhiteSpace(contentDetail.badge_info))
            {
                ret = true;
                badgeInfo.Show();
                badgeInfo.Text = contentDetail.badge_info;
                badgeInfo.ThemeBackgroundColorChip = contentDetail.badge_color_chip;
                logoWidth += badgeInfo.UnitSizeWidth;
            }
            else
            {
                badgeInfo.Hide();
            }

            // The width is stored even when hidden; UpdateLayoutSize reads it only when
            // logoLayoutVisible or titleLogoLayoutVisible is true.
            logoLayout.UnitSizeWidth = logoWidth;
            if (ret)
            {
                logoLayout.Show();
                if (showTitleLogo == true)
                {
                    infoLogoLayout.Hide();
                    titleLogoLayout.Show();
                    titleLogoLayout.UnitSizeWidth = logoWidth;
                }
                else
                {
                    infoLogoLayout.Show();
                    infoLogoLayout.UnitSizeWidth = logoWidth;
                    titleLogoLayout.Hide();
                }
            }
            else
            {
                logoLayout.Hide();
                titleLogoLayout.Hide();
                infoLogoLayout.Hide();
            }
            logoLayout.UpdateLayout();
            infoLogoLayout.UpdateLayout();
            titleLogoLayout.UpdateLayout();
            return ret;
        }

        /// <summary>
        /// Returns the width of the price plus the discount when one is present; the caller invokes
        /// it only for a non-blank price.
        /// </summary>
        private int UpdatePriceInfo(ContentDetail contentDetail)
        {
            int priceWidth = 0;
            price.Text = contentDetail.price;
            price.UpdateLayout();
            priceWidth = price.UnitSizeWidth;
            if (!string.IsNullOrWhiteSpace(contentDetail.discount_info))
            {
                discountInfo.Show();
                discountInfo.Text = contentDetail.discount_info;
                discountInfo.UpdateLayout();
                priceWidth += discountInfo.UnitSizeWidth;
            }
            else
            {
                discountInfo.Hide();
            }
            return priceWidth;
        }

        /// <summary>
        /// Shows each non-blank field with its trailing divider and sums the widths of the visible
        /// items and dividers. hideCheckDotIndex tracks the last shown item, so its dot is hidden
        /// when no IMDB follows. Example: price and year only, with no IMDB: divider 0 stays
        /// between them and divider 3 is hidden.
        /// </summary>
        private bool UpdateContent(ContentDetail contentDetail)
        {
            bool ret = false;
            // Reset on every call so an earlier overflow does not move IMDB for new content.
            contentMaxCase = false;
            int hideCheckDotIndex = -1;
            int textWidth = 0;
            if (!string.IsNullOrWhiteSpace(contentDetail.price))
            {
                ret = true;
                price.Show();
                int priceWidth = UpdatePriceInfo(contentDetail);
                divider[0].Show();
                hideCheckDotIndex = 0;
                textWidth += divider[0].UnitSizeWidth;
                textWidth += priceWidth;
            }
            else
            {
                price.Hide();
                discountInfo.Hide();
                divider[0].Hide();
            }

            if (!string.IsNullOrWhiteSpace(contentDetail.season_info))
            {
                ret = true;
                seasonAndEpisode.Show();
                seasonAndEpisode.Text = contentDetail.season_info;
                divider[1].Show();
                hideCheckDotIndex = 1;
                textWidth += divider[1].UnitSizeWidth;
                textWidth += seasonAndEpisode.UnitSizeWidth;
            }
            else
            {
                seasonAndEpisode.Hide();
                divider[1].Hide();
            }

            if (!string.IsNullOrWhiteSpace(contentDetail.parental_rating))
            {
                ret = true;
                parentalGuidance.Show();
                parentalGuidance.Text = contentDetail.parental_rating;
                divider[2].Show();
                hideCheckDotIndex = 2;
                textWidth += divider[2].UnitSizeWidth;
                textWidth += parentalGuidance.UnitSizeWidth;
            }
            else
            {
                parentalGuidance.Hide();
                divider[2].Hide();
            }

            if (!string.IsNullOrWhiteSpace(contentDetail.year))
            {
                ret = true;
                year.Show();
                year.Text = contentDetail.year;
                divider[3].Show();
                hideCheckDotIndex = 3;
                textWidth += divider[3].UnitSizeWidth;
                textWidth += year.UnitSizeWidth;
            }
            else
            {
                year.Hide();
                divider[3].Hide();
            }

            if (!string.IsNullOrWhiteSpace(contentDetail.hdr))
            {
                ret = true;
                hdr.Show();
                hdr.Text = contentDetail.hdr;
                divider[4].Show();
                hideCheckDotIndex = 4;
                textWidth += divider[4].UnitSizeWidth;
                textWidth += hdr.UnitSizeWidth;
            }
            else
            {
                hdr.Hide();
                divider[4].Hide();
            }

            if (!string.IsNullOrWhiteSpace(contentDetail.hdr_logo))
            {
                ret = true;
                hdrLogoImage.Show();
                string filePath;
                ResourceManager.GetInstance().GetLocalPath(null, contentDetail.hdr_logo, out filePath);
                filePath = string.IsNullOrWhiteSpace(filePath) ? contentDetail.hdr_logo : filePath;
                if (hdrLogoImage.ResourceUrl != filePath)
                {
                    hdrLogoImage.ResourceUrl = filePath;
                }
                divider[5].Show();
                hideCheckDotIndex = 5;
                textWidth += divider[5].UnitSizeWidth;
                textWidth += hdrLogoImage.UnitSizeWidth;
            }
            else
            {
                hdrLogoImage.Hide();
                divider[5].Hide();
            }

            // IMDB needs both a score and a logo; either one alone hides the group.
            if (!string.IsNullOrWhiteSpace(contentDetail.imdb_score) && !string.IsNullOrWhiteSpace(contentDetail.imdb_logo))
            {
                ret = true;
                // The widths are the fixed unit sizes set at build time, not text lengths.
                // Example: a strip of 70 plus a visible 15-unit logo gives 85, which is over 80,
                // so in portrait IMDB moves to the second row.
                if ((textWidth + (logoLayoutVisible ? logoLayout.UnitSizeWidth : 0)) > 80)
                {
                    contentMaxCase = true;
                }
                SetIMDBPosition();
                imdbLayout.Show();
                string filePath;
                ResourceManager.GetInstance().GetLocalPath(null, contentDetail.imdb_logo, out filePath);
                filePath = string.IsNullOrWhiteSpace(filePath) ? contentDetail.imdb_logo : filePath;
                if (imdbImage.ResourceUrl != filePath)
                {
                    imdbImage.ResourceUrl = filePath;
                }
                imdbScore.Text = contentDetail.imdb_score;
                imdbLayout.UpdateLayout();
            }
            else
            {
                if (hideCheckDotIndex != -1)
                {
                    divider[hideCheckDotIndex].Hide();
                }
                imdbLayout.Hide();
            }

            if (ret)
            {
                contentLayout.Show();
            }
            else
            {
                contentLayout.Hide();
            }
            contentLayout.UpdateLayout();
            return ret;
        }

        /// <summary>
        /// Runs only when parts exist (titleLayout non-null). It disposes every child layout and
        /// component through the ref helpers, then clears both image lists so CreateLogoInfo and
        /// CreateContentInfo can index them from 0 again. The root and the animation are kept.
        /// </summary>
        private void DestroyPart()
        {
            if (titleLayout != null)
            {
                FSLogger.InfoC("DestroyPart", "DestroyPart");
                EraseUtil.DisposeAndEraseLayout(ref titleLayout);
                EraseUtil.DisposeAndEraseLayout(ref infoLayout);
                EraseUtil.DisposeAndEraseLayout(ref logoLayout);
                EraseUtil.DisposeAndEraseLayout(ref contentFirstLayer);
                EraseUtil.DisposeAndEraseLayout(ref contentLayout);
                EraseUtil.DisposeAndEraseLayout(ref contentSecondLayer);
                EraseUtil.DisposeAndEraseLayout(ref imdbLayout);
                EraseUtil.DisposeAndEraseLayout(ref descriptionTextLayout);
                EraseUtil.DisposeAndEraseLayout(ref titleLogoLayout);
                EraseUtil.DisposeAndEraseLayout(ref infoLogoLayout);

                EraseUtil.DisposeAndEraseComponent(ref title);
                EraseUtil.DisposeAndEraseComponent(ref discountInfo);
                EraseUtil.DisposeAndEraseComponent(ref hdrLogoImage);
                EraseUtil.DisposeAndEraseComponent(ref extraLogoinfo);
                EraseUtil.DisposeAndEraseComponent(ref price);
                EraseUtil.DisposeAndEraseComponent(ref parentalGuidance);
                EraseUtil.DisposeAndEraseComponent(ref hdr);
                EraseUtil.DisposeAndEraseComponent(ref year);
                EraseUtil.DisposeAndEraseComponent(ref seasonAndEpisode);
                EraseUtil.DisposeAndEraseComponent(ref imdbImage);
                EraseUtil.DisposeAndEraseComponent(ref imdbScore);
                EraseUtil.DisposeAndEraseComponent(ref descriptionText);
                EraseUtil.DisposeAndEraseComponent(ref badgeInfo);

                // Dividers and logo slots are not held in fields, so they are detached and
                // disposed here one by one.
                foreach (var tempDivider in divider)
                {
                    tempDivider.Unparent();
                    tempDivider.Dispose();
                }
                divider.Clear();

                foreach (var tempLogoImage in logoImage)
                {
                    tempLogoImage.Unparent();
                    tempLogoImage.Dispose();
                }
                logoImage.Clear();
            }
        }

        /// <summary>
        /// Releases the parts, the animation and the root. The image lists are set to null, so this
        /// instance cannot build parts again afterwards.
        /// </summary>
        public void Destroy()
        {
            DestroyPart();
            divider = null;
            logoImage = null;
            EraseUtil.DisposeAndEraseAni(ref textAppearAnimation);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
        }
    }
}
