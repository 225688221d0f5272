/*
 * Builds a page registered under the class ID "PConScreenMultiMediaLayer", created through the
 * static Alloc factory. Create first runs the base setup, then builds a MultiViewModel that
 * observes the shared PageModel, then wraps it in a MediaView that becomes MainView. That order
 * matters, because CreateView reads ViewModel as a MultiViewModel. The remaining lifecycle
 * overrides only log and pass their arguments on to the base class.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class VPPConScreenMediaPage: ViewPluginPageBase
    {
        /// <summary>
        /// The class ID that Alloc stamps on every page it creates.
        /// </summary>
        public static readonly string CLASS_ID = "PConScreenMultiMediaLayer";
        protected ResourceManager rmInstance = null;

        public VPPConScreenMediaPage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.Debug("");
            rmInstance = ResourceManager.GetInstance();
        }

        /// <summary>
        /// Each page built here gets this class's ID and the caller's instance ID.
        /// </summary>
        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.Debug(string.Format("Alloc : {0} {1}", instanceId, CLASS_ID));
            return new VPPConScreenMediaPage(CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Tile root)
        {
            FSLogger.Debug(string.Format("Create {0} - {1}", ClassID, InstanceID));
            // The base call runs first, so CreateViewModel can read RootTile after the base has
            // handled root.
            base.Create(myView, root);
            CreateViewModel(root);
            CreateView(myView);
        }
        
        public override void Destroy()
        {
            FSLogger.Debug(string.Format("Destroy {0} - {1}", ClassID, InstanceID));
            base.Destroy();
        }

        public override void Hide()
        {
            FSLogger.Debug(string.Format("Hide {0} - {1} ", ClassID, InstanceID));
            base.Hide();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            base.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Show(bool animation)
        {
            FSLogger.Debug(string.Format("Show {0} - {1}", ClassID, InstanceID));
            base.Show(animation);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug(string.Format("OnFocused {0} - {1}", ClassID, InstanceID));
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug(string.Format("OnUnfocused {0} - {1} ", ClassID, InstanceID));
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Debug(string.Format("OnSelected {0} - {1} ", ClassID, InstanceID));
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Stop(bool keepVM)
        {
            base.Stop(keepVM);
        }

        public override void Update(Tile tile)
        {
            FSLogger.Debug(string.Format("Update {0} - {1}", ClassID, InstanceID));
            base.Update(tile);
        }

        /// <summary>
        /// The tile argument is not used; the model is rooted at RootTile instead.
        /// </summary>
        public override void CreateViewModel(Tile tile)
        {
            MultiViewModel vm = new MultiViewModel(PageModel.GetInstance());
            // Registering as an observer lets the model receive updates from the shared PageModel
            // instance.
            PageModel.GetInstance().AddObserver(vm);
            vm.SetRoot(RootTile);
            ViewModel = vm;
        }

        public override void CreateView(FluxView myView)
        {
            // ViewModel is read with an "as" cast, so this needs CreateViewModel to have stored a
            // MultiViewModel; Create does that just before calling here.
            MediaView homeView = new MediaView(ViewModel as MultiViewModel);
            homeView.CreateViews(myView);
            MainView = homeView;
        }

        public override void OnStateChanged(string state, object param1 = null, object param2 = null)
        {
            base.OnStateChanged(state, param1, param2);
        }
    }
}
