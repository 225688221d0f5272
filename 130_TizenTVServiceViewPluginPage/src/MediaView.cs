/*
 * Shows a full-page home view that dims its background while scrolled. The scroll view reports
 * "offset" or "top": "offset" sets background opacity to 0.4 and "top" restores it to 1.0. Every
 * report then asks the layer controller for a padding update. The handler is attached when the
 * scroll view is built and detached in OnDestroy.
 */
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class MediaView : HomeFullPageViewBase
    {
        public MediaView(MultiViewModel vm):base(vm)
        {

        }

        /// <summary>
        /// Fills scrollView and background before the base call runs.
        /// </summary>
        protected override void CreateScrollView()
        {
            FluxView bg = backgroundView.GetBGFrame();
            scrollView = new OffsetScrollView(bg as Layout);
            (scrollView as OffsetScrollView).ScrollTypeChanged += ScrollTypeChagned;

            background = new OffsetScrollBackground(scrollView);
            base.CreateScrollView();
        }

        public override void OnDestroy()
        {
            FSLogger.Debug("OnDestroy");
            // The type test skips detaching when scrollView is null or another scroll view type.
            if (scrollView is OffsetScrollView offsetScrollView)
            {
                offsetScrollView.ScrollTypeChanged -= ScrollTypeChagned;
            }
            base.OnDestroy();
        }

        private void ScrollTypeChagned(string status)
        {
            FSLogger.Debug($"ScrollType - {status}");
            if(status == "offset")
            {
                backgroundView.SetBGOpacity(0.4f);
            }
            else if(status == "top")
            {
                backgroundView.SetBGOpacity(1.0f);
            }
            // Runs for every status, including unrecognized ones that leave opacity unchanged.
            layerController.ControlLayer(Command.PaddingChanged);
        }
    }
}
