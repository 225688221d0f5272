/*
 * Defines the focusable icon-and-label buttons of the quick info panel and the action each one
 * performs. The abstract base styles a themed image tile. Its OnKey handles a Return press while
 * focused by calling the subclass's OnSelected, then sends the quick info KPI events with
 * KPIButtonName and the current content ID. Each subclass sets its icon and title through
 * SetButtonData in its constructor. Its OnSelected opens a view, sends a UI event or toggles a
 * favorite flag, and then reports a click through SendButtonClickKPI; the view-details button
 * reports only when its content is found.
 */
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    abstract class QuickInfoButton : ImageTileBottom
    {
        /// <summary>
        /// View info of the screen that created the button. OnKey reads its ContentInfo for the KPI
        /// artwork ID, and subclasses pass its CategoryInfo to the views they open.
        /// </summary>
        protected readonly ViewInfo CurViewInfo;

        /// <summary>
        /// Label sent with every KPI event. Most subclasses fix it with an initializer, while
        /// QuickInfoMatAndFilterButton chooses it in its constructor.
        /// </summary>
        public abstract string KPIButtonName { get; protected set; }

        public QuickInfoButton(ViewInfo viewInfo) : base("C_ImageTileBottom_06")
        {
            CurViewInfo = viewInfo;

            // The runtime subclass name becomes the view's Name, for example QuickInfoEditButton.
            Name = GetType().Name;
            UnitSize = new UnitSize(14, 14);
            Focusable = true;

            // A focused button grows by 8 percent in X and Y, with Z left at 1.
            UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.08f, 1.08f, 1));
            VisibleMainInfoOnFocusedStateOnly = true;
            SendKeyInsteadExecute = true;
            PointingBehavior = PointingBehaviorMode.Always;

            // Each element lookup below is guarded, so a template without that element keeps its
            // default styling and no exception is raised.
            ImageTileBasic additionalElement2 = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (additionalElement2 != null)
            {
                additionalElement2.UnitSize = new UnitSize(10, 10);
                ImageBox mainImage = additionalElement2.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    mainImage.ThemeColor["OverlayColor"].ColorPreset = "CP_Info1100";
                }
            }

            TextTileBase textTile = GetElement("TextTile") as TextTileBase;
            if (textTile != null)
            {
                textTile.UnitSize = new UnitSize(14, 4);
                Layout textTileinfoLayout = textTile.GetElement("InfoArea") as Layout;
                if (textTileinfoLayout != null)
                {
                    textTileinfoLayout.LayoutParam.Padding.Left = 0;
                    textTileinfoLayout.LayoutParam.Padding.Right = 0;
                    textTileinfoLayout.LayoutParam.ItemGap = 0;
                }

                TextBox mainText = textTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.UnitSize = new UnitSize(14, 4);
                    mainText.PointSize = Constant.T16;
                    mainText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                    mainText.TextWeight = "QuavilorOneUI_600";
                }

                Layout subTextArea = textTile.GetElement("SubTextArea") as Layout;
                if (subTextArea != null)
                {
                    // The sub text area is hidden, leaving the main text as the tile's only text.
                    subTextArea.Hide();
                }
            }
        }

        /// <summary>
        /// Only a key-down of Return while this button has focus is consumed here. Any other key,
        /// any key release, or a press without focus goes to the base handler. The artwork ID is
        /// read from CurViewInfo.ContentInfo, so the view info must carry content on this path.
        /// </summary>
        public override bool OnKey(Key key)
        {
            if (HasFocus() && key.State == Key.StateType.Down)
            {
                if (key.KeyPressedName == "Return")
                {
                    ArtLog.E("[" + KPIButtonName + "] button selected");
                    OnSelected();

                    KPILog.Instance.EV012_CONTENT_QUICKINFO.Button = KPIButtonName;
                    KPILog.Instance.EV013_Quickinfo.SelectedButton = KPIButtonName;
                    KPILog.Instance.EV013_Quickinfo.ArtworkId = CurViewInfo.ContentInfo.ContentID;
                    KPILog.Instance.EV013_Quickinfo.SendKPILog();

                    return true;
                }
            }

            return base.OnKey(key);
        }

        protected abstract void OnSelected();

        /// <summary>
        /// Sets the icon and title together, then calls UpdateLayout so the tile reflects both.
        /// </summary>
        protected void SetButtonData(string icon, string title)
        {
            SetIcon(icon);
            MainText = title;
            UpdateLayout();
        }

        /// <summary>
        /// Does nothing if the template lacks the AdditionalInfo2 element. UpdateFavorite uses this
        /// to swap only the icon without touching the title.
        /// </summary>
        protected void SetIcon(string icon)
        {
            ImageTileBasic additionalElement2 = GetElement("AdditionalInfo2") as ImageTileBasic;
            if (additionalElement2 != null)
            {
                additionalElement2.MainImageResourceURL = icon;
            }
        }

        /// <summary>
        /// PreviousPage comes from the creating view's info, and the button title is always this
        /// button's KPIButtonName.
        /// </summary>
        protected void SendButtonClickKPI(string entityId, string buttonAction)
        {
            KPILog.Instance.EV904_BUTTON_CLICK.PreviousPage = CurViewInfo.PreviousPage;
            KPILog.Instance.EV904_BUTTON_CLICK.EntityId = entityId;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonTitle = KPIButtonName;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonAction = buttonAction;
            KPILog.Instance.EV904_BUTTON_CLICK.SendKPILog();
        }
    }

    class QuickInfoViewDetailsButton : QuickInfoButton
    {
        /// <summary>
        /// Only the ID is kept, so the content is looked up fresh each time the button is selected.
        /// </summary>
        private readonly string focusedContentID;

        public override string KPIButtonName { get; protected set; } = "ViewDetails";

        public QuickInfoViewDetailsButton(ViewInfo viewInfo, string focusedContentID) : base(viewInfo)
        {
            this.focusedContentID = focusedContentID;

            string icon = UIUtil.GetResourcePath("lifestyle_i_more_info.svg");
            string title = TextResourceHelper.GetText(TextTypes.ViewDetails);
            SetButtonData(icon, title);
        }

        /// <summary>
        /// If the lookup fails, only an error is logged: no view is opened and no KPI is sent.
        /// Ambient content opens AmbientContentDetail and any other content opens ContentDetail;
        /// both receive a flag marking the launch from quick info. The KPI action is the chosen
        /// view type's name, for example ContentDetail.
        /// </summary>
        protected override void OnSelected()
        {
            Content focusedContent;
            if (DataAPI.GetContentItem(out focusedContent, focusedContentID))
            {
                Dictionary<string, bool> launchedFromInGallery = new Dictionary<string, bool>()
                {
                    { "launchedfromquickinfo", true }
                };

                ViewTypes viewType = ViewTypes.ContentDetail;
                ViewInfo detailViewInfo = null;
                if (focusedContent.IsAmbientContentType())
                {
                    viewType = ViewTypes.AmbientContentDetail;
                    detailViewInfo = new AmbientContentDetailViewInfo(viewType, CurViewInfo.CategoryInfo, focusedContent, launchedFromInGallery);
                }
                else
                {
                    detailViewInfo = new DetailViewInfo(viewType, CurViewInfo.CategoryInfo, focusedContent, launchedFromInGallery);
                }

                SendButtonClickKPI(focusedContentID, viewType.ToString());

                ViewControl.Instance.CreateView(detailViewInfo);
            }
            else
            {
                ArtLog.E("Faield to get focused content [" + focusedContentID + "]");
            }
        }
    }

    class QuickInfoFavoriteButton : QuickInfoButton
    {
        private readonly string focusedContentID;
        /// <summary>
        /// Local copy of the favorite state. It is flipped on selection and refreshed from data by
        /// UpdateFavorite.
        /// </summary>
        private bool curFavorite;

        public override string KPIButtonName { get; protected set; } = "Favorite";

        public QuickInfoFavoriteButton(ViewInfo viewInfo, Content focusedContent) : base(viewInfo)
        {
            focusedContentID = focusedContent.ContentID;
            curFavorite = focusedContent.Favorite;

            string icon = GetIcon(curFavorite);
            string title = TextResourceHelper.GetText(TextTypes.Favorites);
            SetButtonData(icon, title);
        }

        /// <summary>
        /// The flag is flipped first, so the command, the spoken text and the KPI all use the new
        /// value. Starting from false, the command sets true, TTS speaks AddedToFavorites and the
        /// KPI action is SetFavorite. The icon is not changed here; UpdateFavorite does that.
        /// </summary>
        protected override void OnSelected()
        {
            ArtLog.E(string.Format("Favorite [{0}]  {1}--->{2}", focusedContentID, curFavorite, !curFavorite));

            curFavorite = !curFavorite;
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataSetFavoriteContentCommand(curFavorite, focusedContentID));

            string kpiValue = "UnSetFavorite";
            TextTypes ttsType = TextTypes.RemovedFromFavorites;
            if (curFavorite)
            {
                kpiValue = "SetFavorite";
                ttsType = TextTypes.AddedToFavorites;
            }

            TTSControl.Instance.Play(TextResourceHelper.GetText(ttsType), false);
            SendButtonClickKPI(focusedContentID, kpiValue);
        }

        /// <summary>
        /// Reloads the stored favorite flag and swaps the icon to match. If the lookup fails, the
        /// flag and icon stay as they were.
        /// </summary>
        public void UpdateFavorite()
        {
            Content content;
            if (DataAPI.GetContentItem(out content, focusedContentID))
            {
                curFavorite = content.Favorite;
                ArtLog.E(string.Format("UpdateFavorite ---> {0}", curFavorite));

                string icon = GetIcon(curFavorite);
                SetIcon(icon);
            }
            else
            {
                ArtLog.E("Failed to get focused content");
            }
        }

        private string GetIcon(bool favorite)
        {
            return UIUtil.GetResourcePath(curFavorite ? "lifestyle_i_favorite_selected.svg" : "lifestyle_i_favorite.svg");
        }
    }

    class QuickInfoEditButton : QuickInfoButton
    {
        /// <summary>
        /// Held whole because the settings view receives the content object, not just its ID.
        /// </summary>
        private readonly Content content;

        public override string KPIButtonName { get; protected set; } = "Edit";

        public QuickInfoEditButton(ViewInfo viewInfo, Content content) : base(viewInfo)
        {
            this.content = content;

            string icon = UIUtil.GetResourcePath("lifestyle_i_style_settings.svg");
            string title = TextResourceHelper.GetText(TextTypes.Edit);
            SetButtonData(icon, title);
        }

        /// <summary>
        /// Switches from the current view to style and settings for this content, passing
        /// CurViewInfo along. The view type name is logged as the action.
        /// </summary>
        protected override void OnSelected()
        {
            ViewControl.Instance.SwitchView(new SettingViewInfo(ViewTypes.StyleAndSettings, CurViewInfo.CategoryInfo, content),
                                            CurViewInfo);

            SendButtonClickKPI(content.ContentID, ViewTypes.StyleAndSettings.ToString());
        }
    }

    class QuickInfoMatAndFilterButton : QuickInfoButton
    {
        private readonly Content content;

        /// <summary>
        /// Has no initializer, because the constructor sets it before SetButtonData runs.
        /// </summary>
        public override string KPIButtonName { get; protected set; }

        public QuickInfoMatAndFilterButton(ViewInfo viewInfo, Content content) : base(viewInfo)
        {
            this.content = content;

            string icon = UIUtil.GetResourcePath("lifestyle_i_style_settings.svg");
            string title = string.Empty;
            // My-photo content gets the mat-and-filter title and KPI name, while any other content
            // gets the mat-only ones. Both open the same MattePhotoFilter view.
            if (content.IsMyPhotoContentType())
            {
                title = TextResourceHelper.GetText(TextTypes.MatAndFilter);
                KPIButtonName = "MatAndFilter";
            }
            else
            {
                title = TextResourceHelper.GetText(TextTypes.Mat);
                KPIButtonName = "Mat";
            }
            SetButtonData(icon, title);
        }

        protected override void OnSelected()
        {
            ViewControl.Instance.SwitchView(new SettingViewInfo(ViewTypes.MattePhotoFilter, CurViewInfo.CategoryInfo, content),
                                            CurViewInfo);

            SendButtonClickKPI(content.ContentID, ViewTypes.MattePhotoFilter.ToString());
        }
    }

    class QuickInfoScreenSettingButton : QuickInfoButton
    {
        private readonly Content content;

        public override string KPIButtonName { get; protected set; } = "ScreenSetting";

        public QuickInfoScreenSettingButton(ViewInfo viewInfo, Content content) : base(viewInfo)
        {
            this.content = content;

            string icon = UIUtil.GetResourcePath("lifestyle_i_screen_settings.svg");
            string title = TextResourceHelper.GetText(TextTypes.ScreenSettings);
            SetButtonData(icon, title);
        }

        protected override void OnSelected()
        {
            ViewControl.Instance.SwitchView(new SettingViewInfo(ViewTypes.ScreenSettings, CurViewInfo.CategoryInfo, content),
                                            CurViewInfo);

            SendButtonClickKPI(content.ContentID, ViewTypes.ScreenSettings.ToString());
        }
    }

    /// <summary>
    /// Unlike its siblings, this button takes no content of its own.
    /// </summary>
    class QuickInfoDisplayOptionsButton : QuickInfoButton
    {
        public override string KPIButtonName { get; protected set; } = "SlideShowOptions";

        public QuickInfoDisplayOptionsButton(ViewInfo viewInfo) : base(viewInfo)
        {
            string icon = UIUtil.GetResourcePath("lifestyle_i_slideshow.svg");
            string title = TextResourceHelper.GetText(TextTypes.DisplayOptions);
            SetButtonData(icon, title);
        }

        protected override void OnSelected()
        {
            // Passes the creating view's own ContentInfo, so that info must be set before this
            // button is selected.
            ViewControl.Instance.SwitchView(new SettingViewInfo(ViewTypes.SlideshowOptions, CurViewInfo.CategoryInfo, CurViewInfo.ContentInfo),
                                            CurViewInfo);

            SendButtonClickKPI(CurViewInfo.ContentInfo.ContentID, ViewTypes.SlideshowOptions.ToString());
        }
    }

    /// <summary>
    /// Keeps the category it was given, but selection uses only the content ID.
    /// </summary>
    class QuickInfoSetButton : QuickInfoButton
    {
        private readonly Category category;
        private readonly string focusedContentID;

        public override string KPIButtonName { get; protected set; } = "Set";

        public QuickInfoSetButton(ViewInfo viewInfo, Category category, string focusedContentID) : base(viewInfo)
        {
            this.category = category;
            this.focusedContentID = focusedContentID;

            string icon = UIUtil.GetResourcePath("lifestyle_i_set.svg");
            string title = TextResourceHelper.GetText(TextTypes.Set);
            SetButtonData(icon, title);
        }

        /// <summary>
        /// Sends ViewControl an update request whose single entry maps SetFullscreen to the focused
        /// content ID. The KPI action is the literal SetFullscreen rather than a view type name.
        /// </summary>
        protected override void OnSelected()
        {
            Dictionary<string, string> requestDataInfo = new Dictionary<string, string>()
            {
                ["SetFullscreen"] = focusedContentID
            };

            UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(requestDataInfo),
                                            typeof(ViewControl), true);

            SendButtonClickKPI(focusedContentID, "SetFullscreen");
        }
    }
}
