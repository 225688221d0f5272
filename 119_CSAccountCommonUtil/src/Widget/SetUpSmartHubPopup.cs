/*
 * Builds and shows a single bottom popup that pages through two promotional images, each with its
 * own title, subtitle and disclaimer, above a button to set up an account and a button to do it
 * later. Init stores the app-control arguments and exit callback and subscribes to rotation and
 * language events. Create then builds the widgets and the layout tree, opens the popup, reads page
 * 0 aloud and sets the arrows. Paging the image box drives the pagination dots, arrow visibility,
 * texts and speech. Closing the popup unsubscribes the events, reports the choice and sends a KPI
 * log.
 */
using CSAccount.Common_Util.Views;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TextResources = MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.Common_Util.Widget
{
    public class SetUpSmartHubPopup
    {
        /// <summary>
        /// Created eagerly as the only instance. Its constructor already builds one set of widgets,
        /// and Create builds another set each time it opens a popup.
        /// </summary>
        private static readonly SetUpSmartHubPopup instance = new SetUpSmartHubPopup();
        public static SetUpSmartHubPopup Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Popup backgrounds. Create picks the high-contrast one first, then the 24TV one, and
        /// otherwise the default.
        /// </summary>
        private const string IMAGE_NUDGE_POPUP_BG = "account_img_nudge_popup.9.png";
        private const string IMAGE_NUDGE_POPUP_BG_24 = "i_img_popup_bg.9.webp";
        private const string IMAGE_NUDGE_POPUP_BG_HC = "account_img_nudge_popup_hc.9.png";
        /// <summary>
        /// Carousel pages in order. Index 0 and 1 match cases 0 and 1 of the title, subtitle and
        /// disclaimer lookups, and the array length sets the pagination step count and the valid
        /// index range. On a 24TV the first page already uses the high-contrast image.
        /// </summary>
        private readonly string[] imageList = new string[]{
            SSOUtil.Is24TV() ? SSOUtil.GetImageResourceURL("account_promo_img_1_hc.png") : SSOUtil.GetImageResourceURL("account_promo_img_1.png"),
            SSOUtil.GetImageResourceURL("account_promo_img_3.png")
        };
        /// <summary>
        /// Alternate images handed to the image box next to imageList, one per page in the same
        /// order.
        /// </summary>
        private readonly string[] imageHCList = new string[]{
            SSOUtil.GetImageResourceURL("account_promo_img_1_hc.png"),
            SSOUtil.GetImageResourceURL("account_promo_img_3_hc.png")
        };
        /// <summary>
        /// Each plain value is the preferred and largest width or height. The matching _min or _max
        /// constant is the other bound, given to widgets as MinWidgetSize or MaxWidgetSize.
        /// </summary>
        private const int LayoutWidth = 149;
        private const int LayoutWidth_min = 109;
        private SSOTextBox messageTitle;
        private const int TextBoxWidth = 149;
        private const int TextBoxWidth_min = 109;
        private const int TitleLayoutHeight = 25;
        private const int TitleLayoutHeight_max = 37;
        private const int TitleHeight = 15;
        private const int TitleHeight_max = 21;
        private const int SubTitleHeight = 10;
        private const int SubTitleHeight_max = 15;
        private const int ContentHeight = 45;
        private const int ContentHeight_max = 45;
        private const int CommentHeight = 40;
        private const int CommentHeight_max = 40;
        private SSOTextBox subTitle;
        private SSOTextBox disclaimer;
        private const int DisclaimerWidth = 87;  //CUO-58222 [Account] KR OOBE > OK API(A3) > Some of the texts are cutoff KR OOBE > OK API(A3) (8/31)
        private const int DisclaimerHeight = 6;
        private SSOImageBox leftArrow;
        private SSOImageBox rightArrow;
        private const int ArrowWidth = 8;
        private Pagination pagination;
        private SSOImageBox promotImageBox;
        private const int PromoImageWidth = 131;
        private const int PromoImageWidth_min = 91;
        private const int PromoImageHight_min = 28;

        private SSOLayout leftArrowLayout;
        private SSOLayout rightArrowLayout;
        private SSOImageBox leftArrowIcon;
        private SSOImageBox rightArrowIcon;

        /// <summary>
        /// The live popup. It is null before the first Create, and both IsDestroyed and Create
        /// treat a destroyed popup like null.
        /// </summary>
        private PopupView popupView;
        /// <summary>
        /// Exit callback stored by Init. The popup's back event calls it with the exit type name,
        /// an empty string and the stored app-control arguments.
        /// </summary>
        private OnLauncherCB exitCB;
        /// <summary>
        /// Starting page for the pagination dots and the image box. Nothing in this class assigns
        /// it, so it stays 0, which matches StartFirstEnteredTTS always reading page 0.
        /// </summary>
        private int defaultImageIndex;
        /// <summary>
        /// Set to true by any image change and reported as Y or N in the KPI log when the popup
        /// closes.
        /// </summary>
        private bool userSelectProImage;

        /// <summary>
        /// Builds the widgets at once so the fields already hold objects before Create runs.
        /// </summary>
        public SetUpSmartHubPopup()
        {
            GetWidgetInstance();
        }
        /// <summary>
        /// Maps a page index to its title. Index 1 fills the SMARTTHINGS resource text into a
        /// format string, and any index other than 0 or 1 gives an empty string.
        /// </summary>
        private string GetTitleByInde(int index)
        {
            switch (index)
            {
                case 0:
                    return TextResources.Resources.TV_SID_ACCOUNT_CDMAR_GET_QUAVILOR_ACCOUNT_ENJOY_RANGE_APPS;
                case 1:
                        return string.Format(TextResources.Resources.TV_SID_ACCOUNT_MIX_CDMAR_ENJOY_ONE_CONVENIENT_HOME_SYSTEM,TextResources.Resources.TV_SID_SMARTTHINGS);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Same page mapping for the subtitle, with the same format substitution on index 1.
        /// </summary>
        private string GetSubTitleByInde(int index)
        {
            switch (index)
            {
                case 0:
                    return TextResources.Resources.TV_SID_ACCOUNT_CDMAR_DISCOVER_VARIETY_ACCOUNT;
                case 1:
                    return string.Format(TextResources.Resources.TV_SID_ACCOUNT_MIX_CDMAR_CHECK_CONTROL_NERABY_DEVICE,TextResources.Resources.TV_SID_SMARTTHINGS);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Only page 0 carries a disclaimer. Page 1 and any other index give an empty string, which
        /// still shows up in the spoken text as a trailing separator.
        /// </summary>
        private string GetDisclaimer(int index)
        {
            switch (index)
            {
                case 0:
                    return TextResources.Resources.TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG; 
                case 1:
                    return "";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// True only when DeviceInfo.Lang equals ml_IN exactly. A new list is built on each call.
        /// SetTitleText uses the result to shrink the page-1 title.
        /// </summary>
        private static bool IsSpecialLang()
        {
            List<string> SpecialLanguageList = new List<string>() { "ml_IN" };//CUO-58230
            return SpecialLanguageList.Contains(DeviceInfo.Lang);
        }

        /// <summary>
        /// Creates every reusable widget and stores it in its field, replacing any earlier
        /// instances. Create calls this before assembling the layout, so each new tree gets fresh
        /// widgets. Texts start at page 0, while the image box and pagination start at
        /// defaultImageIndex.
        /// </summary>
        private void GetWidgetInstance()
        {
            // The title is multi-line and may range in height from 19 up to TitleLayoutHeight.
            messageTitle = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(TextBoxWidth, 19),
                MinWidgetSize = new WidgetSize(TextBoxWidth_min, 19),
                MaxWidgetSize = new WidgetSize(TextBoxWidth, TitleLayoutHeight),
                Text = GetTitleByInde(0),
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = Constant.T40,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE700,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                MultiLine = true
            };

            // The subtitle may range in height from SubTitleHeight to SubTitleHeight_max and uses
            // a smaller, lighter font than the title.
            subTitle = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(TextBoxWidth, SubTitleHeight),
                MinWidgetSize = new WidgetSize(TextBoxWidth_min, SubTitleHeight),
                MaxWidgetSize = new WidgetSize(TextBoxWidth, SubTitleHeight_max),
                Text = GetSubTitleByInde(0),
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = Constant.T24,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                MultiLine = true
            };
            
            // The disclaimer box is fixed at DisclaimerWidth by DisclaimerHeight, since its
            // preferred, minimum and maximum sizes are all equal.
            disclaimer = new SSOTextBox("C_TextBoxSingleLine_01", false)
            {
                WidgetSize = new WidgetSize(DisclaimerWidth, DisclaimerHeight),
                MaxWidgetSize = new WidgetSize(DisclaimerWidth, DisclaimerHeight),
                MinWidgetSize = new WidgetSize(DisclaimerWidth, DisclaimerHeight),
                Text = GetDisclaimer(0),
                TextColorChip = OSDDefines.BASIC1100,
                PointSize = OSDDefinesSub.T12,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.OverFlow2,//CUO-58203
                MultiLine = true
            };
            // Both arrows use the same animation resource. The right one is the left one turned
            // 180 degrees about the Z axis.
            leftArrow = new SSOImageBox(false)
            {
                WidgetSize = new WidgetSize(6, 6),
                ResourceUrl = $"{ResourceUtility.GetCommonResourcePath("i_icon_arrow_s")}/i_icon_arrow_s.json",
                Orientation = new Rotation(new Radian(new Degree(0)), PositionAxis.Z)
            };
            rightArrow = new SSOImageBox(false)
            {
                WidgetSize = new WidgetSize(6, 6),
                ResourceUrl = $"{ResourceUtility.GetCommonResourcePath("i_icon_arrow_s")}/i_icon_arrow_s.json",
                Orientation = new Rotation(new Radian(new Degree(180)), PositionAxis.Z)
            };
            // With reverse OSD, the rightArrow widget goes into the left layout and leftArrow into
            // the right one. The chosen icons are kept in leftArrowIcon and rightArrowIcon so
            // OnLanChange can later remove exactly those two.
            leftArrowLayout =  new SSOLayout(LayoutTypes.HeightLinearLayout)
            {
                WidgetSize = new WidgetSize(ArrowWidth, 40),
                MinWidgetSize = new WidgetSize(ArrowWidth, PromoImageHight_min),
                MaxWidgetSize = new WidgetSize(ArrowWidth, 40),
                LayoutParam = { Align = Aligns.CenterVertical },
                ["LeftArrow"] = (leftArrowIcon = DeviceInfo.IsReverseOSD ? rightArrow : leftArrow)
            };

            // Same sizes and alignment as leftArrowLayout, with focus explicitly turned off. It
            // holds the other arrow icon.
            rightArrowLayout =  new SSOLayout(LayoutTypes.HeightLinearLayout)
            {
                Focusable = false,
                WidgetSize = new WidgetSize(ArrowWidth, 40),
                MinWidgetSize = new WidgetSize(ArrowWidth, PromoImageHight_min),
                MaxWidgetSize = new WidgetSize(ArrowWidth, 40),
                LayoutParam = { Align = Aligns.CenterVertical },
                ["RightArrow"] = (rightArrowIcon = DeviceInfo.IsReverseOSD ? leftArrow : rightArrow)
            };

            // One dot per entry of imageList, starting at defaultImageIndex, with looping turned
            // off.
            pagination = new Pagination("C_Pagination_01")
            {
                UnitSize = new Tizen.TV.FLUX.UnitSize(12, 4),
                DotSize = new Tizen.TV.FLUX.UnitSize(3, 3),
                TotalStep = imageList.Length,
                CurrentStep = defaultImageIndex,
                EnableLooping = false,
                Focusable = false
            };
            // The image box receives both page lists and starts at defaultImageIndex. Its two
            // handlers keep the rest of the popup in step with it.
            promotImageBox = new SSOImageBox(imageList, new Color(1, 1, 1, 1), 4, defaultImageIndex,imageHCList)//CUO-58201
            {
                WidgetSize = new WidgetSize(PromoImageWidth, 40),
                MaxWidgetSize = new WidgetSize(PromoImageWidth, 40),
                MinWidgetSize = new WidgetSize(PromoImageWidth_min, PromoImageHight_min),
                ImageChangeAction = (View obj) =>
                {
                    // Runs when the shown image changes. Any change counts as exploring the
                    // carousel for the KPI log, even one that fails the range check below.
                    userSelectProImage = true;
                    SSOImageBox t = obj as SSOImageBox;
                    if (t != null)
                    {
                        // Indexes outside the page range are ignored, so the dots and texts never
                        // move past the last page. With two pages, only 0 and 1 pass.
                        if (t.CurrentIndex >= 0 && t.CurrentIndex < imageList.Length)
                        {
                            // Pagination is updated first because UpdateArrowState, SetTitleText
                            // and the text lookups all read CurrentStep rather than the image
                            // index. For example, moving to index 1 applies the last-page arrow
                            // rule and loads the page-1 title, subtitle and empty disclaimer.
                            pagination.CurrentStep = t.CurrentIndex;
                            UpdateArrowState();
                            //CUO-58190 
                            messageTitle.Text = GetTitleByInde(pagination.CurrentStep);
                            // Runs after the title text is replaced, so the page-1 size rule
                            // applies to the new text.
                            SetTitleText();//update title size while need
                            subTitle.Text = GetSubTitleByInde(pagination.CurrentStep);
                            disclaimer.Text = GetDisclaimer(pagination.CurrentStep);
                            // The spoken text joins the three strings with comma separators. On
                            // page 1 the empty disclaimer leaves it ending in a comma and a space.
                            string desc = messageTitle.Text + ", " + subTitle.Text+ ", " + disclaimer.Text;
                            TtsWrapper.GetInstance().Play(desc, false, false);
                        }
                    }

                },
                FocusAction = (View obj) =>
                {
                    // Focusing the image box reads the current page's texts, built the same way as
                    // after a page change.
                    SSOImageBox t = obj as SSOImageBox;
                    if (t != null)
                    {
                        string desc = messageTitle.Text + ", " + subTitle.Text + ", " + disclaimer.Text;
                        TtsWrapper.GetInstance().Play(desc, false, false);
                    }
                }
            };//CUO-58198 emotion need disable
            //KeepWidthByRatio&KeepHeightByRatio true 716x400 
            SSOUtil.ReflectFileldSet(promotImageBox, "KeepHeightByRatio", true);
            SSOUtil.ReflectFileldSet(promotImageBox, "KeepWidthByRatio", true);
        }
        /// <summary>
        /// Chooses the title point size for the current page. On page 1 with the special language
        /// it uses T36 and returns early. On any page other than 1 it sets T40.
        /// </summary>
        void SetTitleText()
        {   
            if (pagination.CurrentStep == 1)
            {
                if (IsSpecialLang())
                {//ملاجري
                    messageTitle.PointSize = Constant.T36;
                    return;
                }
            }
            else
            {
                messageTitle.PointSize = Constant.T40;
            }
        }
        /// <summary>
        /// Sets visibility by page position. On page 0 only the icon sitting in rightArrowLayout
        /// shows, and on the last page only the one in leftArrowLayout shows. The reverse-OSD
        /// branches swap fields because GetWidgetInstance and OnLanChange swap which field sits in
        /// which layout.
        /// </summary>
        void UpdateArrowState()
        {
            SSOLogger.Info($"{pagination.CurrentStep}");
            if (pagination.CurrentStep == 0)
            {
                if (DeviceInfo.IsReverseOSD)
                {
                    leftArrow.Show();
                    rightArrow.Hide();
                } else
                {
                    leftArrow.Hide();
                    rightArrow.Show();
                }
            }
            else if (pagination.CurrentStep == imageList.Length - 1)
            {
                if (DeviceInfo.IsReverseOSD)
                {
                    rightArrow.Show();
                    leftArrow.Hide();
                }
                else
                {
                    rightArrow.Hide();
                    leftArrow.Show();
                }
            }
            else
            {
                leftArrow.Show();
                rightArrow.Show();
            }
        }

		/// <summary>
		/// True before the first Create and after the popup is destroyed. This is the same test
		/// Create uses to decide whether to build a new popup.
		/// </summary>
		public bool IsDestroyed()
		{
			return popupView == null || popupView.IsDestroyed();
		}
        /// <summary>
        /// App-control arguments from Init, passed back unchanged to the exit callback.
        /// </summary>
        AppControlReceivedEventArgs appControl;
		/// <summary>
		/// Must run before Create for the exit callback to be set. It subscribes the rotation and
		/// language handlers that the popup's back event removes again.
		/// </summary>
		public void Init(AppControlReceivedEventArgs e, OnLauncherCB cb)
		{
			appControl = e;
			exitCB = cb;
			EventMediator.On(SSOEvent.EVENT_WIN_ROTATE_CHANGE, OnWinRotateChange);
            EventMediator.On(SSOEvent.EVENT_LANGUAGE_CHANGED, OnLanChange);
        }
        /// <summary>
        /// Landscape gets the full 131 by 40 promo image, and any other mode gets the 91 by 28
        /// minimum. Relayout follows, then the title size is checked again. The argument is
        /// ignored, so Create calls this with null to size the image for the current mode.
        /// </summary>
        void OnWinRotateChange(object obj)
		{
			SSOLogger.Start();
			//CUO-53613
			if (WindowUtil.IsLandScapeViewMode())
			{
				promotImageBox.WidgetSize = new WidgetSize(PromoImageWidth, 40);
			}
			else
			{
				promotImageBox.WidgetSize = new WidgetSize(PromoImageWidth_min, PromoImageHight_min);
            }
            promotImageBox.UpdateLayout();
            SetTitleText();//update title size while need
        }
        /// <summary>
        /// Reads DeviceInfo.IsReverseOSD again after a language change. The icons currently in the
        /// two arrow layouts are removed through their saved references, reassigned to match the
        /// OSD direction and added back. UpdateArrowState then applies visibility for the new
        /// placement.
        /// </summary>
        void OnLanChange(object obj)
        {
            SSOLogger.Start();
            leftArrowLayout.Remove(leftArrowIcon);
            rightArrowLayout.Remove(rightArrowIcon);
            leftArrowIcon = DeviceInfo.IsReverseOSD ? rightArrow : leftArrow;
            rightArrowIcon = DeviceInfo.IsReverseOSD ? leftArrow : rightArrow;
            leftArrowLayout.Add(leftArrowIcon);
            rightArrowLayout.Add(rightArrowIcon);
            UpdateArrowState();
        }
		/// <summary>
		/// Does nothing while a popup is live. Otherwise it rebuilds the widgets, nests them into
		/// the content layout, sizes the image for the current orientation and opens the popup. It
		/// then speaks page 0 and sets the arrows.
		/// </summary>
		public void Create()
		{
			SSOLogger.Start("Create SetUpSmartHubPopup");
            SSOLogger.Info(ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"));
            ViewModuleSub.CheckTermsAvaiable();
            if (popupView == null || popupView.IsDestroyed())
            {
                GetWidgetInstance();
                //Create Layout 
                SSOLayout promoImageLayout;
                // The tree is a title block holding the title and subtitle, then a carousel row of
                // left arrow layout, an overlay of promo image and disclaimer, and right arrow
                // layout, then a pagination row.
                SSOLayout popupContentLayout = new SSOLayout(LayoutTypes.LinearLayout)
                {
                    Name = "layout1_2_3",
                    Focusable = false,
                    WidgetSize = new WidgetSize(LayoutWidth, 72),
                    MinWidgetSize = new WidgetSize(LayoutWidth_min, 72),
                    MaxWidgetSize = new WidgetSize(LayoutWidth, 84),
                    LayoutParam = {
                        WidthResizePolicy = ResizePolicyTypes.ParentSizeMultipleChildSum,
                        HeightResizePolicy = ResizePolicyTypes.ParentSizeMultipleChildSum,
                        Align = Aligns.CenterHorizontal,
                        ItemGap = 2
                    }, //Ct 7
                    ["layout1_2_3_1"] = new SSOLayout(LayoutTypes.LinearLayout)
                    {
                        WidgetSize = new WidgetSize(LayoutWidth, TitleLayoutHeight),
                        MinWidgetSize = new WidgetSize(LayoutWidth_min, TitleLayoutHeight),
                        MaxWidgetSize = new WidgetSize(LayoutWidth,  TitleLayoutHeight_max),
                        LayoutParam = {
                            WidthResizePolicy = ResizePolicyTypes.FillParent,
                            HeightResizePolicy = ResizePolicyTypes.FillParent,
                            Align = Aligns.CenterHorizontal
                        }, //Ct 7

                        ["layout1_2_3_1_1"] = new SSOLayout(LayoutTypes.LinearLayout)
                        {
                            WidgetSize = new WidgetSize(LayoutWidth, TitleHeight),
                            MinWidgetSize = new WidgetSize(LayoutWidth_min, TitleHeight),
                            MaxWidgetSize = new WidgetSize(LayoutWidth, TitleHeight_max),
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FillParent,
                                HeightResizePolicy = ResizePolicyTypes.FillParent,
                                Align = Aligns.CenterHorizontal
                            }, //Ct 7
                            ["messageTitle"] = messageTitle
                        },
                        ["subTitle"] = subTitle
                    },
                    ["layout1_2_3_2"] = new SSOLayout(LayoutTypes.LinearLayout)
                    {
                        WidgetSize = new WidgetSize(LayoutWidth, ContentHeight),
                        MinWidgetSize = new WidgetSize(LayoutWidth_min, ContentHeight),
                        MaxWidgetSize = new WidgetSize(LayoutWidth, ContentHeight),
                        LayoutParam = {
                            WidthResizePolicy = ResizePolicyTypes.FillParent,
                            HeightResizePolicy = ResizePolicyTypes.FillParent,
                            Align = Aligns.CenterVertical,
                            ItemGap = 1
                        }, //Ct 7
                        ["layout1_2_3_2_1"] = new SSOLayout(LayoutTypes.HeightLinearLayout)
                        {
                            Focusable = false,
                            WidgetSize = new WidgetSize(LayoutWidth, 40),
                            MinWidgetSize = new WidgetSize(LayoutWidth_min, 40),
                            MaxWidgetSize = new WidgetSize(LayoutWidth, 40),
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FillParent,
                                HeightResizePolicy = ResizePolicyTypes.FillParent,
                                Align = Aligns.CenterHorizontal,
                            }, //Ct 7

                            ["LeftArrowLayout"] = leftArrowLayout,
                            ["layout1_2_3_2_1_2"] = new SSOLayout(LayoutTypes.OverLayLayout)
                            {
                                Focusable= false,
                                WidgetSize = new WidgetSize(PromoImageWidth, 40),
                                MinWidgetSize = new WidgetSize(PromoImageWidth_min, 40),
                                MaxWidgetSize = new WidgetSize(PromoImageWidth, 40) ,
                                LayoutParam = {
                                    WidthResizePolicy = ResizePolicyTypes.FillParent,
                                    HeightResizePolicy = ResizePolicyTypes.FillParent,
                                    Align = Aligns.CenterHorizontal, 
                                }, //Ct 7
                                ["layout1_2_3_2_1_2_1"] = (promoImageLayout = new SSOLayout(LayoutTypes.HeightLinearLayout)
                                {
                                    Focusable= false,
                                    WidgetSize = new WidgetSize(PromoImageWidth, 40),
                                    MaxWidgetSize = new WidgetSize(PromoImageWidth, 40) ,
                                    LayoutParam = {
                                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                                        Align = Aligns.CenterVertical,
                                    }, //Ct 7
                                    ["promoImage"] = promotImageBox
                                }),
                                ["layout1_2_3_2_1_2_2"] = new SSOLayout(LayoutTypes.HeightLinearLayout)
                                {
                                    Focusable = false,
                                    WidgetSize = new WidgetSize(PromoImageWidth, 40),
                                    MaxWidgetSize = new WidgetSize(PromoImageWidth, 40) ,
                                    LayoutParam = {
                                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                                        Align = Aligns.Left,
                                    }, //Ct 7
                                    ["comment"] = disclaimer
                                }
                            },
                            ["RightArrowLayout"] = rightArrowLayout
                        },

                        ["layout1_2_3_2_2"] = new SSOLayout(LayoutTypes.HeightLinearLayout)
                        {
                            Focusable = false,
                            WidgetSize = new WidgetSize(LayoutWidth, 4),
                            MinWidgetSize = new WidgetSize(LayoutWidth_min, 4),
                            MaxWidgetSize = new WidgetSize(LayoutWidth, 4) ,
                            LayoutParam = {
                                WidthResizePolicy = ResizePolicyTypes.FillParent,
                                HeightResizePolicy = ResizePolicyTypes.FillParent,
                                Align = Aligns.CenterHorizontal,
                            }, //Ct 7
                            ["pagination"] = pagination
                        }
                    }
                };
                // Called once the tree exists, so the image box is sized and laid out for the
                // current orientation before the popup opens.
                OnWinRotateChange(null);// call again to adjust
                // promoImageLayout was captured inside the initializer so its own layout can be
                // refreshed after the image size change.
                promoImageLayout.UpdateLayout();
                SSOLogger.Info("new PopupView");
				// The first button text is the set-up label and the second is the later label. The
				// back event maps them to button 1 and button 2.
				popupView = new PopupView
				{
					ContentLayout = popupContentLayout,
					ButtonText =  new string[] { 
						TextResources.Resources.TV_SID_ACCOUNT_CDMAR_SET_UP_QUAVILOR_ACCOUNT, 
						TextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_LATER
					},
                    NeedResumeWhenPopupClose = true,
                    NeedAutoHide = false,
                    PopupPreset = "P_PopupLargeBottom_02",//Bottom Align //CUO-38634
					CustomBg = DeviceInfo.IsHighContrast? SSOUtil.GetImageResourceURL(IMAGE_NUDGE_POPUP_BG_HC): SSOUtil.Is24TV()? SSOUtil.GetImageResourceURL(IMAGE_NUDGE_POPUP_BG_24): SSOUtil.GetImageResourceURL(IMAGE_NUDGE_POPUP_BG),
                    PopupBackEvent = (PopupBackEventType backType, PopupView popupInfo) =>
					{
                        // Every close path first unsubscribes the two handlers added in Init.
                        EventMediator.Remove(SSOEvent.EVENT_WIN_ROTATE_CHANGE, OnWinRotateChange);
						EventMediator.Remove(SSOEvent.EVENT_LANGUAGE_CHANGED, OnLanChange);
						// Button 2 reports Later and button 1 reports SignInClicked to the exit
						// callback. The back key only sends the KPI log and calls no callback.
						// Each log entry ends with carousel_explored set to Y or N.
						string proImageSelect = userSelectProImage ? "Y" : "N";
						if (PopupBack.IsButton2Click(backType))
						{
							exitCB?.Invoke(ExitType.Later.ToString(), "",appControl);
							SSOKPILog.Instance.SendEventLog(KPIEventCategory.CATEGORY_AGREE_AND_SIGNIN, "exit_by=SKIP;carousel_explored=" + proImageSelect);
						}
						else if (PopupBack.IsButton1Click(backType))
						{
							exitCB?.Invoke(ExitType.SignInClicked.ToString(), "",appControl);
							SSOKPILog.Instance.SendEventLog(KPIEventCategory.CATEGORY_AGREE_AND_SIGNIN, "exit_by=BACK;carousel_explored=" + proImageSelect);
						}
                        else if (PopupBack.IsBackKey(backType))
                        {
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.CATEGORY_AGREE_AND_SIGNIN, "exit_by=RETURN;carousel_explored=" + proImageSelect);
                        }
						return;
					}
                    
                }.CreatePopup();
                // Speech and arrow state come after CreatePopup, so the popup exists when page 0
                // is read and the first-page arrow rule is applied.
                StartFirstEnteredTTS();
                UpdateArrowState();
                SSOLogger.End();
            }
        }

		/// <summary>
		/// Builds the opening announcement from page 0's title, subtitle and disclaimer plus both
		/// button labels, joined one by one through ConcatTtsText. It then logs the text and plays
		/// it. It reads page 0 directly, which matches the starting page of the widgets.
		/// </summary>
		private void StartFirstEnteredTTS()
		{
			SSOLogger.Start();
			string desc = GetTitleByInde(0);
			desc = SSOUtil.ConcatTtsText(desc, GetSubTitleByInde(0));
			desc = SSOUtil.ConcatTtsText(desc, GetDisclaimer(0));
			desc = SSOUtil.ConcatTtsText(desc, TextResources.Resources.TV_SID_ACCOUNT_CDMAR_SET_UP_QUAVILOR_ACCOUNT);
			desc = SSOUtil.ConcatTtsText(desc, TextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_LATER);
			SSOLogger.Info(desc);
			TtsWrapper.GetInstance().Play(desc, false, false);
		}
	}
}
