/*
 * Abstract page built on a FLUX Template bound to a layer. Subclasses supply the initialize, show,
 * hide and terminate steps. The public name and isInitialized fields are not set here; callers set
 * and read them.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    /// <summary>
    /// PageBase 
    /// </summary>
    public abstract class PageBase : Template
    {
        public string name = string.Empty;
        public bool isInitialized = false;

        protected PageBase(Layer layer, string type) : base(layer, type)
        {
        }

        abstract public void OnInitialize();
        abstract public void OnShow(bool needUpdateView);
        abstract public void OnHide();
        abstract public void OnTerminate();
    }

}
