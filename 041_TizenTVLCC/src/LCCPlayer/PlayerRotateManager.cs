/*
 * Keeps the application's window orientation and its angle in degrees, and announces orientation
 * changes received through AppControl. The constructor reads the current angle from the TV screen
 * controller and stores the matching NUI orientation name. OnAppControlReceived reads a
 * WindowOrientation extra value and accepts it only if it is one of the four known names and
 * differs from the stored one. It then raises WindowOrientationChanged with the new angle. The
 * static helpers convert between names, NUI orientations and angles: Landscape 0, Portrait 90,
 * LandscapeInverse 180 and PortraitInverse 270.
 */
using System;
using Tizen.TV.LCC.Common;

using ServiceScreen = Tizen.TV.Application.Window.ScreenController;
using NUIWindow = Tizen.NUI.Window;
using AppControl = Tizen.Applications.AppControl;
using AppControlReceivedEventArgs = Tizen.Applications.AppControlReceivedEventArgs;

namespace Tizen.TV.LCC.LCCPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    internal class PlayerRotateManager : IDisposable
    {
        public delegate void WindowOrientationChange(int angle);
        /// <summary>
        /// Raised only for a valid orientation that differs from the stored one. The argument is
        /// WindowAngle after the rotation-support gate, so it is 0 on devices without rotation
        /// support.
        /// </summary>
        public event WindowOrientationChange WindowOrientationChanged;

        private int _windowAngle;
        public int WindowAngle
        {
            get => _windowAngle;
            // When rotation is not supported, every assignment stores 0 regardless of value.
            private set => _windowAngle = (AppInformation.Instance.IsRotationSupported) ? value : 0;
        }

        /// <summary>
        /// Holds an orientation name spelled like the WindowOrientation enum members, so the enum
        /// ToString in the constructor and the strings received later compare directly. It stays
        /// empty if the constructor fails, and then the first valid received orientation always
        /// counts as a change.
        /// </summary>
        private string currentWindowOrientation = "";
        private bool isWindowOrientationChange = false;

        public PlayerRotateManager()
        {
            try
            {
                // On a device without rotation support the screen angle is replaced by 0, so the
                // stored name becomes Landscape.
                this.WindowAngle = ServiceScreen.Instance().GetCurrentAngle();
                currentWindowOrientation = WindowAngleToOrientation(this.WindowAngle).ToString();

                Log.E($"{currentWindowOrientation}");
                Log.E($"Current winAngle = {this.WindowAngle}");
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Resets the change flag before validating, so an unknown name or the same name leaves it
        /// false and OnAppControlReceived stops there. The stored name is updated even when
        /// rotation is unsupported.
        /// </summary>
        private void updateWindowOrientation(string windowOrientation)
        {
            isWindowOrientationChange = false;
            if (!(windowOrientation == "Landscape" ||
                windowOrientation == "LandscapeInverse" ||
                windowOrientation == "Portrait" ||
                windowOrientation == "PortraitInverse"))
            {
                return;
            }

            if (currentWindowOrientation != windowOrientation)
            {
                currentWindowOrientation = windowOrientation;
                isWindowOrientationChange = true;
            }
        }

        public void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            try
            {
                if (e.ReceivedAppControl == null)
                {
                    return;
                }

                if (e.ReceivedAppControl.ExtraData == null)
                {
                    return;
                }

                // For example, a stored Landscape and a received Portrait yield angle 90. The
                // event is raised with 90 where rotation is supported, and Portrait becomes the
                // stored name.
                if (e.ReceivedAppControl.ExtraData.TryGet("WindowOrientation", out string windowOrientation))
                {
                    updateWindowOrientation(windowOrientation);
                    if (isWindowOrientationChange == false)
                    {
                        Log.E("OnAppControlReceived[WindowOrientation] - FAIL: WindowOrientation : " + currentWindowOrientation);
                        return;
                    }

                    Log.E("New orientation info received, re-create GLApp in " + currentWindowOrientation);
                    int angle = AppOrientationToAngle(windowOrientation);
                    Log.E($"OnAppControlReceived[WindowOrientation]: windowAngle : {angle}, Orientation : {windowOrientation}, WindowOrientation : {(NUIWindow.Instance.GetCurrentOrientation())}");
                    WindowAngle = angle;
                    WindowOrientationChanged?.Invoke(WindowAngle);
                }
            }
            catch (Exception ex)
            {
                Log.E(ex.ToString());
            }
        }

        /// <summary>
        /// Unknown strings, including null, log an error and fall back to 0, the Landscape angle.
        /// </summary>
        public static int AppOrientationToAngle(string orientation)
        {
            int angle = 0;

            if (orientation == "Landscape")
            {
                angle = 0;
            }
            else if (orientation == "LandscapeInverse")
            {
                angle = 180;
            }
            else if (orientation == "Portrait")
            {
                angle = 90;
            }
            else if (orientation == "PortraitInverse")
            {
                angle = 270;
            }
            else
            {
                Log.E($"OrientationToAngle Fail : Unknown orientation : " + orientation);
            }

            return angle;
        }

        /// <summary>
        /// Same mapping as AppOrientationToAngle but from the NUI enum; any other enum value logs
        /// and returns 0.
        /// </summary>
        public static int WindowOrientationToAngle(NUIWindow.WindowOrientation orientation)
        {
            int angle = 0;

            if (orientation == NUIWindow.WindowOrientation.Landscape)
            {
                angle = 0;
            }
            else if (orientation == NUIWindow.WindowOrientation.LandscapeInverse)
            {
                angle = 180;
            }
            else if (orientation == NUIWindow.WindowOrientation.Portrait)
            {
                angle = 90;
            }
            else if (orientation == NUIWindow.WindowOrientation.PortraitInverse)
            {
                angle = 270;
            }
            else
            {
                Log.E($"WindowOrientationToAngle Fail : Unknown orientation : {orientation}");
            }

            return angle;
        }

        /// <summary>
        /// Inverse of the two mappings above. An angle outside 0, 90, 180 and 270, such as 45 or
        /// -90, logs and yields Landscape.
        /// </summary>
        public static NUIWindow.WindowOrientation WindowAngleToOrientation(int angle)
        {
            NUIWindow.WindowOrientation orientation = NUIWindow.WindowOrientation.Landscape;

            if (angle == 0)
            {
                orientation = NUIWindow.WindowOrientation.Landscape;
            }
            else if (angle == 180)
            {
                orientation = NUIWindow.WindowOrientation.LandscapeInverse;
            }
            else if (angle == 90)
            {
                orientation = NUIWindow.WindowOrientation.Portrait;
            }
            else if (angle == 270)
            {
                orientation = NUIWindow.WindowOrientation.PortraitInverse;
            }
            else
            {
                Log.E($"WindowAngleToOrientation Fail : Unknown angle : {angle}");
            }

            return orientation;
        }
    }
}
