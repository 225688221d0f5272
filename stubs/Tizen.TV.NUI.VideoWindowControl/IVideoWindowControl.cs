// Stand-in for the platform's video window control interface (Tizen.TV.NUI.VideoWindowControl):
// what a video player implements so a view can place its video in the app's window. Called members
// only.
using System;

namespace Tizen.TV.NUI.VideoWindowControl
{
    public interface IVideoWindowControl
    {
        void SetEcoreWindowHandle(IntPtr handle);

        void SetDisplayArea(int x, int y, int w, int h);
    }
}
