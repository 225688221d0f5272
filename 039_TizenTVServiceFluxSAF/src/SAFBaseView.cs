/*
 * Abstract base that requires subclasses to implement every IBaseView lifecycle method, plus a
 * window focus change handler.
 */
using Tizen.NUI;


namespace Tizen.TV.Service.Flux.SAF  
{
    public abstract class SAFBaseView : IBaseView
    {
        public abstract void RenderView(ViewInfo viewInfo = null); 
        public abstract void ShowView(ViewInfo viewInfo = null);
        public abstract void HideView(ViewInfo viewInfo = null);
        public abstract void DestroyView(ViewInfo viewInfo = null);
        public abstract void ResumeView(ViewInfo viewInfo = null);
        public abstract void PauseView(ViewInfo viewInfo = null);
        public abstract void WinFocusChange(bool isFocusIn);
        /// <summary>
        /// Does nothing here and is not virtual, so a subclass can only hide it with new, not
        /// override it.
        /// </summary>
        public void SetFocus()
        {

        }
    }

}
