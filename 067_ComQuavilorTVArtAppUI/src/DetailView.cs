/*
 * Builds and runs a detail page on a fixed template. The page has a top area with a cropped image,
 * title text and an optional logo, and a row of buttons supplied by the detail data. Below them
 * sit a description text area, whose more button opens a scrolling popup, and, when the data has
 * any, a horizontal list of related items. Initialize must be called with the data before the page
 * is used: it fills the areas in order and wires events, while Update swaps only the buttons. On
 * focus gain the page picks a saved list position or the current button, speaks a one-time summary
 * and sends a page log. List selections open detail, photo or video views, and focus and click
 * events fill shared KPILog records before sending them.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using ArtAppTextResources;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Base for detail pages: subclasses get the shared layout, focus, speech and logging behaviour
    /// and may override how the description is built and released.
    /// </summary>
    abstract class DetailView : TemplateViewBase
    {
        /// <summary>
        /// Fixed names used as both GroupTag and GroupTitle in the log records: this one for
        /// related items that are Content, the next for RelatedInfo items.
        /// </summary>
        private const string RelatedArtworksGroupTitle = "Related artworks";
        private const string RelatedContentGroupTitle = "Related content";

        protected override string TemplateType
        {
            get
            {
                return "Details1";
            }
        }

        /// <summary>
        /// Not assigned in this class; whatever it holds when a related artwork is selected is
        /// passed to the new detail view.
        /// </summary>
        protected Category RelatedArtworksCategory;

        private ImageBox hat;
        private Layout titleTextLayout;
        private TextBox titleTextBox1;
        private TextBox titleTextBox2;
        private ImageBox titleImageBox;

        /// <summary>
        /// Same list object as detailData.Buttons, not a copy; the buttons are only placed and
        /// hooked here. TemplateFocusGained returns early on an empty list, and the entry speech
        /// reads buttons[0].
        /// </summary>
        private List<ButtonBase> buttons;

        protected Layout descriptionLayout;
        protected TextArea description;
        protected Tooltip moreButtonTooltip;

        private Layout listHLayout;
        /// <summary>
        /// Stays null when the data has no related items. Dispose and TemplateFocusGained check for
        /// null; the grid handlers only run once the list exists.
        /// </summary>
        private DetailListH detailListH;

        private DetailData detailData;

        /// <summary>
        /// Set once the entry speech has played; until then button focus changes are not spoken.
        /// </summary>
        private bool flagFirstEnteredTts = false;
        /// <summary>
        /// Read from the "launchedfromquickinfo" entry of the view's user data; it changes what the
        /// Back key does.
        /// </summary>
        protected bool isLaunchedFromQuickInfoView = false;

        /// <summary>
        /// These two come from the view info through as casts, so either is null when the info
        /// holds another type.
        /// </summary>
        protected Category currentCategory;
        protected Content currentContent;

        /// <summary>
        /// Taken from the view info and consumed by the first focus gain, which sets it to null;
        /// its keys match those saved in OnGridEvent.
        /// </summary>
        private Dictionary<string, string> intialFocusInfo; // (component, group {groupIndex1}), {itemIndex1}

        /// <summary>
        /// -1 means no button chosen yet; SetFocusToCurrentButton turns any out-of-range value into
        /// 0.
        /// </summary>
        protected int currentButtonIndex = -1;

        protected override bool FlagReturnableView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads only the view info; no UI is built until Initialize.
        /// </summary>
        public DetailView(DetailViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            this.currentCategory = info.CategoryInfo as Category;
            this.currentContent = info.ContentInfo as Content;
            this.intialFocusInfo = info.FocusInfo;

            // When the user data is not a string-to-bool dictionary or lacks the key, the flag
            // stays false, since TryGetValue writes false on a miss.
            if (info.UserData is Dictionary<string, bool> stateInfo)
            {
                stateInfo.TryGetValue("launchedfromquickinfo", out this.isLaunchedFromQuickInfoView);
            }
        }

        /// <summary>
        /// Fills the top, button and body areas in that order, lays them out with Template.Update,
        /// and only then attaches the common handlers. The data object is kept and later destroyed
        /// by Dispose.
        /// </summary>
        public void Initialize(DetailData info)
        {
            this.detailData = info;

            this.UpdateTopArea();
            this.UpdateButton();
            this.UpdateBody();

            this.Template.Update();
            this.AddCommonEventHandler();
        }

        /// <summary>
        /// Replaces only the buttons. currentButtonIndex survives, so with two new buttons and
        /// index 1 focus returns to the second button, while with index 3 it falls back to the
        /// first.
        /// </summary>
        public void Update(DetailData info)
        {
            // Removal must come first: RemoveButtonsElement walks this.buttons, which
            // CreateButtonsElement replaces with the new data's list.
            this.RemoveButtonsElement();
            this.detailData = info;
            this.CreateButtonsElement();

            this.Template.Update();

            // Focus is moved only when there is a button to take it.
            if (this.buttons.Count > 0)
            {
                this.SetFocusToCurrentButton();
            }
        }

        public override void Dispose()
        {
            // A second call logs and returns, so released fields are not touched twice.
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            ArtLog.I("" + this.viewInfo.Type + " dispose");

            // Handlers are removed first so no event reaches fields that are being released.
            this.RemoveCommonEventHandler();

            UIUtil.DisposeAndErase(ref this.hat);

            UIUtil.DisposeAndErase(ref this.titleTextBox1);
            UIUtil.DisposeAndErase(ref this.titleTextBox2);
            UIUtil.DisposeAndErase(ref this.titleTextLayout);
            UIUtil.DisposeAndErase(ref this.titleImageBox);

            // Each button is unhooked from OnButtonFocusGained before release; the list object is
            // the one held by detailData, which is destroyed next.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].FocusGained -= OnButtonFocusGained;
                var placeholder = this.buttons[i];
                UIUtil.DisposeAndErase(ref placeholder);
            }

            if (this.detailData != null)
            {
                this.detailData.Destroy();
                this.detailData = null;
            }

            // DestroyDescription is virtual, so a subclass that built a different description
            // releases it there.
            this.DestroyDescription();

            // The list exists only when related items were present at Initialize.
            if (this.detailListH != null)
            {
                this.detailListH.ListEventHandler -= OnGridEvent;
                UIUtil.DisposeAndErase(ref this.detailListH);
            }

            UIUtil.DisposeAndErase(ref this.listHLayout);

            base.Dispose();
        }

        /// <summary>
        /// Returning to this view shows it and always reports it as shown.
        /// </summary>
        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            this.Show();
            return true;
        }

        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            this.Hide();
        }

        protected override void TemplateFocusGained(object sender, System.EventArgs args)
        {
            ArtLog.I("DetailView focus gained");

            // Without buttons there is nothing to focus, and the entry speech would read
            // buttons[0]. The method therefore returns before speech and the page log.
            if (this.buttons.Count == 0)
            {
                ArtLog.E("Button 0 is NULL. Can't Set Focus!");
                return;
            }
            else
            {
                // A saved focus position wins over the button focus. It is used once and then
                // cleared, so the next focus gain falls back to the buttons. If the saved
                // component is not "grid" or the grid was never built, the buttons get focus.
                if (this.intialFocusInfo != null) //Has initial focus info
                {
                    this.intialFocusInfo.TryGetValue("component", out string componentString);

                    if (componentString == "grid" && this.detailListH != null)
                    {
                        this.intialFocusInfo.TryGetValue("groupindex", out string groupIndex);
                        this.intialFocusInfo.TryGetValue("itemindex", out string itemIndex);

                        ArtLog.E("set initial focus to grid. group : " + groupIndex + ", item : " + itemIndex);

                        // The indexes are strings saved by OnGridEvent. A missing key leaves null,
                        // which Convert.ToInt32 turns into 0. For example, groupindex "1" with
                        // itemindex "4" focuses the fifth item of the second group.
                        this.detailListH.SetFocusTo(System.Convert.ToInt32(groupIndex), System.Convert.ToInt32(itemIndex));

                        this.intialFocusInfo = null;

                        FocusControl.Instance.SetCurrentFocusView(this.detailListH);
                    }
                    else
                    {
                        this.intialFocusInfo = null;
                        this.SetFocusToCurrentButton();
                    }
                }
                else
                {
                    this.SetFocusToCurrentButton();
                }
            }

            // Speech and the page log are attempted on every focus gain that gets here;
            // PlayFirstEnteredTts itself speaks only once, while SendDetailKPI sends each time.
            this.PlayFirstEnteredTts();

            SendDetailKPI();
        }

        /// <summary>
        /// Appearance of this view always requests the Show status.
        /// </summary>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.Show;
            return true;
        }

        /// <summary>
        /// The hat image exists only after Initialize; before that the call only logs.
        /// </summary>
        protected void SetHatResourceUrl(string resourceUrl)
        {
            ArtLog.E("Set Hat ResourceUrl => " + resourceUrl);
            if (hat != null)
            {
                hat.ResourceUrl = resourceUrl;
                hat.UpdateLayout();
            }
        }

        /// <summary>
        /// The logo box is created only when the data had a non-empty logo URL, so without one this
        /// call changes nothing.
        /// </summary>
        protected void SetTopResourceUrl(string resourceUrl)
        {
            ArtLog.E("Set Top ResourceUrl => " + resourceUrl);
            if (titleImageBox != null)
            {
                titleImageBox.ResourceUrl = resourceUrl;
                hat.UpdateLayout();
            }
        }

        private void UpdateTopArea()
        {
            this.UpdateHat();
            this.UpdateTop();
        }

        private void UpdateHat()
        {
            // The hat uses the main image, cropped to fill 74 by 42 units.
            this.hat = new ImageBox
            {
                Name = "Hat",
                ResourceUrl = this.detailData.MainImageUrl,
                ScaleType = ImageBox.ScaleTypes.CenterCrop,
                UnitSize = new UnitSize(74, 42)
            };

            // The area settings are applied only when the template returns a layout; AddItem runs
            // either way.
            Layout layout = this.Template.GetAreaLayout(DetailView.HatName);
            if (layout != null)
            {
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
                layout.LayoutParam.Align = Aligns.Middle;
            }
            this.Template.AddItem(DetailView.HatName, this.hat);
        }

        private void UpdateTop()
        {
            // The Top area is left-aligned with 10 units of top padding and a 1-unit gap between
            // the text block and the logo, which are both added to it.
            Layout layout = this.Template.GetAreaLayout(DetailView.TopName);
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.Left;
                layout.LayoutParam.Padding.Top = 10;
                layout.LayoutParam.ItemGap = 1;
            }

            this.CreateTopElement();
        }

        private void UpdateButton()
        {
            // The Buttons area is left-aligned with 3 units of top padding and a 1-unit gap
            // between buttons.
            Layout layout = this.Template.GetAreaLayout(DetailView.ButtonsName);
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.Left;
                layout.LayoutParam.Padding.Top = 3;
                layout.LayoutParam.ItemGap = 1;
            }

            this.CreateButtonsElement();
        }

        private void UpdateBody()
        {
            // The Body area stacks the description and then the related list with no gap, widened
            // to the full UI area.
            Layout layout = this.Template.GetAreaLayout(DetailView.BodyName);
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.Left;
                layout.LayoutParam.ItemGap = 0;
                layout.LayoutParam.ExpandWidthToUIArea = true;
            }

            this.CreateBodyElement();
        }

        //Create Element START
        private void CreateTopElement()
        {
            // The text block is 17 units tall, the sum of the 11-unit title and the 6-unit
            // subtitle. Either line is left out when its text is null or empty.
            ArtLog.E("Main title : " + this.detailData.MainTitle);

            titleTextLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSizeHeight = 17
            };

            titleTextLayout.LayoutParam.ItemGap = 0;
            titleTextLayout.LayoutParam.Align = Aligns.Left;
            titleTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            Template.AddItem(DetailView.TopName, titleTextLayout);

            //Title
            if (!string.IsNullOrEmpty(detailData.MainTitle))
            {
                this.titleTextBox1 = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = detailData.MainTitle,
                    UnitSizeHeight = 11,
                    PointSize = Constant.T60,
                    TextWeight = "QuavilorOneUI_600",
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = Text.Overflow.FixedEllipsis
                };

                titleTextBox1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
                titleTextBox1.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                titleTextLayout.Add(this.titleTextBox1);
            }

            ArtLog.E("Subtitle : " + detailData.SubTitle);
            //Sub Title
            if (!string.IsNullOrEmpty(detailData.SubTitle))
            {
                this.titleTextBox2 = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = detailData.SubTitle,
                    UnitSizeHeight = 6,
                    PointSize = Constant.T28,
                    TextWeight = "QuavilorOneUI_400",
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Top,
                    OverflowOption = Text.Overflow.EndEllipsis
                };

                titleTextBox2.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                titleTextBox2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
                titleTextLayout.Add(this.titleTextBox2);
            }

            ArtLog.E("top resource url = " + this.detailData.LogoImageUrl);

            // The logo is added to the Top area after the text block, and only for a non-empty
            // URL. Its 23 by 13 unit box is cropped to fill.
            if (!string.IsNullOrEmpty(this.detailData.LogoImageUrl))
            {
                ArtLog.I("logo is added!");
                //titleImageBox
                this.titleImageBox = new ImageBox
                {
                    UnitSize = new UnitSize(23, 13),
                    ResourceUrl = detailData.LogoImageUrl,
                    ScaleType = ImageBox.ScaleTypes.CenterCrop
                };

                Template.AddItem(DetailView.TopName, titleImageBox);
            }

        }
        //Create Element END

        //Create Buttons START
        private void CreateButtonsElement()
        {
            // The buttons come from the data as already built; here they are only placed in list
            // order and hooked for focus tracking.
            this.buttons = detailData.Buttons;

            for (int i = 0; i < buttons.Count; i++)
            {
                Template.AddItem(ButtonsName, this.buttons[i]);
                this.buttons[i].FocusGained += OnButtonFocusGained;
            }
        }

        /// <summary>
        /// Mirror of CreateButtonsElement: the buttons are taken out of the area and unhooked, but
        /// not released.
        /// </summary>
        private void RemoveButtonsElement()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                Template.RemoveItem(ButtonsName, this.buttons[i]);
                this.buttons[i].FocusGained -= OnButtonFocusGained;
            }
        }

        /// <summary>
        /// Tracks which button has focus and stores its position for the button-click log. The
        /// button text is spoken only after the entry speech, since that speech already ends with
        /// the first button.
        /// </summary>
        private void OnButtonFocusGained(object sender, System.EventArgs e)
        {
            ButtonBase button = sender as ButtonBase;

            if (button != null)
            {
                // Matches by reference. A sender not in the list gives -1, which
                // SendButtonClickKPI stores as "0/N" and SetFocusToCurrentButton later treats as
                // 0.
                currentButtonIndex = this.buttons.FindIndex(x => x == button);

                ArtLog.I(string.Format("focus gained button index = {0}", currentButtonIndex));

                SendButtonClickKPI(currentButtonIndex);
            }

            if (this.flagFirstEnteredTts == false)
            {
                return;
            }

            // The button's ToString() result is the spoken text.
            TTSControl.Instance.Play(sender.ToString(), false);
        }

        /// <summary>
        /// Clamps before indexing: with 3 buttons, -1 or 3 become 0 while 2 stays 2. Callers check
        /// Count first, because the clamp yields 0 even for an empty list.
        /// </summary>
        private void SetFocusToCurrentButton()
        {
            currentButtonIndex = (currentButtonIndex < 0 || currentButtonIndex > this.buttons.Count - 1) ? 0 : currentButtonIndex;
            ArtLog.I(string.Format("Set focus to [{0}] button", currentButtonIndex));
            FocusControl.Instance.SetCurrentFocusView(this.buttons[currentButtonIndex]);
        }
        //Create Buttons END

        // Create Body Element START
        private void CreateBodyElement()
        {
            // The related list is built only when RelatedItems has entries; otherwise detailListH
            // and listHLayout stay null.
            this.CreateDescription();

            if (this.detailData.RelatedItems.Any())
            {
                this.CreateListHArea();
            }
        }

        /// <summary>
        /// Virtual so subclasses can build their own description. DestroyDescription is its
        /// counterpart and must release whatever this creates.
        /// </summary>
        public virtual void CreateDescription()
        {
            this.descriptionLayout = new Layout(LayoutTypes.LinearVertical)
            {
                LayoutParam =
                {
                    Align = Aligns.Left,
                    WidthResizePolicy = ResizePolicyTypes.FillParent,
                    HeightResizePolicy = ResizePolicyTypes.WrapContent,
                    Weight = 1,
                    Padding = { Bottom = 3 },
                    ItemGap = 0,
                    Rearrange = RearrangeRules.UnbalanceMaximaFirst,
                    MarginAreaPolicy = MarginAreaPolicy.NonOverlapMajor
                }
            };
            // The layout is added to Body and laid out before the text area is placed in it.
            this.Template.AddItem(DetailView.BodyName, this.descriptionLayout);
            this.descriptionLayout.UpdateLayout();

            // Tooltip for the text area's more button, attached further down when that button
            // exists.
            this.moreButtonTooltip = new Tooltip("C_TooltipSingleLine_01", Resources.COM_TV_SID_MORE_KR_VIEW);

            this.description = new TextArea("C_TextArea_01")
            {
                Name = "Detail_Description",
                Text = detailData.Description,
                ButtonIconResourceUrl = UIUtil.GetCommonResourcePath("i_icon_function_more", ResourceUtility.ResourceSizes.FHD)
            };
            description.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            description.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;

            // The text element uses 28-point text, 2 units of top and bottom padding and an end
            // ellipsis. GetVisibleDescriptionText builds its measuring label with the same size
            // and padding, so the two must be changed together.
            TextBox textElement = description.GetTextElement();
            if (textElement != null)
            {
                textElement.PointSize = Constant.T28;
                textElement.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                textElement.TextWeight = "QuavilorOneUI_400";
                textElement.HorizontalAlign = HorizontalAlignment.Begin;
                textElement.VerticalAlign = VerticalAlignment.Top;
                textElement.OverflowOption = Text.Overflow.EndEllipsis;
                textElement.UnitPadding = new Extents(0, 0, 2, 2);
            }

            // The text area's "Button" element is the more button. When present it gets the
            // tooltip, speech on focus and a watch on its Focusable property.
            ButtonBasicIcon moreButton = description.GetElement("Button") as ButtonBasicIcon;
            if (moreButton != null)
            {
                moreButton.AttachTooltip(this.moreButtonTooltip, Tooltip.ArrowImagePosition.Bottom);
                moreButton.FocusGained += OnDescriptionButtonFocusGained;
                moreButton.PropertyChanged += OnDescriptionButtonPropertyChanged;
                moreButton.SendKeyInsteadExecute = true;
                moreButton.PointingBehavior = PointingBehaviorMode.Passing;
            }

            // Key presses on the more button reach DescriptionButtonKeyEventHandler through this
            // event; Return there opens the full-text popup.
            this.description.ButtonKeyEvent += DescriptionButtonKeyEventHandler;

            this.descriptionLayout.Add(this.description);
        }

        /// <summary>
        /// Unhooks the text area and its more button in the reverse of CreateDescription, then
        /// releases the text area, the tooltip and the layout. The tooltip and layout are released
        /// even when no text area was made.
        /// </summary>
        public virtual void DestroyDescription()
        {
            if (this.description != null)
            {
                this.description.ButtonKeyEvent -= DescriptionButtonKeyEventHandler;

                ButtonBasicIcon moreButton = this.description.GetElement("Button") as ButtonBasicIcon;
                if (moreButton != null)
                {
                    moreButton.DettachTooltip(this.moreButtonTooltip);
                    moreButton.FocusGained -= OnDescriptionButtonFocusGained;
                    moreButton.PropertyChanged -= OnDescriptionButtonPropertyChanged;
                }

                UIUtil.DisposeAndErase(ref this.description);
            }

            UIUtil.DisposeAndErase(ref this.moreButtonTooltip);

            UIUtil.DisposeAndErase(ref this.descriptionLayout);
        }

        protected void DescriptionButtonKeyEventHandler(object sender, View.KeyEventArgs e)
        {
            ArtLog.I(string.Format("Key state : {0} / name : {1}", e.Key.State, e.Key.KeyPressedName));

            // Reacts only to key-down of Return; key-up and other keys are ignored.
            if (e.Key.State != Key.StateType.Down)
            {
                return;
            }

            if (e.Key.KeyPressedName == "Return")
            {
                string title = Resources.TV_SID_MORE_INFORMATION;
                List<Popup.PopupButton> buttons = new List<Popup.PopupButton>();
                buttons.Add(new Popup.PopupButton(Resources.COM_TV_SID_OK, new Popup.PopupButton.PopupButtonSelectHandler(OnPopupOKButtonPressed)));

                // The popup shows the whole description in a 109 by 65 unit scroll area with a
                // single OK button. Both OK and the popup's exit handler close it through
                // ExitDescriptionPopup.
                Popup popup = new Popup(title, null, buttons, 0, PopupType.CustomScroll);
                popup.CustomAreaData = new Popup.CustomArea
                {
                    CustomSize = new UnitSize(109,65),
                    LongScript = detailData.Description
                };
                popup.ExitHandler = this.PopupExitHandler;
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);
            }
        }

        private void PopupExitHandler(object sender, System.EventArgs e)
        {
            this.ExitDescriptionPopup();
        }

        private void OnPopupOKButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupOKButtonPressed");
            this.ExitDescriptionPopup();
        }

        /// <summary>
        /// Closes the popup view and puts focus back on the more button if it can still take focus,
        /// otherwise on the first button. With neither, focus is left as it is.
        /// </summary>
        private void ExitDescriptionPopup()
        {
            ArtLog.I("Exit description popup");

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);

            ButtonBasicIcon moreButton = this.description.GetElement("Button") as ButtonBasicIcon;
            if (moreButton != null && moreButton.Focusable)
            {
                FocusControl.Instance.SetCurrentFocusView(moreButton);
            }
            else if (this.buttons.Count > 0)
            {
                FocusControl.Instance.SetCurrentFocusView(this.buttons[0]);
            }
        }

        protected void OnDescriptionButtonFocusGained(object sender, System.EventArgs e)
        {
            // Speaks the more button's label and the button resource text on every focus gain,
            // regardless of the entry speech flag.
            string resultString = Resources.COM_TV_SID_MORE_KR_VIEW + ", " + Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON;
            TTSControl.Instance.Play(resultString, false);
        }

        protected void OnDescriptionButtonPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If the more button becomes unfocusable while it holds focus, focus moves to the
            // first button so it does not stay on a control that can no longer take it.
            if (e.PropertyName == "Focusable")
            {
                Component button = sender as Component;
                if (button != null && button.HasFocus() && button.Focusable == false)
                {
                    ArtLog.E("TextArea MoreButton Focusable is changed to false !!! Set focus to first button");
                    if (this.buttons.Count > 0)
                    {
                        FocusControl.Instance.SetCurrentFocusView(this.buttons[0]);
                    }
                }
            }
        }
        //Create Body Element END

        protected override bool TemplateKeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only key-down is handled; key-up is reported as not handled.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            // A hidden root layout leaves keys unhandled. A null root layout passes this check,
            // because null compared with false is false.
            if (GetRootLayout()?.Visibility == false)
            {
                return false;
            }

            ArtLog.I(string.Format("[{0}] key pressed : {1}", this.viewInfo.Type, e.Key.KeyPressedName));

            // Back is special only when this page came from the quick info view. Every other key,
            // and Back otherwise, goes to the base handler.
            if (e.Key.KeyPressedName == "XF86Back" && isLaunchedFromQuickInfoView)
            {
                ArtLog.E("LaunchedFromQuickInfoView");

                RequestFullScreen fullScreenInfo = ContentControl.Instance.GetFullScreenInfo();
                // With a pending full-screen request that holds content, this page is destroyed
                // and three records are sent: full-screen entry, content play and app exit. The
                // first two use the previous page of the new top view.
                if (fullScreenInfo != null && fullScreenInfo.Content != null)
                {
                    RequestDestroyView(true);

                    ViewInfo logicalTopViewInfo = ViewControl.Instance.GetTopLogicalViewInfo();

                    ArtLog.E("Previous page = " + logicalTopViewInfo?.PreviousPage + " // " + this.viewInfo.PreviousPage);

                    //EV001.FULLSCREEN_IN
                    KPILog.Instance.EV001_FULLSCREEN_IN.PreviousPage = logicalTopViewInfo?.PreviousPage;
                    KPILog.Instance.EV001_FULLSCREEN_IN.ContentId = fullScreenInfo.Content.ContentID;
                    KPILog.Instance.EV001_FULLSCREEN_IN.ContentType = KPILogUtil.GetContentType(fullScreenInfo.Content);
                    KPILog.Instance.EV001_FULLSCREEN_IN.SendKPILog(KPILogUtil.GetKPIServiceType());

                    //EV902.CONTENT_PLAY
                    KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage = logicalTopViewInfo?.PreviousPage;
                    KPILog.Instance.EV902_CONTENT_PLAY.StartFullScreenPlay(fullScreenInfo);

                    //004.ARTSTOREAPP_OUT
                    KPILog.Instance.EV004_Artstoreapp_OUT.PreviousPage = this.viewInfo.PreviousPage;
                    KPILog.Instance.EV004_Artstoreapp_OUT.SendKPILog();
                }
                else
                {
                    // Without such a request, a full-screen request for this page's own category
                    // and content is built with a "resume" flag and sent to ContentControl. A
                    // loading view is then shown and focus is cleared.
                    Dictionary<string, string> requesterInfo = new Dictionary<string, string>
                    {
                        { "resume", "true" },
                    };

                    fullScreenInfo = new RequestFullScreen(this.currentCategory, this.currentContent, FullScreenRequester.Other, RequestFullScreenType.FullScreen, this.currentContent.ImagePath, requesterInfo, -1);

                    UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, fullScreenInfo), typeof(ContentControl), false);

                    //create loading progress view
                    ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo
                    {
                        LoadingType = LoadingTypes.Loading
                    }), false);

                    FocusControl.Instance.ClearFocus();
                }

                // Back is consumed in both cases.
                return true;
            }

            return base.TemplateKeyEventHandler(source, e);
        }

        // List H Area START
        private void CreateListHArea()
        {
            // The fixed 45-unit container is added to Body first; then the list is filled from
            // RelatedItems and placed in it.
            this.CreateListHLayout();
            this.CreateListH();
        }

        private void CreateListHLayout()
        {
            this.listHLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSizeHeight = 45,
                LayoutParam =
                {
                    Align = Aligns.Middle,
                    WidthResizePolicy = ResizePolicyTypes.FillParent,
                    HeightResizePolicy = ResizePolicyTypes.Fixed,
                    MarginAreaPolicy = MarginAreaPolicy.NonOverlapMajor
                },
                ThemeBackgroundColorChip = "CC_Basic220",
            };

            this.Template.AddItem(DetailView.BodyName, this.listHLayout);
        }

        private void CreateListH()
        {
            this.detailListH = new DetailListH();
            this.detailListH.SetData(this.detailData.RelatedItems);
            // List events come to OnGridEvent; Dispose removes this handler.
            this.detailListH.ListEventHandler += OnGridEvent;
            this.listHLayout.Add(this.detailListH);
        }

        private void OnGridEvent(object sender, ComponentEventArgs args)
        {
            // Selection saves the list position in viewInfo.FocusInfo, under the keys
            // TemplateFocusGained reads, and opens the item according to its type. Focus moves and
            // the first focus into the list drive speech and the impression logs.
            ArtLog.I(string.Format("Event type : {0} , Item data : {1} , Group index : {2} , Item index : {3}", args.EventType, args.ItemData, args.CurrentGroupIndex, args.CurrentItemIndex));

            switch (args.EventType)
            {
                case CompEventType.CompSelected:
                    {
                        Dictionary<string, string> focusInfo = new Dictionary<string, string>
                                {
                                    { "component", "grid" },
                                    { "groupindex", args.CurrentGroupIndex.ToString() },
                                    { "itemindex", args.CurrentItemIndex.ToString() }
                                };
                        viewInfo.FocusInfo = focusInfo;

                        Content content = args.ItemData as Content;

                        if (content != null)
                        {
                            ArtLog.I("Clicked content id : " + content.ContentID);

                            // This overload only sets the current page and group position on the
                            // shared click record. LaunchArtContent then sets the rest and sends
                            // it, so this call must come first.
                            SendContentClickKPI(args);

                            this.LaunchArtContent(content);
                        }
                        else if (args.ItemData is RelatedInfo relatedContent)
                        {
                            ArtLog.I("Clicked content id : " + relatedContent.ID);

                            // Same two-step pattern: position fields here, with the send done
                            // inside LaunchArtContent for photos and videos.
                            SendEntityClickKPI(args);

                            this.LaunchArtContent(relatedContent);
                        }

                        break;
                    }
                case CompEventType.CompFocusMoved:
                case CompEventType.CompFocusGained:
                    {
                        this.PlayFocusMovedToGridTts(args);

                        // Each impression sender checks the item type itself, so for one item only
                        // the matching record is sent, plus the group record when the group
                        // changes.
                        SendGroupImpressionKPI(args);
                        SendContentImpressionKPI(args);
                        SendEntityImpressionKPI(args);
                        break;
                    }
            }
        }

        private void LaunchArtContent(Content content)
        {
            // Sends the click with the fixed related-artworks group and ContentDetail as the
            // action, tags this view's group, and then asks for a content detail view of the
            // chosen item under RelatedArtworksCategory.
            string strRelType = KPILogUtil.GetRelType(content.ContentType);
            ArtLog.I(string.Format("Clicked content type({0}) , id({1}), relType({2})", content.ContentType, content.ContentID, strRelType));

            SendContentClickKPI(RelatedArtworksGroupTitle, content.ContentID, ViewTypes.ContentDetail.ToString());

            viewInfo.GroupTag = RelatedArtworksGroupTitle;

            //launch artwork detail
            this.RequestCreateView(new DetailViewInfo(ViewTypes.ContentDetail, this.RelatedArtworksCategory, content, null));
        }

        private void LaunchArtContent(RelatedInfo content)
        {
            // Only the exact string "video" maps to Video; every other value, including null, is
            // handled as a photo.
            ContentDefine.ContentType contentType = content.Type == "video" ? ContentDefine.ContentType.Video : ContentDefine.ContentType.Photo;
            ArtLog.I(string.Format("Clicked content type : {0} , id : {1}", contentType, content.ID));

            string actionInfo = string.Empty;

            switch (contentType)
            {
                case ContentDefine.ContentType.Photo:
                    // Photos need the network. When offline, a network error popup is shown, and
                    // no view is opened and no click record is sent.
                    if (DataAPI.IsNetworkConnected() == false)
                    {
                        ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new NetworkErrorPopup(false, NetworkErrorPopup.NetworkErrorType.None)), false);
                        break;
                    }
                    this.RequestCreateView(new FullScreenPhotoViewInfo(ViewTypes.FullScreenPhoto, null, null, content.Url));
                    actionInfo = "PlayPhoto";
                    SendEntityClickKPI(RelatedContentGroupTitle, content.Name, actionInfo, KPILogUtil.ContentType.Photo);
                    break;
                case ContentDefine.ContentType.Video:
                    // Videos start playback directly, with no network check here, and then the
                    // click record is sent.
                    VideoControl.Instance.Play(content.Url);
                    actionInfo = "PlayVideo";
                    SendEntityClickKPI(RelatedContentGroupTitle, content.Name, actionInfo, KPILogUtil.ContentType.Video);
                    break;
                default:
                    ArtLog.E("Not RelatedInfo");
                    break;
            }
        }
        // List H Area END

        // Tts START
        private void PlayFirstEnteredTts()
        {
            // Runs once per view. It joins the view label, title, subtitle, the description text
            // that fits on screen and the first button with commas, then sets the flag that stops
            // repeats and enables per-button speech.
            if (this.flagFirstEnteredTts)
                return;

            // A null title or subtitle adds empty text, so a missing subtitle leaves two commas
            // side by side.
            string resultString = Resources.TV_SID_FRAME_VIEW_DETAILS + ", " +
                this.detailData.MainTitle + ", " + this.detailData.SubTitle + ", " +
                GetVisibleDescriptionText() + ", " +
                buttons[0].ToString();

            TTSControl.Instance.Play(resultString, false);
            this.flagFirstEnteredTts = true;
        }

        /// <summary>
        /// Speaks only what fits. An off-screen multi-line label is sized like the text element,
        /// with units turned into pixels, the same point size and the 2-unit padding. TextPageUtil
        /// splits the description for that size and page 1 is returned. The result is empty when
        /// there is no text element.
        /// </summary>
        private string GetVisibleDescriptionText()
        {
            TextBox textElement = this.description.GetTextElement();
            if (textElement == null)
            {
                ArtLog.E("textElement is null");
                return string.Empty;
            }

            TextLabel label = new TextLabel()
            {
                Size = new Size(DisplayMetrics.Instance.UnitToPixel(textElement.UnitSizeWidth), DisplayMetrics.Instance.UnitToPixel(textElement.UnitSizeHeight), 0f),
                Position2D = new Position2D(0, 0),
                PointSize = Constant.T28,
                MultiLine = true,
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Top,
                VerticalLineAlignment = Tizen.NUI.VerticalLineAlignment.Center,
                Padding = new Extents(0, 0, (ushort)DisplayMetrics.Instance.UnitToPixel(2), (ushort)DisplayMetrics.Instance.UnitToPixel(2)),
                FontFamily = "QuavilorOneUI_600"
            };

            string version;
            // A 6-unit minimum line size is applied only when the platform version can be read and
            // is not "5.5".
            if (SystemInfoUtil.GetPlatformVersion(out version) && version != "5.5")
            {
                label.MinLineSize = DisplayMetrics.Instance.UnitToPixel(6);
            }

            TextPageUtil textUtil = new TextPageUtil();
            textUtil.SetText(label, detailData.Description);

            string result = textUtil.GetText(1);
            ArtLog.I("visible text = " + result);

            textUtil.Dispose();

            return result;
        }

        private void PlayFocusMovedToGridTts(ComponentEventArgs args)
        {
            string resultString = string.Empty;

            //only process ongoing group, content tts
            if (args.EventType == CompEventType.CompFocusGained || args.CurrentGroupIndex != args.PreviousGroupIndex)
            {
                DetailListHBridge bridge = this.detailListH.GetBridge() as DetailListHBridge;
                if (bridge != null)
                {
                    resultString = bridge.GetGroupTitle(args.CurrentGroupIndex);

                    int itemCount = bridge.GetItemCount(args.CurrentGroupIndex);
                    resultString += string.Format(", {0}, ", itemCount);

                    resultString += itemCount > 1 ? Resources.COM_TV_SID_ITEMS : Resources.COM_ITEM;
                }
            }

            // After the heading, Content items add the artist and title, and RelatedInfo items add
            // their name.
            Content content = args.ItemData as Content;
            if (content != null)
            {
                ArtLog.I(string.Format("Content title : {0} , type : {1}", content.Title, content.ContentType));

                resultString = resultString + ", " + content.ArtistName + ", " + content.Title;
            }
            else if (args.ItemData is RelatedInfo relatedContent)
            {
                ArtLog.I("RelatedContent Name : " + relatedContent.Name + " , type : " + relatedContent.Type);
                resultString = resultString + ", " + relatedContent.Name;
            }

            TTSControl.Instance.Play(resultString, false);
        }
        // Tts END

        // KPI START
        private void SendDetailKPI()
        {
            // Sent on each focus gain of the page. Id is the content ID for content details and
            // the category ID for partner and limited-exhibition details. For any other type, Id
            // keeps whatever the shared record already holds.
            KPILog.Instance.PG004_DETAIL_PAGE.PgCat = this.detailData.Type.ToString();
            KPILog.Instance.PG004_DETAIL_PAGE.PreviousPage = this.viewInfo.PreviousPage;

            if (this.detailData.Type == DetailData.DetailType.Content)
            {
                KPILog.Instance.PG004_DETAIL_PAGE.Id = this.currentContent?.ContentID;
            }
            else if (this.detailData.Type == DetailData.DetailType.Partner || this.detailData.Type == DetailData.DetailType.LimitedExhibition)
            {
                KPILog.Instance.PG004_DETAIL_PAGE.Id = this.currentCategory?.CategoryID;
            }

            KPILog.Instance.PG004_DETAIL_PAGE.SendKPILog(KPIServiceType.Exposure);
        }

        private void SendContentImpressionKPI(ComponentEventArgs args)
        {
            // Content items only. GroupPos is 1-based over RelatedItems.Count: group index 0 with
            // 2 related items gives "1/2".
            Content content = args.ItemData as Content;
            if (content != null)
            {
                KPILog.Instance.EV900_CONTENT_IMPRESSION.PreviousPage = this.viewInfo.PreviousPage;

                KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTag = RelatedArtworksGroupTitle;
                KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTitle = RelatedArtworksGroupTitle;
                KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupPos = string.Format("{0}/{1}", args.CurrentGroupIndex + 1, this.detailData.RelatedItems.Count);
                KPILog.Instance.EV900_CONTENT_IMPRESSION.SourceContentId = this.currentContent?.ContentID;
                KPILog.Instance.EV900_CONTENT_IMPRESSION.EntityId = content.ContentID;
                KPILog.Instance.EV900_CONTENT_IMPRESSION.SendKPILog();
            }
        }

        private void SendContentClickKPI(string groupTitle, string entityId, string actionInfo)
        {
            // Completes and sends the click record, whose page and position may already have been
            // set by the ComponentEventArgs overload. ArtNum is the current category's content
            // count.
            KPILog.Instance.EV901_CONTENT_CLICK.PreviousPage = this.viewInfo.PreviousPage;

            KPILog.Instance.EV901_CONTENT_CLICK.GroupTag = groupTitle;
            KPILog.Instance.EV901_CONTENT_CLICK.GroupTitle = groupTitle;
            KPILog.Instance.EV901_CONTENT_CLICK.SourceContentId = this.currentContent?.ContentID;
            KPILog.Instance.EV901_CONTENT_CLICK.EntityId = entityId;
            KPILog.Instance.EV901_CONTENT_CLICK.ActionInfo = actionInfo;
            KPILog.Instance.EV901_CONTENT_CLICK.ArtNum = this.currentCategory.NumOfContent;
            KPILog.Instance.EV901_CONTENT_CLICK.SendKPILog();
        }

        private void SendContentClickKPI(ComponentEventArgs args)
        {
            // Sets two fields only and sends nothing; the string overload sends the record.
            KPILog.Instance.EV901_CONTENT_CLICK.CurrentPage = KPILogUtil.GetCurrentPage();
            KPILog.Instance.EV901_CONTENT_CLICK.GroupPos = string.Format("{0}/{1}", args.CurrentGroupIndex + 1, this.detailData.RelatedItems.Count);
        }

        private void SendGroupImpressionKPI(ComponentEventArgs args)
        {
            // Runs only on the first focus into the list or when the group changes. The title
            // follows the item type and stays empty for any other type.
            if (args.EventType == CompEventType.CompFocusGained || args.CurrentGroupIndex != args.PreviousGroupIndex)
            {
                string groupTitle = string.Empty;

                if (args.ItemData is Content)
                {
                    groupTitle = RelatedArtworksGroupTitle;
                }
                else if (args.ItemData is RelatedInfo)
                {
                    groupTitle = RelatedContentGroupTitle;
                }

                KPILog.Instance.EV903_GROUP_IMPRESSION.PreviousPage = this.viewInfo.PreviousPage;

                KPILog.Instance.EV903_GROUP_IMPRESSION.GroupTag = groupTitle;
                KPILog.Instance.EV903_GROUP_IMPRESSION.GroupTitle = groupTitle;
                KPILog.Instance.EV903_GROUP_IMPRESSION.GroupPos = string.Format("{0}/{1}", args.CurrentGroupIndex + 1, this.detailData.RelatedItems.Count);
                KPILog.Instance.EV903_GROUP_IMPRESSION.SendKPILog();
            }
        }

        protected void SendButtonClickKPI(string entityId, string buttonTitle, string buttonAction)
        {
            // ButtonPos is not set here; it keeps the value stored by the int overload at the last
            // button focus.
            KPILog.Instance.EV904_BUTTON_CLICK.PreviousPage = this.viewInfo.PreviousPage;

            KPILog.Instance.EV904_BUTTON_CLICK.EntityId = entityId;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonTitle = buttonTitle;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonAction = buttonAction;
            KPILog.Instance.EV904_BUTTON_CLICK.SendKPILog();
        }

        protected void SendButtonClickKPI(int buttonPos)
        {
            // Stores a 1-based position and sends nothing: the second of 3 buttons gives "2/3".
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonPos = string.Format("{0}/{1}", buttonPos + 1, buttons.Count);
        }

        private void SendEntityImpressionKPI(ComponentEventArgs args)
        {
            // RelatedInfo items only, using the same group position format as content impressions.
            RelatedInfo relatedInfo = args.ItemData as RelatedInfo;
            if (relatedInfo != null)
            {
                KPILog.Instance.EV905_ENTITY_IMPRESSION.PreviousPage = this.viewInfo.PreviousPage;

                KPILog.Instance.EV905_ENTITY_IMPRESSION.GroupTag = RelatedContentGroupTitle;
                KPILog.Instance.EV905_ENTITY_IMPRESSION.GroupTitle = RelatedContentGroupTitle;
                KPILog.Instance.EV905_ENTITY_IMPRESSION.GroupPos = string.Format("{0}/{1}", args.CurrentGroupIndex + 1, this.detailData.RelatedItems.Count);
                KPILog.Instance.EV905_ENTITY_IMPRESSION.EntityTitle = relatedInfo.Name;
                KPILog.Instance.EV905_ENTITY_IMPRESSION.SendKPILog();
            }
        }

        private void SendEntityClickKPI(string groupTitle, string entityTitle, string actionInfo, KPILogUtil.ContentType  contentType)
        {
            // Sends the entity-click record. On a list selection, CurrentPage and GroupPos were
            // set beforehand by the ComponentEventArgs overload.
            KPILog.Instance.EV906_ENTITY_CLICK.PreviousPage = this.viewInfo.PreviousPage;

            KPILog.Instance.EV906_ENTITY_CLICK.GroupTag = groupTitle;
            KPILog.Instance.EV906_ENTITY_CLICK.GroupTitle = groupTitle;
            KPILog.Instance.EV906_ENTITY_CLICK.ActionInfo = actionInfo;
            KPILog.Instance.EV906_ENTITY_CLICK.EntityTitle = entityTitle;
            KPILog.Instance.EV906_ENTITY_CLICK.ContentType = contentType;
            KPILog.Instance.EV906_ENTITY_CLICK.SendKPILog();
        }

        private void SendEntityClickKPI(ComponentEventArgs args)
        {
            // Sets two fields only; the four-argument overload sends the record.
            KPILog.Instance.EV906_ENTITY_CLICK.CurrentPage = KPILogUtil.GetCurrentPage();
            KPILog.Instance.EV906_ENTITY_CLICK.GroupPos = string.Format("{0}/{1}", args.CurrentGroupIndex + 1, this.detailData.RelatedItems.Count);
        }
        // KPI END
    }
}
