/*
 * Shows a membership screen: a title and description in the neck area, and a scrollable grid of
 * membership cards followed by a coupon card in the body area. The constructor reads the category,
 * subscribe status and subscription list, and then Initialize builds both areas and fills the
 * cards. Data events passed to Update either handle a coupon redemption result or rebuild the
 * cards through RefreshBodyArea, which destroys the old items and calls UpdateMembershipItems
 * again. The membershipItems list is shared by focus handling, key navigation and text-to-speech,
 * and they rely on its order: plan cards first, the coupon card last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.Tts;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class MembershipView : TemplateViewBase
    {
        private TextBox title;
        private TextBox description;
        private ScrollView scrollView;
        private Layout scrollLayout;
        private List<SubscriptionInfo> currentSubscriptionInfos = null;
        /// <summary>
        /// Cards in display order, with the coupon card last; null until UpdateMembershipItems
        /// first runs with a non-null list.
        /// </summary>
        private List<MembershipItem> membershipItems = null;
        /// <summary>
        /// Filled once by the constructor; UpdateMembershipItems reads a fresh value into a local
        /// of the same name, which shadows this field.
        /// </summary>
        private readonly bool subscribeStatus = false;
        private Category currentCategory = null;

        protected override string TemplateType { get { return "BigImage1"; } }
        protected override bool FlagReturnableView { get { return true; } }

        public MembershipView(MembershipViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            // Sets the data.
            currentCategory = info.CategoryInfo as Category;
            DataAPI.GetSubscribeStatus(out subscribeStatus);
            // When the call returns true with an empty list, the error is only logged and building
            // still goes on: UpdateMembershipItems then finds no plan cards and adds just the
            // coupon card. A null list makes UpdateMembershipItems return early, so no cards are
            // built at all.
            if (!DataAPI.GetSubscriptionInfo(out List<SubscriptionInfo> list) || list?.Count == 0)
                ArtLog.E("GetSubscriptionInfo fail or list count 0 ! only display coupon!");

            Initialize(list);
        }

        public override void Dispose()
        {
            // Guards against a second Dispose, which would otherwise destroy cards and widgets
            // that are already gone.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }
            ArtLog.I($"{viewInfo.Type} dispose");
            // Handlers are removed first so that no key or focus event reaches the view while its
            // parts are being torn down.
            RemoveCommonEventHandler();
            // Cards are destroyed while scrollLayout, which holds them, still exists.
            RemoveMembershipItems();

            // Children go before their parents: scrollLayout sits inside scrollView, and both go
            // before base.Dispose releases the template.
            UIUtil.DisposeAndErase(ref scrollLayout);
            UIUtil.DisposeAndErase(ref scrollView);
            UIUtil.DisposeAndErase(ref description);
            UIUtil.DisposeAndErase(ref title);

            base.Dispose();
        }

        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            Show();
            // Reports success whatever the base call returned.
            return true;
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            Hide();
        }

        protected override void TemplateFocusGained(object sender, EventArgs args)
        {
            ArtLog.I("Membership View focus gained");
            if (membershipItems != null && membershipItems.Count > 0)
            {
                // The first item is the subscribed plan card when one is shown, otherwise the
                // first offered plan, or the coupon card when there are no plan cards.
                MembershipItem navItem = membershipItems[0];
                FocusControl.Instance.SetCurrentFocusView(navItem.Card);
                string focusItemtts = navItem.GetVoiceGuideText();
                PlayFirstEnteredTTS(focusItemtts);
            }
        }

        public override void Update(object data)
        {
            base.Update(data);
            // Data other than DataEventArgs is left to the base class. A message or Mode item that
            // is null gives a null mode, which matches neither branch.
            if (data is DataEventArgs dataEventArgs)
            {
                // Search the message
                string mode = (string)dataEventArgs.GetMessage()?.GetItem(DataEventKey.Mode);
                ArtLog.I("[Update] mode = " + mode);
                if (mode == DataUpdatedMode.DoneRedeemCoupon)
                {
                    HandleRedeemCouponResult(dataEventArgs);
                }
                else if (mode == DataUpdatedMode.DoneServerSync || mode == DataUpdatedMode.ChangedSubscriptionStatus)
                {
                    // Refresh membership view
                    RefreshBodyArea();
                }
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // The view always asks for the Intro status when it appears.
            appUIStatus = AppUIStatus.Intro;
            return true;
        }

        private void Initialize(List<SubscriptionInfo> subscriptionInfo)
        {
            // Order matters here: CreateBodyArea must create scrollLayout before
            // UpdateMembershipItems adds cards to it. Template.Update then lays out the finished
            // content, and handlers are attached last, once the view is complete.
            CreateNeckArea();
            CreateBodyArea();
            UpdateMembershipItems(subscriptionInfo);
            Template.Update();
            AddCommonEventHandler();
        }

        private void CreateNeckArea()
        {
            // title
            Layout title_area = Template.GetAreaLayout(MembershipView.NeckName);
            title_area.MinimumUnitSize = new UnitSize(119, 47);
            title_area.LayoutParam.Align = Aligns.Middle;
            title_area.LayoutParam.ItemGap = 2;
            title_area.LayoutParam.Padding.Top = 12;
            title_area.LayoutParam.Weight = 21;

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Title",
                UnitSizeHeight = 10,
                Text = ((ContentCategory)currentCategory)?.CategoryName ?? string.Empty,
                PointSize = Constant.T56,
                TextWeight = "QuavilorOneUI_700",
                OverflowOption = TextBox.Overflow.ELLIPSIS,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center
            };

            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            Template.AddItem(MembershipView.NeckName, title);

            // description
            DataAPI.GetMembershipDescription(out string descriptionStr);
            this.description = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Description",
                UnitSizeHeight = 20,
                Text = descriptionStr ?? string.Empty,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
            };
            description.ThemeColor["TextColor"].ColorChip = "CC_Basic160";
            description.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            description.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            Template.AddItem(MembershipView.NeckName, description);
        }

        private void CreateBodyArea()
        {
            Layout body_area = Template.GetAreaLayout(MembershipView.BodyName);
            body_area.LayoutParam.Align = Aligns.Middle;
            body_area.LayoutParam.ExpandWidthToUIArea = true;
            body_area.LayoutParam.Padding.Bottom = 4;
            body_area.LayoutParam.Weight = 39;

            scrollView = new ScrollView("C_ScrollViewV_01")
            {
                Name = "ScrollView",
                ScrollBarEnabled = true,
                ScrollShadowEnabled = true,
            };

            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            Template.AddItem(MembershipView.BodyName, scrollView);

            // FIT_TO_CHILDREN lets the grid grow with its cards, so scrollView can scroll once the
            // grid gets taller than the body area.
            scrollLayout = new Layout(LayoutTypes.GridView) { Name = "Scroll_Layout" };
            scrollLayout.LayoutParam.Align = Aligns.Middle;
            scrollLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            scrollLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            scrollLayout.LayoutParam.ItemGap = 6;
            scrollLayout.LayoutParam.Padding.Left = 1;
            scrollLayout.LayoutParam.Padding.Top = 4;
            scrollLayout.LayoutParam.Padding.Bottom = 4;
            scrollLayout.LayoutParam.Rearrange = RearrangeRules.IF_VISIBLE_AND_BOUNDS_MODIFIED;
            scrollView.Add(scrollLayout);
        }

        private void RefreshBodyArea()
        {
            ArtLog.I("RefreshBodyArea+");
            // Release the popup
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            if (ViewControl.Instance.GetCurrentView()?.GetViewType() == ViewTypes.Membership)
            {
                // Focus moves to the root layout first so that it is not left on a card that is
                // about to be destroyed. This only happens when this view is the current one.
                FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
            }

            // When the fetch fails or the list is empty, the existing cards are kept as they are.
            if (!DataAPI.GetSubscriptionInfo(out List<SubscriptionInfo> subscriptionInfo) || subscriptionInfo.Count == 0)
            {
                ArtLog.E("GetSubscriptionInfo fail or list count 0 ");
                return;
            }

            // A null list means UpdateMembershipItems never ran. RemoveMembershipItems only clears
            // the list and never nulls it, so this check passes after the first build.
            if (membershipItems == null)
            {
                ArtLog.E("There are no MembershipItem! return");
                return;
            }
            // Remove card from scrollLayout
            RemoveMembershipItems();

            // Add card to scrollLayout
            UpdateMembershipItems(subscriptionInfo);

            Template.Update();
            // Set focused view
            if (ViewControl.Instance.GetCurrentView()?.GetViewType() == ViewTypes.Membership && membershipItems != null && membershipItems.Count > 0)
            {
                FocusControl.Instance.SetCurrentFocusView(membershipItems[0].Card);
            }
            ArtLog.I("RefreshBodyArea-");
        }

        private void UpdateMembershipItems(List<SubscriptionInfo> subscriptionInfo)
        {
            if (subscriptionInfo == null)
            {
                // A null list builds nothing, not even the coupon card, and leaves membershipItems
                // unchanged.
                ArtLog.E("+");
                return;
            }

            currentSubscriptionInfos = subscriptionInfo;
            // Reads the status again rather than using the constructor's field, so a refresh
            // reflects the current subscription.
            DataAPI.GetSubscribeStatus(out bool subscribeStatus);
            this.membershipItems = new List<MembershipItem>();
            // The first subscribed entry, or null. The coupon card below receives this value in
            // both branches.
            SubscriptionInfo current = subscriptionInfo.Find(x => x.IsSubscribedStatus());
            // When subscribed, only the subscribed plan is shown. Otherwise supported,
            // unsubscribed plans are offered. For example, four eligible plans give cards for the
            // first two plus the coupon, which is three items; when subscribed, the result is two
            // items.
            if (subscribeStatus && current != null)
            {
                MembershipItem membershipItem = new MembershipItem(current, MembershipCardType.None);
                this.membershipItems.Add(membershipItem);
                scrollLayout.Add(membershipItem.Card);
            }
            else
            {
                List<SubscriptionInfo> membershipInfoList = subscriptionInfo.FindAll(x => x.IsSupportedProduct == "Yes" && !x.IsSubscribedStatus());

                if (membershipInfoList != null)
                {
                    if (membershipInfoList.Count > 2)
                    {
                        membershipInfoList = membershipInfoList.GetRange(0, 2);
                    }
                    foreach (SubscriptionInfo info in membershipInfoList)
                    {
                        var view = new MembershipItem(info, MembershipCardType.None);
                        // A card that failed to build is left out of both membershipItems and
                        // scrollLayout, so list indexes always match the cards on screen.
                        if (view.Card == null)
                        {
                            ArtLog.E("card is null!");
                        }
                        else
                        {
                            membershipItems.Add(view);
                            scrollLayout.Add(view.Card);
                            view.Card.UpdateLayout();
                        }
                    }
                }
            }

            // Added after every plan card, which keeps it last in the list; landscape Right
            // blocking and portrait Up navigation depend on that position.
            CouponItem coupon = new CouponItem(current);
            this.membershipItems.Add(coupon);
            scrollLayout.Add(coupon.Card);
        }

        private void RemoveMembershipItems()
        {
            // Returns when the list is null or empty.
            if (membershipItems?.Any() != true)
            {
                return;
            }
            foreach (MembershipItem navItem in membershipItems)
            {
                // Each item destroys its own card. The list object is cleared rather than
                // replaced, so RefreshBodyArea's null check keeps passing.
                navItem.Destroy();
            }
            membershipItems.Clear();
        }

        private void HandleRedeemCouponResult(DataEventArgs dataEventArgs)
        {
            try
            {
                object result = dataEventArgs.GetMessage()?.GetItem(DataEventKey.Result);
                // A missing or non-bool result is ignored. Any exception raised while reading the
                // message or building the popup is caught below and only logged.
                if (result is bool)
                {
                    bool isSucess = (bool)result;
                    ArtLog.I($"HandleRedeemCouponResult. result = {isSucess}");
                    if (isSucess)
                    {
                        // On success nothing is done here.
                        return;
                    }

                    // fail case
                    result = dataEventArgs.GetMessage().GetItem(DataEventKey.ShowPopup);
                    // On failure a popup is shown only when ShowPopup is true; otherwise the cards
                    // are rebuilt.
                    if (result is bool && (bool)result == true)
                    {
                        // show popup
                        string errCode = (string)dataEventArgs.GetMessage().GetItem(DataEventKey.ErrorCode) ?? string.Empty;
                        // The error code is appended in parentheses; for example, a code "E01"
                        // gives " (E01)", and an empty code adds nothing.
                        string errCodeStr = (string.IsNullOrEmpty(errCode) ? string.Empty : " (" + errCode + ")");

                        string errorMsg = ArtAppTextResources.Resources.TV_SID_COUPON_INVALID_CHECK_TRY_AGAIN;
                        ArtLog.E("errorMsg: " + errorMsg + " , " + errCodeStr);

                        var popup = new Popup(
                            ArtAppTextResources.Resources.TV_SID_BILLING_INVALID,
                            errorMsg + errCodeStr,
                            new List<Popup.PopupButton>() { new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_OK, OnPopupCloseButtonPressed) },
                            0,
                            PopupType.CustomBasic);
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, categoryInfo: null, contentInfo: null, userData: popup), false);
                    }
                    else
                    {
                        this.RefreshBodyArea();
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down events are handled; releases pass through as unhandled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            if (GetRootLayout()?.Visibility == false)
            {
                // ignore if not platform layer visible
                return false;
            }

            string keyName = e.Key.KeyPressedName;
            ArtLog.I($"[{viewInfo.Type}] key pressed : {keyName}");

            // Key value is reversed for RTL.
            if (UIUtil.IsRTL())
            {
                if (keyName == KeyValue.Key.Left)
                {
                    keyName = KeyValue.Key.Right;
                }
                else if (keyName == KeyValue.Key.Right)
                {
                    keyName = KeyValue.Key.Left;
                }
            }

            bool processedKey = false;

            // Back closes this view and consumes the key before any mode-specific handling.
            if (keyName == KeyValue.Key.BackKey)
            {
                RequestDestroyView(true);
                return true;
            }

            if (PanelInfo.IsPortraitMode())
            {
                processedKey = HandleKeyEventForPortraitMode(keyName);
            }
            else
            {
                processedKey = HandleKeyEventForLandscapeMode(keyName);
            }

            // Keys the mode handlers do not consume fall through to the base template's handling.
            if (processedKey)
            {
                return true;
            }

            return base.TemplateKeyEventHandler(source, e);
        }

        /// <summary>
        /// Consumes Left on the first card and Right on the last card, so focus cannot leave either
        /// end of the row. Every other key returns false and is left to the base.
        /// </summary>
        private bool HandleKeyEventForLandscapeMode(string keyName)
        {
            if (keyName == KeyValue.Key.Left)
            {
                if (membershipItems != null && membershipItems.Count > 0
                    && membershipItems[0].Card.HasFocus())
                {
                    return true;
                }
            }
            else if (keyName == KeyValue.Key.Right)
            {
                if (membershipItems != null && membershipItems.Count > 0
                    && membershipItems[membershipItems.Count - 1].Card.HasFocus())
                {
                    return true;
                }
            }

            return false;
        }

        private bool HandleKeyEventForPortraitMode(string keyName)
        {
            if (keyName == KeyValue.Key.Up)
            {
                // With at most one item there is nothing above to move to, so Up goes to the base
                // handler.
                if (membershipItems == null || membershipItems.Count <= 1)
                {
                    return false;
                }

                if (GetFocusedItemInMembershipItemList(out MembershipItem currentFocusedItem, out int index))
                {
                    // Moves focus to the previous card. For example, with three items and focus on
                    // the coupon at index 2, Up goes to index 1; at index 0, or when no card has
                    // focus, the key falls through.
                    if (index > 0)
                    {
                        FocusControl.Instance.SetCurrentFocusView(membershipItems[index - 1].Card);
                        return true;
                    }
                }
            }
            else if (keyName == KeyValue.Key.Left)
            {
                // Left and Right are consumed whenever any card has focus, so in portrait mode
                // focus moves only through Up and the base handling of other keys.
                if (GetFocusedItemInMembershipItemList(out MembershipItem currentFocusedItem, out int index))
                {
                    // Coupon Card is placed in a new line, so left is blocked.
                    return true;
                }
            }
            else if (keyName == KeyValue.Key.Right)
            {
                if (GetFocusedItemInMembershipItemList(out MembershipItem currentFocusedItem, out int index))
                {
                    // Coupon Card is placed in a new line, so right is blocked.
                    return true;
                }
            }

            return false;
        }

        private void OnPopupCloseButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupCloseButtonPressed");
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            // Focus goes back to the root layout of this view once the popup is gone.
            FocusControl.Instance.SetCurrentFocusView(GetRootLayout());
        }

        /// <summary>
        /// Scans the cards in order and reports the first one that has focus together with its
        /// index. When none has focus, it returns false with a null item and index 0.
        /// </summary>
        private bool GetFocusedItemInMembershipItemList(out MembershipItem focusedItem, out int index)
        {
            focusedItem = null;
            index = 0;
            for (int i = 0; i < membershipItems.Count; ++i)
            {
                if (membershipItems[i].Card.HasFocus())
                {
                    ArtLog.I($"Find item index {i}");
                    focusedItem = membershipItems[i];
                    index = i;
                    return true;
                }
            }

            return false;
        }

        private void PlayFirstEnteredTTS(string focusItemTTS)
        {
            // Nothing is spoken when the title is missing or the list is null or empty.
            if (title == null || membershipItems?.Any() != true)
            {
                ArtLog.E("Title is null or There are no membership items.");
                return;
            }

            int cnt = membershipItems.Count;
            // Reads the title, the description (empty when missing), the plan label, the item
            // count with its singular or plural word, and then the focused card's text. For
            // example, three items give "..., 3, <plural word>, <card text>", while one item uses
            // the singular word.
            string currentTTS = title.Text + ", " + (this.description?.Text ?? string.Empty) + ", " + ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN
                + ", " + $"{cnt}, {((cnt > 1) ? ArtAppTextResources.Resources.COM_TV_SID_ITEMS : ArtAppTextResources.Resources.COM_ITEM)}, {focusItemTTS}";
            TTSControl.Instance.Play(currentTTS);
        }
    }
}
