using Tizen.TV.ScreenOnScreen.Common;

namespace MSView.Controls.Screen
{
    /// <summary>
    /// The explicit values give the virtual-screen names a fixed order: VS1 to VS5 follow the
    /// reserved screens at 5 to 9, and MAX marks the end.
    /// </summary>
    public enum EnumVSName
    {
        Invalid = 0,

        // MultiviewUI create virtualscreen for Default TV console
        Default = 1,

        // MultiviewUI create fullscreen virtualscreen for Default Expand App area
        Root = 2,

        // MultiviewUI create fullscreen virtualscreen for Default Full App area
        Full = 3,

        // Eden subwindow + Full OSD
        EdenAndFullOSD = 4,

        VS1 = 5,

        VS2 = 6,

        VS3 = 7,

        VS4 = 8,

        VS5 = 9,

        // The further screens the controllers walk up to (VS1..VS9), and no screen (a value of its
        // own: the controllers key tables by every value); MAX stays above the screens.
        VS6 = 10,

        VS7 = 11,

        VS8 = 12,

        VS9 = 13,

        MAX = 14,

        None = -1,
    }

    /// <summary>
    /// Each delegate receives the screen position and the app info for the change it reports.
    /// </summary>
    public delegate void DelegateOnTopAppChanged(MVInfo.MVScreenPosition pos, ScreenAppInfo info);
    public delegate void DelegateOnAppAssigned(MVInfo.MVScreenPosition pos, ScreenAppInfo info);
    public delegate void DelegateOnAppTerminated(MVInfo.MVScreenPosition pos, ScreenAppInfo info);

    /// <summary>
    /// Tracks the top app for each screen position and raises events when apps change, are assigned
    /// or are terminated.
    /// </summary>
    internal interface IScreenCountController
    {
        event DelegateOnTopAppChanged OnTopAppChanged;
        event DelegateOnAppAssigned OnAppAssigned;
        event DelegateOnAppTerminated OnAppTerminated;
        void Initialize();
        void Terminate();
        ScreenAppInfo GetTopAppInfo(MVInfo.MVScreenPosition pos);
    }
}
