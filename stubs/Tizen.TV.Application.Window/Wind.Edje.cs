// Stand-in for the TV's extra native windows, continued: the window layer, the boost mode, a layout
// (edje) file whose signals play show/hide animations, auto-show with another window, and the
// visibility callback. No animation runs: an emitted signal "<name>" answers at once on the main
// loop with the "<name>,done"-style signals the app registered for the same source, in the order
// registered (prints "wind: signal <name>").
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Application.Window
{
    public enum WindLayer
    {
        Normal,
        LcdFakeOverlayWindow,
    }

    public enum WindVisibility
    {
        Unobscured,
        PartiallyObscured,
        FullyObscured,
    }

    public enum WindAutoShowVisibilityOption
    {
        Always,
    }

    public delegate void WindEdjeSignalCallback(IntPtr data, string signal);

    public delegate void WindVisibilityChangeCallback(IntPtr data, WindVisibility visibility);

    public partial class Wind
    {
        readonly List<(string signal, string source, WindEdjeSignalCallback cb, IntPtr data)> edjeCallbacks = new List<(string, string, WindEdjeSignalCallback, IntPtr)>();
        readonly List<(WindVisibilityChangeCallback cb, IntPtr data)> visibilityCallbacks = new List<(WindVisibilityChangeCallback, IntPtr)>();

        public WindLayer Layer { get; private set; }
        public bool BoostMode { get; private set; }
        public string EdjeFile { get; private set; }
        public string EdjeGroup { get; private set; }
        public bool AutoShow { get; private set; }

        public void SetWindLayer(WindLayer layer) => Layer = layer;

        public void SetWindBoostMode(bool boost) => BoostMode = boost;

        public void SetWindEdjeFile(string file, string group)
        {
            EdjeFile = file;
            EdjeGroup = group;
        }

        public void AddWindEdjeSignalCallback(string signal, string source, WindEdjeSignalCallback callback, IntPtr data)
        {
            edjeCallbacks.Add((signal, source, callback, data));
        }

        public void DeleteWindEdjeSignalCallback(string signal, string source, WindEdjeSignalCallback callback, IntPtr data = default)
        {
            edjeCallbacks.RemoveAll(c => c.signal == signal && c.source == source && c.cb == callback);
        }

        /// <summary>Plays the layout's animation for the signal: the registered callbacks of the same
        /// source whose signal name starts with it (e.g. "show" -> "show,done") run at once.</summary>
        public void EmitWindEdjeSignal(string signal, string source)
        {
            Host.Print("wind", "signal " + signal);
            foreach (var c in edjeCallbacks.ToArray())
            {
                if (c.source == source && c.signal != null && signal != null && c.signal != signal && c.signal.StartsWith(signal, StringComparison.Ordinal))
                {
                    Host.Loop.Post(() => c.cb?.Invoke(c.data, c.signal));
                }
            }
        }

        public void SetAutoShow(bool autoShow, uint resourceId, WindAutoShowVisibilityOption option) => AutoShow = autoShow;

        public void AddVisibilityChangeCallback(WindVisibilityChangeCallback callback, IntPtr data)
        {
            visibilityCallbacks.Add((callback, data));
        }

        public void DestroyWind()
        {
            Visible = false;
            edjeCallbacks.Clear();
            visibilityCallbacks.Clear();
        }
    }
}
