using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A plain view holding one FLUX view (e.g. a 3D scene's) so it sits in a view tree that FLUX
    /// does not lay out; UpdateLayout sizes the FLUX view to the container.
    /// </summary>
    public partial class ContainerComponent : View
    {
        public ContainerComponent(FluxView content)
        {
            Content = content;
            Add(content);
        }

        public FluxView Content { get; }

        public void UpdateLayout()
        {
            if (Content != null)
            {
                Content.Size = Size;
                Content.Position = new Tizen.NUI.Position(0, 0);
            }
        }
    }
}
