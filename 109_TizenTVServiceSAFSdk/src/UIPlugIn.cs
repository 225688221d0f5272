/*
 * Abstract contract for UI plugins, covering lifecycle steps, focus and data exchange, each
 * optionally given view info. UIPlugInFactory creates implementations by reflection.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.SAFSdk
{
    public abstract class UIPlugIn : IUIPlugInBase
    {
        /// <summary>
        /// Receives the host view, the caller ID and an optional event handler that defaults to
        /// null.
        /// </summary>
        public abstract void Init(FluxView parentView, string callerID, UIPlugInEventHandler templateCB = null);
        public abstract void Render(object viewinfo = null);
        public abstract void Show(object viewinfo = null);
        public abstract void Hide(object viewinfo = null);
        public abstract void Destroy(object viewinfo = null);
        public abstract void Resume(object viewinfo = null);
        public abstract void Pause(object viewinfo = null);
        public abstract void Active(object viewinfo = null);
        public abstract void Deactive(object viewinfo = null);
        public abstract void SetFocus(object viewinfo = null);
        public abstract void SetData(object templateData);
        public abstract object GetData();
    }
}
