/*
 * Shows a panel after a video ends, built from a deep-link JSON: a thumbnail with a line overlay,
 * a title, and two buttons. One button opens the art app on a collection page and the other
 * replays the video. ThrowIfViewInfoIsInvalid parses DeepLinkInfo.Extra into the title, thumbnail
 * URL and button-text fields that Initialize uses to build the layout tree. When a button gains
 * focus, its label is spoken, and the title is added the first time. Back/Exit sends an exit event
 * to MainControl, the move button sends an app launch request, and the replay button destroys the
 * view and posts a restart request to ViewControl; each of these paths except replay also logs a
 * KPI event.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Screen;

using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using static Com.Quavilor.TV.ArtApp.DataManagement.KPIEV028;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FullScreenVideoFinishView : ViewBase
    {
        #region Variables
        /// <summary>
        /// layout1_1_1 is the full-screen horizontal container, layout1_1_2 the background panel,
        /// layout1_1_2_2 the title column and layout1_1_2_2_1 the button row inside it.
        /// </summary>
        private Layout layout1_1_1;
        private Layout layout1_1_2;
        private Layout layout1_1_2_1;
        private Layout layout1_1_2_2;
        private Layout layout1_1_2_2_1;
        
        /// <summary>
        /// These three fields start as null and are only filled by ThrowIfViewInfoIsInvalid.
        /// </summary>
        private string videoTitle = null;
        private string videoThumbnailPath = null;
        private string videoButtonText = null;

        private ImageBox videoThumbnail;
        private ImageBox videoThumbnailLine;
        private TextBox title;
        private ButtonBasicText moveBtn;
        private ButtonBasicText replayBtn;

        /// <summary>
        /// Set at the end of Initialize and cleared on the first button focus, so the title is
        /// spoken once.
        /// </summary>
        private bool isFirstEntered = false;
        #endregion

        public FullScreenVideoFinishView(FullScreenVideoFinishViewInfo info, Window uiWindow) : base(info, uiWindow)
        {
            Initialize(uiWindow);
        }

        public override void Show()
        {
            base.Show();
            rootLayout.Show();
            // The move button takes the initial focus each time the view is shown.
            FocusManager.Instance.SetCurrentFocusView(moveBtn);
        }

        public override void Hide()
        {
            base.Hide();
            rootLayout.Hide();
        }

        public override void Dispose()
        {
            if (Disposed == true)
            {
                ArtLog.E("Already disposed");
                return;
            }

            // Each button's key and focus handlers are detached before the button itself is
            // released.
            if (moveBtn != null)
            {
                moveBtn.KeyEvent -= CollectionBtnKeyEventHandler;
                moveBtn.FocusGained -= OnButtonFocusGained;
                UIUtil.DisposeAndErase(ref moveBtn);
            }

            if (replayBtn != null)
            {
                replayBtn.KeyEvent -= ReplayBtnKeyEventHandler;
                replayBtn.FocusGained -= OnButtonFocusGained;
                UIUtil.DisposeAndErase(ref replayBtn);
            }
            
            // Children are released before the layouts that hold them: button row, title, title
            // column, overlay, thumbnail, then the panel.
            UIUtil.DisposeAndErase(ref layout1_1_2_2_1);
            UIUtil.DisposeAndErase(ref title);
            UIUtil.DisposeAndErase(ref layout1_1_2_2);
            UIUtil.DisposeAndErase(ref videoThumbnailLine);
            UIUtil.DisposeAndErase(ref videoThumbnail);
            UIUtil.DisposeAndErase(ref layout1_1_2_1);
            UIUtil.DisposeAndErase(ref layout1_1_2);
            
            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Absolute);
            rootLayout.Name = "FullScreenVideoFinishLayout";
            rootLayout.Focusable = true;

            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToParentSize;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchToParentSize;

            rootLayout.KeyEvent += RootLayoutKeyEventHandler;
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.KeyEvent -= RootLayoutKeyEventHandler;
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // User data of any other type ends in an ArgumentException.
            DeepLinkInfo data = viewInfo.UserData as DeepLinkInfo;
            if (data != null)
            {
                ArtLog.I("video info = " + data.Extra);
                try
                {
                    JObject jsonObj = JObject.Parse(data.Extra);
                    // For example,
                    // {"main_text":"A","launch_app_info":{"thumb_url":"u","text":"Go"}} gives
                    // title "A", thumbnail "u" and button text "Go". A missing main_text only
                    // yields null, but a missing launch_app_info makes the indexer after it fail,
                    // which lands in the catch.
                    videoTitle = jsonObj["main_text"]?.ToString();
                    videoThumbnailPath = jsonObj["launch_app_info"]["thumb_url"]?.ToString();
                    videoButtonText = jsonObj["launch_app_info"]["text"]?.ToString();
                }
                catch (Exception e)
                {
                    ArtLog.E("Failed to parse video info");
                    // The parse failure is logged and rethrown, so invalid extra data stops the
                    // view info from being accepted.
                    throw e;
                }
            }
            else
            {
                throw new ArgumentException("UserData is not DeepLinkInfo");
            }
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Returns false, so under the Try pattern the Activated value is only set to satisfy
            // the out parameter.
            appUIStatus = AppUIStatus.Activated;
            return false;
        }

        private void Initialize(Window uiWindow)
        {
            CreateLayout();
            CreateThumbnail();
            CreateTitle();
            CreateButton();
            rootLayout.UpdateLayout();

            // Set after the tree is built so the first focus announcement includes the title.
            isFirstEntered = true;
        }

        private void CreateLayout()
        {
            layout1_1_1 = new Layout(LayoutTypes.Horizontal);
            layout1_1_1.Name = "layout1_1_1";
            layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchToParentSize;
            layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchToParentSize;
            layout1_1_1.LayoutParam.Align = Aligns.CenterStart;
            rootLayout.Add(layout1_1_1);

            layout1_1_2 = new Layout(LayoutTypes.Horizontal);
            layout1_1_2.Name = "layout1_1_2";
            layout1_1_2.BackgroundImage = UIUtil.GetResourcePath("lifestyle_video_player_bg.webp");
            // The panel is 132 by 49 units and holds the thumbnail and the title column side by
            // side with a gap of 4.
            layout1_1_2.UnitSize = new UnitSize(132, 49);
            layout1_1_2.LayoutParam.Align = Aligns.CenterStart;
            layout1_1_2.LayoutParam.ItemGap = 4;
            layout1_1_2.UpdateLayout();
            layout1_1_1.Add(layout1_1_2);

            layout1_1_1.UpdateLayout();
        }

        private void CreateThumbnail()
        {
            videoThumbnail = new ImageBox();
            videoThumbnail.Name = "videoThumbnail";
            videoThumbnail.UnitSize = new UnitSize(48, 27);
            videoThumbnail.ResourceUrl = videoThumbnailPath;

            videoThumbnailLine = new ImageBox();
            videoThumbnailLine.Name = "videoThumbnailLine";
            videoThumbnailLine.UnitSize = new UnitSize(48, 27);
            videoThumbnailLine.ResourceUrl = UIUtil.GetResourcePath("lifestyle_video_player_thumb_line.webp");

            // The line overlay has the same 48 by 27 size and is added as a child of the
            // thumbnail, so it sits over the thumbnail image.
            videoThumbnail.Add(videoThumbnailLine);
            layout1_1_2.Add(videoThumbnail);
        }

        private void CreateTitle()
        {
            layout1_1_2_2 = new Layout(LayoutTypes.Vertical);
            layout1_1_2_2.Name = "layout1_1_2_2";
            layout1_1_2_2.BackgroundColor = Color.Transparent;
            // The 67 by 27 column stacks the 67 by 14 title and the 67 by 9 button row.
            layout1_1_2_2.UnitSize = new UnitSize(67, 27);
            layout1_1_2_2.LayoutParam.Align = Aligns.CenterStart;
            layout1_1_2_2.LayoutParam.ItemGap = 4;
            layout1_1_2_2.UpdateLayout();
            layout1_1_2.Add(layout1_1_2_2);

            title = new TextBox("C_TextBoxMultiLine_01");
            title.UnitSize = new UnitSize(67, 14);
            title.PointSize = Tizen.TV.FLUX.Component.Constant.T28;
            title.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            title.TextWeight = "QuavilorOneUI_400";
            title.Text = videoTitle;

            layout1_1_2_2.Add(title);
        }

        private void CreateButton()
        {
            layout1_1_2_2_1 = new Layout(LayoutTypes.Horizontal);
            layout1_1_2_2_1.Name = "layout1_1_2_2_1";
            layout1_1_2_2_1.UnitSize = new UnitSize(67, 9);
            layout1_1_2_2_1.LayoutParam.Align = Aligns.CenterStart;
            layout1_1_2_2_1.LayoutParam.ItemGap = 1;
            layout1_1_2_2.Add(layout1_1_2_2_1);

            moveBtn = new ButtonBasicText("C_ButtonBasicText_01", "MoveButton");
            moveBtn.Name = "Button";
            // Two 33-unit buttons with an item gap of 1 fill the 67-unit row exactly: 33 + 1 + 33
            // = 67.
            moveBtn.UnitSize = new UnitSize(33, 9);
            moveBtn.MaximumUnitSize = new UnitSize(33, 9);
            moveBtn.Text = videoButtonText;
            // Both buttons act through their KeyEvent handlers, which respond to a Return
            // key-down.
            moveBtn.SendKeyInsteadExecute = true;
            moveBtn.Focusable = true;
            moveBtn.KeyEvent += CollectionBtnKeyEventHandler;
            moveBtn.FocusGained += OnButtonFocusGained;
            layout1_1_2_2_1.Add(moveBtn);

            replayBtn = new ButtonBasicText("C_ButtonBasicText_01", "CloseButton");
            replayBtn.Name = "Button";
            replayBtn.UnitSize = new UnitSize(33, 9);
            replayBtn.MaximumUnitSize = new UnitSize(33, 9);
            replayBtn.Text = TextResourceHelper.GetText(TextTypes.VideoReplay);
            replayBtn.SendKeyInsteadExecute = true;
            replayBtn.Focusable = true;
            replayBtn.KeyEvent += ReplayBtnKeyEventHandler;
            replayBtn.FocusGained += OnButtonFocusGained;
            layout1_1_2_2_1.Add(replayBtn);

            layout1_1_2_2_1.UpdateLayout();
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            ButtonBasicText clickBtn = sender as ButtonBasicText;
            if (clickBtn != null)
            {
                string info = string.Empty;

                if (isFirstEntered)
                {
                    // For a title "Sunset" and a button "Replay", the first announcement reads
                    // "Sunset, Replay, " followed by the button word, and later ones drop "Sunset,
                    // ".
                    info += videoTitle + ", ";
                    isFirstEntered = false;
                }

                info += clickBtn.Text + ", " + TextResourceHelper.GetText(TextTypes.Button);

                TTSControl.Instance.Play(info, false);
            }
        }

        bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            ArtLog.E(string.Format("Key State : {0}, Name : {1}", e.Key.State, e.Key.KeyPressedName));
            if (e.Key.State != Key.StateType.Down)
                return false;
            var keyName = e.Key.KeyPressedName;
            switch (keyName)
            {
                case "XF86Back":
                case "XF86Exit":
                    // Back and Exit do not destroy this view directly: an exit event with the
                    // back-key reason and LastFocus is sent to MainControl, and then the BackToTV
                    // KPI is logged.
                    var args = new ExitEventArgs(ScreenManagerAmbientappTerminateReason.AppDestroyedBackKey, ExitType.LastFocus);
                    UIEventManager.Instance.SendEvent(args, typeof(MainControl), true);
                    SendRelatedVideoKPI(KeywordEnum.BackToTV.ToString());
                    return true;
            }

            return false;
        }

        private bool CollectionBtnKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
                return false;

            try
            {
                ArtLog.I($"{"BtnBack"} key pressed : {e.Key.KeyPressedName}");

                // Only Return acts; any other key-down returns false.
                if (e.Key.KeyPressedName == "Return")
                {
                    // The KPI is logged before the user data is checked, so it is sent even if no
                    // launch follows.
                    SendRelatedVideoKPI(KeywordEnum.CollectionPage.ToString());
                    DeepLinkInfo data = viewInfo.UserData as DeepLinkInfo;
                    if (data != null)
                    {
                        AppControl appControl = new AppControl();

                        appControl.ApplicationId = ApplicationID.ArtApp;   // Launches Art App

                        // Get extra_info of jsonString(data.Extra) and add groupTag
                        string extraInfo = JObject.Parse(data.Extra)["extra_info"]?.ToString();
                        ArtLog.I($"info : {extraInfo}");

                        try
                        {
                            // A previous tag "Home" gives "Home|Video"; with no previous tag the
                            // result is just "Video".
                            string groupTag = string.Empty;
                            string previousTag = KPILogUtil.GetPreviousGroupTag();
                            if (!string.IsNullOrEmpty(previousTag))
                            {
                                groupTag = previousTag + "|";
                            }
                            groupTag += "Video";

                            // Add groupTag to extraInfo
                            DeepLinkInfo extraInfoData = JsonConvert.DeserializeObject<DeepLinkInfo>(extraInfo);
                            if (extraInfoData != null)
                            {
                                extraInfoData.GroupTag = groupTag;
                            }
                            extraInfo = JsonConvert.SerializeObject(extraInfoData);
                            ArtLog.E("info with group_tag : " + extraInfo);

                        }
                        catch (Exception exc)
                        {
                            ArtLog.E(exc.ToString());
                        }

                        // The launch request carries the deep link and mode "deeplink" as extra
                        // data.
                        var appControlDataDic = new Dictionary<string, string>
                        {
                            {"deeplink", extraInfo},
                            {"mode", "deeplink"},
                        };

                        foreach (KeyValuePair<string, string> pair in appControlDataDic)
                        {
                            appControl.ExtraData?.Add(pair.Key, pair.Value);
                        }

                        AppControl.SendLaunchRequest(appControl);

                        // Returns true once the request is sent; a failure to parse Extra or to
                        // launch is caught below and returns false.
                        return true;
                    }
                }
            }
            catch (Exception exc)
            {
                ArtLog.E(exc.ToString());
            }

            return false;
        }

        private bool ReplayBtnKeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
                return false;

            ArtLog.I($"{"BtnBack"} key pressed : {e.Key.KeyPressedName}");

            if (e.Key.KeyPressedName == "Return")
            {
                // The panel is hidden and destroyed first, and then the restart request is queued
                // at low priority.
                rootLayout.Hide();
                RequestDestroyView(true);

                FSEventManager.Send<FSEventManager.Object>(ob =>
                {
                    // The update tells ViewControl to restart in mode "restart"; the queued
                    // callback ignores its own argument.
                    Dictionary<string, string> dic = new Dictionary<string, string>() {["mode"] = "restart"};
                    UIEventManager.Instance.SendEvent(new UpdateViewEventArgs(dic), typeof(ViewControl), true);
                    
                }, null, FSEventManager.Priority.Low);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Called with BackToTV or CollectionPage; the current page is always reported as Video and
        /// the event is sent with the AutoSelect service type.
        /// </summary>
        private void SendRelatedVideoKPI(string keword)
        {
            KPILog.Instance.EV028_RELATED_VIDEO.Keyword = keword;
            KPILog.Instance.EV028_RELATED_VIDEO.CurrentPage = CurrentPageEnum.Video.ToString();
            KPILog.Instance.EV028_RELATED_VIDEO.SendKPILog(KPIServiceType.AutoSelect);
        }
    }
}
