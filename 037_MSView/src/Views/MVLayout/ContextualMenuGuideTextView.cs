/*
 * Shows a one-line guide text for the focused contextual menu category and places it horizontally
 * under that category. UpdateGuideTextView sets the font size, heights, widths and the Normal or
 * SmallPIP style from the multiview state. UpdateGuideText then picks the string, aligns it using
 * the widths set there and sends it to TTS. UpdateGuideText should run after UpdateGuideTextView,
 * because the alignment reads the container width, the text width and the style that
 * UpdateGuideTextView stores.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;
using MultiScreen.Views;
using MSView.Common;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using MSView.Controls.Voice;
using MSView.Models.CoBAComponent;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Screen;

namespace MSView.Views.MVLayout
{
	/// <summary>
	/// Class to define ContextualMenuGuideTextView
	/// </summary>
	internal class ContextualMenuGuideTextView : Layout
	{
		private TextBox guideText;
		/// <summary>
		/// Set by UpdateGuideTextView and read when aligning and styling; SmallPIP marks the inset
		/// screen of a PIP layout.
		/// </summary>
		private GuideTextType guideTextType = GuideTextType.Normal;

		private enum GuideTextType : int
		{
			Normal = 0,
			SmallPIP = 1,
		}

		public ContextualMenuGuideTextView()
			: base(LayoutTypes.NORMAL)
		{
			FSLogger.Error($"Create");
			// The container starts at the full unit width and 4 units high; UpdateGuideTextOptions
			// later replaces the width.
			UnitSize = new UnitSize ( ResolutionConfig.MaximumUnitWidth, 4 );
			BackgroundColor = Color.Transparent;
			LayoutParam.Align = Aligns.CENTER;

			LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_LAYOUT_PARAM;
			LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_LAYOUT_PARAM;

			Focusable = true;

			CreateGuideTextBox();
			UpdateLayout();
		}

		/// <summary>
		/// Create Guide TextView
		/// </summary>
		private void CreateGuideTextBox()
		{
			guideText = new TextBox("C_TextBoxSingleLine_01");
			guideText.Name = "Guide TextBox";

			// Width 0 is a placeholder until UpdateGuideTextOptions gives the text its screen
			// width.
			guideText.UnitSize = new UnitSize(0, 4);
			guideText.PointSize = Constant.T16;
			guideText.OverflowOption = TextOverflowOption.Ellipsis;
			guideText.HorizontalAlign = HorizontalAlignment.Center;
			guideText.VerticalAlign = VerticalAlignment.Center;
			guideText.ThemeColor["OutStrokeColorInternal"].ColorPreset = "CP_Info1100";
			guideText.ThemeColor["OutStrokeColorInternal"].ColorChip = "CC_Basic260";
			Add(guideText);
		}

		/// <summary>
		/// Update Guide TextView
		/// </summary>
		/// <param name="categoryId">focusedCategoryId</param>
		/// <param name="currentScreen">Selected MVScreen</param>
		/// <param name="categoryPositionX">category draw position X</param>
		public void UpdateGuideText(string categoryId, MVInfo.MVScreenPosition currentScreen, int categoryPositionX)
		{
			// Two categories have a state-dependent string: a camera screen with no USB camera
			// connected asks for a camera, and for WindowPC a screen whose mobile type is not PC
			// asks for a device. Every other ID reads the constants table directly.
			if (categoryId == "SelectionMode")
			{
				if (Singleton<ScreenManager>.GetInstance().GetContentType(currentScreen) == Screen.ScreenContentType.UsbCam
					&& !CommonConfig.IsUSBCamConnected)
				{
					guideText.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_CONNECT_DEVICE_CAMERA;
				}
				else
				{
					guideText.Text = ContextualMenuGuideTextConstants.CategoryGuideTextSID[categoryId];
				}
			}
			else if (categoryId == "s/mvcontents@Left")
			{
				guideText.Text = ContextualMenuGuideTextConstants.CategoryGuideTextSID[categoryId];
			}
			else if (categoryId == "WindowPC")
			{
				if (Singleton<ScreenManager>.GetInstance().GetMobileScreenContentType(currentScreen) != Screen.MobileDetailType.PC)
				{
					guideText.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CCAPR_LEN_LIMIT_CONNECT_DEVICE;
				}
				else
				{
					guideText.Text = ContextualMenuGuideTextConstants.CategoryGuideTextSID[categoryId];
				}
			}
			else
			{
				guideText.Text = ContextualMenuGuideTextConstants.CategoryGuideTextSID[categoryId];
			}

			UpdateGuideTextViewAlign(categoryPositionX);

			// The announcement runs after the text is set, so TTS reads the final string.
			Singleton<TTSControl>.GetInstance().NotifyContextualMenuFocused(guideText.Text);
		}

		private void UpdateGuideTextViewAlign(int categoryPositionX)
		{
			// The text is centred only for the small PIP screen; all other cases align it under
			// the category with a left padding, or pin it to an edge.
			if (MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode == LayoutMode.PIP
				&& guideTextType == GuideTextType.SmallPIP)
			{
				LayoutParam.Align = Aligns.CENTER;
			}
			else
			{
				LayoutParam.Align = Aligns.CENTER_LEFT;

				// With integer units, W as the category width, a container 60 wide and text 20
				// wide: W=8 and x=10 give centre 14, neither edge case holds, and the padding is
				// 14-10=4, so the text centre is at 4+10=14, under the category.
				if (IsLeftAlignCase(categoryPositionX))
				{
					LayoutParam.Padding.Left = 0;
				}
				else if (IsRightAlignCase(categoryPositionX))
				{
					LayoutParam.Padding.Left = 0;
					LayoutParam.Align = Aligns.CENTER_RIGHT;
				}
				else
				{
					LayoutParam.Padding.Left = categoryPositionX + ViewDefine.CATEGORY_MENU_W / 2 - guideText.UnitSizeWidth / 2;
				}
			}
		}

		private bool IsLeftAlignCase(int categoryPositionX)
		{
			// True when half the text would run past the container's left edge if centred on the
			// category; for example, x=0 and W=8 give centre 4, which is less than 20/2=10.
			return categoryPositionX + ViewDefine.CATEGORY_MENU_W / 2 < guideText.UnitSizeWidth / 2;
		}

		private bool IsRightAlignCase(int categoryPositionX)
		{
			// True when the space right of the category centre is smaller than half the text plus
			// one; for example, x=50 and W=8 give 60-54=6, which is less than 11, so the text is
			// right-aligned.
			return (UnitSizeWidth - (categoryPositionX + ViewDefine.CATEGORY_MENU_W / 2)) < (guideText.UnitSizeWidth / 2 + 1);
		}

		/// <summary>
		/// Update Container BackgroundColor and Guide TextView size
		/// </summary>
		/// <param name="currentState">Current Layout State</param>
		/// <param name="currentScreen">Selected screen</param>
		/// <param name="menuWidth">Contextual menu category width(UnitSize width)</param>
		/// <param name="screenWidth">MultiViewScreen Width</param>
		public void UpdateGuideTextView(MVState currentState, ScreenInfo currentScreen, int menuWidth, int screenWidth)
		{
			FSLogger.Error($"{menuWidth}, {screenWidth}");
			if (currentState.IsPIPMode())
			{
				guideText.PointSize = Constant.T20;
				// The chained assignment makes both the text and the container 5 units high.
				guideText.UnitSizeHeight = UnitSizeHeight = 5;
				// The two position enums are compared by their integer values: the main PIP screen
				// keeps the Normal style, and the inset screen gets SmallPIP.
				if ((int)currentState.GetPIPMainPosition() == (int)currentScreen)
				{
					guideTextType = GuideTextType.Normal;
				}
				else
				{
					guideTextType = GuideTextType.SmallPIP;
				}
			}
			else
			{
				if (currentState.GetScreenType() == ScreenType.Screen2)
				{
					guideText.PointSize = Constant.T20;
					guideText.UnitSizeHeight = UnitSizeHeight = 5;
				}
				else
				{
					guideText.PointSize = Constant.T16;
					// Only the text returns to 4 units here; the container keeps whatever height
					// it already had.
					guideText.UnitSizeHeight = 4;
				}
				guideTextType = GuideTextType.Normal;
			}

			// Widths are applied after the style is chosen, because UpdateGuideTextOptions
			// branches on guideTextType.
			UpdateGuideTextOptions(menuWidth, screenWidth);

			UpdateLayout();
		}

		/// <summary>
		/// Set Guide TextView Size for viewType
		/// </summary>
		private void UpdateGuideTextOptions(int menuWidth, int screenWidth)
		{
			if (guideTextType == GuideTextType.Normal)
			{
				guideText.OverflowOption = TextOverflowOption.Ellipsis;
				guideText.ThemeBackgroundColorChip = ColorChip.CC_Basic200.ToString();
				// In normal mode the container width follows the menu, and the text takes the
				// screen width.
				UnitSizeWidth = menuWidth;
				guideText.UnitSizeWidth = screenWidth;
			}
			else
			{
				// The small PIP style scrolls long text instead of cutting it, uses a different
				// background chip, and sets both the container and the text to the screen width.
				guideText.OverflowOption = TextOverflowOption.Marqueeing;
				guideText.ThemeBackgroundColorChip = ColorChip.CC_Basic270.ToString();
				UnitSizeWidth = guideText.UnitSizeWidth = screenWidth;
			}
		}
	}
}
