// Stand-in for the UI toolkit's key event data: the key's name, its state (down or up), the time
// and the device it came from. The launcher's `key <Name>` makes one Down and one Up.
namespace Tizen.NUI
{
    public class Key : BaseHandle
    {
        public enum StateType
        {
            Down,
            Up,
            Unknown,
        }

        public Key()
        {
        }

        public Key(string keyName, StateType state, uint time)
        {
            KeyPressedName = keyName;
            LogicalKey = keyName;
            KeyString = keyName != null && keyName.Length == 1 ? keyName : "";
            State = state;
            Time = time;
        }

        public string KeyPressedName { get; set; }
        public string LogicalKey { get; set; }
        public string KeyString { get; set; }
        public string KeyPressed => KeyString;
        public int KeyCode { get; set; }
        public int KeyModifier { get; set; }
        public uint Time { get; set; }
        public StateType State { get; set; }
        public string DeviceName { get; set; } = "";

        /// <summary>The kind of device the key came from (kept as set; a remote's keys are Keyboard/Remocon).</summary>
        public DeviceClassType DeviceClass { get; set; } = DeviceClassType.Keyboard;
        public DeviceSubClassType DeviceSubClass { get; set; } = DeviceSubClassType.Remocon;

        /// <summary>The key came from a wheel (the remote's rotary wheel): its device name says "wheel".</summary>
        public bool IsWheelEvent() => DeviceName != null && DeviceName.IndexOf("wheel", global::System.StringComparison.OrdinalIgnoreCase) >= 0;

        public bool IsShiftModifier() => (KeyModifier & 1) != 0;
        public bool IsCtrlModifier() => (KeyModifier & 2) != 0;
        public bool IsAltModifier() => (KeyModifier & 4) != 0;

        public override string ToString() => KeyPressedName + " " + State;
    }
}
