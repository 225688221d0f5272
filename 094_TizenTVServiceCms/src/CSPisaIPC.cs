/*
 * Connects a client process to the cms-daemon in two stages over Pisa IPC proxies. Prepare first
 * opens the pisa-service proxy on a fixed port. It then makes a ClientHandshake call over that
 * proxy to learn the cms-daemon port, and opens the second proxy on that port. Two flags hold the
 * connection state, and only the open and close callbacks change them; Prepare reads them to skip
 * stages that are already connected. Bundles arriving on either proxy go to the single callback
 * set through SetBundleCallBack, and callers get the cms proxy itself to talk to the daemon.
 */
using System;
using System.Diagnostics;
using Tizen.TV.Service.Pisa.IPC;
using Tizen.Applications;

namespace Tizen.TV.Service.Cms
{
    /// <summary>
    /// Receives bundles forwarded from either proxy, together with the user data the proxy passes
    /// along.
    /// </summary>
    public delegate void PisaBundleDataCallBack(PisaIPCBundle b, object obj);

    public class CSPisaIPC
    {
        const int PISA_SERVICE_PORT = 19154;
        /// <summary>
        /// Returned by GetMyServicePort when the handshake fails or throws a
        /// NullReferenceException.
        /// </summary>
        const int INVALID_PORT = -1;

        const string CMS_DAEMON_SERVICE_NAME = "cms-daemon";

        /// <summary>
        /// Shared by all instances and bumped in each constructor, so the first instance gets index
        /// 1 and the second gets 2.
        /// </summary>
        static int m_instanceCount = 0;

        int m_instanceIndex;

        PisaIPCProxy m_ProxyPisaService;
        PisaIPCProxy m_ProxyCmsDaemon;

        PisaBundleDataCallBack m_ProxyCallback;

        /// <summary>
        /// Both flags change only in the open and close callbacks, never from the value SetConnect
        /// returns.
        /// </summary>
        Boolean m_IPCPisaServiceConnected;
        Boolean m_IPCCmsDaemonConnected;

        public CSPisaIPC()
        {
            m_IPCPisaServiceConnected = false;
            m_IPCCmsDaemonConnected = false;
            m_ProxyPisaService = new PisaIPCProxy();
            m_ProxyCmsDaemon = new PisaIPCProxy();

            m_instanceIndex = ++m_instanceCount;
        }

        /// <summary>
        /// Returns the cms proxy whether or not Prepare has run or succeeded, so callers must check
        /// the result of Prepare themselves.
        /// </summary>
        public PisaIPCProxy GetCmsProxyInstance()
        {
            return m_ProxyCmsDaemon;
        }

        /// <summary>
        /// Both proxies' bundle lambdas read this field each time a bundle arrives. A later
        /// replacement therefore takes effect at once, and a null value drops bundles silently.
        /// </summary>
        public void SetBundleCallBack(PisaBundleDataCallBack cb)
        {
            m_ProxyCallback = cb;
        }

        Boolean IsPisaServiceConnected()
        {
            return m_IPCPisaServiceConnected;
        }

        Boolean IsCmsDaemonConnected()
        {
            return m_IPCCmsDaemonConnected;
        }

        /// <summary>
        /// The order of the stages matters because the cms-daemon port is only known after a
        /// handshake over the pisa-service proxy. A close callback clears a flag, so a later call
        /// reconnects only the stage that dropped.
        /// </summary>
        public Boolean Prepare()
        {
            if (m_IPCCmsDaemonConnected)
            {
                CSLogger.Info("cms-daemon is already connected");

                return true;
            }

            Boolean bResult = true;
            // An already open pisa-service connection is reused and its handshake is not repeated
            // at this step.
            if (m_IPCPisaServiceConnected == false)
            {
                CSLogger.Info("Try to connect pisa-service.");

                // Generate UnifiedAppId.
                bResult = SetConnectPisaService(GenerateAppId());

                CSLogger.Info("Connect to pisa-service is done with result = " + bResult.ToString());

            }

            // If the pisa-service connection fails, the cms-daemon stage is not attempted and
            // false is returned.
            if (bResult)
            {
                CSLogger.Info("Try to connect cms-daemon.");

                // Generate UnifiedAppId.
                bResult = SetConnectCmsDaemon(GenerateAppId());

                CSLogger.Info("Connect to cms-daemon is done with result = " + bResult.ToString());

                return bResult;
            }
            else
            {
                return false;
            }
        }

        Boolean SetConnectPisaService(string AppId)
        {
            // All callbacks are registered before SetConnect is called on this proxy.
            m_ProxyPisaService.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, OnPisaServiceOpen, null);
            m_ProxyPisaService.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose, OnPisaServiceClose, null);
            m_ProxyPisaService.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, MessageCallback, null);

            m_ProxyPisaService.RegisterBundleCallback(((b, data) =>
            {
                // Null bundles are ignored and are not passed to the user callback.
                if (b != null)
                {
                    CSLogger.Info("**************************************************RegisterBundleCallback   ******************************************************");
                    m_ProxyCallback?.Invoke(b, data);
                }
            }), null);

            Boolean result = m_ProxyPisaService.SetConnect(PISA_SERVICE_PORT, AppId);

            return result;
        }

        Boolean SetConnectCmsDaemon(string AppId)
        {
            // If the handshake fails, this is -1 and that value is passed unchanged to SetConnect
            // below.
            Int32 cms_port = GetMyServicePort(m_ProxyPisaService, CMS_DAEMON_SERVICE_NAME);
            m_ProxyCmsDaemon.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnOpen, OnCmsDaemonOpen, null);
            m_ProxyCmsDaemon.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnClose, OnCmsDaemonClose, null);
            m_ProxyCmsDaemon.RegisterUserCallback(PisaIPCProxyCallbackTypes.PisaIpcProxyCallbackOnMessage, MessageCallback, null);
            CSLogger.Info("**************************************************RegisterBundleCallback   ******************************************************");
            m_ProxyCmsDaemon.RegisterBundleCallback(((b, data) =>
            {
                if (b != null)
                {
                    CSLogger.Info("m_ProxyCallback invoke");
                    m_ProxyCallback?.Invoke(b, data);
                }
            }), null);
            Boolean result = m_ProxyCmsDaemon.SetConnect(cms_port, AppId);

            return result;
        }

#region CallbackFunc
        void OnPisaServiceClose(string response, object data)
        {
            CSLogger.Info("**************************************************    Close CB   ******************************************************");

            m_IPCPisaServiceConnected = false;
        }

        /// <summary>
        /// Both proxies register this handler for message events, and it only writes a log line.
        /// </summary>
        static void MessageCallback(string response, object data)
        {
            CSLogger.Info("**************************************************    Msg CB     ******************************************************");
        }

        void OnPisaServiceOpen(string response, object data)
        {
            CSLogger.Info("**************************************************    OPEN CB     ******************************************************");

            m_IPCPisaServiceConnected = true;
        }

        void OnCmsDaemonClose(string response, object data)
        {
            CSLogger.Info("**************************************************    Close CB   ******************************************************");

            m_IPCCmsDaemonConnected = false;
        }

        void OnCmsDaemonOpen(string response, object data)
        {
            CSLogger.Info("**************************************************    OPEN CB     ******************************************************");

            m_IPCCmsDaemonConnected = true;
        }

        static Int32 GetMyServicePort(PisaIPCProxy proxy, string ServiceName)
        {
            CSLogger.Info("**************************************************    GetPort      ******************************************************");

            try
            {
                Process process = Process.GetCurrentProcess();

                // ServiceName fills both the Auth and ServiceName parameters, and the reported
                // client version is 0.5.0.
                PisaIPCFunc fn = new PisaIPCFunc("ClientHandshake");
                fn.SetParamString("Auth", ServiceName);
                fn.SetParamString("ServiceName", ServiceName);
                fn.SetParamInt("Pid", process.Id);
                fn.SetParamInt("VersionMajor", 0);
                fn.SetParamInt("VersionMinor", 5);
                fn.SetParamInt("VersionPatch", 0);

                Int32 timestamp = GetTimestamp();
                fn.SetParamInt("Timestamp", timestamp);

                PisaIPCFuncResult fnResult = new PisaIPCFuncResult();
                // The call fills fnResult in place, and ServicePort is read from it only when
                // GetResult reports success.
                proxy.CallFunctionResult(fn, fnResult);

                CSLogger.Info("result = " + fnResult.GetResult().ToString());

                Int32 util_port = INVALID_PORT;

                if (fnResult.GetResult())
                {
                    fnResult.GetParamInt("ServicePort", out util_port);
                    CSLogger.Info("ServicePort = " + util_port.ToString());
                }

                return util_port;
            }
            catch (NullReferenceException e)
            {
                InternalLog.Error("CMS_API_DOT_NET", "GetMyServicePort Err = " + e);
            }
            return INVALID_PORT;
        }

        /// <summary>
        /// Returns whole seconds since the Unix epoch. Convert.ToInt32 rounds to the nearest even
        /// integer, so 1.5 s becomes 2, and it throws OverflowException once the count passes
        /// Int32.MaxValue.
        /// </summary>
        static Int32 GetTimestamp()
        {
            TimeSpan ts = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
            Int32 seconds = Convert.ToInt32(ts.TotalSeconds);

            return seconds;
        }

#endregion

        /// <summary>
        /// Builds "&lt;appId&gt;.cms-api.net.&lt;pid&gt;.&lt;count&gt;", e.g. app "a.b", pid 1234,
        /// count 2 gives "a.b.cms-api.net.1234.2". Called once per connection; the count is the
        /// one taken when this instance was constructed, so both ids match.
        /// </summary>
        String GenerateAppId()
        {
            // The same PID is used to look up the application id and to build the unified id.
            int PID = Process.GetCurrentProcess().Id;
            string AppId = ApplicationManager.GetAppId(PID);
            string unifiedAppId = String.Format("{0}.cms-api.net.{1}.{2}", AppId, PID, m_instanceIndex);

            CSLogger.Info(String.Format("Generate AppId = {0}", unifiedAppId));

            return unifiedAppId;
        }
    }
}
