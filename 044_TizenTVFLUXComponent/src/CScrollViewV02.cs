namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The vertical scroll view preset whose content is one vertical layout, the element
    /// "AnimatableScrollLayout" (as wide as the view, as high as its children): the views added to the view go in it and
    /// scroll together (the home's page plug-ins add their rows, 130).
    /// </summary>
    public class CScrollViewV02 : PresetBase
    {
        public CScrollViewV02()
        {
            var content = new ScrollContentLayout();
            content.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            content.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            AddToElementTree("1", content, "AnimatableScrollLayout");
        }
    }
}
