/*
 * Declares option-state and page-type enums with fixed values, plus a parameterless void delegate.
 */
namespace com.quavilor.tv.CameraLauncher
{
    public enum AppOptionState
    {
        Request = 0,
        Valid = 1,
        Invalid = 2
    }

    public delegate void CameraErrorDelegate();
    public enum PAGE_TYPE
    {
        MAIN_PAGE = 0,
        FTE_PAGE = 1
    }
}
