// Stand-in for the window, continued: Reset takes all layers' children off an extra window before it
// is disposed.
namespace Tizen.NUI
{
    public partial class Window
    {
        public void Reset()
        {
            for (uint i = 0; i < GetLayerCount(); i++)
            {
                var layer = GetLayer(i);
                foreach (var child in new global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>(layer.Children))
                {
                    layer.Remove(child);
                }
            }
        }
    }
}
