// Stand-in for the TV's virtual input device (Tizen.TV.Application.Window.VirtualKey): a key an
// app sends as if from the remote goes to the system; each send prints
// `virtualkey: <device> <code> <action>`.
using StubHost;

namespace Tizen.TV.Application.Window
{
    /// <summary>Whether the sent key is pressed or released.</summary>
    public enum ActionType
    {
        Down,
        Up,
        // Pressed and released (the multi-view setup app, 102).
        Click,
        // The name the workspace's top banner (018) uses.
        KeyDown = Down,
        // The name the PC-on-screen presentation (045) uses.
        KeyPress = Click,
        // The name the multi-view component (080) uses.
        Pressed = Click,
        // names the art UI (067) uses
        PressAndRelease,
        // The name the PC-on-screen plug-in (210) uses for a pressed-and-released key.
        Press = Click,
    }

    /// <summary>The key codes a virtual key sends (the input layer's numbers).</summary>
    public static class KeyCode
    {
        public const uint KeyExit = 174;
        // The Return (back) key.
        public const uint KeyReturn = 158;
    }

    public class VirtualKey
    {
        public VirtualKey(string deviceName)
        {
            DeviceName = deviceName;
        }

        public string DeviceName { get; }

        public void Send(uint code, ActionType type)
        {
            Host.Print("virtualkey", DeviceName + " " + (code == KeyCode.KeyExit ? "KeyExit" : code == KeyCode.KeyReturn ? "KeyReturn" : code.ToString()) + " " + type);
        }
    }
}
