/*
 * Container view that keeps the base body and tooltip, creates no skin, and centers the BODY area
 * horizontally once base creation has run. UpdateWeight sets the BODY weight from orientation
 * alone.
 */
using System.Reactive.Disposables;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class ContainerViewPreType1 : ContainerView
    {

        public ContainerViewPreType1(Template parent) : base(parent)
        {            
        }

        public override void Create()
        {
            base.Create();
            // Set after base.Create, so it is applied after the base view's own creation steps.
            this.mParent.GetAreaLayout("BODY").LayoutParam.Align = Aligns.CenterHorizontal;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void CreateBody()
        {
            base.CreateBody();
        }

        protected override void CreateSkin()
        {
            Logger.Info("No CreateSkin for ContainerViewPreType1");
        }

        protected override void CreateTooltip()
        {
            base.CreateTooltip();
        }

        public override void UpdateWeight()
        {
            // Portrait gives 133 and any other orientation gives 64. The cast assumes the BODY
            // area uses a LayoutItemParam.
            Logger.Info("Update Layout weight");
            ((LayoutItemParam)this.mParent.GetAreaLayout("BODY").LayoutParam).Weight = Utils.IsPortrait() ? 133 : 64;
        }
    }
}
