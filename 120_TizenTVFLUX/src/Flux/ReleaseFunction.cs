namespace Tizen.TV.FLUX
{
    /// <summary>How the native memory behind an image buffer is released once the buffer is made
    /// (None: the owner releases it).</summary>
    public enum ReleaseFunction
    {
        None,
        Free,
        Delete,
    }
}
