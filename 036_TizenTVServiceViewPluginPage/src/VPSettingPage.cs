/*
 * Builds the page whose class id is "SysSingleLayer". It shares the menu page's
 * SystemMultiLayerViewModel over the shared NewPageModel but presents it through a SettingView.
 * Update logs the class and instance ids, runs the base update, and then gives the view model
 * RootTile as its root.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.Service.CoBA.Core.Page;
using Tizen.TV.UIFW;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class VPSettingPage : VPBasePage
    {
        public static readonly string CLASS_ID = "SysSingleLayer";

        public VPSettingPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPSettingPage(CLASS_ID, instanceId);
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC($"Update {ClassID} - {InstanceID}");
            base.Update(tile);
            // SetRoot runs after base.Update and only when ViewModel is a
            // SystemMultiLayerViewModel. A null ViewModel fails the check and is skipped.
            if (ViewModel is SystemMultiLayerViewModel menuModel)
            {
                menuModel.SetRoot(RootTile);
            }
        }

        public override void CreateViewModel(Tile tile)
        {
            // Assigned before the base call so that the base setup sees this view model.
            ViewModel = new SystemMultiLayerViewModel(NewPageModel.GetInstance());
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            SettingView view = new SettingView(ViewModel as SystemMultiLayerViewModel);
            view.CreateViews(myView);
            // Reset with false right after CreateViews, while the view is not yet stored as
            // MainView.
            view.ResetView(false);
            MainView = view;
        }
    }
}
