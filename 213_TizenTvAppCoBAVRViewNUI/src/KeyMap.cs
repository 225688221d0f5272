using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The remote keys a shown pad takes for itself (grabbed for the app's window, so they reach
    /// it over the app below), the key a pad button sends on to the system, and the set-top box's
    /// (MBR) key of a button.
    /// </summary>
    internal class KeyMap
    {
        private static readonly string[] DirectionKeys = { "Up", "Down", "Left", "Right" };

        /// <summary>The keys the pads handle (FocusMgr's): OK, the arrows, exit and back, and the keys that close a pad.</summary>
        private static readonly string[] PadKeys =
        {
            "Return", "Up", "Down", "Left", "Right", "XF86Exit", "XF86Back", "XF86More", "XF86Netflix", "XF86Amazon", "XF86WWW",
            "XF86Home", "XF86ChannelGuide", "XF86RaiseChannel", "XF86LowerChannel", "XF86KeyTVPlus", "XF86AndroidMenu", "XF86BTVoice",
        };

        private readonly VirtualKey virtualKey = new VirtualKey("VirtualRemote");

        public static KeyMap Instance { get; } = new KeyMap();

        private static void Grab(string[] keys, bool grab)
        {
            foreach (var key in keys)
            {
                if (grab)
                {
                    TVWindow.GrabKey(Window.Instance, key, TVKeyGrabModes.TopAndGet);
                }
                else
                {
                    TVWindow.UnGrabKey(Window.Instance, key, TVKeyGrabModes.TopAndGet);
                }
            }
        }

        public void GrabKey() => Grab(PadKeys, true);

        public void UnGrabKey() => Grab(PadKeys, false);

        public void GrabDirectionKey() => Grab(DirectionKeys, true);

        public void UnGrabDirectionKey() => Grab(DirectionKeys, false);

        /// <summary>Sends the key (its input code) to the system, as the remote would.</summary>
        public void SendKey(int keyCode)
        {
            CommLogger.Error($"SendKey: {keyCode}");
            virtualKey.Send((uint)keyCode, ActionType.Click);
        }

        /// <summary>The MBR key a button sends to a set-top box; -1 for a button with none.</summary>
        public int GetMbrKeyCode(string buttonName)
        {
            switch (buttonName)
            {
                case ResourceDef.BtnInfo:
                    return (int)MbrKeyIndex.Mbr_KEY_INFO;
                case ResourceDef.BtnRecord:
                    return (int)MbrKeyIndex.Mbr_KEY_RECORD;
                case ResourceDef.BtnRecordings:
                case ResourceDef.BtnStbRecordings:
                    return (int)MbrKeyIndex.Mbr_KEY_RECORDING_MENU;
                case ResourceDef.BtnLast:
                case ResourceDef.BtnPrevCh:
                case ResourceDef.BtnRecall:
                    return (int)MbrKeyIndex.Mbr_KEY_PREVIOUS_CHANNEL;
                default:
                    return -1;
            }
        }
    }
}
