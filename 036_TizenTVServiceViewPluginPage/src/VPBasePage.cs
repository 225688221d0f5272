/*
 * Page plugin that builds its list view-model from the root tile and keeps it registered as an
 * observer of the NewPageModel singleton. Create runs the base setup, then CreateViewModel and
 * CreateView; Alloc is the factory that supplies CLASS_ID. addVM records whether the view-model is
 * registered. CreateViewModel registers it and sets the flag, so a later Start skips adding it
 * again, while Stop and Destroy remove it only when the flag is set and then clear the flag. The
 * other overrides log and forward to the base class.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class VPBasePage : ViewPluginPageBase
    {
        public static readonly string CLASS_ID = "VPBasePage";
        /// <summary>
        /// True while ViewModel is registered with NewPageModel; keeps adds and removes balanced
        /// across Start, Stop and Destroy.
        /// </summary>
        private bool addVM = false;

        public VPBasePage(string classId, string instanceId) : base(classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPBasePage(CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Tile root)
        {
            FSLogger.DebugC("Create %s1 - %s2", ClassID, InstanceID);
            // base.Create runs first, then the view-model is created and given its root, then
            // CreateView, which adds nothing here.
            base.Create(myView, root);
            CreateViewModel(root);
            CreateView(myView);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            base.Destroy();
            if (addVM == true)
            {
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }
        }

        public override void Hide()
        {
            FSLogger.DebugC("Hide %s1 - %s2", ClassID, InstanceID);
            base.Hide();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("OnFocusTransition %s1 - %s2", ClassID, InstanceID);
            base.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Show(bool animation)
        {
            FSLogger.DebugC("Show %s1 - %s2", ClassID, InstanceID);
            base.Show(animation);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.DebugC("OnSelected %s1 - %s2", ClassID, InstanceID);
        }

        public override void Start()
        {
            FSLogger.DebugC("Start %s1 - %s2", ClassID, InstanceID);
            // Registers before base.Start; after Stop has cleared addVM, a restart adds the
            // observer again.
            if (addVM == false)
            {
                NewPageModel.GetInstance().AddObserver(ViewModel);
                addVM = true;
            }
            base.Start();
        }

        public override void Stop(bool keepVM)
        {
            FSLogger.DebugC("Stop %s1 - %s2", ClassID, InstanceID);
            // Unregisters before base.Stop and clears the flag, so Destroy does not remove the
            // observer a second time.
            if (addVM == true)
            {
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }
            base.Stop(keepVM);
        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(tile);
        }

        public override void CreateViewModel(Tile tile)
        {
            // With a ViewModel present, it is registered unconditionally and given RootTile as its
            // root; with none, nothing happens and addVM keeps its value.
            if (ViewModel != null)
            {
                NewPageModel.GetInstance().AddObserver(ViewModel);
                addVM = true;
                ListViewModel listVM = ViewModel;
                if (listVM != null)
                {
                    listVM.SetRoot(RootTile);
                }
            }
        }

        public override void CreateView(FluxView myView)
        {
        }
    }
}
