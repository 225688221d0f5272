using System;
using Tizen.TV.System.DisplayRotator;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Follows the TV's display rotator and tells its listener how the screen turns: whether it is
    /// turning, which way, and the angle it stands at. A status of turning left or right is a turn
    /// in progress (counterclockwise or clockwise); any other status means the screen stands still.
    /// </summary>
    internal class DisplayRotateManager : IDisposable
    {
        internal delegate void DisplayRotatedHandler(bool isRotating, RotationDirectionTypes rotationDirection, float angle);

        internal event DisplayRotatedHandler DisplayRotated;

        private DisplayRotator rotator = new DisplayRotator();

        internal DisplayRotateManager()
        {
            rotator.DataUpdated += OnDataUpdated;
        }

        private void OnDataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            RotationDirectionTypes direction = RotationDirectionTypes.Invalid;
            if (e.Status == DisplayRotatorStatus.TurnRight)
            {
                direction = RotationDirectionTypes.Clockwise;
            }
            else if (e.Status == DisplayRotatorStatus.TurnLeft)
            {
                direction = RotationDirectionTypes.Counterclockwise;
            }

            DisplayRotated?.Invoke(direction != RotationDirectionTypes.Invalid, direction, e.Angle);
        }

        public void Dispose()
        {
            if (rotator != null)
            {
                rotator.DataUpdated -= OnDataUpdated;
                rotator = null;
            }
        }
    }
}
