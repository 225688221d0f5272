/*
 * Builds the page whose class id is "MultiMediaLayer". It follows the same Alloc, CreateViewModel
 * and CreateView sequence as the other pages, using a MultiViewModel over the shared NewPageModel
 * and a MediaView as MainView. Update adds a background refresh after the base update.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class VPMediaPage : VPBasePage
    {
        public static readonly string CLASS_ID = "MultiMediaLayer";

        public VPMediaPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPMediaPage(CLASS_ID, instanceId);
        }

        public override void CreateViewModel(Tile tile)
        {
            ViewModel = new MultiViewModel(NewPageModel.GetInstance());
            // The view model is assigned first so the base setup runs with it already set.
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            MediaView mediaView = new MediaView(ViewModel as MultiViewModel);
            mediaView.CreateViews(myView);
            MainView = mediaView;
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
            base.Update(tile);
            // This runs only after the base update. The pattern match fails when MainView is null
            // or another view type, so the background refresh is then skipped.
            if (MainView is MediaView view) view.UpdateBackGround();
        }
    }
}
