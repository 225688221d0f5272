namespace Tizen.TV.FLUX
{
    public partial class FluxView
    {
        /// <summary>Name of the scale property (a Vector3) an animation can run on.</summary>
        public static readonly string AnimationPropertyScale = "Scale";
    }
}
