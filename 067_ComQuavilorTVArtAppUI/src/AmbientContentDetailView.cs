/*
 * Shows a detail page for one ambient content item: a header row with its large thumbnail, title
 * and artist, a row of action buttons, and a non-focusable description that scrolls.
 * ThrowIfViewInfoIsInvalid stores the category and content that every builder reads, and rejects a
 * view info whose content is missing, unsupported or lacks any of its five text fields. Show moves
 * key focus to the remembered button, fades the root in and speaks one combined summary.
 * Data-update events rebuild the buttons through RemoveButtons and CreateButtons while keeping the
 * focused index. Back or a secondary mouse press closes the view and, when it was opened from
 * quick info, sends full-screen KPI logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal sealed class AmbientContentDetailView : ViewBase
    {
        /// <summary>
        /// Header row (1-1): it holds the thumbnail column 1-1-1 and the text column 1-1-2, which
        /// holds the title and artist name.
        /// </summary>
        private Layout layout_1_1;
        private Layout layout_1_1_1;
        private ImageBox thumbnail;
        private Layout layout_1_1_2;
        private TextBox title;
        private TextBox artistName;
        private Layout layout_1_2;
        /// <summary>
        /// Rebuilt as a whole by UpdateButtons. It is null between RemoveButtons and CreateButtons,
        /// and SetFocusToButton treats null as having no buttons.
        /// </summary>
        private List<ButtonBase> buttons;
        /// <summary>
        /// Bottom column (1-3): it holds the divider and the description text area that Up and Down
        /// scroll.
        /// </summary>
        private Layout layout_1_3;
        private Divider divider;
        private TextArea description;

        private Category category;
        private Content content;
        /// <summary>
        /// Stays true until the first Show finishes. Until then OnButtonFocusGained does not speak,
        /// so the combined summary in Show is not talked over by a single button label.
        /// </summary>
        private bool isFirstEntered = true;
        /// <summary>
        /// Index in buttons of the last focused button. -1 means none yet; SetFocusToButton clamps
        /// any out-of-range value to 0.
        /// </summary>
        private int focusedButtonIndex = -1;
        private Animation appearAnimation;

        /// <summary>
        /// Read once from the view info's user data under the key "launchedfromquickinfo". It
        /// decides whether closing the view also sends the full-screen KPI logs.
        /// </summary>
        private bool isLaunchedFromQuickInfoView;

        protected override bool FlagReturnableView
        {
            get { return true; }
        }

        public AmbientContentDetailView(AmbientContentDetailViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            // These builders add to rootLayout and read content, so both must already be set when
            // the constructor body runs. The call order stacks the header, the buttons and the
            // description from top to bottom in the column root.
            CreateLayout_1_1_Element<RootLayout>(ref rootLayout);
            CreateLayout_1_2_Element<RootLayout>(ref rootLayout);
            CreateLayout_1_3_Element<RootLayout>(ref rootLayout);
            rootLayout.UpdateLayout();

            // NUI Animation durations are in milliseconds. StopFinal makes a stopped fade jump to
            // full opacity instead of leaving the view part-faded.
            appearAnimation = new Animation(667);
            appearAnimation.DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionAiry;
            appearAnimation.EndAction = Animation.EndActions.StopFinal;

            // If UserData is not a Dictionary<string, bool>, or the key is missing, the flag keeps
            // its default of false.
            var data = info.UserData as Dictionary<string, bool>;
            data?.TryGetValue("launchedfromquickinfo", out isLaunchedFromQuickInfoView);
        }

        public override void Show()
        {
            base.Show();
            ArtLog.E.Invoke(string.Format("Show [{0}]", viewInfo.Type));

            // Without any button to focus, Show stops here: the root stays hidden, nothing is
            // spoken and no state event is sent.
            if (!SetFocusToButton())
            {
                return;
            }

            // Show animation
            appearAnimation.Clear();
            rootLayout.Opacity = 0.0f;
            rootLayout.Show();
            appearAnimation.AnimateTo(rootLayout, "Opacity", 1.0f);
            appearAnimation.Play();

            // Builds one spoken sentence from the page label, the content name, the artist, the
            // description and, when the first button has text, that button's label followed by the
            // word for button.
            string text = TextResourceHelper.GetText(TextTypes.ViewDetails) + ", "
                + content.ContentName + ", "
                + string.Format(TextResourceHelper.GetText(TextTypes.By), content.ArtistName) + ", "
                + content.Description;
            
            // buttons is known to be non-empty here because SetFocusToButton returned true.
            var button = buttons[0] as ButtonBasicText;
            if (button != null)
            {
                text += ", " + button.Text + ", "
                    + TextResourceHelper.GetText(TextTypes.Button);
            }

            TTSControl.Instance.Play(text);

            // Cleared only after the summary is queued. From now on each button focus change
            // speaks its own label.
            isFirstEntered = false;

            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, true), typeof(ContentControl), false);
            KPILog.Instance.EV103_AMBIENT_DETAIL.SendKPILog(KPIServiceType.View);
        }

        public override void Hide()
        {
            base.Hide();

            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, false), typeof(ContentControl), false);
        }

        /// <summary>
        /// Hides through the base class, then also runs this class's Hide so the view-state event
        /// is sent.
        /// </summary>
        public override void HideIfReturnableView()
        {
            base.HideIfReturnableView();
            Hide();
        }

        /// <summary>
        /// Re-shows through the full Show path, with focus, fade and TTS. It always reports
        /// success.
        /// </summary>
        public override bool ShowIfReturnableView()
        {
            base.ShowIfReturnableView();
            Show();
            return true;
        }

        public override void Dispose()
        {
            // A second Dispose only logs and returns, so children are never released twice.
            if (Disposed)
            {
                ArtLog.E.Invoke("Already disposed");
                return;
            }
            ArtLog.I.Invoke(string.Format("Dispose [{0}]", viewInfo.Type));

            // Animation 
            UIUtil.DisposeAndEraseAni(ref appearAnimation);

            // Layout 1-1
            UIUtil.DisposeAndErase(ref thumbnail);
            UIUtil.DisposeAndErase(ref layout_1_1_1);
            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref artistName);
            UIUtil.DisposeAndErase(ref layout_1_1_2);
            UIUtil.DisposeAndErase(ref layout_1_1);

            // Layout 1-2
            RemoveButtons();
            UIUtil.DisposeAndErase(ref layout_1_2);

            // Layout 1-3
            UIUtil.DisposeAndErase(ref divider);
            UIUtil.DisposeAndErase(ref description);
            UIUtil.DisposeAndErase(ref layout_1_3);

            base.Dispose();
        }

        public override void Update(object data)
        {
            base.Update(data);
            var eventData = data as DataEventArgs;
            if (eventData != null)
            {
                var mode = eventData.GetMessage()?.GetItem("mode") as string;
                ArtLog.I.Invoke("[DataUpdated] mode(" + mode + ")");

                // SSO and server-sync changes can change which buttons apply (sign-in versus set
                // and favorite), so the whole list is rebuilt.
                if (mode == DataUpdatedMode.ChangedSSO || mode == DataUpdatedMode.DoneServerSync)
                {
                    UpdateButtons();
                }
                else if (mode == DataUpdatedMode.UpdateList)
                {
                    // A list update rebuilds the buttons only when it carries category "MY-C0004",
                    // this view's content ID and a bool favorite value.
                    var categoryID = eventData.GetMessage()?.GetItem("categoryID") as string;
                    if (categoryID != null && categoryID == "MY-C0004")
                    {
                        var contentID = eventData.GetMessage()?.GetItem("contentID") as string;
                        if (contentID != null && contentID == content.ContentID)
                        {
                            var favorite = eventData.GetMessage()?.GetItem("favorite");
                            if (favorite is bool)
                            {
                                bool favoriteOuter = (bool) favorite;
                                // For example, content.Favorite false with an event value of true
                                // gives needUpdate true and the buttons are rebuilt.
                                // OnFavoriteButtonClicked sets content.Favorite before sending its
                                // command, so an event carrying that same value gives false and
                                // nothing is rebuilt.
                                var needUpdate = content.Favorite != favoriteOuter;

                                ArtLog.E.Invoke(string.Format("[DataUpdated] mode({0}) categoryID({1}) contentID({2}) " +
                                                              ", favorite({3} -> {4}) need update ? {5}",
                                    mode, categoryID, contentID,
                                    content.Favorite, favoriteOuter, needUpdate));
                                
                                if (needUpdate)
                                {
                                    UpdateButtons();
                                }
                            }
                        }

                    }
                }
            }
        }

#region RootLayout
        protected override void CreateRootLayout(Tizen.NUI.Window window)
        {
            // The root is a full-parent, centered column whose children are the three numbered
            // sections. It starts hidden and is revealed only by Show.
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Column)
            {
                Name = "1",                 // 1
                ThemeBackgroundColorChip = "CC_Lifestyle_BG_1",
                Focusable = true
            };

            rootLayout.LayoutParam.Align = Aligns.CenterMiddle;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillParent;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.MarginAreaPolicy = MarginAreaPolicy.RemainBackground;

            rootLayout.KeyEvent += RootLayoutKeyEventHandler;
            rootLayout.FocusGained += OnFocusGained;
            // Touch is hooked only when a mouse is supported. DisposeRootLayout checks the same
            // condition so the unhook matches.
            if (UIUtil.IsMouseSupportable())
            {
                rootLayout.TouchEvent += OnTouchEvent;
            }

            rootLayout.Hide();
        }

        protected override void DisposeRootLayout()
        {
            // Handlers are detached before the root is disposed so none of them runs against a
            // released view.
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootLayoutKeyEventHandler;
                rootLayout.FocusGained -= OnFocusGained;
                if (UIUtil.IsMouseSupportable())
                {
                    rootLayout.TouchEvent -= OnTouchEvent;
                }
            }

            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // The category is optional because an as-cast leaves it null. The content is required.
            category = viewInfo.CategoryInfo as Category;
            Content contentInfo = viewInfo.ContentInfo as Content;
            if (contentInfo != null)
            {
                content = contentInfo;
            }
            else
            {
                throw new ArgumentException("content is null");
            }

            // Throws when the data layer does not support detail info for this content, before any
            // field is checked.
            bool isSupportDetailInfo = DataAPI.IsSupportAmbientDetailInfo(contentInfo);
            ArtLog.E.Invoke(string.Format("support detail info : {0}", isSupportDetailInfo));
            if (isSupportDetailInfo == false)
            {
                throw new Exception("Not Support this View now");
            }

            string contentInfoID = contentInfo.ContentID;
            string thumbnailPath = contentInfo.LargeThumbnailPath;
            string title = contentInfo.ContentName;
            string artistName = contentInfo.ArtistName;
            string description = contentInfo.Description;

            ArtLog.E.Invoke("####### content id : " + contentInfoID + " | title : " + title + " | artist name : " + artistName + " | thumbnail : " + thumbnailPath + " | desc : " + description);

            // An empty or null ID, name, artist, thumbnail path or description rejects the view.
            // This ensures the title, artist, thumbnail, description and TTS text built later all
            // have values.
            if (string.IsNullOrEmpty(contentInfoID)
                || string.IsNullOrEmpty(title)
                || string.IsNullOrEmpty(artistName)
                || string.IsNullOrEmpty(thumbnailPath)
                || string.IsNullOrEmpty(description))
            {
                throw new Exception("Not Support this View. (Invalid parameter)");
            }

        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // This view always asks for the Detail app UI status when it appears.
            appUIStatus = AppUIStatus.Detail;
            return true;
        }

        /// <summary>
        /// Rebuilds the button row in place: dispose the old buttons, build a new list for the
        /// current login, full-screen and favorite state, relayout, then refocus.
        /// focusedButtonIndex is kept. For example, index 1 becomes 0 if the new list holds only a
        /// sign-in button.
        /// </summary>
        private void UpdateButtons()
        {
            ArtLog.E.Invoke("+");

            RemoveButtons();
            CreateButtons(ref layout_1_2);
            layout_1_2.UpdateLayout();

            SetFocusToButton();
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E.Invoke(string.Format("View_TouchEvent : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));

            // A secondary (right) button press acts like the Back key. The handler returns true,
            // so every touch on the root is consumed.
            if (e.Touch.GetMouseButton(0) == MouseButton.Secondary && e.Touch.GetState(0) == PointStateType.Down)
            {
                RequestDestroyView(true);

                if (isLaunchedFromQuickInfoView)
                {
                    SendFullScreenStartKPI();
                }
            }

            return true;
        }

        /// <summary>
        /// Whenever focus lands on the root itself, it is passed on to a button, so the root never
        /// keeps key focus.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs args)
        {
            ArtLog.I.Invoke("rootLayout focusgained");

            // Set focus to button
            SetFocusToButton();
        }
#endregion

#region Layout
#region LAYOUT 1-1
        private void CreateLayout_1_1_Element<T>(ref T parent)
            where T : RootLayout
        {
            // Layout 1-1 (FluxView, component id : FluxView)
            layout_1_1 = new Layout(LayoutTypes.Row)
            {
                Name = "1-1",                                                       // 1-1
                UnitSizeHeight = 60,
                MaximumUnitSize = new UnitSize(240, 86),
                MinimumUnitSize = new UnitSize(119, 60),
            };
            // align : left
            layout_1_1.LayoutParam.Align = Aligns.Left;
            layout_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            layout_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            layout_1_1.LayoutParam.Rearrange = RearrangeRules.None;
            layout_1_1.LayoutParam.Padding.Top = 6;
            layout_1_1.LayoutParam.ItemGap = 0;
            parent.Add(layout_1_1);
            {
                // Layout 1-1-1 (FluxView, component id : FluxView)
                layout_1_1_1 = new Layout(LayoutTypes.Column)
                {
                    Name = "1-1-1",                                                 // 1-1-1
                    UnitSize = new UnitSize(94, 54),
                    MaximumUnitSize = new UnitSize(119, 54),
                    MinimumUnitSize = new UnitSize(93, 54),
                };
                // align : left
                layout_1_1_1.LayoutParam.Align = Aligns.Left;
                layout_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                layout_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                layout_1_1_1.LayoutParam.Padding.Top = 4;
                layout_1_1.Add(layout_1_1_1);
                {
                    CreateThumbnail(ref layout_1_1_1);                              // art image
                }

                // Layout 1-1-2 (Item, component id : Item)
                layout_1_1_2 = new Layout(LayoutTypes.Column)
                {
                    Name = "1-1-2",                                                 // 1-1-2
                    UnitSize = new UnitSize(125, 26),
                    MaximumUnitSize = new UnitSize(125, 54),
                    MinimumUnitSize = new UnitSize(119, 26),
                };
                // align : left
                layout_1_1_2.LayoutParam.Align = Aligns.Left;
                layout_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                layout_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                layout_1_1_2.LayoutParam.Padding.Top = 4;
                layout_1_1_2.LayoutParam.Padding.Bottom = 5;
                layout_1_1_2.LayoutParam.Padding.Left = 1;
                layout_1_1.Add(layout_1_1_2);
                {
                    CreateTitle(ref layout_1_1_2);                                  // title
                    CreateArtistName(ref layout_1_1_2);                             // artistName
                }
            }
        }

        private void CreateThumbnail<T>(ref T parent)
            where T : Layout
        {
            ArtLog.E.Invoke("[" + content.ContentID + "|" + content.ContentName + "] thumbnailUrl : " + content.LargeThumbnailPath + " ");

            // Loads the content's large thumbnail. ThrowIfViewInfoIsInvalid guarantees that this
            // path is non-empty.
            thumbnail = new ImageBox
            {
                Name = "ViewDetails_Thumbnail",                                 // 1-1-1
                UnitSize = new UnitSize(89, 50),
                ResourceUrl = content.LargeThumbnailPath,
            };
            thumbnail.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG120";

            parent.Add(thumbnail);
        }

        private void CreateTitle<T>(ref T parent)
            where T : Layout
        {
            // Single-line title in a larger, heavier font than the artist line below it.
            title = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ViewDetails_Title",                                     // 1-1-2-1
                UnitSize = new UnitSize(124, 11),
                MaximumUnitSize = new UnitSize(124, 11),
                MinimumUnitSize = new UnitSize(118, 11),
                Text = content.ContentName,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 5,
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";

            parent.Add(title);
        }

        private void CreateArtistName<T>(ref T parent)
            where T : Layout
        {
            // Single-line artist name in a smaller, lighter font than the title.
            artistName = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "ViewDetails_ArtistName",                                // 1-1-2-2
                UnitSize = new UnitSize(124, 6),
                MaximumUnitSize = new UnitSize(124, 6),
                MinimumUnitSize = new UnitSize(118, 6),
                Text = content.ArtistName,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = 1,
            };
            artistName.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            parent.Add(artistName);
        }
#endregion
#region LAYOUT 1-2
        private void CreateLayout_1_2_Element<T>(ref T parent)
            where T : RootLayout
        {
            // Layout 1-2 (FluxView, component id : FluxView)
            layout_1_2 = new Layout(LayoutTypes.Absolut)
            {
                Name = "1-2",                                               // 1-2
                UnitSizeHeight = 19,
            };
            // align : center
            layout_1_2.LayoutParam.Align = Aligns.Center;
            layout_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            layout_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layout_1_2.LayoutParam.ItemGap = 1;
            parent.Add(layout_1_2);
            {
                CreateButtons(ref layout_1_2);
            }
        }

        private void CreateButtons<T>(ref T parent)
            where T : Layout
        {
            // Replaces the list reference. Callers must run RemoveButtons first, or the old
            // buttons stay subscribed and attached.
            buttons = GetDetailViewButtons();
            for (int i = 0; i < buttons.Count; i++)
            {
                // The subscription tracks which button has focus. RemoveButtons removes the same
                // handler.
                buttons[i].FocusGained += OnButtonFocusGained;
                parent.Add(buttons[i]);
            }
        }

        private void RemoveButtons()
        {
            if (buttons != null)
            {
                for (int i = 0; i < buttons.Count; i++)
                {
                    buttons[i].FocusGained -= OnButtonFocusGained;
                    // A List indexer cannot be passed by ref, so each element is copied to a local
                    // before DisposeAndErase.
                    var tempButton = buttons[i];
                    UIUtil.DisposeAndErase(ref tempButton);
                }
                buttons.Clear();
            }
            // Setting buttons to null marks the row as having no buttons until CreateButtons runs
            // again.
            buttons = null;
        }
#endregion
#region LAYOUT 1-3
        private void CreateLayout_1_3_Element<T>(ref T parent)
            where T : RootLayout
        {
            // Layout 1-3 (FluxView, component id : FluxView)
            layout_1_3 = new Layout(LayoutTypes.Column)
            {
                Name = "1-3",                                           // 1-3
                UnitSizeHeight = 56,
                MaximumUnitSize = new UnitSize(240, 135),
                MinimumUnitSize = new UnitSize(119, 56),
            };
            // align : bottom
            layout_1_3.LayoutParam.Align = Aligns.Bottom;
            layout_1_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            layout_1_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            layout_1_3.LayoutParam.Padding.Bottom = 11;
            layout_1_3.LayoutParam.ItemGap = 6;
            parent.Add(layout_1_3);
            {
                CreateDescription(ref layout_1_3);
            }
        }

        private void CreateDescription<T>(ref T parent)
            where T : Layout
        {
            divider = new Divider("DividerH")
            {
                UnitSize = new UnitSize(219, 1)
            };
            parent.Add(divider);

            // The description and its ScrollableText element are made non-focusable so key focus
            // stays on the buttons. Up and Down still scroll it through RootLayoutKeyEventHandler.
            description = new TextArea("C_TextArea_02")
            {
                ScrollType = TextArea.ScrollTypes.ToOneWay,
                Text = content.Description,
                Focusable = false,
            };
            description.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillParent;
            description.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            // Weight 1 lets the description take the space left in the column after the divider.
            description.LayoutParam.Weight = 1;

            var scrollGuide = description.GetElement("ScrollableText") as Component;
            if (scrollGuide != null)
            {
                scrollGuide.Focusable = false;
            }

            // Styling the inner text element is wrapped in try/catch, so an exception is logged
            // and does not fail view creation.
            try
            {
                var textElement = description.GetTextElement();
                if (textElement == null)
                {
                    return;
                }
                textElement.ThemeColor["TextColor"].ColorChip = "CC_Basic180";
                textElement.PointSize = Constant.T28;
                textElement.TextWeight = "QuavilorOneUI_400";
                textElement.UpdateLayout();
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            parent.Add(description);
        }
        #endregion

#endregion
        #region Event Handlers

        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.I.Invoke(string.Format("Key State : {0}, Name : {1}", e.Key.State, e.Key.KeyPressedName));
            // Only key-down is handled. Returning false for other states and for unhandled keys
            // passes the event on.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            switch (e.Key.KeyPressedName)
            {
                // Back closes the view. When the view was opened from quick info, it also logs the
                // full-screen start.
                case "XF86Back":
                    RequestDestroyView(true);

                    if (isLaunchedFromQuickInfoView)
                    {
                        SendFullScreenStartKPI();
                    }

                    break;
                case "Up":
                case "Down":
                    // Up and Down scroll the description because it cannot take focus itself.
                    // Focus stays on the button row.
                    description.ScrollText(e.Key.KeyPressedName);
                    break;
                default:
                    return false;
            }

            return true;
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            var button = sender as ButtonBase;
            if (button != null)
            {
                // FindIndex returns -1 for a button that is not in the list, and the ?? 0 applies
                // only when buttons is null. SetFocusToButton later turns -1 into 0.
                focusedButtonIndex = buttons?.FindIndex(x => x == button) ?? 0;
                ArtLog.I.Invoke(string.Format("focus gained button index = {0}", focusedButtonIndex));
            }
            // The button's ToString result is both logged and spoken as its label.
            var text = sender.ToString();
            ArtLog.I.Invoke("[" + text + "] FocusGained");

            if (!isFirstEntered)
            {
                TTSControl.Instance.Play(text, false);
            }
        }

        #endregion
        #region Sub Methods

        private bool SetFocusToButton()
        {
            if (buttons == null || buttons.Any() == false)
            {
                ArtLog.E.Invoke("buttons is null or empty");
                return false;
            }

            // Clamps the saved index into range. For example, -1 on the first Show, or 2 with only
            // two buttons, both become 0, while 1 with two buttons stays 1.
            focusedButtonIndex = focusedButtonIndex < 0 || focusedButtonIndex > (buttons.Count - 1) ? 0 : focusedButtonIndex;

            ArtLog.I.Invoke(string.Format("Set focus to [{0}] button", focusedButtonIndex));
            FocusControl.Instance.SetCurrentFocusView(buttons[focusedButtonIndex]);
            return true;
        }

        /// <summary>
        /// Builds the button list from current state. In the OPSig lifestyle without an SSO login,
        /// the list holds only a sign-in button. Otherwise it holds a set button, plus a favorite
        /// toggle when favorites are supported.
        /// </summary>
        private List<ButtonBase> GetDetailViewButtons()
        {
            List<ButtonBase> detailButtonInfos = new List<ButtonBase>();
            SaveFullScreen saveFullScreen;

            if(SystemInfoUtil.LifeStyleType == LifeStyleTypes.OPSig && DataAPI.IsSSOLogin() == false)
            {
                DetailViewBasicButton signInButton = new DetailViewBasicButton(TextResourceHelper.GetText(TextTypes.SignIn), DetailViewButtonTypes.SignIn, OnSignInButtonClicked);
                detailButtonInfos.Add(signInButton);

                return detailButtonInfos;
            }

            DataAPI.GetFullScreenInfo(out saveFullScreen);

            // The set button is labelled as already set when this content is the saved full-screen
            // content. Both labels use the same type and handler.
            if (saveFullScreen?.Content?.ContentID == content.ContentID)
            {
                DetailViewBasicButton alreadySetButton = new DetailViewBasicButton(TextResourceHelper.GetText(TextTypes.AlreadySet), DetailViewButtonTypes.Set, OnSetButtonClicked);
                detailButtonInfos.Add(alreadySetButton);
            }
            else
            {
                DetailViewBasicButton setButton = new DetailViewBasicButton(TextResourceHelper.GetText(TextTypes.Set), DetailViewButtonTypes.Set, OnSetButtonClicked);
                detailButtonInfos.Add(setButton);
            }

            ArtLog.E.Invoke(string.Format("favorite : {0}", content.Favorite));
            if (SystemInfoUtil.IsFavoriteSupport)
            {
                // The first entry describes the current favorite state and the second the opposite
                // one. For example, with Favorite false the first entry is the false text mapped
                // to FavoriteOff, and the second is the true text mapped to FavoriteOn.
                var viewText = new Dictionary<string, DetailViewButtonTypes>
                {
                    {UIUtil.GetOptionFavoriteText(content.Favorite), GetFavoriteButtonType(content.Favorite)},
                    {UIUtil.GetOptionFavoriteText(!content.Favorite), GetFavoriteButtonType(!content.Favorite)}
                };

                DetailViewToggleButton favoriteButton =
                  new DetailViewToggleButton(viewText, OnFavoriteButtonClicked);

                detailButtonInfos.Add(favoriteButton);
            }

            return detailButtonInfos;
        }

        private DetailViewButtonTypes GetFavoriteButtonType(bool favorite)
        {
            return favorite ? DetailViewButtonTypes.FavoriteOn : DetailViewButtonTypes.FavoriteOff;
        }

        private void OnSignInButtonClicked(ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I.Invoke(string.Format("{0} button clicked.", buttonType));
            bool isServicePrepareStatusFail;
            // Sign-in launches only when the service-preparation check passes. Otherwise that
            // check's error popup is left showing.
            UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out isServicePrepareStatusFail);
            if (isServicePrepareStatusFail)
            {
                ArtLog.E.Invoke("Can not launch SSO");
                return;
            }
            ExApplicationControl.LaunchSSOLogin();
        }
        private void OnSetButtonClicked(ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I.Invoke(string.Format("{0} button clicked.", buttonType));

            // If this content is already full screen, Set just closes the view and logs the start.
            // Otherwise it asks ContentControl to launch it.
            var fullScreenContentID = ContentControl.Instance.GetFullScreenInfo()?.Content?.ContentID;

            int childUniqIndex = -1;

            ArtLog.E.Invoke("full : " + fullScreenContentID + " detail : " + content.ContentID);
            if (fullScreenContentID == content.ContentID)
            {
                ArtLog.I.Invoke("same content");

                RequestDestroyView(true);

                SendFullScreenStartKPI();

                return;
            }


            // The request carries the view's category, which may be null, and this content. It
            // marks this view as the requester and passes -1 as the child index.
            RequestFullScreen reqFullScreenInfo = new RequestFullScreen(category, content, FullScreenRequester.Viewdetail, RequestFullScreenType.Set, null, null, childUniqIndex);
            UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent, reqFullScreenInfo), typeof(ContentControl));
        }

        private void OnFavoriteButtonClicked(ButtonBase obj, DetailViewButtonTypes buttonType)
        {
            ArtLog.I.Invoke(string.Format("{0} button clicked.", buttonType));

            // The clicked type gives the new state: FavoriteOn means favorite, and any other type
            // means not favorite.
            bool favorite = buttonType == DetailViewButtonTypes.FavoriteOn ? true : false;
            // The local copy is updated before the command is queued, so Update ignores a later
            // list event that carries this same value.
            content.Favorite = favorite;

            TextTypes textType = favorite ? TextTypes.FavoriteSet : TextTypes.FavoriteRemove;

            TTSControl.Instance.Play(TextResourceHelper.GetText(textType));

            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetFavoriteContentCommand(favorite, content.ContentID));
        }

        private void SendFullScreenStartKPI()
        {
            // Nothing is logged unless full-screen content exists. The previous page is the top
            // logical view's type, or the caller app's page name when no view is on top.
            var fullScreenInfo = ContentControl.Instance.GetFullScreenInfo();

            if (fullScreenInfo != null && fullScreenInfo.Content != null)
            {
                var info = ViewControl.Instance.GetTopLogicalViewInfo();
                var previousPage = info == null ? KPILogUtil.GetCallerAppPageName() : info.Type.ToString();

                KPILog.Instance.EV001_FULLSCREEN_IN.PreviousPage = previousPage;
                KPILog.Instance.EV001_FULLSCREEN_IN.ContentId = fullScreenInfo.Content.ContentID;
                KPILog.Instance.EV001_FULLSCREEN_IN.ContentType = KPILogUtil.GetContentType(fullScreenInfo.Content);
                KPILog.Instance.EV001_FULLSCREEN_IN.SendKPILog(KPILogUtil.GetKPIServiceType());

                KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage = previousPage;
                KPILog.Instance.EV902_CONTENT_PLAY.StartFullScreenPlay(fullScreenInfo);

                // The app-exit log uses this view's own previous page, not the one worked out
                // above.
                KPILog.Instance.EV004_Artstoreapp_OUT.PreviousPage = viewInfo.PreviousPage;
                KPILog.Instance.EV004_Artstoreapp_OUT.SendKPILog(KPIServiceType.Actions);
            }
        }
#endregion
    }
}
