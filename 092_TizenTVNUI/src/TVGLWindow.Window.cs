using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The window a <see cref="TVGLApplication"/> draws into with GL: its stacking (Lower, Show),
    /// window-manager hints, the orientations it may turn to, whether it takes the focus, and the
    /// remote keys it grabs. The GL frames themselves are the app's; the window's state goes to the
    /// toolkit's window, which shows what there is to see of it.
    /// </summary>
    public partial class TVGLWindow
    {
        /// <summary>The angles the window may be turned to.</summary>
        public enum WindowOrientation
        {
            LandScape = 0,
            RightAngleLandScape = 90,
            ReverseLandScape = 180,
            LeftAngleLandScape = 270,
        }

        /// <summary>How the window grabs a key: shared with the other grabbers, ahead of them.</summary>
        public enum TVKeyGrabModes
        {
            with_shared_and_top,
        }

        public class ResizedEventArgs : EventArgs
        {
            public Size2D WindowSize { get; set; }
        }

        readonly List<WindowOrientation> availableOrientations = new List<WindowOrientation>();
        readonly Dictionary<string, TVKeyGrabModes> grabbedKeys = new Dictionary<string, TVKeyGrabModes>();
        EventHandler<ResizedEventArgs> resized;

        internal TVGLWindow()
        {
            Window.Instance.Resized += (sender, e) => resized?.Invoke(this, new ResizedEventArgs { WindowSize = e.WindowSize });
        }

        /// <summary>Raised when the window's size changes (as when it turns to another orientation).</summary>
        public event EventHandler<ResizedEventArgs> Resized
        {
            add => resized += value;
            remove => resized -= value;
        }

        public void Show() => Window.Instance.Show();

        public void Lower() => Window.Instance.Lower();

        public uint AddAuxiliaryHint(string hint, string value) => Window.Instance.AddAuxiliaryHint(hint, value);

        public void AddAvailableOrientation(WindowOrientation orientation)
        {
            if (!availableOrientations.Contains(orientation))
            {
                availableOrientations.Add(orientation);
            }
        }

        public void SetAcceptFocus(bool accept) => Window.Instance.SetAcceptFocus(accept);

        /// <summary>Grabs the key for the window; false when the window already holds it.</summary>
        public bool GrabKey(string keyName, TVKeyGrabModes mode) => grabbedKeys.TryAdd(keyName, mode);

        /// <summary>Releases a key grabbed in the same mode; false when the window does not hold it so.</summary>
        public bool UnGrabKey(string keyName, TVKeyGrabModes mode) =>
            grabbedKeys.TryGetValue(keyName, out var held) && held == mode && grabbedKeys.Remove(keyName);
    }
}
