/*
 * Launch styles, explicitly numbered: normal is 0, first-render pause 1.
 */
namespace Tizen.TV.Service.Ambient
{
    public enum ELaunchStyle
    {
        E_LAUNCH_NORMAL = 0,
        E_LAUNCH_FIRST_RENDER_PAUSE = 1,
    }
}
