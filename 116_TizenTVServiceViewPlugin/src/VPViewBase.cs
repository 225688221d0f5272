using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json;



#region VP View Base
namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPViewBase : ViewPluginBase
    {
        public static readonly string CLASS_ID = "VPViewBase";
        public static readonly string DOXYGEN = "Base";

        protected ResourceManager rmInstance = null;
        // default : this view is always filled 
        protected bool isDummy = true;

        #region Constructor
        public VPViewBase(ViewPluginBase parent, string classId, string instanceId)
            :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
            // Takes the shared ResourceManager instance once per view, so subclasses can use
            // rmInstance without fetching it again.
            rmInstance = ResourceManager.GetInstance();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
        #endregion Constructor

        #region IPlugin Interface
        /// <summary>
        ///  Called after the ViewPlugin instance has been created
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            // Each lifecycle override only logs with the class and instance ids and then passes
            // the call to the base unchanged, so removing a base call would skip that step
            // entirely.
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);
            base.Create(myView, entity);
        }

        /// <summary>
        /// Called when parent view plugin instance is destroyed
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            base.Destroy();
        }


        /// <summary>
        /// Called when Hide the view and to hide the resources
        /// </summary>
        public override void Hide()
        {
            FSLogger.DebugC("Hide %s1 - %s2", ClassID, InstanceID);
            base.Hide();
        }

        /// <summary>
        /// Called when Show the view and to show the resources
        /// </summary>
        public override void Show()
        {
            FSLogger.DebugC("Show %s1 - %s2", ClassID, InstanceID);
            base.Show();
        }

        /// <summary>
        /// Called when an instance has got focus
        /// </summary>
        /// <param name="notifyEvent">Whether to notify focus event to Editor side or not, either true or false </param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            // The notifyEvent default is passed through as given, so the Editor notification is
            // decided by the base.
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Called when an instance has lost focus
        /// </summary>
        /// <param name="selected">Whether lost the focus by the selection or not, either true or false</param>
        /// <param name="notifyEvent">Whether to notify unfocused event to Editor side or not, either true or false</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Called when an instance is selected
        /// </summary>
        public override void OnSelected()
        {
            FSLogger.DebugC("OnSelected %s1 - %s2", ClassID, InstanceID);
            base.OnSelected();
        }

        /// <summary>
        /// Update Entity
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);
            base.Update(entity);
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Falls back to a 0x0 size when no FluxView is attached yet (before Create or after it
            // is cleared), so callers never get null.
            return MyFluxView?.UnitSize ?? new UnitSize(0,0);
        }
        #endregion IPlugin Interface

        public override void UpdateDummyResource(bool isDummy)
        {
            // The base class is updated first, then the local flag is stored, and only then is
            // UpdateResource called, so an override reads the new isDummy value.
            base.UpdateDummyResource(isDummy);
            this.isDummy = isDummy;
            UpdateResource();
        }

        /// <summary>
        /// Hook for subclasses to refresh their content after a dummy-state change. It does nothing
        /// here and is called on every UpdateDummyResource.
        /// </summary>
        internal virtual void UpdateResource()
        {

        }
    }
}
#endregion VP View Base
