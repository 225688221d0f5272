/*
 * Shows a loading spinner on a layout while a remote-login user code is fetched through
 * RemoteLoginModel. StartLoading must run first: it adds the spinner and builds the time-stamped
 * tag and event name that GetUserCode and Stop reuse. Stop then cancels that same request, removes
 * the same error handler and tears down the spinner.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using System;

namespace CSAccount.RemoteLogin
{
    public class QRCreateWithLoading
    {
        private readonly SSOLayout QRLayout;
        private SSOLoading loadingQR;
        private readonly RemoteLoginModel viewModule;
        private _EventHandler networkHandler;

        private readonly string viewID = "QRCreateWithLoading";
        private string eventNameTag = string.Empty;
        private string userCodeGetEventName = string.Empty;

        public QRCreateWithLoading(SSOLayout layout)
        {
            QRLayout = layout;
            viewModule = new RemoteLoginModel(viewID);
        }

        public void StartLoading()
        {
            SSOLogger.Start();
            loadingQR = new SSOLoading("C_Loading_01")
            {
                WidgetSize = new WidgetSize(10, 10),
                StartPoint = new WidgetSize(-5, -5)
            };
            QRLayout?.Add(loadingQR);
            loadingQR.Play();
            QRLayout?.UpdateLayout();

            // The tag is viewID followed by the current Unix time in milliseconds, so each
            // StartLoading call yields distinct event names for the request and the error handler.
            eventNameTag = viewID + new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds().ToString();
            userCodeGetEventName = SSOUtil.GetUniqueEventName(SSOEvent.EVENT_UERCODE_GET, eventNameTag);
        }

        public void GetUserCode(_EventHandler cb, _EventHandler networkError)
        {
            SSOLogger.Start(eventNameTag);
            // Kept so Stop can remove exactly the handler registered here; when null, no error
            // handler is registered or removed.
            networkHandler = networkError;
            // The unique event name is passed on so that CancelGetUserAuthCode in Stop targets
            // this same request.
            viewModule?.GetUserAuthCode(userCodeGetEventName, cb);
            if (networkHandler != null)
            {
                EventMediator.On(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, eventNameTag), networkHandler);
            }
        }

        public void Stop()
        {
            SSOLogger.Start(eventNameTag);
            if (loadingQR != null)
            {
                QRLayout?.Remove(loadingQR);
                loadingQR.Dispose();
                // Nulling the reference makes a repeated Stop skip removing and disposing the
                // spinner again.
                loadingQR = null;
            }
            viewModule?.CancelGetUserAuthCode(userCodeGetEventName);
            if (networkHandler != null)
            {
                EventMediator.Remove(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, eventNameTag), networkHandler);
            }
            // The model's Dispose only resets its network-error counter.
            viewModule?.Dispose();
        }
    }
}
