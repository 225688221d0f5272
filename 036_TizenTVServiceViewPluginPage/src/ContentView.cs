using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The content page ("MultiLayer"): the home's full page (HomeFullPageViewBase) over the page
    /// scroll view and its background (the offset ones, the only pair the parts hold); unlike the
    /// media page (MediaView) its background keeps its opacity while the rows scroll.
    /// </summary>
    internal class ContentView : HomeFullPageViewBase
    {
        public ContentView(MultiViewModel vm) : base(vm)
        {
        }

        /// <summary>The scroll view stands in the background's frame; the background follows the scroll view.</summary>
        protected override void CreateScrollView()
        {
            Layout layout = backgroundView.GetBGFrame();
            scrollView = new OffsetScrollView(layout);
            background = new OffsetScrollBackground(scrollView);

            base.CreateScrollView();
        }
    }
}
