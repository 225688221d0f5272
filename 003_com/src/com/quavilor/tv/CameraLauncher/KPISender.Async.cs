using System;
using Tizen.TV.Logger;

namespace com.quavilor.tv.CameraLauncher
{
    internal partial class KPISender
    {
        const string Tag = Constants.TAG;

        /// <summary>
        /// Sends the event without waiting: AsyncSendCallback hears the result, with userData as
        /// the id in its log line.
        /// </summary>
        public static void sendAsync(string eventName, string category, string description, int userData)
        {
            Log.Info(Tag, string.Format("KPI Info: {0} {1} {2} {3} / id: {4}", SERVICE_NAME, eventName, category, description, userData));
            try
            {
                Logger.AddEventLogAsync(SERVICE_NAME, eventName, category, description, AsyncSendCallback, userData);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "KPI logger exception: " + e.Message);
            }
        }
    }
}
