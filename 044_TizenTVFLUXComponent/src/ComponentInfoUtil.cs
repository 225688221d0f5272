namespace Tizen.TV.FLUX.Component
{
    /// <summary>Facts about components that apps ask for.</summary>
    public static partial class ComponentInfoUtil
    {
    }
}
