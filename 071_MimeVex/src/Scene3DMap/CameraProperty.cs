/*
 * Groups a Scene3D camera with its view property, a closer-than-minimum-zoom flag and a
 * position-change notification handle.
 */
using Tizen.NUI;
using Tizen.NUI.Scene3D;

namespace MimeVex.Scene3DMap
{
    internal class CameraProperty
    {
        public Camera Camera { get; set; }

        public CameraViewProperty Property { get; set; }

        public bool IsCloserThanMinimumZoomDistance { get; set; }

        public PropertyNotification PositionChangedNotification;
    }
}
