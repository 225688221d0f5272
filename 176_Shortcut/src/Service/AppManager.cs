using Tizen.NUI;

namespace Shortcut.Service
{
    /// <summary>
    /// The overlay's idle watch: it closes the overlay (Program.Hide) when no key came for the
    /// timeout. Run starts or restarts it, Event (a key) restarts it, Pause stops it.
    /// </summary>
    static class AppManager
    {
        private static Program App;
        private static Timer IdleTimer;
        private static uint Timeout;

        public static void Init(Program app, int timeoutMs)
        {
            App = app;
            Timeout = (uint)timeoutMs;
            IdleTimer = new Timer(Timeout);
            IdleTimer.Tick += OnIdle;
        }

        public static void Run()
        {
            IdleTimer?.Start();
        }

        public static void Event()
        {
            if (IdleTimer != null && IdleTimer.IsRunning())
            {
                IdleTimer.Start();
            }
        }

        public static void Pause()
        {
            IdleTimer?.Stop();
        }

        private static bool OnIdle(object source, Timer.TickEventArgs e)
        {
            Logger.Info("Exit: no key for " + Timeout + " ms");
            IdleTimer.Stop();
            App?.Hide();
            return false;
        }
    }
}
