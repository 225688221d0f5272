using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// One-shot timer of a recommended PIG layer: a burst of lock setting changes (each one stops
    /// and starts it) ends in one refresh of the tiles' lock state.
    /// </summary>
    public class LockUpdateTiemr : ITimer
    {
        private static readonly uint LOCK_UPDATE_DELAY = 500;

        private Action callback = null;
        private CSTimer timer = null;

        public LockUpdateTiemr(Action callback)
        {
            this.callback = callback;
        }

        public void StartTimer()
        {
            if (timer == null)
            {
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(LOCK_UPDATE_DELAY);
                timer.SetHandler(this);
            }
            timer.Start();
        }

        public void StopTimer()
        {
            timer?.Stop(true);
        }

        public void Destroy()
        {
            timer?.Stop(true);
            timer?.Delete();
            timer = null;
            callback = null;
        }

        public bool OnTimer()
        {
            callback?.Invoke();
            // Fires once; the next lock change starts it again.
            return false;
        }
    }
}
