namespace CameraLauncher.src.util
{
    using Tizen.TV.System.DisplayRotator;

    partial class DisplayRotatorAgent
    {
        /// <summary>
        /// The rotator reports the screen: once it stands still again (Idle or Stop), the
        /// subscriber's callback runs; reports while it turns change nothing.
        /// </summary>
        void RotateCallback(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            Tizen.Log.Info("CameraLauncher_Player", string.Format("[rotator] status: {0}, angle: {1}, orientation: {2}", e.Status, e.Angle, e.Orientation));
            if (e.Status == DisplayRotatorStatus.Idle || e.Status == DisplayRotatorStatus.Stop)
            {
                rotateCB?.Invoke();
            }
        }
    }
}
