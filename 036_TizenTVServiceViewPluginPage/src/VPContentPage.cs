/*
 * Builds the page whose class id is "MultiLayer". Alloc creates it from an instance id.
 * CreateViewModel puts a MultiViewModel over the shared NewPageModel instance before the base
 * setup runs. CreateView then wraps that view model in a ContentView and keeps it as MainView.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class VPContentPage : VPBasePage
    {
        public static readonly string CLASS_ID = "MultiLayer";

        public VPContentPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPContentPage(CLASS_ID, instanceId);
        }

        public override void CreateViewModel(Tile tile)
        {
            ViewModel = new MultiViewModel(NewPageModel.GetInstance());
            // ViewModel is set before the base call, so the base setup runs with this
            // MultiViewModel already in place.
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            // The as-cast gives null unless ViewModel is a MultiViewModel, so CreateViewModel is
            // expected to run before this.
            ContentView view = new ContentView(ViewModel as MultiViewModel);
            view.CreateViews(myView);
            MainView = view;
        }
    }
}
