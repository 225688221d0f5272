using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>Adds a child to the layout (placed on the next UpdateLayout).</summary>
        public void Attach(View child) => Add(child);
    }

    public partial class RootLayout
    {
        /// <summary>Whether the root layout draws its background (kept).</summary>
        public bool BackgroundEnabled { get; set; } = true;
    }
}
