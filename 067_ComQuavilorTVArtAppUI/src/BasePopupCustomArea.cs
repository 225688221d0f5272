using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Base for popup content areas sized from the CustomArea data. Subclasses override BindData,
    /// GetSpecialItem and GetTTSString; the defaults do nothing and return null.
    /// </summary>
    public class BasePopupCustomArea : Layout
    {
        public BasePopupCustomArea(Popup.CustomArea data) : base(LayoutTypes.VerticalArrayFixSize)
        {
            UnitSize = data.CustomSize;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.Align = Aligns.TopCenter;
            LayoutParam.ItemGap = 0;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                this.LogE("Dispose ArtBasePopupCustomArea");
            }
            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        public virtual void BindData(Popup.CustomArea data) { }
        public virtual object GetSpecialItem() { return null; }
        public virtual string GetTTSString() { return null; }
    }
}
