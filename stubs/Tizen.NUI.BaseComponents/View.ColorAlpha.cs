// Stand-in for the UI toolkit's view colour alpha (Tizen.NUI.BaseComponents.View.ColorAlpha): the
// alpha the view is drawn with, the same value as its opacity (animatable by the name "ColorAlpha").
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public float ColorAlpha
        {
            get => Opacity;
            set => Opacity = value;
        }
    }
}
