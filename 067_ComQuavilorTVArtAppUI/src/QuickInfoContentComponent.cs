/*
 * Builds a quick-info panel for one art content item within its category. The panel has a header
 * (an optional display-all icon, the category, a title and a subtitle), a body (a thumbnail
 * between left and right arrows) and a footer row of action buttons chosen for the focused
 * content. The constructor settles slideshow mode, then InitializeData picks focusedContent and
 * relatedContentIDs, and only then do CreateTop, CreateBody and CreateBottom build the three
 * sections. Left/Right keys on the thumbnail, or primary-button presses on the arrows, pass a
 * direction to ChangeFocusedContent. Return sends a fullscreen request and KPI logs. The download
 * handler added in the constructor is removed in Dispose along with every child view.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;
using System.Drawing;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;
using Tizen.TV.System.Screen;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// The QuickInfoContentComponent Class
    /// </summary>
    class QuickInfoContentComponent : QuickInfoComponent
    {
        /// <summary>
        /// Created only in CreateTop and only when isSlideshow is set, so it can still be null when
        /// Dispose runs.
        /// </summary>
        private ImageBox displayAll;
        /// <summary>
        /// Overlay child of the thumbnail whose opacity is switched between 0 and 1 by the
        /// thumbnail's focus handlers.
        /// </summary>
        private Tizen.TV.FLUX.Component.ImageBox strokeLine;
        /// <summary>
        /// Callback stored by SetTouchAction and invoked with the pressed arrow just before the
        /// focused content changes; it may be null.
        /// </summary>
        private Action<object> TouchAction;

        /// <summary>
        /// Order matters here: isSlideshow must be known before CreateTop adds the display-all icon
        /// and before GetButtons offers display options, and InitializeData must set focusedContent
        /// before any Create method reads it.
        /// </summary>
        public QuickInfoContentComponent(ViewInfo viewInfo, Category category, Content content) : base(viewInfo, category, content)
        {
            this.CurrentViewInfo = viewInfo;
            this.CurrentCategory = category;
            this.CurrentContent = content;

            // Root column of 104 by 110 units; its three sections are 38 (top), 49 (body) and 23
            // (bottom) units high, which add up to exactly 110.
            Layout_1_1_1 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "1-1-1",
                UnitSize = new UnitSize(104, 110),
                ThemeBackgroundColorChip = "CC_Lifestyle_BG_2",
            };

            Layout_1_1_1.LayoutParam.Align = Aligns.HCenter;
            Layout_1_1_1.LayoutParam.ItemGap = 0;

            // When the device supports only the ambient slideshow, the full-screen info is not
            // read and isSlideshow is left untouched.
            if (!SystemInfoUtil.IsAmbientSlideShowOnlySupport)
            {
                DataAPI.GetFullScreenInfo(out SaveFullScreen fullScreenInfo);
                if (fullScreenInfo.IsSlideShowType())
                {
                    this.isSlideshow = true;
                }
            }


            this.InitializeData();

            this.CreateTop(ref Layout_1_1_1);
            this.CreateBody(ref Layout_1_1_1);
            this.CreateBottom(ref Layout_1_1_1);

            // Paired with the removal in Dispose; until Dispose runs, the DownloadManager
            // singleton keeps a reference to this component through this handler.
            DownloadManager.Instance.DownloadEventHandler += ThumbnailDownloadEventHandler;
        }

        /// <summary>
        /// Event handlers are detached before their views are disposed, and base.Dispose runs last,
        /// after every view owned here has been released.
        /// </summary>
        public override void Dispose()
        {
            DownloadManager.Instance.DownloadEventHandler -= ThumbnailDownloadEventHandler;
            UIUtil.DisposeAndErase(ref displayAll);
            UIUtil.DisposeAndErase(ref category);
            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref subtitle);
            UIUtil.DisposeAndErase(ref strokeLine);
            if (thumbnail != null)
            {
                thumbnail.FocusGained -= OnThumbnailFocusGained;
                thumbnail.FocusLost -= OnThumbnailFocusLost;
                thumbnail.KeyEvent -= ThumbnailKeyEventHandler;

                UIUtil.DisposeAndErase(ref thumbnail);
            }

            // The touch handlers were attached only under this same condition in CreateBody, so
            // they are detached under it as well.
            if (UIUtil.IsMouseSupportable())
            {
                if (arrowLeft != null)
                {
                    arrowLeft.TouchEvent -= OnTouchEvent;
                }
                if (arrowRight != null)
                {
                    arrowRight.TouchEvent -= OnTouchEvent;
                }
            }

            UIUtil.DisposeAndErase(ref arrowLeft);
            UIUtil.DisposeAndErase(ref arrowRight);

            base.Dispose();
        }

        public override void SetTouchAction(Action<object> action)
        {
            TouchAction = action;
        }

        /// <summary>
        /// focusedContent starts as CurrentContent. With no category, or when the list lookup
        /// fails, relatedContentIDs becomes an empty list. If the list lacks the current content,
        /// it is cleared and focus stays on the current item. Otherwise a string UserData that
        /// matches a related ID and resolves to an item focuses that item. Failing that, "Left" or
        /// "Right" focuses the neighbour from GetNextContent. For example, UserData "Right" with no
        /// matching ID focuses the next item.
        /// </summary>
        protected override void InitializeData()
        {
            focusedContent = CurrentContent;

            if (CurrentCategory != null && DataAPI.GetContentList(out relatedContentIDs, CurrentCategory.CategoryID, CurrentCategory.CategoryType) == true)
            {
                if (!relatedContentIDs.Exists(x => x == CurrentContent.ContentID))
                {
                    ArtLog.E($"Exceptional case. Category({CurrentCategory.CategoryID}) doesn't contain content({CurrentContent.ContentID}). Clear the releated content IDs");

                    // Emptying the list leaves no neighbours to move to, and returning here keeps
                    // focusedContent on CurrentContent.
                    relatedContentIDs.Clear();
                    return;
                }

                // The ID match is tried before the direction check, so a string that is both a
                // related ID and a direction is treated as an ID.
                if (CurrentViewInfo.UserData is string focusedID
                    && relatedContentIDs.Exists(x => x == focusedID)
                    && DataAPI.GetContentItem(out Content content, focusedID) == true)
                {
                    ArtLog.E("Focused content ID : " + focusedID + "(" + content.Title + ")");

                    focusedContent = content;
                    return;
                }

                if (CurrentViewInfo.UserData is string direction
                        && (direction == "Left" || direction == "Right"))
                {
                    GetNextContent(direction, out Content nextContent);

                    focusedContent = nextContent;
                    return;
                }
            }
            else
            {
                relatedContentIDs = new List<string>();
            }
        }

        /// <summary>
        /// The header is a 38-unit column with 7 units of top padding: a 5-unit row holding the
        /// optional icon and the 20-unit-wide category, then a 14-unit title and a 10-unit
        /// subtitle.
        /// </summary>
        protected override void CreateTop(ref Layout parent)
        {
            Layout_1_1_1_1 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "1-1-1-1",
                UnitSizeHeight = 38,
            };

            Layout_1_1_1_1.LayoutParam.Align = Aligns.HCenter;
            Layout_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Layout_1_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            Layout_1_1_1_1.LayoutParam.ItemGap = 1;
            Layout_1_1_1_1.LayoutParam.Padding.Top = 7;
            parent.Add(Layout_1_1_1_1);

            Layout_1_1_1_1_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1-1-1-1-1",
                UnitSizeHeight = 5,
            };

            Layout_1_1_1_1_1.LayoutParam.Align = Aligns.HCenter;
            Layout_1_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Layout_1_1_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            Layout_1_1_1_1_1.LayoutParam.ItemGap = 1;

            Layout_1_1_1_1.Add(Layout_1_1_1_1_1);

            // The icon is added to the row before the category text, so it sits ahead of it only
            // in slideshow mode.
            if (this.isSlideshow)
            {
                ArtLog.E($" Add Display All Icon");
                displayAll = new ImageBox("C_ImageBox_01")
                {
                    Name = "DisplayAll",
                    UnitSize = new UnitSize(5, 5),
                    ResourceUrl = UIUtil.GetResourcePath("lifestyle_i_display_all.svg"),
                };

                Layout_1_1_1_1_1.Add(displayAll);
            }
            
            category = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Category",
                UnitSize = new UnitSize(20, 5),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Center,
                OverflowOption = 3,
            };
            category.ThemeColor["TextColor"].ColorChip = "CC_Basic160";
            Layout_1_1_1_1_1.Add(category);

            title = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Title",
                UnitSize = new UnitSize(90, 14),
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_700",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                OverflowOption = 1,
            };
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            Layout_1_1_1_1.Add(title);

            subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Subtitle",
                UnitSize = new UnitSize(90, 10),
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 1,
            };
            subtitle.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            Layout_1_1_1_1.Add(subtitle);

            // Runs after all three text boxes have been created and added.
            UpdateTitle();

        }

        /// <summary>
        /// The body is a row of arrow, thumbnail and arrow with a 5-unit gap: 4 + 5 + 80 + 5 + 4 =
        /// 98 units wide inside the 104-unit root.
        /// </summary>
        protected override void CreateBody(ref Layout parent)
        {
            Layout_1_1_1_2 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1-1-1-2",
                UnitSizeHeight = 49,
            };

            Layout_1_1_1_2.LayoutParam.Align = Aligns.CenterVertical;
            Layout_1_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Layout_1_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            Layout_1_1_1_2.LayoutParam.ItemGap = 5;
            Layout_1_1_1_2.LayoutParam.Padding.Top = 2;
            Layout_1_1_1_2.LayoutParam.Rearrange = RearrangeRules.Physical;

            parent.Add(Layout_1_1_1_2);

            //Left Arrow
            string arrowFolderPath = UIUtil.GetCommonResourcePath("i_icon_arrow_xs", ResourceUtility.ResourceSizes.Large);
            // Both arrows use the same image set, rotated 0 and 180 degrees about Z. Under RTL the
            // two angles swap to match the mirrored layout.
            float leftRotateAngle = 0;
            float rightRotateAngle = 180;

            if (UIUtil.IsRTL())
            {
                leftRotateAngle = 180;
                rightRotateAngle = 0;
            }

            // Both arrows start fully transparent; UpdateArrow at the end of this method runs only
            // after both exist.
            arrowLeft = new FrameImageBox()
            {
                Name = "Arrow_Left",
                UnitSize = new UnitSize(4, 4),
                FolderPath = arrowFolderPath,
                Orientation = new Rotation(new Radian(new Degree(leftRotateAngle)), Vector3.ZAxis),
                Opacity = 0f,
            };

            arrowRight = new FrameImageBox()
            {
                Name = "Arrow_Right",
                UnitSize = new UnitSize(4, 4),
                FolderPath = arrowFolderPath,
                Orientation = new Rotation(new Radian(new Degree(rightRotateAngle)), Vector3.ZAxis),
                Opacity = 0f,
            };

            //Thumbnail
            thumbnail = new ImageTileBasic("C_ImageTileBasic_01")
            {
                Name = "Thumbnail",
                UnitSize = new UnitSize(80, 45),
            };
            // When focused, the thumbnail scales by 1.1 in X and Y, so the 80 by 45 unit tile
            // shows as about 88 by 49.5.
            thumbnail.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.1f, 1.1f, 1.0f));
            if(thumbnail.GetElement("MainImage") is ImageBox imageBox)
            {
                imageBox.ScaleType = ImageBox.ScaleTypes.CenterCrop;
            }            

            //Thumbnail Stroke line
            strokeLine = new ImageBox()
            {
                Name = "Thumbnail_StrokeLine",
                UnitSize = new UnitSize(80, 45),
                ResourceUrl = UIUtil.GetResourcePath("lifestyle_home_img_focus_stroke_content.9.webp"),
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                PositionUsesPivotPoint = true,
                Opacity = 0f,
            };
            thumbnail.Add(strokeLine);
            strokeLine.RaiseToTop();

            // Set together with the KeyEvent handler below, which handles Return itself by
            // requesting fullscreen.
            thumbnail.SendKeyInsteadExecute = true;
            thumbnail.Focusable = true;
            thumbnail.FocusGained += OnThumbnailFocusGained;
            thumbnail.FocusLost += OnThumbnailFocusLost;
            thumbnail.KeyEvent += ThumbnailKeyEventHandler;

            

            if (UIUtil.IsMouseSupportable())
            {
                arrowLeft.TouchEvent += OnTouchEvent;
                arrowRight.TouchEvent += OnTouchEvent;
            }

            // parent
            Layout_1_1_1_2.Add(arrowLeft);
            Layout_1_1_1_2.Add(thumbnail);
            Layout_1_1_1_2.Add(arrowRight);

            // update
            UpdateThumbnail();
            UpdateArrow();
        }

        /// <summary>
        /// The direction comes from the view's name: "Arrow_Right" means Right and any other arrow
        /// means Left. Only a primary-button Down state acts, calling TouchAction first and then
        /// ChangeFocusedContent. Every touch returns true, including up and move states.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            ArtLog.E(string.Format("View_TouchEvent : {0} , state : {1}", e.Touch.GetMouseButton(0), e.Touch.GetState(0)));

            if (source is FrameImageBox frameImageBox)
            {
                string direction = frameImageBox.Name.Equals("Arrow_Right") ? "Right" : "Left";

                if (e.Touch.GetMouseButton(0) == MouseButton.Primary
                    && e.Touch.GetState(0) == PointStateType.Down)
                {
                    TouchAction?.Invoke(source);
                    ChangeFocusedContent(direction);
                }
            }

            return true;
        }

        /// <summary>
        /// The footer is a 23-unit row with 4 units of top padding; UpdateButtons fills it.
        /// </summary>
        protected override void CreateBottom(ref Layout parent)
        {
            Layout_1_1_1_3 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1_1_1_3 ",
                UnitSizeHeight = 23,
            };

            Layout_1_1_1_3.LayoutParam.Align = Aligns.HCenter;
            Layout_1_1_1_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Layout_1_1_1_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSizeAlways;
            Layout_1_1_1_3.LayoutParam.ItemGap = 0;
            Layout_1_1_1_3.LayoutParam.Padding.Top = 4;

            parent.Add(Layout_1_1_1_3);

            UpdateButtons();
        }

        /// <summary>
        /// DestroyButtons runs first so repeated calls do not stack buttons. A divider is inserted
        /// just before the screen-setting button, which GetButtons always appends last.
        /// </summary>
        protected override void UpdateButtons()
        {
            DestroyButtons();

            foreach (QuickInfoButton button in GetButtons())
            {
                button.FocusGained += ButtonFocusGained;

                if (button is QuickInfoScreenSettingButton)
                {
                    CreateDivider(ref Layout_1_1_1_3);
                }

                Buttons.Add(button);
                Layout_1_1_1_3.Add(button);
            }
        }

        /// <summary>
        /// Buttons are added in a fixed order: view details (art-store content, or ambient content
        /// with detail info), then favorite. When the focused item is the current content, one of
        /// display options (slideshow), edit (ambient) or mat and filter (not no-matte) follows,
        /// then screen setting. Focusing a neighbour therefore yields at most view details and
        /// favorite.
        /// </summary>
        protected override List<QuickInfoButton> GetButtons()
        {
            List<QuickInfoButton> buttons = new List<QuickInfoButton>();

            if (focusedContent.IsArtStoreContentType()
                || (focusedContent.IsAmbientContentType() && DataAPI.IsSupportAmbientDetailInfo(focusedContent)))
            {
                buttons.Add(new QuickInfoViewDetailsButton(CurrentViewInfo, focusedContent.ContentID));
            }

            if (IsFavoriteSupport())
            {
                buttons.Add(new QuickInfoFavoriteButton(CurrentViewInfo, focusedContent));
            }

            bool isContentSame = (focusedContent.ContentID == CurrentContent.ContentID);
            ArtLog.E($"Focused content : {focusedContent.ContentID}({focusedContent.Title}) ---> is current content? {isContentSame}");

            if (isContentSame)
            {
                if (isSlideshow)
                {
                    buttons.Add(new QuickInfoDisplayOptionsButton(CurrentViewInfo));
                }
                else if (focusedContent.IsAmbientContentType())
                {
                    // The main display's state is read on every call; while it is OFF, no edit
                    // button is offered even for ambient content.
                    Tizen.TV.System.Screen.Display.DisplayId displayId = Tizen.TV.System.Screen.Display.DisplayId.MAIN;
                    IDisplay display =  Tizen.TV.System.Screen.Display.Factory.Instance.Create(displayId);

                    IDisplay.State displayState = display.GetState();

                    if(displayState != IDisplay.State.OFF)
                    {
                        DataAPI.GetStyleAndSettingsCase(focusedContent, out Com.Quavilor.TV.ArtApp.DataManagement.StyleAndSettingsCases styleAndSettingsCase, out bool isPictureStyleAvailable, out bool isFilterStyleAvailable, out bool isMoodStyleAvailable, out bool isSoundSettingAvailable);

                        ArtLog.E($"styleAndSettingsCase:{styleAndSettingsCase} {isPictureStyleAvailable}");

                        if (isPictureStyleAvailable)
                        {
                            buttons.Add(new QuickInfoEditButton(CurrentViewInfo, focusedContent));
                        }
                    }

                    
                }
                else if (focusedContent.IsNoMatteType() == false)
                {
                    buttons.Add(new QuickInfoMatAndFilterButton(CurrentViewInfo, focusedContent));
                }

                if (IsScreenSettingSupport())
                {
                    buttons.Add(new QuickInfoScreenSettingButton(CurrentViewInfo, focusedContent));
                }
            }

            return buttons;
        }

        /// <summary>
        /// Only key-down events are handled, and others return false. Left and Right are consumed
        /// as content navigation. Return sends a "SetFullscreen" event carrying the focused content
        /// ID to ViewControl, then logs click and play KPIs. All other keys return false so they
        /// can be handled elsewhere.
        /// </summary>
        private bool ThumbnailKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            ArtLog.E(e.Key.KeyPressedName);
            if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
            {
                ChangeFocusedContent(e.Key.KeyPressedName);

                return true;
            }
            else if (e.Key.KeyPressedName == "Return")
            {
                Dictionary<string, string> eventInfo = new Dictionary<string, string>
                {
                    { "SetFullscreen", focusedContent.ContentID }
                };

                // request fullscreen mode
                var args = new UpdateViewEventArgs(eventInfo);
                UIEventManager.Instance.SendEvent(args, typeof(ViewControl), true);

                SendContentClickKPI();
                SendContentPlayKPI();

                return true;
            }

            return false;
        }

        /// <summary>
        /// On focus, the voice-guide text is spoken, the stroke line is shown, and an impression
        /// KPI is sent for the focused content, not necessarily CurrentContent.
        /// </summary>
        private void OnThumbnailFocusGained(object sender, EventArgs e)
        {
            string text = GetCurrentInfoVoiceGuideText();
            TTSControl.Instance.Play(text, false);

            if (strokeLine != null)
            {
                ArtLog.I("Show thumbnail stroke line");
                strokeLine.Opacity = 1f;
            }

            SendContentImpressionKPI(focusedContent.ContentID);
        }

        private void OnThumbnailFocusLost(object sender, EventArgs e)
        {
            if (strokeLine != null)
            {
                ArtLog.I("Hide thumbnail stroke line");
                strokeLine.Opacity = 0f;
            }
        }

        /// <summary>
        /// On LifeStyleType3, favorites depend only on SSO login and the system favorite flag is
        /// not consulted; other types use that flag alone.
        /// </summary>
        private bool IsFavoriteSupport()
        {
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.LifeStyleType3)
            {
                if (DataAPI.IsSSOLogin() == true)
                {
                    return true;
                }
            }
            else if (SystemInfoUtil.IsFavoriteSupport == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// LifeStyleType3 always offers screen settings; other types need the ambient
        /// picture-setting flag.
        /// </summary>
        private bool IsScreenSettingSupport()
        {
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.LifeStyleType3)
            {
                return true;
            }
            if (SystemInfoUtil.IsAmbientPictureSettingSupport == true)
            {
                return true;
            }

            return false;
        }


        private void SendContentClickKPI()
        {
            // The English category name is preferred as the group tag. The localised name is used
            // when it is null or empty. Both are null when there is no category.
            var groupTag = string.IsNullOrEmpty(CurrentCategory?.EnglishName) ? CurrentCategory?.CategoryName : CurrentCategory.EnglishName;

            // ## Send KPI Log
            KPILog.Instance.EV901_CONTENT_CLICK.CurrentPage = KPILogUtil.GetCurrentPage();
            KPILog.Instance.EV901_CONTENT_CLICK.PreviousPage = CurrentViewInfo.PreviousPage;
            KPILog.Instance.EV901_CONTENT_CLICK.GroupTag = groupTag;
            KPILog.Instance.EV901_CONTENT_CLICK.GroupTitle = groupTag;
            KPILog.Instance.EV901_CONTENT_CLICK.EntityId = focusedContent?.ContentID;
            KPILog.Instance.EV901_CONTENT_CLICK.ActionInfo = "Fullscreen";
            // Without a category, ArtNum falls back to the default value of its type.
            KPILog.Instance.EV901_CONTENT_CLICK.ArtNum = CurrentCategory != null ? CurrentCategory.NumOfContent : default;

            KPILog.Instance.EV901_CONTENT_CLICK.SendKPILog();
        }
        /// <summary>
        /// A play KPI is sent only when focusedContent differs from CurrentContent by !=.
        /// PreviousPage is assigned after SendKPILog, so it affects the next send, not this one.
        /// </summary>
        private void SendContentPlayKPI()
        {
            if (focusedContent != CurrentContent)
            {
                KPILog.Instance.EV902_CONTENT_PLAY.SendKPILog(KPILogUtil.GetKPIServiceType());
                KPILog.Instance.EV902_CONTENT_PLAY.PreviousPage = KPILogUtil.GetCurrentPage();
            }
        }
    }
}
