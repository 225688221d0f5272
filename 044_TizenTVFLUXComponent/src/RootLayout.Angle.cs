using System;

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        public class AngleChangeEventArgs : EventArgs
        {
            /// <summary>The window's rotation in degrees (0, 90, 180, 270).</summary>
            public int Angle { get; set; }

            /// <summary>The window's size in units after the rotation.</summary>
            public UnitSize RotatedUnitSize { get; set; }
        }

        /// <summary>Raised when the window turns (see <see cref="OnWindowAngleChanged"/>).</summary>
        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;

        /// <summary>The window turned to <paramref name="angle"/> degrees: the layout takes the turned size and tells its listeners.</summary>
        public void OnWindowAngleChanged(int angle)
        {
            var size = TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance);
            var rotated = angle % 180 == 0 ? new UnitSize(size.Width, size.Height) : new UnitSize(size.Height, size.Width);
            UnitSize = rotated;
            AngleChangeEventHandler?.Invoke(this, new AngleChangeEventArgs { Angle = angle, RotatedUnitSize = rotated });
        }
    }
}
