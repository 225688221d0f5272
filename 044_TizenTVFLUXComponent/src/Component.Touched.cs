namespace Tizen.TV.FLUX.Component
{
    public partial class Component
    {
        /// <summary>A pointer is pressed on the component (set by the list that holds it).</summary>
        public bool Touched { get; set; }
    }
}
