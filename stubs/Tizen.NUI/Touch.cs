// Stand-in for the UI toolkit's touch data. The launcher has no pointer, so no touch is delivered;
// the type is here for the views' touch events.
namespace Tizen.NUI
{
    public class Touch : BaseHandle
    {
        public uint GetPointCount() => 0;
        public PointStateType GetState(uint point) => PointStateType.Interrupted;
        public Vector2 GetScreenPosition(uint point) => new Vector2();
        public Vector2 GetLocalPosition(uint point) => new Vector2();
        public uint GetTime() => 0;
        public MouseButton GetMouseButton(uint point) => MouseButton.Invalid;
        public Tizen.NUI.BaseComponents.View GetHitView(uint point) => null;
        public string GetTypeName() => "Touch";
    }

    public enum MouseButton
    {
        Invalid = -1,
        Primary = 1,
        Secondary = 3,
        Tertiary = 2,
        // names the art UI (067) uses
        Left = 4,
    }
}
