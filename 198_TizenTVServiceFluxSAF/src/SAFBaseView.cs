using System.Runtime.CompilerServices;
using Tizen.TV.FLUX;
#if __MonoCS__
#else
#endif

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

        public void SetFocus()
        {
        }

        protected SAFBaseView() {
        }
    }
}
