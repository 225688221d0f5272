/*
 * Builds and keeps up to date a detail screen for one content item. The constructor subscribes to
 * download completion, assembles a DetailData (thumbnail, title, artist, partner logo, action
 * buttons, related content and the artist's other artworks) and passes it to Initialize. The
 * action buttons depend on subscription, auto free trial, sign-in and purchase state; their
 * handlers send a KPI event and then start full screen, a purchase, a favorite change, SSO login
 * or a membership popup. Data events given to Update reload the content item and rebuild the whole
 * DetailData, while download events only swap the hat image; Dispose removes the download
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;
using Object = System.Object;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ContentDetailView : DetailView
    {
        /// <summary>
        /// Filled by DataAPI.GetDefaultCategory on every GetDetailInfo call, so each rebuild
        /// replaces it; only partner-type categories contribute a logo.
        /// </summary>
        private Com.Quavilor.TV.ArtApp.DataManagement.Category defaultCategory = null;

        /// <summary>
        /// Maps a favorite flag to its toggle button type; GetDetailViewButtons looks it up with
        /// both the current flag and its negation to build the two toggle entries.
        /// </summary>
        private readonly Dictionary<bool, DetailViewButtonTypes> favoriteTypeMap = new Dictionary<bool, DetailViewButtonTypes>()
        {
            { true, DetailViewButtonTypes.FavoriteOn },
            { false, DetailViewButtonTypes.FavoriteOff },
        };

        /// <summary>
        /// The download handler is attached before GetDetailInfo can request a thumbnail download,
        /// so that request's completion can reach OnDownload; when GetDetailInfo returns null (no
        /// current content) Initialize is skipped and the view stays empty.
        /// </summary>
        public ContentDetailView(DetailViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.DownloadEventHandler += OnDownload;

            DetailData detailInfo = GetDetailInfo();

            if (detailInfo != null)
            {
                Initialize(detailInfo);
            }
        }

        public override void Dispose()
        {
            // Makes repeated Dispose calls harmless, so the handler is not removed twice and
            // base.Dispose runs once.
            if (Disposed)
            {
                return;
            }

            // DownloadManager is a shared singleton; leaving the handler attached would keep this
            // view reachable and still receiving OnDownload calls after disposal.
            Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.DownloadEventHandler -= OnDownload;

            base.Dispose();
        }

        /// <summary>
        /// Returns null only when there is no current content; otherwise it always returns a
        /// DetailData, and each related section is added only when its list is non-empty. As a side
        /// effect it may queue thumbnail and partner logo downloads.
        /// </summary>
        private DetailData GetDetailInfo()
        {
            if (currentContent == null)
            {
                ArtLog.Exception(new Exception("current content is null."));
                return null;
            }

            string paintingByAutographLogoPath = null;

            ArtLog.I("LogoPath: " + currentContent.LogoPath);

            // If the small thumbnail is not yet on disk a Detail-type download is queued; until it
            // completes GetThumbnailPath supplies the default image, and OnDownload swaps in the
            // real one.
            bool downloaded = Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.CheckDownloaded(currentContent.SmallThumbnailUrl, currentContent.SmallThumbnailPath, currentContent.PreInstalled);
            if (downloaded == false)
            {
                ArtLog.E("need to download");
                Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.RequestDownload(new Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.DownloadInfo(currentContent, Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.ImageType.Detail));
            }

            // A partner logo is shown only when it is already downloaded; otherwise a PartnerLogo
            // download is queued and LogoImageUrl stays null on this pass. OnDownload reacts only
            // to Detail downloads, so the logo appears when GetDetailInfo runs again.
            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetDefaultCategory(out defaultCategory, currentContent.ContentID) && defaultCategory.IsPartnerType())
            {
                downloaded = Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.CheckDownloaded(defaultCategory.LogoURL, defaultCategory.LogoPath, false);
                if (downloaded == false)
                {
                    Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.RequestDownload(new Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.DownloadInfo(defaultCategory.CategoryID, defaultCategory.LogoURL, defaultCategory.LogoPath, Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.ImageType.PartnerLogo));
                }
                else
                {
                    paintingByAutographLogoPath = defaultCategory.LogoPath;
                }
            }

            // GetThumbnailPath checks the download state again, so MainImageUrl is the real
            // thumbnail only if it is on disk at this moment.
            DetailData detail = new DetailData()
            {
                Type = DetailData.DetailType.Content,
                MainImageUrl = GetThumbnailPath(),
                MainTitle = currentContent.Title,
                SubTitle = currentContent.ArtistName,
                LogoImageUrl = paintingByAutographLogoPath,
                Buttons = GetDetailViewButtons(),
                Description = currentContent.Description,
            };

            // The section is added only when the call succeeds and returns at least one ID; each
            // ID becomes a DetailRelatedItem in the order returned.
            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetRelatedContents(out List<string> idList, currentContent.ContentID, Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.RelatedContentType.Content) &&
                idList.Count > 0)
            {
                string title = ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_RELATED_CONTENT;
                List<DetailListHItem> items = new List<DetailListHItem>();
                foreach (string id in idList)
                {
                    ArtLog.E("ID = " + id);

                    DetailListHItem cont = new DetailRelatedItem(id);
                    items.Add(cont);
                }
                detail.RelatedItems.Add(new RelatedItem(title, items));
            }

            // For example, if the artist has three content IDs, one of them the current item, two
            // remain after filtering and the section is added; if the current item is the only
            // one, the count is 0 and no section is added.
            if (GetRelatedArtworks(out List<DetailListHItem> relatedList) &&
                relatedList.Count > 0)
            {
                string title = ArtAppTextResources.Resources.TV_SID_FRAME_RELATED_ARTWORKS;
                detail.RelatedItems.Add(new RelatedItem(title, relatedList));
            }

            return detail;
        }

        /// <summary>
        /// Always assigns a non-null list, empty when the lookup fails, and returns false only when
        /// GetContentList fails. It also sets RelatedArtworksCategory from the artist ID whatever
        /// that lookup returns.
        /// </summary>
        private bool GetRelatedArtworks(out List<DetailListHItem> list)
        {
            Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetCategoryItem(out RelatedArtworksCategory, currentContent.ArtistID);

            list = new List<DetailListHItem>();
            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetContentList(out List<string> idList, currentContent.ArtistID, "C_STORE_ARTIST"))
            {
                ArtLog.E("item count is " + idList.Count);
                foreach (string id in idList)
                {
                    ArtLog.E("contentID = " + id);

                    DetailListHItem cont = new DetailContentItem(id);
                    list.Add(cont);
                }
                // Drops the item being shown so it does not list itself as a related artwork;
                // RemoveAll also removes duplicate entries of that ID.
                list.RemoveAll((cont) => { return cont.ContentID == currentContent.ContentID; });

                ArtLog.E("item count is " + list.Count);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the action buttons. A subscriber gets Set, Acquire when purchase is needed, and
        /// Favorite. On auto free trial the user gets Set and Favorite, then Sign In if not logged
        /// in, or a membership button if purchase is needed. Otherwise a user who is not logged in
        /// gets Preview (if purchase is needed) and Sign In; a logged-in user gets Set and Favorite
        /// for items without purchase, or Set/Preview plus membership and Acquire for items that
        /// need it.
        /// </summary>
        private List<Tizen.TV.FLUX.Component.ButtonBase> GetDetailViewButtons()
        {
            List<Tizen.TV.FLUX.Component.ButtonBase> buttons = new List<Tizen.TV.FLUX.Component.ButtonBase>();

            Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetSubscribeStatus(out bool subscribeStatus);
            Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetFullScreenInfo(out Com.Quavilor.TV.ArtApp.DataManagement.SaveFullScreen fullScreenInfo);

            // The label differs when this content is the one currently saved as the full-screen
            // item; null-conditional access makes a missing full-screen info count as a mismatch.
            DetailViewBasicButton setButton = new DetailViewBasicButton((fullScreenInfo?.Content?.ContentID == currentContent.ContentID) ? ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_ICON_SET : ArtAppTextResources.Resources.COM_TV_SID_SET_EFL_KR_FRAME, DetailViewButtonTypes.Set, OnSetButtonClicked);
            // The first entry describes the current state. For example, with Favorite true the
            // first entry is the text for true with FavoriteOn and the second is the text for
            // false with FavoriteOff.
            DetailViewToggleButton favoriteButton = new DetailViewToggleButton(new Dictionary<string, DetailViewButtonTypes>()
                {
                    { UIUtil.GetOptionFavoriteText(currentContent.Favorite), favoriteTypeMap[currentContent.Favorite] },
                    { UIUtil.GetOptionFavoriteText(!currentContent.Favorite), favoriteTypeMap[!currentContent.Favorite] },
                }, OnFavoriteButtonClicked);
            // Preview shares OnSetButtonClicked, which tells the two apart by buttonType and asks
            // for a Preview rather than a Replace full-screen request.
            DetailViewBasicButton previewButton = new DetailViewBasicButton(ArtAppTextResources.Resources.COM_SID_PREVIEW, DetailViewButtonTypes.Preview, OnSetButtonClicked);

            if (subscribeStatus == true)
            {
                buttons.Add(setButton);
                if (currentContent.IsNeedPurchase() == true)
                {
                    AddAcquireArtworkButton(buttons);
                }

                buttons.Add(favoriteButton);
            }
            else if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.IsAutoFreeTrialStatus() == true)
            {
                buttons.Add(setButton);
                buttons.Add(favoriteButton);
                if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.IsSSOLogin() == false)
                {
                    AddSignInButton(buttons);
                }
                else
                {
                    if (currentContent.IsNeedPurchase() == true)
                    {
                        AddMembershipButton(buttons);
                    }
                }
            }
            else
            {
                if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.IsSSOLogin() == false)
                {
                    if (currentContent.IsNeedPurchase() == true)
                    {
                        buttons.Add(previewButton);
                    }
                    AddSignInButton(buttons);
                }
                else
                {
                    if (currentContent.IsNeedPurchase() == true)
                    {
                        // Slideshow content keeps the Set button even when purchase is needed;
                        // other content shows Preview in its place.
                        buttons.Add(currentContent.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.SlideshowContent ? setButton : previewButton);
                        AddMembershipButton(buttons);
                        AddAcquireArtworkButton(buttons);
                    }
                    else
                    {
                        buttons.Add(setButton);
                        buttons.Add(favoriteButton);
                    }
                }
            }

            // All three shared buttons are created before the branches, but only some are added;
            // the ones left out are disposed here because nothing else holds them.
            if (buttons.Contains(setButton) == false)
            {
                setButton.Dispose();
            }

            if (buttons.Contains(favoriteButton) == false)
            {
                favoriteButton.Dispose();
            }

            if (buttons.Contains(previewButton) == false)
            {
                previewButton.Dispose();
            }

            return buttons;
        }

        /// <summary>
        /// Sign In is created fresh on each call and always appended at the end of the list passed
        /// in.
        /// </summary>
        private void AddSignInButton(List<Tizen.TV.FLUX.Component.ButtonBase> buttons)
        {
            DetailViewBasicButton signInButton = new DetailViewBasicButton(ArtAppTextResources.Resources.COM_TV_SID_SIGN_IN, DetailViewButtonTypes.SignIn, OnSignInButtonClicked);
            buttons.Add(signInButton);
        }

        /// <summary>
        /// Adds exactly one membership button: Free Trial when the service reports a trial is
        /// available, otherwise Renew Membership.
        /// </summary>
        private void AddMembershipButton(List<Tizen.TV.FLUX.Component.ButtonBase> buttons)
        {
            Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetSubscribeFreeTrialAvailable(out bool isFreeTrialAvailable);
            if (isFreeTrialAvailable)
            {
                DetailViewBasicButton freeTrialButton = new DetailViewBasicButton(ArtAppTextResources.Resources.TV_SID_BILLING_FREE_TRIAL, DetailViewButtonTypes.FreeTrial, OnFreeTrialButtonClicked);
                buttons.Add(freeTrialButton);
            }
            else
            {
                DetailViewBasicButton renewMembershipButton = new DetailViewBasicButton(ArtAppTextResources.Resources.COM_TV_SID_FRAMETV_RENEW_MEMBERSHIP, DetailViewButtonTypes.RenewMembership, OnRenewMembershipButtonClicked);
                buttons.Add(renewMembershipButton);
            }
        }

        /// <summary>
        /// Adds nothing when the configuration does not support buying content. A null price
        /// becomes an empty string, so the label is formatted without a price.
        /// </summary>
        private void AddAcquireArtworkButton(List<Tizen.TV.FLUX.Component.ButtonBase> buttons)
        {
            if (Com.Quavilor.TV.ArtApp.DataManagement.Config.IsSupportToBuyContent() == true)
            {
                DetailViewBasicButton acquireArtworkButton = new DetailViewBasicButton(
                    String.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_CAJUL_ACQUIRE_AW, currentContent.GetPriceWithCurrencySymbol(Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.IsCurrencySymbolPositionBack()) ?? ""), DetailViewButtonTypes.AcquireArtwork, OnAcquireArtworkButtonClicked);
                buttons.Add(acquireArtworkButton);
            }
        }

        /// <summary>
        /// The KPI is sent before the old-TV check, so a click is logged even when SSO login is
        /// then not launched.
        /// </summary>
        private void OnSignInButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            SendButtonClickKPI(currentContent.ContentID, buttonType.ToString(), "LaunchSSO");

            UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out bool isOldTV);
            if (isOldTV)
            {
                ArtLog.E("Can not launch SSO");
                return;
            }

            ExApplicationControl.LaunchSSOLogin();
        }

        /// <summary>
        /// Handles both Set and Preview; the full-screen ID read here is used only for logging.
        /// </summary>
        private void OnSetButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            string fullID = ContentControl.Instance.GetFullScreenInfo()?.Content?.ContentID;
            ArtLog.E("full : " + fullID + " detail : " + currentContent.ContentID);

            string buttonName = (buttonType == DetailViewButtonTypes.Preview) ? "Preview" : "FullScreen";
            SendButtonClickKPI(currentContent.ContentID, buttonType.ToString(), buttonName);

            // The service preparation check runs only when the full image is not on local storage;
            // when the file exists the request goes ahead without it.
            if (!File.Exists(currentContent.ImagePath))
            {
                UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out bool isOldTV);
                if (isOldTV)
                {
                    return;
                }
            }

            // Preview maps to a Preview request and every other type, including Set, maps to
            // Replace.
            Com.Quavilor.TV.ArtApp.DataManagement.RequestFullScreenType fullScreenType = (buttonType == DetailViewButtonTypes.Preview) ? Com.Quavilor.TV.ArtApp.DataManagement.RequestFullScreenType.Preview : Com.Quavilor.TV.ArtApp.DataManagement.RequestFullScreenType.Replace;

            Com.Quavilor.TV.ArtApp.DataManagement.RequestFullScreen request = new Com.Quavilor.TV.ArtApp.DataManagement.RequestFullScreen(currentCategory, currentContent, Com.Quavilor.TV.ArtApp.DataManagement.FullScreenRequester.DetailView, fullScreenType, currentContent.ImagePath);

            // The launch event goes to ContentControl, a loading view is created, and focus is
            // cleared so this view takes no key input while full screen starts.
            UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, request), typeof(ContentControl), false);
            ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo() { LoadingType = LoadingTypes.Loading }), false);
            FocusControl.Instance.ClearFocus();
        }

        private void OnAcquireArtworkButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            SendButtonClickKPI(currentContent.ContentID, buttonType.ToString(), "AcquireArtwork");

            Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.BuyContent(currentContent);
        }

        /// <summary>
        /// The local Favorite flag is updated before the command is queued. A later UpdateList
        /// event that reports the same value then finds no change and does not rebuild the view.
        /// </summary>
        private void OnFavoriteButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");

            // Only FavoriteOn yields true; any other button type is treated as removing the
            // favorite.
            bool isFavorite = (buttonType == DetailViewButtonTypes.FavoriteOn) ? true : false;

            currentContent.Favorite = isFavorite;

            Com.Quavilor.TV.ArtApp.DataManagement.CommandTask.QuickRequestCommand(Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.DataCommand, new Com.Quavilor.TV.ArtApp.DataManagement.DataSetFavoriteContentCommand(isFavorite, currentContent.ContentID));

            string buttonName = "UnSetFavorite";
            TextTypes textType = TextTypes.RemovedFromFavorites;
            if (isFavorite)
            {
                buttonName = "SetFavorite";
                textType = TextTypes.AddedToFavorites;
            }

            // The spoken confirmation and the KPI follow the new flag, so turning a favorite off
            // announces the removed-from-favorites text and logs UnSetFavorite.
            TTSControl.Instance.Play(TextResourceHelper.GetText(textType));
            SendButtonClickKPI(currentContent.ContentID, "Favorite", buttonName);
        }

        private void OnFreeTrialButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            SendButtonClickKPI(currentContent.ContentID, buttonType.ToString(), "FreeTrial");

            // The body text falls back to an empty string if the resource is null.
            ShowMembershipPopup(ArtAppTextResources.Resources.TV_SID_BILLING_FREE_TRIAL,
                ArtAppTextResources.Resources.TV_SID_FRAME_FREE_AND_UNLIMITED_ACCESS ?? "");
        }

        private void OnRenewMembershipButtonClicked(Tizen.TV.FLUX.Component.ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I($"{buttonType} button clicked.");
            SendButtonClickKPI(currentContent.ContentID, buttonType.ToString(), "RenewMembership");

            ShowMembershipPopup(ArtAppTextResources.Resources.COM_TV_SID_FRAMETV_RENEW_MEMBERSHIP,
                ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_ACCESS_MUSEUM_WITH_AS_MEMBERSHIP);
        }

        /// <summary>
        /// Requires at least one default subscription entry and throws when the lookup fails or
        /// returns an empty list. The constructor sets CustomBasic, but the object initializer runs
        /// afterwards, so the popup ends up as CustomDetail, listing the subscriptions in its
        /// custom area.
        /// </summary>
        private void ShowMembershipPopup(string title, string contents)
        {
            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetSubscriptionInfo(out List<Com.Quavilor.TV.ArtApp.DataManagement.SubscriptionInfo> subscriptionList,
                Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.SubscriptionListType.DefaultOnly) == false ||
                subscriptionList.Count == 0)
            {
                throw new Exception("SubscriptionInfo is null");
            }

            Popup popupData = new Popup(title, contents, GetMembershipPopupButtons(), 0, PopupType.CustomBasic)
            {
                CustomAreaData = new Popup.CustomArea() { ItemList = subscriptionList.ToList<object>() },
                PopupType = PopupType.CustomDetail,
                ExitHandler = PopupExitHandler,
            };

            ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popupData));
        }

        /// <summary>
        /// Button order sets popup order: View Details first, then Close; the 0 passed to the Popup
        /// constructor goes with this list.
        /// </summary>
        private List<Popup.PopupButton> GetMembershipPopupButtons()
        {
            return new List<Popup.PopupButton>()
            {
                new Popup.PopupButton(ArtAppTextResources.Resources.TV_SID_FRAME_VIEW_DETAILS, OnMembershipPopupViewDetailsButtonClicked),
                new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CLOSE, OnMembershipPopupCloseButtonClicked),
            };
        }

        /// <summary>
        /// The popup is destroyed before the lookup, so when no membership category is found the
        /// popup simply closes without any navigation.
        /// </summary>
        private void OnMembershipPopupViewDetailsButtonClicked(string userdata)
        {
            ArtLog.I("Membership popup [View Details] button clicked");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetMembershipCategory(out Com.Quavilor.TV.ArtApp.DataManagement.Category cat))
            {
                ArtLog.I("Move to membership view");
                RequestCreateView(new MembershipViewInfo(ViewTypes.Membership, cat, null, null));
            }
        }

        /// <summary>
        /// Close and the return key (PopupExitHandler) do the same thing: remove the popup and give
        /// focus back to this view's root layout.
        /// </summary>
        private void OnMembershipPopupCloseButtonClicked(string userdata)
        {
            ArtLog.I("Membership popup [Close] button clicked");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
        }

        private void PopupExitHandler(object sender, EventArgs e)
        {
            ArtLog.I("Membership popup [return] button clicked");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
        }

        /// <summary>
        /// Re-reads the content by ID so subscription, purchase and favorite state reflect the
        /// latest data, then rebuilds the whole DetailData. If the read fails, the old content and
        /// screen stay as they are.
        /// </summary>
        private void UpdateDetail()
        {
            ArtLog.E("+");

            if (Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetContentItem(out Com.Quavilor.TV.ArtApp.DataManagement.Content content, currentContent.ContentID) == false)
            {
                ArtLog.Exception(new Exception("Failed to get content item"));
                return;
            }

            currentContent = content;

            DetailData detailInfo = GetDetailInfo();
            if (detailInfo != null)
            {
                Update(detailInfo);
            }
        }

        /// <summary>
        /// The base update always runs first; when data is not a DataEventArgs nothing else
        /// happens.
        /// </summary>
        public override void Update(Object data)
        {
            base.Update(data);

            Com.Quavilor.TV.ArtApp.DataManagement.DataEventArgs eventArgument = data as Com.Quavilor.TV.ArtApp.DataManagement.DataEventArgs;
            if (eventArgument != null)
            {
                string updateMode = (string)eventArgument.GetMessage()?.GetItem("mode");
                ArtLog.I($"[DataUpdated] mode({updateMode})");

                if (updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.ChangedSSO ||
                    updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneServerSync ||
                    updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneBuyContent ||
                    updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.ChangedSubscriptionStatus)
                {
                    string isLoading = (string)eventArgument.GetMessage()?.GetItem("loadingStatus");
                    // The only mode that can skip the rebuild is DoneServerSync with loadingStatus
                    // "false". For example, DoneServerSync with "true" or a missing status
                    // rebuilds, as do the other three modes.
                    bool needUpdate = !(updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.DoneServerSync && isLoading == "false");

                    ArtLog.I($"[DataUpdated] mode({updateMode}) loading({isLoading}) ---> Update detail ? {needUpdate}");
                    if (needUpdate == true)
                    {
                        UpdateDetail();
                    }
                }
                else if (updateMode == Com.Quavilor.TV.ArtApp.DataManagement.DataUpdatedMode.UpdateList)
                {
                    string categoryID = eventArgument.GetMessage()?.GetItem("categoryID") as string;
                    // Only UpdateList events for this one category ID, that name the shown content
                    // and carry a bool favorite, are considered.
                    if (categoryID != null && categoryID == "MY-C0004")
                    {
                        string contentID = eventArgument.GetMessage()?.GetItem("contentID") as string;
                        if (contentID != null)
                        {
                            if (contentID == currentContent.ContentID)
                            {
                                object obj = eventArgument.GetMessage()?.GetItem("favorite");
                                if (obj is bool)
                                {
                                    bool favorite = (bool)obj;
                                    // A rebuild happens only when the reported flag differs from
                                    // the local one. For example, after OnFavoriteButtonClicked
                                    // sets Favorite to true, an event reporting true is ignored,
                                    // while an event reporting false rebuilds the view.
                                    bool needUpdate = !(currentContent.Favorite == favorite);

                                    ArtLog.E($"[DataUpdated] mode({updateMode}) categoryID({categoryID}) contentID({contentID}) , favorite({currentContent.Favorite} -> {favorite}) need update ? {needUpdate}");
                                    if (needUpdate == true)
                                    {
                                        UpdateDetail();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to a successful Detail-type download for the content being shown; partner
        /// logo and other downloads are ignored here.
        /// </summary>
        private void OnDownload(object sender, Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.DownloadEventHandlerArgs e)
        {
            if (e.Result == true
                && currentContent.ContentID == e.DownloadedContentID
                && e.DownloadedType == Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.ImageType.Detail)
            {
                SetHatResourceUrl(GetThumbnailPath());
            }
        }

        /// <summary>
        /// Returns the small thumbnail path when it is downloaded or pre-installed according to
        /// CheckDownloaded; otherwise it returns the bundled default grid image.
        /// </summary>
        public string GetThumbnailPath()
        {
            if (Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.CheckDownloaded(currentContent.SmallThumbnailUrl, currentContent.SmallThumbnailPath, currentContent.PreInstalled) == true)
            {
                return currentContent.SmallThumbnailPath;
            }

            return UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
        }
    }
}
