namespace Tizen.TV.Service.Ambient
{
    /// <summary>The OpenGL ES version a GL content app draws with.</summary>
    public enum CONTENT_GL_VERSION
    {
        OPENGLES_2_0,
    }
}
