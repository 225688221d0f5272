/*
 * Builds and runs a quick-info panel that shows one artwork's category, title, artist and
 * thumbnail, with left/right arrows and a row of action buttons. Subclasses supply the data setup,
 * the top, body and bottom sections, and the button list. Left and Right keys move focusedContent
 * through the ordered relatedContentIDs. Each move refreshes the title, thumbnail, arrows and
 * buttons, then plays TTS and sends KPI logs. CurrentViewInfo is shared state: ButtonFocusGained
 * writes a "focus" entry into its FocusInfo, SetFocus later reads that entry to restore focus, and
 * UserData tracks the displayed content ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Content = Com.Quavilor.TV.ArtApp.DataManagement.Content;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Subclasses must create the layouts, text boxes, thumbnail, arrows and Buttons before the
    /// shared update methods run, because those methods use them directly.
    /// </summary>
    internal abstract class QuickInfoComponent : IDisposable
    {
        /// <summary>
        /// Arrow navigation in this class never changes CurrentContent; focusedContent is what the
        /// panel displays and what navigation replaces.
        /// </summary>
        protected ViewInfo CurrentViewInfo;
        protected Category CurrentCategory;
        protected Content CurrentContent;

        /// <summary>
        /// Layout_1_1_1 is the root that AddToParent attaches and that receives the touch handler;
        /// Dispose releases the other layouts before it.
        /// </summary>
        protected Layout Layout_1_1_1;
        protected Layout Layout_1_1_1_1;
        protected Layout Layout_1_1_1_1_1;
        protected Layout Layout_1_1_1_2;
        protected Layout Layout_1_1_1_3;

        protected TextBox category;
        protected TextBox title;
        protected TextBox subtitle;
        protected ImageTileBasic thumbnail;
        protected FrameImageBox arrowLeft;
        protected FrameImageBox arrowRight;
        protected Divider divider;
        protected Layout dividerLayout;

        protected Content focusedContent;
        /// <summary>
        /// Arrow keys walk this ordered list of IDs. The position of focusedContent's ID in the
        /// list decides which arrows are visible and which item comes next or before.
        /// </summary>
        protected List<string> relatedContentIDs;
        protected List<QuickInfoButton> Buttons = new List<QuickInfoButton>();

        /// <summary>
        /// Set once the first button focus has spoken the artwork's title and artist, so later
        /// button announcements read only the button text.
        /// </summary>
        protected bool isFirstTtsPlayed;
        protected bool isSlideshow;

        /// <summary>
        /// QuickInfo 컴포넌트
        /// </summary>
        /// <param name="viewInfo">ViewInfo 객체</param>
        /// <param name="category">현재 Content가 속해있는 Category 객체</param>
        /// <param name="content">현재 Content 객체</param>
        public QuickInfoComponent(ViewInfo viewInfo, Category category, Content content)
        {

        }

        /// <summary>
        /// QuickInfo 버튼들이 누를 수 있는 상태인지 확인하고 상태를 갱신하는 함수
        /// </summary>
        protected abstract void UpdateButtons();

        /// <summary>
        /// QuickInfo 화면 상단에 들어가는 컴포넌트
        /// </summary>
        /// <param name="parent">상단 컴포넌트가 들어갈 Layout</param>
        protected abstract void CreateTop(ref Layout parent);

        /// <summary>
        /// QuickInfo 화면 중단에 들어가는 컴포넌트
        /// </summary>
        /// <param name="parent">중단 컴포넌트가 들어갈 Layout</param>
        protected abstract void CreateBody(ref Layout parent);

        /// <summary>
        /// QuickInfo 화면 하단에 들어가는 컴포넌트
        /// </summary>
        /// <param name="parent">하단 컴포넌트가 들어갈 Layout</param>
        protected abstract void CreateBottom(ref Layout parent);

        /// <summary>
        /// QuickInfo에 필요한 데이터를 초기화하는 함수
        /// </summary>
        protected abstract void InitializeData();

        /// <summary>
        /// QuickInfo 하단 버튼 목록을 가져오는 함수
        /// </summary>
        /// <returns>QuickInfo 버튼 목록</returns>
        protected abstract List<QuickInfoButton> GetButtons();

        public virtual void Dispose()
        {
            // Buttons and the divider go first, with FocusGained unhooked. Then the child layouts
            // are released, then the root. The touch handler is removed under the same
            // mouse-support check that AddToParent used when adding it.
            DestroyButtons();
            UIUtil.DisposeAndErase(ref Layout_1_1_1_1_1);
            UIUtil.DisposeAndErase(ref Layout_1_1_1_1);
            UIUtil.DisposeAndErase(ref Layout_1_1_1_2);
            UIUtil.DisposeAndErase(ref Layout_1_1_1_3);
            if (UIUtil.IsMouseSupportable())
            {
                Layout_1_1_1.TouchEvent -= OnTouched;
            }
            UIUtil.DisposeAndErase(ref Layout_1_1_1);
        }

        /// <summary>
        /// QuickInfo 화면을 다른 레이아웃에 붙이는 함수
        /// </summary>
        /// <typeparam name="T">Layout 클래스 또는 하위 클래스</typeparam>
        /// <param name="parent">QuickInfo가 붙을 레이아웃</param>
        public void AddToParent<T>(ref T parent)
            where T : Layout
        {
            // OnTouched is hooked only when a mouse is supported, matching the removal in Dispose.
            if (UIUtil.IsMouseSupportable())
            {
                Layout_1_1_1.TouchEvent += OnTouched;
            }
            parent.Add(Layout_1_1_1);
        }

        public abstract void SetTouchAction(Action<object> action);

        /// <summary>
        /// QuickInfo 제일 첫 포커스를 갱신하는 함수
        /// </summary>
        public virtual void SetFocus()
        {
            // Focus goes to a button only if buttons exist and FocusInfo holds a "focus" entry
            // saved by ButtonFocusGained. In every other case, including buttons with no saved
            // entry, the thumbnail gets focus.
            if (Buttons.Any())
            {
                string focusedButtonName;
                int idx = 0;
                if (CurrentViewInfo.FocusInfo != null && CurrentViewInfo.FocusInfo.TryGetValue("focus", out focusedButtonName))
                {
                    // If the saved name matches no button, FindIndex returns -1 and focus falls
                    // back to the first button (index 0).
                    var findedIndex = Buttons.FindIndex(x => x.KPIButtonName == focusedButtonName);
                    idx = findedIndex < 0 ? 0 : findedIndex;
                    ArtLog.E($"{focusedButtonName}[{findedIndex}] ---> Set focus to [{idx}] button");
                    FocusControl.Instance.SetCurrentFocusView(Buttons[idx]);
                    return;
                }
            }

            FocusControl.Instance.SetCurrentFocusView(thumbnail);
        }

        /// <summary>
        /// QuickInfo 즐겨찾기 버튼 상태만 갱신하는 함수
        /// </summary>
        public void UpdateFavoriteButton()
        {
            ArtLog.I("Update favorite button");
            foreach (var button in Buttons)
            {
                // Only the first favorite button found is refreshed, because the loop stops after
                // it.
                if (button is QuickInfoFavoriteButton typedButton)
                {
                    typedButton.UpdateFavorite();
                    break;
                }
            }
        }

        /// <summary>
        /// 화면에 표시되는 작품의 제목과 작가를 읽어주는 TTS 텍스트를 가져오는 함수
        /// </summary>
        /// <returns>TTS로 읽어줄 텍스트</returns>
        protected string GetCurrentInfoVoiceGuideText()
        {
            // Reads the text boxes, so UpdateTitle must run first for the spoken text to match
            // focusedContent.
            return $"{title.Text} , {subtitle.Text}";
        }

        /// <summary>
        /// 현재 포커스된 작품의 제목, 작가를 업데이트 하는 함수
        /// </summary>
        protected void UpdateTitle()
        {
            category.Text = CurrentCategory.CategoryName;
            title.Text = focusedContent.Title;
            subtitle.Text = focusedContent.ArtistName;
        }

        /// <summary>
        /// 현재 포커스된 작품의 썸네일을 업데이트 하는 함수
        /// </summary>
        protected void UpdateThumbnail()
        {
            // Ambient content shows the large thumbnail and other content the small one. The
            // download type follows the same choice, so ThumbnailDownloadEventHandler can match
            // the finished image.
            var loaclUrl = focusedContent.SmallThumbnailUrl;
            var localPath = focusedContent.SmallThumbnailPath;
            var downloadType = DownloadManager.ImageType.Small;
            if (focusedContent.IsAmbientContentType())
            {
                loaclUrl = focusedContent.LargeThumbnailUrl;
                localPath = focusedContent.LargeThumbnailPath;
                downloadType = DownloadManager.ImageType.Large;
            }

            // When the chosen image is not yet on disk, a download is requested and something else
            // is shown for now. ThumbnailDownloadEventHandler calls this method again once the
            // matching image arrives.
            if (DownloadManager.Instance.CheckDownloaded(loaclUrl, localPath, focusedContent.PreInstalled) == false)
            {
                ArtLog.E(focusedContent.ContentID + "(" + focusedContent.Title
                    + ") is not downloaded yet");
                DownloadManager.Instance.RequestDownload(
                    new DownloadManager.DownloadInfo(focusedContent, downloadType, true));

                // While a large image is pending, an existing small thumbnail file is shown in the
                // meantime. Otherwise, or for a pending small image, the default grid image
                // resource is used.
                if (downloadType == DownloadManager.ImageType.Large && File.Exists(focusedContent.SmallThumbnailPath))
                {
                    localPath = focusedContent.SmallThumbnailPath;
                }
                else
                {
                    localPath = UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
                }
            }
            ArtLog.E($"Update {focusedContent.ContentID}({focusedContent.Title})'s thumbnail ---> {localPath}");
            thumbnail.MainImageResourceURL = localPath;
        }

        /// <summary>
        /// QuickInfo 화살표 버튼을 업데이트하는 함수
        /// </summary>
        protected void UpdateArrow()
        {
            // Both arrows start visible (opacity 1) and are hidden by setting 0. Fewer than two
            // IDs hides both, the first ID hides the left arrow, and the last ID hides the right
            // arrow. With IDs [A, B, C], A gives left 0/right 1, B gives 1/1 and C gives 1/0. An
            // ID missing from the list (index -1) leaves both at 1.
            float left = 1, right = 1;

            if (relatedContentIDs.Count < 2)
            {
                left = right = 0;
            }
            else
            {
                var index = relatedContentIDs.FindIndex(x => x == focusedContent.ContentID);
                if (index == 0)
                {
                    left = 0;
                }
                else if (index == relatedContentIDs.Count - 1)
                {
                    right = 0;
                }
            }

            arrowLeft.Opacity = left;
            arrowRight.Opacity = right;
        }

        /// <summary>
        /// QuickInfo 하단 버튼들을 삭제하는 함수
        /// </summary>
        protected void DestroyButtons()
        {
            // The divider and its layout are released together with the buttons.
            UIUtil.DisposeAndErase(ref divider);
            UIUtil.DisposeAndErase(ref dividerLayout);
            foreach (var button in Buttons)
            {
                // A foreach iteration variable cannot be passed by ref, so each button is first
                // copied to a local. The list itself is emptied by Clear after the loop.
                QuickInfoButton delTarget = button;
                // FocusGained is detached before disposal, so ButtonFocusGained no longer runs for
                // a released button.
                delTarget.FocusGained -= ButtonFocusGained;
                UIUtil.DisposeAndErase(ref delTarget);
            }

            Buttons.Clear();
        }

        /// <summary>
        /// QuickInfo 정보를 교체할 컨텐츠를 가져오는 함수
        /// </summary>
        /// <param name="keyName">입력된 키 명령어</param>
        /// <param name="content">결과를 저장할 Content 객체</param>
        /// <returns>true와 변경할 content 객체 리턴에 성공, false와 현재 content정보 리턴</returns>
        protected bool GetNextContent(string keyName, out Content content)
        {
            var focusedIndex = relatedContentIDs.FindIndex(x => x == focusedContent.ContentID);

            // Only "Right" means forward, and right-to-left layouts flip that meaning. With IDs
            // [A, B, C] and B focused, "Right" gives C normally and A under RTL.
            bool bNext = keyName == "Right";
            if (UIUtil.IsRTL())
            {
                bNext = !bNext;
            }

            string contentID;
            if (bNext)
            {
                // At either end the method returns false and hands back focusedContent unchanged,
                // so the caller can tell that no move happened.
                if (focusedIndex == relatedContentIDs.Count - 1)
                {
                    ArtLog.E($"[{keyName}] Last index. Skip!");
                    content = focusedContent;
                    return false;
                }

                contentID = relatedContentIDs[focusedIndex + 1];
            }
            else
            {
                if (focusedIndex == 0)
                {
                    ArtLog.E($"[{keyName}] First index. Skip!");
                    content = focusedContent;
                    return false;
                }
                contentID = relatedContentIDs[focusedIndex - 1];
            }

            ArtLog.E($"Key : [{keyName}] ---> Focus to [{contentID}]");

            // The target ID is looked up through DataAPI, and a failed lookup also returns false.
            if (DataAPI.GetContentItem(out content, contentID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 화살표 키에 따라 QuickInfo 정보를 교체하는 함수
        /// </summary>
        /// <param name="keyName"> 입력된 키 명령어 </param>
        protected void ChangeFocusedContent(string keyName)
        {
            // An empty related list, or any key other than "Left" or "Right", leaves the panel
            // untouched.
            if (!relatedContentIDs.Any())
            {
                ArtLog.E("There is no related content");
                return;
            }

            if (keyName != "Left" && keyName != "Right")
            {
                ArtLog.E($"Invalid key : {keyName}");
                return;
            }

            var focusedContentID = focusedContent.ContentID;
            var focusedIndex = relatedContentIDs.FindIndex(x => x == focusedContentID);

            ArtLog.E($"Current focused content : {focusedContentID}({focusedContent.Title}) , Index : {focusedIndex}");

            // The target ID is worked out here with the same list and direction rules as
            // GetNextContent. This local value feeds UserData, the log line and the impression
            // KPI.
            bool bNext = keyName == "Right";
            if (UIUtil.IsRTL())
            {
                bNext = !bNext;
            }

            string contentID;
            if (bNext)
            {
                if (focusedIndex == relatedContentIDs.Count - 1)
                {
                    ArtLog.E($"[{keyName}] Last index. Skip!");
                    return;
                }

                contentID = relatedContentIDs[focusedIndex + 1];
            }
            else
            {
                if (focusedIndex == 0)
                {
                    ArtLog.E($"[{keyName}] First index. Skip!");
                    return;
                }
                contentID = relatedContentIDs[focusedIndex - 1];
            }

            ArtLog.E($"Key : [{keyName}] ---> Focus to [{contentID}]");

            if (GetNextContent(keyName, out Content toChange))
            {
                // The refresh order matters. UpdateTitle fills the text boxes that the TTS text is
                // read from, and the root layout is recalculated after every child has been
                // updated.
                focusedContent = toChange;
                // UserData keeps the displayed content ID in the shared ViewInfo.
                CurrentViewInfo.UserData = contentID;
                UpdateTitle();
                UpdateThumbnail();
                UpdateArrow();
                UpdateButtons();
                Layout_1_1_1.UpdateLayout();
                var voiceText = GetCurrentInfoVoiceGuideText();
                TTSControl.Instance.Play(voiceText, false);

                // The quick-info KPI records the pressed key together with CurrentContent's ID.
                // The impression KPI below reports the newly shown content ID.
                KPILog.Instance.EV013_Quickinfo.SelectedButton = keyName;
                KPILog.Instance.EV013_Quickinfo.ArtworkId = CurrentContent.ContentID;
                KPILog.Instance.EV013_Quickinfo.SendKPILog(KPIServiceType.QoS);

                SendContentImpressionKPI(contentID);
            }
            else
            {
                ArtLog.E("Failed to get content item(" + contentID + ") from DB. Cannot change focused content !!!");
            }
        }

        /// <summary>
        /// 작품에 대한 DownloadComplete 이벤트만 받는 이벤트 핸들러
        /// </summary>
        /// <param name="sender">이벤트 송신 객체</param>
        /// <param name="e">이벤트 메세지</param>
        protected void ThumbnailDownloadEventHandler(object sender, DownloadManager.DownloadEventHandlerArgs e)
        {
            // Failed downloads, other contents and the other image size are ignored, so only the
            // image UpdateThumbnail is waiting for triggers a refresh.
            if (e.Result && e.DownloadedContentID == focusedContent.ContentID)
            {
                var imageType = focusedContent.IsAmbientContentType() ? DownloadManager.ImageType.Large : DownloadManager.ImageType.Small;
                if (e.DownloadedType == imageType)
                {
                    UpdateThumbnail();
                }
            }
        }

        /// <summary>
        /// QuickInfo 화면의 구분선을 만드는 함수
        /// </summary>
        /// <param name="parent">구분선이 들어갈 Layout</param>
        protected void CreateDivider(ref Layout parent)
        {
            // A slot 3 units wide and 14 high, aligned middle-left, holds a 1x10 vertical divider.
            // The slot is added to parent before the divider is added to the slot.
            dividerLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "dividerLayout",
                UnitSizeHeight = 14,
                UnitSizeWidth = 3
            };
            dividerLayout.LayoutParam.Align = Aligns.MiddleLeft;
            parent.Add(dividerLayout);

            divider = new Divider("DividerV")
            {
                Name = "Divider",
                UnitSize = new UnitSize(1, 10)
            };
            dividerLayout.Add(divider);
        }

        /// <summary>
        /// QuickInfo 버튼의 포커스가 변경되면 TTS를 실행하는 함수
        /// </summary>
        /// <param name="sender">이벤트 송신 객체</param>
        /// <param name="e">이벤트 메세지</param>
        protected void ButtonFocusGained(object sender, EventArgs e)
        {
            var button = sender as QuickInfoButton;
            if (button != null)
            {
                // Replaces FocusInfo with only this button's KPI name, so SetFocus can return to
                // this button later.
                CurrentViewInfo.FocusInfo = new Dictionary<string, string>()
                {
                    { "focus", button.KPIButtonName }
                };

                var text = $"{button.MainText}, {TextResourceHelper.GetText(TextTypes.Button)}";
                // The first focused button is announced after the title and artist, as "title ,
                // artist , button text, button word". Later buttons announce only the button text
                // and the button word.
                if (!isFirstTtsPlayed)
                {
                    text = $"{GetCurrentInfoVoiceGuideText()} , {text}";
                    isFirstTtsPlayed = true;
                }

                ArtLog.E(text);
                TTSControl.Instance.Play(text, false);
                SendButtonClickKPI(button);
            }
        }

        /// <summary>
        /// 전달 받은 Content에 대해 EV900 KPILog를 보내는 함수
        /// </summary>
        /// <param name="contentID">KPILog를 보낼 Content ID</param>
        protected void SendContentImpressionKPI(string contentID)
        {
            // EnglishName is preferred, and the display CategoryName is used when EnglishName is
            // null or empty. The same value fills both GroupTag and GroupTitle.
            var groupTag = string.IsNullOrEmpty(CurrentCategory.EnglishName) ? CurrentCategory.CategoryName : CurrentCategory.EnglishName;

            KPILog.Instance.EV900_CONTENT_IMPRESSION.PreviousPage = CurrentViewInfo.PreviousPage;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTag = groupTag;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.GroupTitle = groupTag;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.EntityId = contentID;
            KPILog.Instance.EV900_CONTENT_IMPRESSION.SendKPILog(KPIServiceType.QoS);
        }

        /// <summary>
        /// 포커스된 QuickInfo 버튼의 위치를 KPILog에 기록하는 함수
        /// </summary>
        /// <param name="button">포커스된 버튼</param>
        protected void SendButtonClickKPI(QuickInfoButton button)
        {
            // The position is one-based, so the second of three buttons gives "2/3". A button not
            // in the list gives index -1 and so "0/3". This method only sets ButtonPos.
            int index = Buttons?.FindIndex(x => x == button) ?? 0;
            int count = Buttons?.Count ?? 0;
            KPILog.Instance.EV904_BUTTON_CLICK.ButtonPos = $"{index + 1}/{count}";
        }

        /// <summary>
        /// Returning true marks every touch on the root layout as handled.
        /// </summary>
        bool OnTouched(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            return true;
        }
    }
}
