/*
 * Singleton wrapper around the Tizen TV DisplayRotator that raises DisplayRotated once per
 * rotation, carrying the angle. Initialize runs once until DeInitialize. It sets isInitialized
 * before the support check, so an unsupported device or a failed creation is not retried in
 * between. OnDataUpdated is edge-triggered: the first started or ready status fires the event, and
 * any other status re-arms it.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class DisplayRotatorControl
    {
        public event Action<float> DisplayRotated;

        private bool isInitialized;
        private Tizen.TV.System.DisplayRotator.DisplayRotator displayRotator;
        private bool isRotating;

        static public DisplayRotatorControl Instance { get; } = new DisplayRotatorControl();

        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }

            isInitialized = true;
            try
            {
                if (!Tizen.TV.System.DisplayRotator.DisplayRotator.IsSupported)
                {
                    ArtLog.E("DisplayRotator is not supported !!!");
                    return;
                }

                ArtLog.E("Create DisplayRotator instance");
                displayRotator = new Tizen.TV.System.DisplayRotator.DisplayRotator();
                displayRotator.DataUpdated += OnDataUpdated;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void DeInitialize()
        {
            // Clearing the flag lets Initialize run again; the rotator is only unsubscribed and
            // dropped.
            isInitialized = false;
            if (displayRotator == null)
            {
                return;
            }
            displayRotator.DataUpdated -= OnDataUpdated;
            displayRotator = null;
        }

        private void OnDataUpdated(object sender, Tizen.TV.System.DisplayRotator.DisplayRotatorDataUpdatedEventArgs e)
        {
            try
            {
                ArtLog.I($"DisplayRotator Status : {e.Status} , Orientation : {e.Orientation} , Angle : {e.Angle}");
                if (e.Status == Tizen.TV.System.DisplayRotator.DisplayRotatorStatus.RotationStarted
                    || e.Status == Tizen.TV.System.DisplayRotator.DisplayRotatorStatus.RotationReady)
                {
                    // For example, RotationStarted followed by RotationReady fires only once,
                    // because isRotating stays true until a different status arrives.
                    if (!isRotating)
                    {
                        DisplayRotated?.Invoke(e.Angle);
                        isRotating = true;
                    }
                }
                else
                {
                    isRotating = false;
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.Message);
                // If a subscriber throws, the flag is reset so the next started or ready status
                // fires the event again.
                isRotating = false;
            }
        }
    }
}
