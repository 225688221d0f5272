/*
 * Shows a bottom popup that introduces a routine: its icon, its preview description and up to six
 * related-content thumbnails, plus one button that sends a deep link for the routine. Show stores
 * the routine data and then builds the common elements, the popup shell and the custom area, in
 * that order, because CreatePopup reads routineData and CreateCustomArea adds into the popup and
 * reads routine. Hide disposes child views before their containers, clears the stored routine and
 * then calls the base Hide. The OK button, the Back key and OnHide all close the popup.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    /// This implements RoutineIntroPopup
    /// </summary>
    /// <since_tizen> TV 6.0 </since_tizen>
    internal class RoutineIntroPopup : WidgetBase, ExternalWidget
    {
        /// <summary>
        /// Both fields are set by Show and set to null in Hide, so the handlers below can only rely
        /// on them while the popup is shown.
        /// </summary>
        RoutinePopupData routineData;
        Routine routine;

        /// <summary>
        /// Sizes are in UnitSize units and add up: icon 12 + gap 2 + text 95 = 109, the custom
        /// width, and row heights 15 + gap 3 + 13 = 31, the custom height, which fits inside the
        /// 121 x 70 popup.
        /// </summary>
        private readonly int PopupWidth = 121;
        private readonly int PopupHeight = 70;
        private readonly int CUSTOM_LAYOUT_W = 109;
        private readonly int CUSTOM_LAYOUT_H = 31;
        private readonly int CUSTOM_LAYOUT_1_H = 15;
        private readonly int ROUTINE_ICON_W = 12;
        private readonly int ROUTINE_ICON_H = 12;
        private readonly int ROUTINE_INTRO_TEXT_W = 95;
        private readonly int ROUTINE_INTRO_TEXT_H = 15;
        private readonly int CUSTOM_LAYOUT_2_H = 13;
        private readonly int ROUTINE_RELATED_CONTENT_IMG_W = 16;
        private readonly int ROUTINE_RELATED_CONTENT_IMG_H = 9;

        /// <summary>
        /// Keeps the thumbnails so Hide can dispose each one, because they are created in a loop
        /// and have no field of their own.
        /// </summary>
        private List<ImageBox> relatedContentsImgs = new List<ImageBox>();
        private FSDownloadManager downloadManager = new FSDownloadManager();

        /// <summary>
        /// Returns a new instance on every call, so callers do not share state through it.
        /// </summary>
        public static RoutineIntroPopup GetInstance()
        {
            return new RoutineIntroPopup();
        }

        /// <summary>
        /// Builds the popup only while popup is null, so a second call changes nothing; routineData
        /// must already be set, as Show does. If dimView is null, the popup is created but not
        /// attached here.
        /// </summary>
        public void CreatePopup()
        {
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01");
                popup.UnitSize = new UnitSize(PopupWidth, PopupHeight);

                popup.TitleText = routineData.Title;
                popup.ThemeCustomAreaColorChip = "CC_BG200";
                popup.ButtonCount = 1;
                popup.SetButtonText(0, routineData.ButtonLabel);

                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;

                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

                if (dimView != null)
                {
                    dimView.Add(popup);
                }
            }

            return;
        }

        /// <summary>
        /// Runs once while customLayout is null. It needs popup to exist already, because the outer
        /// layout is added with popup.AddToCustom.
        /// </summary>
        private void CreateCustomArea()
        {
            if (customLayout == null)
            {
                customLayout = new Layout(LayoutTypes.LayoutVertical);
                customLayout.UnitSizeWidth = CUSTOM_LAYOUT_W;
                customLayout.UnitSizeHeight = CUSTOM_LAYOUT_H;
                customLayout.LayoutParam.ItemGap = 3;
                popup.AddToCustom(customLayout);

                customLayout_1 = new Layout(LayoutTypes.LayoutHorizontal);
                customLayout_1.UnitSizeHeight = CUSTOM_LAYOUT_1_H;
                customLayout_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;
                customLayout_1.LayoutParam.ItemGap = 2;
                customLayout.Add(customLayout_1);


                routineIconImg = new ImageBox();
                routineIconImg.UnitSize = new UnitSize(ROUTINE_ICON_W, ROUTINE_ICON_H);
                customLayout_1.Add(routineIconImg);


                routineIntroText = new TextBox("C_TextBoxMultiLine_01");
                routineIntroText.UnitSize = new UnitSize(ROUTINE_INTRO_TEXT_W, ROUTINE_INTRO_TEXT_H);
                routineIntroText.Text = routine.PreviewDescription;
                routineIntroText.PointSize = Constant.T24;
                routineIntroText.TextWeight = "QuavilorOneUI_400";
                routineIntroText.HorizontalAlign = HorizontalAlignment.Begin;
                routineIntroText.VerticalAlign = VerticalAlignment.Top;
                routineIntroText.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
                customLayout_1.Add(routineIntroText);


                customLayout_2 = new Layout(LayoutTypes.LayoutHorizontal);
                customLayout_2.UnitSizeHeight = CUSTOM_LAYOUT_2_H;
                customLayout_2.ThemeBackgroundColorChip = "CC_BG210";
                customLayout_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedOffsetFromParent;
                customLayout_2.LayoutParam.Align = Aligns.VCenter;
                customLayout.Add(customLayout_2);


                // count rises only for entries whose path is not empty and rises before the limit
                // check. So the seventh such entry ends the loop: from ten entries with two empty
                // paths, the first six non-empty ones are shown.
                int count = 0;
                foreach (RoutineRelatedContent rrc in this.routine.RelatedContentList)
                {
                    string path = rrc.ContentIconPath;

                    if (string.IsNullOrEmpty(path))
                        continue;

                    // For an http path, the download manager's local path is used when it returns
                    // one; on null the remote URL is passed to the ImageBox unchanged.
                    if (CommonFunction.StringStartWithHttp(path))
                    {
                        string localPath = downloadManager.GetPath(path, false);
                        if (localPath != null)
                        {
                            path = localPath;
                        }
                    }

                    if (++count > 6)
                    {
                        break;
                    }

                    FSLogger.ErrorC("content image url : " + rrc.ContentIconPath + " / " + path);
                    ImageBox imageBox = new ImageBox(path);
                    imageBox.UnitSize = new UnitSize(ROUTINE_RELATED_CONTENT_IMG_W, ROUTINE_RELATED_CONTENT_IMG_H);
                    imageBox.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG120";

                    relatedContentsImgs.Add(imageBox);

                    customLayout_2.Add(imageBox);
                }


                // The routine icon follows the same rule: use the local path for an http URL when
                // one is returned, otherwise use IconPath as given.
                if (CommonFunction.StringStartWithHttp(routine.IconPath))
                {
                    string localIconPath = downloadManager.GetPath(routine.IconPath, false);
                    if (localIconPath != null)
                    {
                        routineIconImg.ResourceUrl = localIconPath;
                    }
                    else
                    {
                        routineIconImg.ResourceUrl = routine.IconPath;
                    }
                }
                else
                {
                    routineIconImg.ResourceUrl = routine.IconPath;
                }
            }

            return;
        }


        /// <summary>
        /// The order matters: the data fields must be set before CreatePopup and CreateCustomArea
        /// read them, and the popup must exist before the custom area is added into it.
        /// </summary>
        public void Show(RoutinePopupData r)
        {
            routine = r.Routine;
            routineData = r;
            CreateCommonUIElements();
            CreatePopup();
            CreateCustomArea();

            BPIShow(this);

            // The TTS text is played only after the popup has been built and passed to BPIShow.
            TtsWrapper.GetInstance().Play(r.TTSText);
        }

        /// <summary>
        /// Disposes leaf views first, then their layouts, then the popup, dimView and rootLayout.
        /// The routine data is cleared only after BPIHide.
        /// </summary>
        public override void Hide()
        {
            EraseUtil.DisposeAndEraseComponent(ref this.routineIconImg);
            EraseUtil.DisposeAndEraseComponent(ref this.routineIntroText);
            EraseUtil.DisposeAndEraseLayout(ref customLayout_1);


            // Each image is copied to a local before it is passed by ref, so the list entries
            // themselves are not reassigned; the list is cleared right after.
            for (int i = 0; i < relatedContentsImgs.Count; i++)
            {
                ImageBox tr = relatedContentsImgs[i];
                EraseUtil.DisposeAndEraseComponent(ref tr);
            }

            relatedContentsImgs.Clear();

            EraseUtil.DisposeAndEraseLayout(ref customLayout_2);

            EraseUtil.DisposeAndEraseLayout(ref customLayout);

            EraseUtil.DisposeAndEraseComponent(ref popup);
            EraseUtil.DisposeAndEraseLayout(ref dimView);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            BPIHide(this);

            routine = null;
            routineData = null;

            base.Hide();
        }

        private Layout customLayout;
        private Layout customLayout_1;

        private ImageBox routineIconImg;
        private TextBox routineIntroText;

        private Layout customLayout_2;


        /// <summary>
        /// OnHide closes through the same Hide path; OnShow does nothing, because building happens
        /// in Show.
        /// </summary>
        public void OnHide()
        {
            FSLogger.ErrorC("");
            Hide();
        }
        public void OnShow()
        {
        }
        /// <summary>
        /// Only the OK event type acts. The deep-link JSON carries mode, command, content_type and
        /// the routine ID, and it is handed to DeepLinkUtil with the target app id. Hide runs last
        /// because it sets routine to null.
        /// </summary>
        private void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.OK)
            {
                FSLogger.ErrorC("OK PRESS");

                JObject info = new JObject();
                info.Add("mode", "deeplink");
                info.Add("command", "content");
                info.Add("content_type", "ROUTINE");
                info.Add("id", routine.RoutineID);

                Singleton<DeepLinkUtil>.GetInstance().InfoAdd(info,
                    "enable", "", "org.tizen.art-app");

                Hide();
            }

            return;
        }

        /// <summary>
        /// Returns true, consuming the key, only when Back is pressed down, and it closes the
        /// popup. A null key, key-up events and any other key return false so they are not
        /// consumed.
        /// </summary>
        private bool PopupKeyEventHandler(object source, View.KeyEventArgs e)
        {
            FSLogger.ErrorC("");
            if (e.Key == null)
            {
                FSLogger.ErrorC(" key is null ");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.ErrorC(e.Key.KeyPressedName + " is pressed");

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    return true;
                }
            }
            return false;
        }
    }
}
