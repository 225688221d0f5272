/*
 * Builds the body of the app-source selection page as a vertical stack of three child layouts,
 * top, preview and bottom, added in that order so they appear top to bottom. The internal update
 * calls from outside forward only to the preview layout. Dispose releases the three children
 * before the base.
 */
using MultiViewSetupApp.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    /// <summary>
    /// app source selection layout
    /// </summary>
    internal class AppSourceSelectBodyLayout : Layout
    {
        private BodyTopLayout bodyTopLayout = null;
        private BodyPreviewLayout bodyPreviewLayout = null;
        private BodyBottomLayout bodyBottomLayout = null;

        public AppSourceSelectBodyLayout() : base(LayoutTypes.LinearVertical)
        {
            Name = "AppSourceSelectBodyLayout";
            Initialize();
            // UpdateLayout runs after Initialize, so the fill policies and all three children are
            // in place for the first layout pass.
            UpdateLayout();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Each child field is passed by ref so the helper can also clear the field, not only
            // dispose the child.
            EraseUtil.DisposeAndErase<BodyTopLayout>(ref bodyTopLayout);
            EraseUtil.DisposeAndErase<BodyPreviewLayout>(ref bodyPreviewLayout);
            EraseUtil.DisposeAndErase<BodyBottomLayout>(ref bodyBottomLayout);

            base.Dispose(type);
        }

        #region private
        private void Initialize()
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.Align = Aligns.HCenter;
            // A zero gap stacks the three children flush against each other.
            LayoutParam.ItemGap = 0;

            bodyTopLayout = new BodyTopLayout();
            bodyPreviewLayout = new BodyPreviewLayout();
            bodyBottomLayout = new BodyBottomLayout();

            Add(bodyTopLayout);
            Add(bodyPreviewLayout);
            Add(bodyBottomLayout);
        }
        #endregion

        #region internal
        internal void UpdateMMOLayout()
        {
            FSLogger.Error("UpdateData", "UpdateMMOLayout");
            // Only the preview part reacts to this update; the top and bottom parts are left
            // unchanged.
            bodyPreviewLayout.ChangePreviewLayout();
        }

        internal void UpdateHighContrast(bool isHighContrast)
        {
            bodyPreviewLayout.UpdateHighContrast(isHighContrast);
        }
        #endregion
    }
}
