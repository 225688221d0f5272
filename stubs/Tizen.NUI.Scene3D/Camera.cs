// Stand-in for the toolkit's 3D camera (Tizen.NUI.Scene3D.Camera): a view that a scene view looks
// through. Called members only; its projection settings are kept, nothing is rendered.
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Scene3D
{
    public class Camera : View
    {
        public enum ProjectionModeType
        {
            Perspective,
            Orthographic,
        }

        public enum ProjectionDirectionType
        {
            Vertical,
            Horizontal,
        }

        public Camera()
        {
        }

        public ProjectionModeType ProjectionMode { get; set; }

        public ProjectionDirectionType ProjectionDirection { get; set; }

        /// <summary>The vertical field of view (45 degrees until set).</summary>
        public Radian FieldOfView { get; set; } = new Radian(new Degree(45));

        public float NearPlaneDistance { get; set; } = 0.1f;

        public float FarPlaneDistance { get; set; } = 1000f;
    }
}
