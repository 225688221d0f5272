// Stand-in for the UI toolkit's view rotation by an angle (Tizen.NUI.BaseComponents.View.RotateBy):
// the view's orientation turns by the angle about the axis (kept, not drawn).
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public void RotateBy(Degree angle, Vector3 axis) => RotateBy(new Radian(angle), axis);

        public void RotateBy(Radian angle, Vector3 axis)
        {
            float now = Orientation?.Angle?.Value ?? 0f;
            Orientation = new Rotation(new Radian(now + (angle?.Value ?? 0f)), axis);
        }
    }
}
