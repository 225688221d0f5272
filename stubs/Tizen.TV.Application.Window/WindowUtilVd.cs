// Stand-in for the TV window manager's utilities (Tizen.TV.Application.Window.WindowUtilVd): the
// desk zoom of the whole screen (burn-in prevention) and whether an app's window finished hiding.
// The zoom is kept; a hide is always done (there is no window manager animating it).
using System;

namespace Tizen.TV.Application.Window
{
    public delegate void HideDoneCB(IntPtr user_data, uint pid);

    public class WindowUtilVd
    {
        static WindowUtilVd instance;

        public static WindowUtilVd Instance => instance ??= new WindowUtilVd();

        double zoomX = 1.0, zoomY = 1.0;
        int offsetX, offsetY;

        public bool GetDeskZoom(ref double zx, ref double zy, ref int ox, ref int oy)
        {
            zx = zoomX;
            zy = zoomY;
            ox = offsetX;
            oy = offsetY;
            return true;
        }

        public bool SetDeskZoom(double zx, double zy, int ox, int oy)
        {
            zoomX = zx;
            zoomY = zy;
            offsetX = ox;
            offsetY = oy;
            return true;
        }

        public bool GetMonitorHideDoneStatus(uint pid) => true;
    }
}
