/*
 * A transparent guide on the Layout window layer showing a wheel image with a caption that hides
 * itself after five seconds. The constructor builds the nested layouts, creates an unstarted timer
 * and starts hidden. ShowWheelGuide picks the caption from the rotation state, shows the view and
 * starts the timer. The first tick calls HideWheelGuide and returns false, so the timer fires once
 * per show. HideWheelGuide can also be called directly, and it stops the timer so a pending tick
 * does not fire.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

using MSView.Common;
using MSView.Controls;
using MSView.Controls.System;
using MSView.Models;
using MSView.Models.Layout;
using MSView.TextResource;
using MSView.Views;

namespace MSView.Views.WheelGuide
{
    internal class WheelGuideView : RootLayout
    {
        private Layout BaseLayout = null;
        private Layout wheelGuideLayout = null;
        private Layout imageLayout = null;
        private TextBox titileTextBox = null;

        private Timer viewTimer = null;

        /// <summary>
        /// The view is laid out once here but kept hidden until ShowWheelGuide.
        /// </summary>
        public WheelGuideView() : base(Singleton<MSWindowLayer>.GetInstance().GetLayer(MSWindowLayer.MSLayerType.Layout), LayoutTypes.Linear)
        {
            FSLogger.Error("Create");
            CreateBaseLayout();
            CreateWheelGuide();
            CreateViewTimer();

            Hide();

            this.UpdateLayout();
        }

        /// <summary>
        ///  Make layout that has whole view.
        /// </summary>
        private void CreateBaseLayout()
        {
            Name = "WheelGuideView";
            BackgroundColor = Color.Transparent;

            LayoutParam.Align = Aligns.BaseLine;
            LayoutParam.EnableRTL = false;
        }

        /// <summary>
        /// Create wheel guide.
        /// </summary>
        private void CreateWheelGuide()
        {
            BaseLayout = new Layout(LayoutTypes.Linear);
            BaseLayout.Name = "BaseLayout";
            BaseLayout.BackgroundColor = Color.Transparent;
            BaseLayout.LayoutParam.Align = Aligns.BaseLine;
            // The size is fixed but the width is widened to the UI area, and the 4-unit bottom and
            // right padding keeps the guide off those edges.
            BaseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            BaseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            BaseLayout.LayoutParam.ExpandWidthToUIArea = true;
            BaseLayout.LayoutParam.Padding.Bottom = 4;
            BaseLayout.LayoutParam.Padding.Right = 4;

            wheelGuideLayout = new Layout(LayoutTypes.Linear);
            wheelGuideLayout.Name = "initialGuideLayout";
            // This 53 by 28 box holds the 16 by 16 wheel image and the 53 by 5 caption.
            wheelGuideLayout.UnitSize = new UnitSize(53, 28);
            wheelGuideLayout.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "wheel_guide/img_arkdial_keyguide_bg.svg");
            wheelGuideLayout.LayoutParam.Align = Aligns.Center;
            wheelGuideLayout.LayoutParam.ItemGap = 0;

            imageLayout = new Layout(LayoutTypes.Linear);
            imageLayout.Name = "imageLayout";
            imageLayout.UnitSize = new UnitSize(16, 16);
            imageLayout.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "wheel_guide/img_wheel_n.png");
            imageLayout.LayoutParam.Align = Aligns.Center;

            titileTextBox = new TextBox("C_TextBoxMultiLine_01");
            titileTextBox.Name = "titileTextBox";
            titileTextBox.UnitSize = new UnitSize(53, 5);
            titileTextBox.PointSize = Constant.T24;
            titileTextBox.OverflowOption = 2;
            titileTextBox.TextWeight = "QuavilorOneUI_600";
            titileTextBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            titileTextBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            // Portrait gives the change-position text, any other rotation the change-size text;
            // ShowWheelGuide sets it again because the rotation can change after construction.
            titileTextBox.Text = (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait) ? TextResource.TextResource.Resources.TV_SID_ARK_CCMAR_CHANGE_POSITION : TextResource.TextResource.Resources.TV_SID_ACCESSIBILITY_CAJUL_CHANGE_SIZE;
            wheelGuideLayout.Add(imageLayout);
            wheelGuideLayout.Add(titileTextBox);
            wheelGuideLayout.UpdateLayout();

            BaseLayout.Add(wheelGuideLayout);
            BaseLayout.UpdateLayout();

            Add(BaseLayout);
        }

        /// <summary>
        /// Create view timer.
        /// Used to set whether to disable.
        /// </summary>
        private void CreateViewTimer()
        {
            // Fires after 5000 ms; it is created here but not started until ShowWheelGuide.
            viewTimer = new Timer(5000);
            viewTimer.Tick += ViewTimer_Tick;
        }

        /// <summary>
        /// Start view timer.
        /// </summary>
        private void StartViewTimer()
        {
            FSLogger.Error("StartViewTimer");
            viewTimer.Start();
        }

        /// <summary>
        /// Destroy view timer.
        /// </summary>
        private void DestoryViewTimer()
        {
            // After this viewTimer is null, so ShowWheelGuide and HideWheelGuide must not be
            // called afterwards.
            viewTimer.Stop();
            viewTimer.Tick -= ViewTimer_Tick;
            viewTimer?.Dispose();
            viewTimer = null;
        }

        /// <summary>
        /// Called when view timer tick.
        /// </summary>
        private bool ViewTimer_Tick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("ViewTimer_Tick");
            HideWheelGuide();
            // Returning false stops the timer after this single tick; the next ShowWheelGuide
            // starts it again.
            return false;
        }

        /// <summary>
        /// show wheel guide.
        /// </summary>
        internal void ShowWheelGuide()
        {
            titileTextBox.Text = (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait) ? TextResource.TextResource.Resources.TV_SID_ARK_CCMAR_CHANGE_POSITION : TextResource.TextResource.Resources.TV_SID_ACCESSIBILITY_CAJUL_CHANGE_SIZE;
            Show();
            StartViewTimer();
        }

        /// <summary>
        /// hide wheel guide.
        /// </summary>
        public void HideWheelGuide()
        {
            FSLogger.Error("HideWheelGuide");
            Hide();
            // Stopping here covers a hide before the five seconds pass, so a later tick cannot
            // hide a guide shown again.
            viewTimer.Stop();
        }
    }
}
