/*
 * Builds the page whose class id is "SysMultiLayer". It uses a SystemMultiLayerViewModel over the
 * shared NewPageModel and shows it through a MenuView. After each base update, Update points the
 * view model at RootTile. The view model therefore has to exist, through CreateViewModel, before
 * CreateView or Update can use it.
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
    class VPMenuPage : VPBasePage
    {
        public static readonly string CLASS_ID = "SysMultiLayer";

        public VPMenuPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPMenuPage(CLASS_ID, instanceId);
        }

        public override void Update(Tile tile)
        {
            base.Update(tile);
            // The type check skips SetRoot while ViewModel is null or of another type, for example
            // before CreateViewModel has run.
            if (ViewModel is SystemMultiLayerViewModel menuModel)
            {
                menuModel.SetRoot(RootTile);
            }
        }

        public override void CreateViewModel(Tile tile)
        {
            ViewModel = new SystemMultiLayerViewModel(NewPageModel.GetInstance());
            base.CreateViewModel(tile);
        }

        public override void CreateView(FluxView myView)
        {
            MenuView view = new MenuView(ViewModel as SystemMultiLayerViewModel);
            view.CreateViews(myView);
            // The view is reset with false straight after its views are built, before it becomes
            // MainView.
            view.ResetView(false);
            MainView = view;
        }
    }
}
