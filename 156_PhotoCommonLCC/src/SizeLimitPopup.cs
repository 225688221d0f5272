/*
 * Shows a message either as a one-button modal popup or as a bottom toast, attached to a view the
 * caller supplies, and moves key focus to it. The popup grows taller with the number of message
 * lines, and the toast narrows on windows under 1920 pixels wide. Destroy hides, detaches and
 * disposes whichever label, popup and toast exist and clears the fields, so the instance can be
 * used again.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace PhotoCommonLCC
{
    public class SizeLimitPopup
    {
        private View view;
        private Popup popupObj;
        private ToastPopup toastPopupObj;
        private TextLabel contents;

        public void CreatePopup(View baseView, string title, string message, string buttonText)
        {
            view = baseView;

            popupObj = new Popup("C_PopupBasic_WhiteBottom")
            {
                Name = "SizeLimitPopup",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                TitleText = title,
                ButtonCount = 1,
                Size2D = new Size2D(DEFINE_INT.POPUP_WIDTH, DEFINE_INT.POPUP_HEIGHT),
            };

            contents = new TextLabel()
            {
                Text = message,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                MultiLine = true,
                FontFamily = "QuavilorOneUI_400",
                PixelSize = 30,
                TextColor = Color.White,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Size2D = new Size2D(DEFINE_INT.MESSAGE_WIDTH, DEFINE_INT.MESSAGE_HEIGHT)
            };

            // LineCount is read after the text and width are set, because the wrapping depends on
            // both.
            LOG.I($"Line Count: {contents.LineCount}");
            // The label gets 44 pixels per wrapped line; for example, 3 lines give 132.
            contents.Size2D = new Size2D(DEFINE_INT.MESSAGE_WIDTH, contents.LineCount * 44);
            // The popup height is the label height plus 340, but never less than POPUP_HEIGHT. For
            // example, 132 + 340 = 472 is used only if it exceeds POPUP_HEIGHT.
            popupObj.Size2D = new Size2D(DEFINE_INT.POPUP_WIDTH, (contents.Size2D.Height + 340) < DEFINE_INT.POPUP_HEIGHT ? DEFINE_INT.POPUP_HEIGHT : (contents.Size2D.Height + 340));

            view.Add(popupObj);
            popupObj.Show();
            popupObj.SetButtonText(0, buttonText);

            // The label becomes a child of the popup, which is why Destroy releases it before the
            // popup.
            popupObj.Add(contents);

            FocusManager.Instance.SetCurrentFocusView(popupObj);
        }

        public void CreateToastPopup(View baseView, string message, int winWidth = 1920, int winHeight = 1080)
        {
            view = baseView;

            // Below 1920 the toast takes 85% of the window width; for example, 1280 gives 1088.
            var popup_width = winWidth >= 1920 ? DEFINE_INT.TOAST_WIDTH : (int)(winWidth * 0.85);
            var popup_height = DEFINE_INT.TOAST_HEIGHT;

            LOG.W($"popup width: {popup_width} height: {popup_height}");

            toastPopupObj = new ToastPopup("C_PopupToast_White")
            {
                Name = "SizeLimitToastPopup",
                Text = message,
                Size2D = new Size2D(popup_width, popup_height),
                ParentOrigin = ParentOrigin.BottomCenter,
                PivotPoint = PivotPoint.BottomCenter,
                Position2D = new Position2D(-(popup_width / 2), -(popup_height + DEFINE_INT.TOAST_BOTTOM_PADDING))
            };

            view.Add(toastPopupObj);
            toastPopupObj.Show(5000u, false);
            FocusManager.Instance.SetCurrentFocusView(toastPopupObj);
        }

        /// <summary>
        /// Each object is null-checked and then nulled, so calling Destroy twice, or after creating
        /// only one kind of popup, does nothing extra.
        /// </summary>
        public void Destroy()
        {
            if (contents != null)
            {
                contents.Hide();
                contents.Unparent();
                contents.Dispose();
                contents = null;
            }

            if (popupObj != null)
            {
                popupObj.Hide();
                popupObj.Unparent();
                popupObj.Dispose();
                popupObj = null;
            }

            if (toastPopupObj != null)
            {
                toastPopupObj.Hide();
                toastPopupObj.Unparent();
                toastPopupObj.Dispose();
                toastPopupObj = null;
            }
        }
    }
}
