using System;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Registers the senders of notifications with the notification app (its app controls
    /// "service_register=id" and "service_unregister=id").
    /// </summary>
    static class ServiceController
    {
        public const string NotificationAppId = "com.quavilor.tv.notification-app";
        private const string DisclaimerAgreeKey = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        /// <summary>An app registers itself as a sender by its id.</summary>
        public static void RegisterServiceByWas(string appId)
        {
            ServiceIdProvider.Instance.Add(appId, ServiceIdProvider.KindWas);
            SendToNotificationApp("service_register", appId);
        }

        /// <summary>Once the user has agreed to the disclaimer, every kept service is registered.</summary>
        public static void RegisterServiceByDisclaimerAgree()
        {
            Vconf.GetInt(DisclaimerAgreeKey, out int agreed);
            if (agreed != 1)
            {
                ComUtil.LOGI("disclaimer not agreed");
                return;
            }
            foreach (var serviceId in ServiceIdProvider.Instance.ServiceIds)
            {
                SendToNotificationApp("service_register", serviceId);
            }
        }

        /// <summary>A sender registered by its app id whose app is no longer installed is unregistered.</summary>
        public static void VerifyService()
        {
            foreach (var serviceId in ServiceIdProvider.Instance.ServiceIds.ToList())
            {
                if (ServiceIdProvider.Instance.KindOf(serviceId) != ServiceIdProvider.KindWas)
                {
                    continue;
                }
                try
                {
                    ApplicationManager.GetInstalledApplication(serviceId);
                }
                catch (ArgumentException)
                {
                    ComUtil.LOGI("not installed:" + serviceId);
                    ServiceIdProvider.Instance.Remove(serviceId);
                    SendToNotificationApp("service_unregister", serviceId);
                }
            }
        }

        private static void SendToNotificationApp(string key, string serviceId)
        {
            try
            {
                var appControl = new AppControl
                {
                    ApplicationId = NotificationAppId,
                    Operation = AppControlOperations.Default,
                };
                appControl.ExtraData.Add(key, serviceId);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                ComUtil.LOGE("failed to send " + key + ":" + e.Message);
            }
        }
    }
}
