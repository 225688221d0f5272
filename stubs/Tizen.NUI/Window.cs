// Stand-in for the UI toolkit's window: the one default window (1920x1080) with its stack of
// layers, background colour, transparency and opaque state, auxiliary hints, orientations, and its
// events. Raise, Lower and Activate print `window: raise` / `window: lower` / `window: activate`;
// a window that does not accept the focus (SetAcceptFocus(false)) gets only the keys grabbed for it
// (the native key router, stubs/native/stub.c). Keys from the launcher's `key <Name>` (key code
// from the setting keycode.<Name>, else 0) go Down then Up to the focused view and its parents, then,
// unless consumed, to Window.KeyEvent (of a shown further window while the default one is hidden),
// and an arrow key Down then moves the focus. `dump` prints the
// window's tree.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using StubHost;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public partial class Window : BaseHandle
    {
        public enum WindowOrientation
        {
            Portrait,
            Landscape,
            PortraitInverse,
            LandscapeInverse,
            NoOrientationPreference,
        }

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public Touch Touch { get; set; }
        }

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public bool FocusGained { get; set; }
        }

        public class WheelEventArgs : EventArgs
        {
            public Wheel Wheel { get; set; }
        }

        static Window instance;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        readonly List<Layer> layers = new List<Layer>();
        readonly List<(uint id, string hint, string value)> hints = new List<(uint, string, string)>();
        readonly List<WindowOrientation> orientations = new List<WindowOrientation>();
        Size2D windowSize = new Size2D(1920, 1080);
        uint nextHintId = 1;
        bool visible = true;

        Window()
        {
            var layer = new Layer { Name = "DefaultLayer" };
            AddLayer(layer);
        }

        /// <summary>A further window of the app (its own layers; shown in `dump` after the default one).</summary>
        public Window(Rectangle windowPosition, bool isTranslucent) : this(null, windowPosition, isTranslucent)
        {
        }

        public Window(string name, Rectangle windowPosition, bool isTranslucent) : this()
        {
            WindowName = name ?? "";
            if (windowPosition != null)
            {
                windowSize = new Size2D(windowPosition.Width, windowPosition.Height);
                WindowPosition = new Position2D(windowPosition.X, windowPosition.Y);
            }
            Transparent = isTranslucent;
            lock (others)
            {
                others.Add(this);
            }
        }

        static readonly List<Window> others = new List<Window>();

        public string WindowName { get; private set; } = "";

        /// <summary>The window this one is shown over (kept).</summary>
        public Window ParentWindow { get; private set; }

        public void SetParent(Window parent)
        {
            ParentWindow = parent;
        }

        /// <summary>Whether the window is turning now (never during a run).</summary>
        public bool IsWindowRotating() => false;

        /// <summary>The areas that take pointer input (kept; the launcher has no pointer).</summary>
        public List<Rectangle> InputRegions { get; } = new List<Rectangle>();
        public List<Rectangle> ExcludedInputRegions { get; } = new List<Rectangle>();

        public void IncludeInputRegion(Rectangle inputRegion)
        {
            InputRegions.Add(inputRegion);
        }

        public void ExcludeInputRegion(Rectangle inputRegion)
        {
            ExcludedInputRegions.Add(inputRegion);
        }

        readonly WindowCursor cursor = new WindowCursor();

        /// <summary>The window's pointer (kept on or off; the launcher has no pointer).</summary>
        public WindowCursor GetCursor() => cursor;

        /// <summary>Mouse wheel turns (the launcher has no pointer, so never raised).</summary>
        public event EventHandler<WheelEventArgs> WheelEvent;

        /// <summary>The default window.</summary>
        public static Window Instance => instance ??= new Window();

        /// <summary>The window a view is on (the window of the layer it hangs under; the default window otherwise).</summary>
        public static Window Get(Tizen.NUI.BaseComponents.View view)
        {
            Container c = view;
            while (c is View v)
            {
                c = v.GetParent();
            }
            return (c as Layer)?.window ?? Instance;
        }

        /// <summary>Touches before the views get them (the launcher has no pointer, so never raised).</summary>
        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> InterceptTouchEvent;

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<TouchEventArgs> TouchEvent;
        public event EventHandler<ResizedEventArgs> Resized;
        public event EventHandler<FocusChangedEventArgs> FocusChanged;

        public Color BackgroundColor { get; set; } = Color.Black;
        public string Title { get; set; } = "";
        public Position2D WindowPosition { get; set; } = new Position2D(0, 0);
        public bool Transparent { get; private set; }

        public Size2D WindowSize
        {
            get => new Size2D(windowSize.Width, windowSize.Height);
            set
            {
                if (value == null || value.Equals(windowSize))
                {
                    return;
                }
                windowSize = new Size2D(value.Width, value.Height);
                Resized?.Invoke(this, new ResizedEventArgs { WindowSize = WindowSize });
            }
        }

        public Size2D Size
        {
            get => WindowSize;
            set => WindowSize = value;
        }

        public uint LayerCount => (uint)layers.Count;

        public uint GetLayerCount() => LayerCount;

        public Layer GetLayer(uint depth) => depth < layers.Count ? layers[(int)depth] : null;

        public Layer GetDefaultLayer() => layers.FirstOrDefault(l => l.Name == "DefaultLayer") ?? layers.FirstOrDefault();

        public void AddLayer(Layer layer)
        {
            if (layer == null || layers.Contains(layer))
            {
                return;
            }
            layer.window?.RemoveLayer(layer);
            layers.Add(layer);
            layer.window = this;
            foreach (var child in layer.children.ToArray())
            {
                child.ConnectToWindow(true);
            }
        }

        public void RemoveLayer(Layer layer)
        {
            if (layer == null || !layers.Remove(layer))
            {
                return;
            }
            layer.window = null;
            foreach (var child in layer.children.ToArray())
            {
                child.ConnectToWindow(false);
            }
        }

        internal int LayerIndex(Layer layer) => layers.IndexOf(layer);

        internal void MoveLayer(Layer layer, int index)
        {
            if (layers.Remove(layer))
            {
                layers.Insert(Math.Clamp(index, 0, layers.Count), layer);
            }
        }

        public void Add(View view) => GetDefaultLayer().Add(view);

        public void Remove(View view) => GetDefaultLayer().Remove(view);

        public void Raise() => Host.Print("window", "raise" + (WindowName.Length > 0 ? " " + WindowName : ""));

        public void Lower() => Host.Print("window", "lower" + (WindowName.Length > 0 ? " " + WindowName : ""));

        /// <summary>Raises the window and gives it the focus.</summary>
        public void Activate() => Host.Print("window", "activate");

        /// <summary>Draws one frame now (nothing is drawn).</summary>
        public void RenderOnce()
        {
        }

        public delegate void FrameCallbackType(int frameId);

        /// <summary>The callback runs once, on the main loop, when the next frame has been shown.</summary>
        public void AddFramePresentedCallback(FrameCallbackType callback, int frameId) => Host.Loop.Post(() => callback?.Invoke(frameId));

        /// <summary>The callback runs once, on the main loop, when the next frame has been drawn.</summary>
        public void AddFrameRenderedCallback(FrameCallbackType callback, int frameId) => Host.Loop.Post(() => callback?.Invoke(frameId));

        public void Show() => SetVisible(true);

        public void Hide() => SetVisible(false);

        public bool IsVisible() => visible;

        public void SetTransparency(bool transparent) => Transparent = transparent;

        public bool OpaqueState { get; private set; }

        public void SetOpaqueState(bool opaque) => OpaqueState = opaque;

        public bool IsOpaqueState() => OpaqueState;

        public WindowType Type { get; set; } = WindowType.Normal;

        public NotificationLevel NotificationLevel { get; private set; } = NotificationLevel.None;

        public bool SetNotificationLevel(NotificationLevel level)
        {
            NotificationLevel = level;
            return true;
        }

        public bool AcceptsFocus { get; private set; } = true;

        public void SetAcceptFocus(bool accept) => AcceptsFocus = accept;

        public bool IsFocusAcceptable() => AcceptsFocus;

        /// <summary>Adds a hint; returns its id (0 when the hint is already there).</summary>
        public uint AddAuxiliaryHint(string hint, string value)
        {
            if (hints.Any(h => h.hint == hint))
            {
                return 0;
            }
            uint id = nextHintId++;
            hints.Add((id, hint, value));
            return id;
        }

        public bool RemoveAuxiliaryHint(uint id) => hints.RemoveAll(h => h.id == id) > 0;

        public bool SetAuxiliaryHintValue(uint id, string value)
        {
            int i = hints.FindIndex(h => h.id == id);
            if (i < 0)
            {
                return false;
            }
            hints[i] = (id, hints[i].hint, value);
            return true;
        }

        public string GetAuxiliaryHintValue(uint id) => hints.FirstOrDefault(h => h.id == id).value ?? "";

        /// <summary>The id of the hint, 0 when it is not set.</summary>
        public uint GetAuxiliaryHintId(string hint) => hints.FirstOrDefault(h => h.hint == hint).id;

        public void AddAvailableOrientation(WindowOrientation orientation)
        {
            if (!orientations.Contains(orientation))
            {
                orientations.Add(orientation);
            }
        }

        public void RemoveAvailableOrientation(WindowOrientation orientation) => orientations.Remove(orientation);

        public WindowOrientation PreferredOrientation { get; private set; } = WindowOrientation.NoOrientationPreference;

        public void SetPreferredOrientation(WindowOrientation orientation) => PreferredOrientation = orientation;

        public WindowOrientation GetPreferredOrientation() => PreferredOrientation;

        public WindowOrientation GetCurrentOrientation() => windowSize.Width >= windowSize.Height ? WindowOrientation.Landscape : WindowOrientation.Portrait;

        /// <summary>A token standing for the native window, for the device libraries that take one.</summary>
        public IntPtr GetNativeWindowHandler() => new IntPtr(0x1000);

        /// <summary>The window gains or loses the focus (shown on top, or covered / closing).</summary>
        internal void ChangeFocus(bool gained)
        {
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained });
        }

        /// <summary>A remote key, Down then Up, as the platform delivers it.</summary>
        internal void DeliverKey(string keyName)
        {
            // A window that does not accept the focus gets only the keys grabbed for it.
            if (!AcceptsFocus && !Native.KeyGrabbed(keyName))
            {
                return;
            }
            int.TryParse(Host.Setting("keycode." + keyName), out int keyCode);
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
            {
                if (state == Key.StateType.Up)
                {
                    // A press lasts: its release comes a few milliseconds after it.
                    global::System.Threading.Thread.Sleep(5);
                }
                var key = new Key(keyName, state, (uint)clock.ElapsedMilliseconds) { KeyCode = keyCode, DeviceName = Host.KeyDevice ?? "" };
                bool consumed = false;
                for (var view = FocusManager.Instance.GetCurrentFocusView(); view != null && !consumed; view = view.GetParent() as View)
                {
                    consumed = view.EmitKeyEvent(key);
                }
                if (consumed)
                {
                    continue;
                }
                var target = KeyWindow();
                target.KeyEvent?.Invoke(target, new KeyEventArgs { Key = key });
                if (state == Key.StateType.Down)
                {
                    FocusManager.Instance.MoveFocusByKey(keyName);
                }
            }
        }

        /// <summary>The window whose KeyEvent gets an unconsumed key: this one while shown; when it is
        /// hidden, the app's last made further window that is shown and accepts the focus (else this one).</summary>
        Window KeyWindow()
        {
            if (visible)
            {
                return this;
            }
            lock (others)
            {
                return others.LastOrDefault(w => !w.disposed && w.visible && w.AcceptsFocus) ?? this;
            }
        }

        /// <summary>A key an app feeds to the window: it goes to the focused view and its parents, then to KeyEvent, and a Down arrow moves the focus.</summary>
        public void FeedKey(Key key)
        {
            if (key == null)
            {
                return;
            }
            bool consumed = false;
            for (var view = FocusManager.Instance.GetCurrentFocusView(); view != null && !consumed; view = view.GetParent() as View)
            {
                consumed = view.EmitKeyEvent(key);
            }
            if (consumed)
            {
                return;
            }
            KeyEvent?.Invoke(this, new KeyEventArgs { Key = key });
            if (key.State == Key.StateType.Down)
            {
                FocusManager.Instance.MoveFocusByKey(key.KeyPressedName);
            }
        }

        /// <summary>One line for the window, then each layer and its views, indented by depth.</summary>
        internal void Dump(TextWriter writer)
        {
            string line = "Window" + (WindowName.Length > 0 ? " \"" + WindowName + "\"" : "") + " size=" + windowSize.Width + "x" + windowSize.Height + " bg=" + BackgroundColor
                + (Transparent ? " transparent" : "") + (OpaqueState ? " opaque" : "") + (visible ? "" : " hidden");
            if (hints.Count > 0)
            {
                line += " hints=" + string.Join(",", hints.Select(h => h.hint + "=" + h.value));
            }
            writer.WriteLine(line);
            foreach (var layer in layers)
            {
                writer.WriteLine("  Layer \"" + layer.Name + "\"" + (layer.Visibility ? "" : " hidden"));
                foreach (var view in layer.children)
                {
                    view.Dump(writer, 2);
                }
            }
            if (this == instance)
            {
                Window[] more;
                lock (others)
                {
                    more = others.Where(w => !w.disposed).ToArray();
                }
                foreach (var w in more)
                {
                    w.Dump(writer);
                }
            }
        }
    }
}
