// Example widget for 104 (WidgetContainer): the first Widget class of its DLL, which the container
// loads in its own load context and hosts. It shows one text in the window it is given.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Org.Example.SampleWidget
{
    public class SampleWidget : Widget
    {
        TextLabel label;

        protected override void OnCreate(string contentInfo, Window window)
        {
            label = new TextLabel("Sample widget") { Name = "SampleWidgetText", Size = new Size(400, 100) };
            window.GetDefaultLayer().Add(label);
        }

        protected override void OnDestroy(string contentInfo, WidgetDestroyType type)
        {
            label?.Unparent();
            label?.Dispose();
            label = null;
        }
    }
}
