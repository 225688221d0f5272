/*
 * Builds a page's root layout on the window's default layer and names it after the concrete page
 * type, then shows, hides and disposes it. It can also run a one-shot timer that exits the app
 * when the page's time runs out. Subclasses must handle key presses, and may handle key releases
 * and window rotation.
 */
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.ContentPages
{
    /// <summary>
    /// A page of the app: its root layout on the window's default layer, the panel keys it takes,
    /// and the time it stays while the window is shown (then the app closes).
    /// </summary>
    public abstract class ContentPage
    {
        protected readonly ILogger _logger;
        protected readonly INavigation _navigation;
        private readonly RootLayout _layout;
        private readonly uint _durationInSeconds;
        private Timer _durationTimer;

        protected ContentPage(ILogger logger, INavigation navigation, uint durationInSeconds)
        {
            _logger = logger;
            _navigation = navigation;
            _durationInSeconds = durationInSeconds;
            _layout = new RootLayout(Window.Instance.GetDefaultLayer())
            {
                Name = GetType().Name,
            };
        }

        public View GetLayout()
        {
            return _layout;
        }

        public virtual void Show()
        {
            _layout.Show();
        }

        public virtual void Hide()
        {
            _layout.Hide();
        }

        public virtual void Destroy()
        {
            // Stopping the timer before disposing means a destroyed page no longer closes the app
            // when its time runs out.
            StopDurationTimer();
            _layout.Dispose();
        }

        /// <summary>Closes the app when the page has stayed its time.</summary>
        public void StartDurationTimer()
        {
            // Any running timer is stopped first, so a second call restarts the count instead of
            // leaving two timers running.
            StopDurationTimer();
            // The timer takes milliseconds, so the page's 5 seconds become 5000.
            _durationTimer = new Timer(_durationInSeconds * 1000);
            _durationTimer.Tick += (s, e) =>
            {
                _logger.Info("duration is over");
                Tizen.Applications.Application.Current.Exit();
                // Returning false stops the timer after this first tick.
                return false;
            };
            _durationTimer.Start();
        }

        public void StopDurationTimer()
        {
            if (_durationTimer != null)
            {
                _durationTimer.Stop();
                _durationTimer.Dispose();
                _durationTimer = null;
            }
        }

        public abstract void ProcessKeyPressed(PanelKeyId panelKeyId);

        public virtual void ProcessKeyReleased(PanelKeyId panelKeyId)
        {
        }

        public virtual void OnWindowRotated()
        {
            _layout.UpdateLayout();
        }
    }
}
