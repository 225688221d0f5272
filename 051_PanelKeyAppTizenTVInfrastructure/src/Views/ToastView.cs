/*
 * Shows a line of text on a layer for a while, using one timer. ShowToast cancels any running
 * timer, sets and shows the text, then starts a timer that hides the text on its first tick.
 * HideToast and Dispose stop the timer before hiding or removing the label.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>A one-line message at the bottom of its layer, shown for some seconds.</summary>
    public class ToastView : IDisposable
    {
        private readonly Layer _layer;
        private readonly TextLabel _label;
        private Timer _timer;

        public ToastView(Layer layer)
        {
            _layer = layer;
            // The label has a fixed pixel size and position. It starts hidden and stays on the
            // layer until Dispose.
            _label = new TextLabel
            {
                Name = "toast",
                Size2D = new Size2D(1200, 80),
                Position2D = new Position2D(360, 900),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = new Color(0, 0, 0, 0.8f),
            };
            _label.Hide();
            _layer.Add(_label);
        }

        public void ShowToast(string text, uint durationInSeconds)
        {
            // Stopping the old timer first means a new toast restarts the countdown instead of
            // being hidden early by the previous one.
            StopTimer();
            _label.Text = text;
            _label.Show();
            // Seconds become milliseconds: 3 gives a 3000 ms interval.
            _timer = new Timer(durationInSeconds * 1000);
            _timer.Tick += (s, e) =>
            {
                HideToast();
                // Returning false stops the timer after this first tick.
                return false;
            };
            _timer.Start();
        }

        public void HideToast()
        {
            StopTimer();
            _label.Hide();
        }

        public void Dispose()
        {
            // The timer is stopped before the label is removed and disposed, so no tick reaches a
            // disposed label.
            StopTimer();
            _layer.Remove(_label);
            _label.Dispose();
        }

        private void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
