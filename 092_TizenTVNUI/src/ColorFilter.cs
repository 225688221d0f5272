namespace Tizen.TV.NUI
{
    /// <summary>
    /// A colour filter shader (Interop.Shader.CreateColorFilterShaderMap); its modes come in with
    /// the callers that name them.
    /// </summary>
    public partial class ColorFilter
    {
        public enum Mode
        {
        }
    }
}
