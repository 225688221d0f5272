namespace Tizen.TV.FLUX.Component
{
    public partial class ComponentBase
    {
        /// <summary>Takes the background colour and image away (kept, not drawn).</summary>
        public void ClearBackground()
        {
            BackgroundColor = Tizen.NUI.Color.Transparent;
            BackgroundImage = "";
        }
    }
}
