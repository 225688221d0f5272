/*
 * Tracks one subscription to display rotation updates. Subscribing stores the caller's callback
 * and, when the rotate API is reported as supported, creates a DisplayRotator and attaches the
 * RotateCallback handler to its DataUpdated event. Unsubscribing clears the callback, detaches the
 * handler and drops the rotator. The bSubscribe flag makes repeated calls to either method no-ops
 * until the other one is called.
 */
namespace CameraLauncher.src.util
{
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.System.DisplayRotator;

    /// <summary>
    /// A class to subscribe / unsubscribe Rotate Event.
    /// </summary>
    partial class DisplayRotatorAgent
    {
        private bool bSubscribe = false;
        private RotateCallback rotateCB = null;
        private DisplayRotator displayRotator = null;

        /// <summary>
        /// A null callback leaves rotateCB as it was. Without rotate API support the agent still
        /// counts as subscribed, but no event source is created.
        /// </summary>
        public void SubscribeRoateCallabck(RotateCallback callback)
        {
            Tizen.Log.Info("CameraLauncher_Player", " SubscribeRoateCallabck, bSubscribe: " + bSubscribe + " ");
            if(bSubscribe)
            {
                Tizen.Log.Info("CameraLauncher_Player", "already is subscribe state !");
                return;
            }

            bSubscribe = true;
            if (callback != null)
            {
                rotateCB = callback;
            }

            if (Singleton<com.quavilor.tv.CameraLauncher.ScreenRotateUtil>.GetInstance().RotateAPISupport())
            {
                displayRotator = new DisplayRotator();
                displayRotator.DataUpdated += new System.EventHandler<DisplayRotatorDataUpdatedEventArgs>(RotateCallback);
            }
        }

        /// <summary>
        /// Forwards a native notification to the stored callback, doing nothing when none is set.
        /// </summary>
        void RotationChangedEventHandler(System.IntPtr node, System.IntPtr userData)
        {
            Tizen.Log.Info("CameraLauncher_Player", "[vconf callback]");
            rotateCB?.Invoke();
        }

        public void UnsubscribeRoateCallabck()
        {
            try
            {
                Tizen.Log.Info("CameraLauncher_Player", string.Format("UnsubscribeRoateCallabck, bSubscribe:{0}", bSubscribe));

                if (!bSubscribe)
                {
                    Tizen.Log.Info("CameraLauncher_Player", "already is unSubscribed !");
                    return;
                }

                bSubscribe = false;
                rotateCB = null;

                if (displayRotator != null)
                {
                    // A new delegate for the same method on this instance compares equal to the
                    // one added, so removing it detaches the earlier handler.
                    displayRotator.DataUpdated -= new System.EventHandler<DisplayRotatorDataUpdatedEventArgs>(RotateCallback);
                    displayRotator = null;
                }
            }
            catch(System.Exception e)
            {
                Tizen.Log.Info("CameraLauncher_Player", e.ToString());
            }
        }
    }
}
