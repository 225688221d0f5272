/*
 * Shows the detail screen for a limited exhibition. At construction it looks up the partner for
 * the current category and builds DetailData: image, exhibition and partner names, logo, one Go To
 * Collection button and any related art contents. An image not yet downloaded is replaced by a
 * default image and its download is queued, and OnDownload puts the real image in place once it
 * arrives. The description area holds a period line plus either a text area with a More Info
 * button (when related items exist) or a scrollable text area that Up and Down scroll. A boolean
 * in UserData marks a deep link, and that decides what Go To Collection does.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class LimitedExhibitionDetailView: DetailView
    {
        private Layout periodTextLayout = null;
        private TextBox periodTextBox = null;
        private bool isGridItemExist = false;

        private PartnerInfo partnerInfo = null;

        private bool isDeepLinkCase = false;

        public LimitedExhibitionDetailView(DetailViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // Subscribed before GetDetailInfo queues downloads, so their completion events reach
            // OnDownload. It is removed in Dispose.
            DownloadManager.Instance.DownloadEventHandler += OnDownload;

            var detailInfo = GetDetailInfo();
            if (detailInfo != null)
            {
                ArtLog.I($"griditem count = {detailInfo.RelatedItems.Count}");
                // Read before Initialize so that later calls made by the view see the right value.
                // If detail data could not be built, it stays false and the scrolling description
                // is used.
                isGridItemExist = detailInfo.RelatedItems.Count > 0;

                Initialize(detailInfo);
            }

            // UserData counts only when it is a boolean; any other value leaves the deep-link flag
            // false.
            if (info.UserData is bool deepLink)
            {
                isDeepLinkCase = deepLink;

                ArtLog.I($"DeepLink = {isDeepLinkCase}");
            }
        }

        private void OnDownload(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            ArtLog.E($"Downloaded content ID : {e.DownloadedContentID} , result : {e.Result}");

            PartnerInfo artPartnerInfo = null;
            // Reacts only to successful downloads of the two image types queued in GetDetailInfo,
            // and only when the partner lookup succeeds again. The partner thumbnail goes to the
            // hat image, and the category logo to the top image.
            if (e.Result && e.DownloadedType == DownloadManager.ImageType.Thumbnail_ArtistCi &&
                TryGetArtPartnerInfo(out artPartnerInfo))
            {
                SetHatResourceUrl(artPartnerInfo.GetThumbnailPath());
            }
            else if (e.Result && e.DownloadedType == DownloadManager.ImageType.Thumbnail_ArtistLogo &&
                     TryGetArtPartnerInfo(out artPartnerInfo))
            {
                SetTopResourceUrl(this.currentCategory.LogoPath);
            }
        }

        /// <summary>
        /// Unlike a plain Try method, this throws when currentCategory is null. It returns false
        /// when DataAPI fails or gives back a null partner, and logs the category ID either way.
        /// </summary>
        private bool TryGetArtPartnerInfo(out PartnerInfo info)
        {
            if (null == currentCategory)
            {
                throw new Exception("CategoryInfo is null.");
            }

            ArtLog.E("CategoryID: " + this.currentCategory.CategoryID);

            // CategoryID 기준으로 partner Info 를 가져옴
            if (!DataAPI.GetPartnerInfo(out info, currentCategory) || null == info)
            {
                ArtLog.E("GetPartnerInfo return false CategoryID:" + this.currentCategory.CategoryID);
                return false;
            }

            ArtLog.E("GetPartnerInfo return true. Partner name : " + info.Name);

            return true;
        }

        /// <summary>
        /// Also fills the partnerInfo field. CreatePeriodText and both description builders read
        /// it, so they depend on this having succeeded.
        /// </summary>
        private DetailData GetDetailInfo()
        {
            if (!TryGetArtPartnerInfo(out partnerInfo))
            {
                ArtLog.E("Fail to get partner info.");
                return null;
            }

            ArtLog.I($"Address: {partnerInfo.Address}, Name: {partnerInfo.Name}, exhibition period {partnerInfo.StartDate}~{partnerInfo.EndDate}");

            string imagePath = partnerInfo.GetThumbnailPath();

            // Until the thumbnail file is present, a default grid image is shown and a
            // Thumbnail_ArtistCi download is queued; OnDownload then swaps in the real thumbnail.
            if (!DownloadManager.Instance.CheckDownloaded(partnerInfo.Thumbnail, imagePath))
            {
                imagePath = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(partnerInfo.CategoryID, partnerInfo.Thumbnail, partnerInfo.GetThumbnailPath(), DownloadManager.ImageType.Thumbnail_ArtistCi, true));
            }

            // GoToCollection is the only button, and its clicks go to OnButtonClicked.
            var data = new DetailData
            {
                Type = DetailData.DetailType.LimitedExhibition,
                MainImageUrl = imagePath,
                MainTitle = this.partnerInfo.ExhibitionName,
                SubTitle = this.partnerInfo.Name,
                LogoImageUrl = this.currentCategory.LogoPath,
                Buttons = new List<ButtonBase>
                {
                    new DetailViewBasicButton(ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_GO_TO_COLLECT, DetailViewButtonTypes.GoToCollection, OnButtonClicked)
                },
                Description = this.partnerInfo.Description
            };

            // The category logo is handled the same way, with a Thumbnail_ArtistLogo download
            // whose completion sets the top image.
            if (!DownloadManager.Instance.CheckDownloaded(this.currentCategory.LogoURL, this.currentCategory.LogoPath))
            {
                data.LogoImageUrl = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                DownloadManager.Instance.RequestDownload(new DownloadManager.DownloadInfo(partnerInfo.CategoryID, this.currentCategory.LogoURL, this.currentCategory.LogoPath, DownloadManager.ImageType.Thumbnail_ArtistLogo, true));
            }

            List<string> ids;

            // Related items are added only when the call succeeds and returns at least one ID. All
            // IDs go into one titled group, one DetailRelatedItem each, so three IDs make one
            // group of three items.
            if (DataAPI.GetRelatedContents(out ids, this.currentCategory.CategoryID, ContentDefine.RelatedContentType.ART) &&
                ids.Count > 0)
            {
                string title = ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_RELATED_CONTENT;

                var relatedDetailListHItems = new List<DetailListHItem>();

                foreach (var id in ids)
                {
                    ArtLog.E("ID = " + id);

                    DetailListHItem item = new DetailRelatedItem(id);

                    relatedDetailListHItems.Add(item);
                }

                data.RelatedItems.Add(new RelatedItem(title, relatedDetailListHItems));
            }

            return data;
        }

        /// <summary>
        /// Only GoToCollection is acted on; any other type is just logged.
        /// </summary>
        private void OnButtonClicked(ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");

            switch (buttonType)
            {
                case DetailViewButtonTypes.GoToCollection:
                    // The KPI carries the current content's ID, or null when there is no current
                    // content, together with the grid view name.
                    SendButtonClickKPI(this.currentContent?.ContentID, buttonType.ToString(), ViewTypes.Grid.ToString());

                    // After a deep link, the view switches to a grid view built from this view's
                    // category and content. Otherwise it asks for this view to be destroyed.
                    if (isDeepLinkCase)
                    {
                        RequestSwitchView(new GridViewInfo(ViewTypes.Grid, viewInfo.CategoryInfo, viewInfo.ContentInfo));
                    }
                    else
                    {
                        RequestDestroyView(true);
                    }

                    break;
            }
        }

        public override void Dispose()
        {
            // Guards against a second Dispose, which would otherwise unsubscribe and release the
            // period fields again.
            if (this.Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            // Removes this view from the download manager's event list so that no later download
            // calls OnDownload on it.
            DownloadManager.Instance.DownloadEventHandler -= OnDownload;
            UIUtil.DisposeAndErase(ref this.periodTextLayout);
            UIUtil.DisposeAndErase(ref this.periodTextBox);

            base.Dispose();
        }

        /// <summary>
        /// The period line is added to the body before the description layout. The choice between
        /// the two builders depends on the related-item flag set in the constructor.
        /// </summary>
        public override void CreateDescription()
        {
            CreatePeriodText();

            if (isGridItemExist)
            {
                CreateTextAreaWithMoreInfo();
            }
            else
            {
                CreateTextAreaWithScroll();
            }
        }

        /// <summary>
        /// Removes the More Info button wiring only when isGridItemExist is set, the same condition
        /// under which CreateTextAreaWithMoreInfo added it. The period line is not released here;
        /// Dispose releases it.
        /// </summary>
        public override void DestroyDescription()
        {
            if (this.description != null)
            {
                if (isGridItemExist)
                {
                    this.description.ButtonKeyEvent -= DescriptionButtonKeyEventHandler;

                    var descriptionButton = this.description.GetElement(ButtonsName) as ButtonBasicIcon;
                    if (descriptionButton != null)
                    {
                        descriptionButton.DettachTooltip(this.moreButtonTooltip);
                        descriptionButton.FocusGained -= this.OnDescriptionButtonFocusGained;
                        descriptionButton.PropertyChanged -= this.OnDescriptionButtonPropertyChanged;
                    }

                    UIUtil.DisposeAndErase(ref this.moreButtonTooltip);
                }

                UIUtil.DisposeAndErase(ref this.description);
            }

            UIUtil.DisposeAndErase(ref this.descriptionLayout);
        }

        private void CreatePeriodText()
        {
            this.periodTextLayout = new Layout(LayoutTypes.DirectionHorizontal)
            {
                UnitSizeHeight = 7,
                LayoutParam =
                {
                    Align = Aligns.BottomEdge,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    MarginAreaPolicy = MarginAreaPolicy.LimitToParent
                }
            };
            this.Template.AddItem(BodyName, this.periodTextLayout);

            string period = string.Empty;
            // Shows the period only when both dates are present, as "start~end" with each end
            // formatted by GetYMDFormatDate. Otherwise the line is an empty, 7-unit-high row.
            if (!string.IsNullOrEmpty(partnerInfo.StartDate) && !string.IsNullOrEmpty(partnerInfo.EndDate))
            {
                period = UIUtil.GetYMDFormatDate(partnerInfo.StartDate) + "~" + UIUtil.GetYMDFormatDate(partnerInfo.EndDate);
            }

            this.periodTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = period,
                UnitSizeHeight = 7,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_500",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TextCommon.Overflow.Clip
            };

            // The text color comes from the theme color chip rather than a fixed color.
            this.periodTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            this.periodTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.periodTextLayout.Add(this.periodTextBox);
        }

        /// <summary>
        /// Used when related items exist. The text fills its layout and is clipped, and a More Info
        /// icon button gives access to the rest of the text.
        /// </summary>
        private void CreateTextAreaWithMoreInfo()
        {
            this.descriptionLayout = new Layout(LayoutTypes.DirectionHorizontal)
            {
                LayoutParam =
                {
                    Align = Aligns.BottomEdge,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.PreferredThenWeight,
                    Weight = 1,
                    Padding =
                    {
                        Top = 1, Bottom = 3
                    },
                    Rearrange = RearrangeRules.UseLastSizes, // update rearrange when size is fixed
                    MarginAreaPolicy = MarginAreaPolicy.LimitToParent
                }
            };
            this.Template.AddItem(BodyName, this.descriptionLayout);
            // The layout is laid out right after joining the body and before the text area is
            // created inside it.
            this.descriptionLayout.UpdateLayout();

            this.description = new TextArea("C_TextArea_01")
            {
                Name = "Detail_Description",
                Text = this.partnerInfo.Description,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                }
            };

            TextBox descriptionTextBox = this.description.GetTextElement();
            if (descriptionTextBox != null)
            {
                descriptionTextBox.PointSize = Constant.T28;
                descriptionTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                descriptionTextBox.TextWeight = "QuavilorOneUI_400";
                descriptionTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                descriptionTextBox.VerticalAlign = VerticalAlignment.Top;
                descriptionTextBox.OverflowOption = TextCommon.Overflow.Clip;
                // Top and bottom padding of 2 units, with none at the sides.
                descriptionTextBox.UnitPadding = new Extents(0, 0, 2, 2);
            }

            // More Info button
            this.moreButtonTooltip = new Tooltip("C_TooltipSingleLine_01",
                ArtAppTextResources.Resources.COM_TV_SID_MORE_KR_VIEW);
            this.description.ButtonIconResourceUrl = UIUtil.GetCommonResourcePath("i_icon_function_more", ResourceUtility.ResourceSizes.Small);

            // The button is attached only if the text area exposes it. DestroyDescription later
            // detaches the tooltip and the two handlers.
            var descriptionButton = this.description.GetElement("Button") as ButtonBasicIcon;
            if (descriptionButton != null)
            {
                descriptionButton.AttachTooltip(this.moreButtonTooltip, Tooltip.ArrowImagePosition.Top);
                descriptionButton.FocusGained += this.OnDescriptionButtonFocusGained;
                descriptionButton.PropertyChanged += this.OnDescriptionButtonPropertyChanged;
            }

            // Key events on the More Info button go to DescriptionButtonKeyEventHandler, which
            // DestroyDescription unsubscribes.
            this.description.ButtonKeyEvent += DescriptionButtonKeyEventHandler;

            this.descriptionLayout.Add(this.description);
        }

        /// <summary>
        /// Used when there are no related items. The layout is not focusable, so
        /// TemplateKeyEventHandler scrolls the text on Up and Down.
        /// </summary>
        private void CreateTextAreaWithScroll()
        {
            this.descriptionLayout = new Layout(LayoutTypes.DirectionHorizontal)
            {
                Focusable = false,
                LayoutParam =
                {
                    Align = Aligns.TopEdge,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.PreferredThenWeight,
                    Weight = 1,
                    Padding =
                    {
                        Left = 2,
                        Bottom = 11
                    },
                    ItemGap = 6,
                    Rearrange = RearrangeRules.UseLastSizes, // update rearrange when size is fixed
                    MarginAreaPolicy = MarginAreaPolicy.LimitToParent
                }
            };
            this.Template.AddItem(BodyName, this.descriptionLayout);
            this.descriptionLayout.UpdateLayout();

            this.description = new TextArea("C_TextArea_02")
            {
                Name = "Detail_Description",
                ScrollType = TextArea.ScrollTypes.Default,
                Text = this.partnerInfo.Description,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.PreferredThenWeight,
                    Weight = 1
                }
            };

            TextBox descriptionTextBox = this.description.GetTextElement();
            if (descriptionTextBox != null)
            {
                descriptionTextBox.PointSize = Constant.T28;
                descriptionTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                descriptionTextBox.TextWeight = "QuavilorOneUI_400";
                descriptionTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                descriptionTextBox.VerticalAlign = VerticalAlignment.Top;
                descriptionTextBox.OverflowOption = TextCommon.Overflow.Clip;
                descriptionTextBox.UnitPadding = new Extents(0, 0, 2, 2);
            }

            // ScrollType is set again after the text element has been styled, to the same Default
            // value.
            this.description.ScrollType = TextArea.ScrollTypes.Default;

            this.descriptionLayout.Add(this.description);
        }

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.I("state = " + e.Key.State.ToString() + ", key = " + e.Key.KeyPressedName);
            if (e.Key.State != Key.StateType.Down) return false;
            // Keys are ignored while the root layout is hidden.
            if (this.GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            // Up and Down scroll the description only in the scrolling layout and are consumed.
            // When related items exist, they go to the base handler like all other keys.
            if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Up")
            {
                if (!this.isGridItemExist)
                {
                    this.description.ScrollText(e.Key.KeyPressedName);
                    return true;
                }
            }

            return base.TemplateKeyEventHandler(source, e);
        }
    }
}
