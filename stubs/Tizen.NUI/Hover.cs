// Stand-in for the UI toolkit's hover data. The launcher has no pointer, so no hover is delivered.
namespace Tizen.NUI
{
    public class Hover : BaseHandle
    {
        public uint GetPointCount() => 0;
        public PointStateType GetState(uint point) => PointStateType.Interrupted;
        public Vector2 GetScreenPosition(uint point) => new Vector2();
        public Vector2 GetLocalPosition(uint point) => new Vector2();
    }
}
