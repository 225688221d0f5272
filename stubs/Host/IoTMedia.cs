// Stand-in for the IoT camera player (libcapi-media-iot-player-tv) that plays a camera's stream:
// no stream is fetched. Each call moves the player to the state it leads to and reports it to the
// state callback a moment later from another thread, as the player does (prepare -> Prepared,
// connect <uri> -> Connected, start and resume -> Playing, pause -> Paused, disconnect ->
// Disconnected, unprepare -> Null). Connecting prints `iotplayer: connect <uri>`, starting
// `iotplayer: play`; a capture writes a small PNG to the file asked for and reports the
// image-captured event.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace StubHost
{
    static unsafe class IoTMedia
    {
        class Player
        {
            public IntPtr StateCb, StateUd, EventCb, EventUd;
            public string CaptureFile;
        }

        const int Null = 1, Prepared = 2, Connected = 3, Playing = 4, Paused = 5, Disconnected = 6, ImageCaptured = 1;

        static readonly Dictionary<IntPtr, Player> players = new Dictionary<IntPtr, Player>();
        static long next = 0x5000;

        // A one-pixel PNG.
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        internal static int Call(string fn, IntPtr[] a)
        {
            Player p = null;
            if (fn != "iot_player_tv_create" && (a.Length == 0 || !players.TryGetValue(a[0], out p)))
            {
                return -1;
            }
            switch (fn)
            {
                case "iot_player_tv_create":
                    var handle = new IntPtr(next++);
                    players[handle] = new Player();
                    Marshal.WriteIntPtr(a[0], handle);
                    return 0;
                case "iot_player_tv_destroy":
                    players.Remove(a[0]);
                    return 0;
                case "iot_player_tv_set_state_changed_cb":
                    (p.StateCb, p.StateUd) = (a[1], a[2]);
                    return 0;
                case "iot_player_tv_unset_state_changed_cb":
                    p.StateCb = IntPtr.Zero;
                    return 0;
                case "iot_player_tv_set_event_cb":
                    (p.EventCb, p.EventUd) = (a[1], a[2]);
                    return 0;
                case "iot_player_tv_unset_event_cb":
                    p.EventCb = IntPtr.Zero;
                    return 0;
                case "iot_player_tv_prepare":
                    return Report(p, Prepared);
                case "iot_player_tv_unprepare":
                    return Report(p, Null);
                case "iot_player_tv_connect":
                    Host.Print("iotplayer", "connect " + Marshal.PtrToStringUTF8(a[1]));
                    return Report(p, Connected);
                case "iot_player_tv_disconnect":
                    return Report(p, Disconnected);
                case "iot_player_tv_start":
                    Host.Print("iotplayer", "play");
                    return Report(p, Playing);
                case "iot_player_tv_resume":
                    return Report(p, Playing);
                case "iot_player_tv_pause":
                    return Report(p, Paused);
                case "iot_player_tv_set_capture_file_name":
                    p.CaptureFile = Marshal.PtrToStringUTF8(a[1]);
                    return 0;
                case "iot_player_tv_capture_image":
                    string file = a.Length > 1 && a[1] != IntPtr.Zero ? Marshal.PtrToStringUTF8(a[1]) : p.CaptureFile;
                    if (!string.IsNullOrEmpty(file))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                        File.WriteAllBytes(file, Png);
                        Host.Print("iotplayer", "capture " + file);
                    }
                    IntPtr cb = p.EventCb, ud = p.EventUd;
                    Task.Delay(30).ContinueWith(_ =>
                    {
                        if (cb != IntPtr.Zero)
                        {
                            ((delegate* unmanaged[Cdecl]<int, IntPtr, void>)cb)(ImageCaptured, ud);
                        }
                    });
                    return 0;
                default:
                    // Any function not listed here returns 0 and does nothing, whereas the player
                    // would carry out the call.
                    return 0;
            }
        }

        static int Report(Player p, int state)
        {
            IntPtr cb = p.StateCb, ud = p.StateUd;
            Task.Delay(30).ContinueWith(_ =>
            {
                if (cb != IntPtr.Zero)
                {
                    ((delegate* unmanaged[Cdecl]<int, int, IntPtr, void>)cb)(0, state, ud);
                }
            });
            return 0;
        }
    }
}
