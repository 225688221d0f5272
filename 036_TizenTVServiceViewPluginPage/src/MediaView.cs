/*
 * Builds the full-page media view on an offset-scrolling view placed in the background frame, and
 * dims or restores that background as the scroll type changes. The handler attached in
 * CreateScrollView is detached in OnDestroy, and every scroll-type change asks the layer
 * controller to recompute padding.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class MediaView : HomeFullPageViewBase
    {
        public MediaView (MultiViewModel vm) : base(vm)
        {

        }

        protected override void CreateScrollView()
        {
            Layout layout = backgroundView.GetBGFrame();
            scrollView = new OffsetScrollView(layout);

            var scroll = scrollView as OffsetScrollView;
            if (scroll != null)
            {
                scroll.ScrollTypeChanged += ScrollTypeChagned;
            }

            background = new OffsetScrollBackground(scrollView);

            base.CreateScrollView();
        }

        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");

            var scroll = scrollView as OffsetScrollView;
            if (scroll != null)
            {
                scroll.ScrollTypeChanged -= ScrollTypeChagned;
            }

            base.OnDestroy();
        }

        private void ScrollTypeChagned(string status)
        {
            FSLogger.DebugC("ScrollType - %s1", status);

            // Offset scrolling drops background opacity to 0.4 and a return to top restores 1.0;
            // any other status leaves opacity as it is but still triggers the padding update.
            if (status == "offset")
            {
                backgroundView.SetBGOpacity(0.4f);
            }
            else if (status == "top")
            {
                backgroundView.SetBGOpacity(1.0f);
            }

            layerController.ControlLayer(Command.PaddingChanged);
        }
    }
}
