using System;
using Tizen.TV.System.Config;
using System.Threading.Tasks;
using Log = Tizen.Log;

namespace Tizen.TV.Service.Seal
{
    public class WebsocketConnection
    {
        /// <summary>
        /// [Commmon for Websocket function]
        /// Set the scheduler and the UI thread to the Seal side. This API must be called before Init() <para/> 
        /// It only affects the <see cref="ReceiveDelegate"/>, will be invoking in the <paramref name="UIThread"/><para/>
        /// 
        /// Can pass `TaskScheduler.FromCurrentSynchronizationContext()` to <paramref name="Scheduler"/> for WPF and Window.Forms.
        /// </summary>
        /// <param name="Scheduler">
        /// A <see cref="global::System.Threading.Tasks.TaskScheduler"/> instance that is used to schedule <see cref="ReceiveDelegate"/> instances.
        /// </param>
        /// <param name="UIThread">A thread</param>
        /// 
        public static void SetScheduler(TaskScheduler Scheduler, global::System.Threading.Thread UIThread)
        {
            SealLogger.D("SetScheduler IN, TV Year: " + TVYear);

            // A year 22 TV uses both the websocket path and the TIDL path, so both scheduler
            // blocks run for it. Years below 22 get only the websocket scheduler, and 23 and later
            // get only PISA.
            if (TVYear < 23)
            {
                SealIPC.WebsocketConnectionInternal.SetScheduler(Scheduler, UIThread);
            }
            if (TVYear == 22)
            {
                SealIPC.SealTidlProxy.SetScheduler(Scheduler, UIThread);
            }
            if (TVYear >= 23)
            {
                SealIPC.PISAClient.SetScheduler(Scheduler, UIThread);
            }

            SealLogger.D("SetScheduler OUT");
        }

        /// <summary>
        /// [Commmon for Websocket function]
        /// Sets the callback function that will be used by Javascript-like API.
        /// <para/> 
        /// The <see cref="ReceiveDelegate"/> will be called in the scheduler you set.
        /// <para/>
        /// That is, you can modify the UI in the <see cref="ReceiveDelegate"/>.
        /// </summary>
        /// <param name="CallbackName">
        /// Specifies the name of this callback, same as dart API registerCallBack("CallbackName1")
        /// </param>
        /// <param name="CbFunc">Callback function that will be called when the message is received</param>
        /// 
        public static void SetCallback(String CallbackName, ReceiveDelegate CbFunc)
        {
            SealLogger.D("SetCallback IN");

            // From year 23 only PISA receives callbacks, so return early to skip the websocket
            // registration below.
            if (TVYear >= 23)
            {
                SealIPC.PISAClient.SetCallback(CallbackName, CbFunc);
                SealLogger.D("SetCallback OUT");
                return;
            }
            // On year 22 the same callback is registered on both TIDL and the websocket, so
            // messages from either channel reach it.
            if (TVYear == 22)
            {
                SealIPC.SealTidlProxy.SetCallback(CallbackName, CbFunc);
            }

            SealIPC.WebsocketConnectionInternal.SetCallback(CallbackName, CbFunc);

            SealLogger.D("SetCallback OUT");
        }

        /// <summary>
        /// Selects which channels init connects on year 22 and earlier. None is the state before
        /// LoadWebsocketSO is called.
        /// </summary>
        public enum E_Connect_Type
        {
            None = -1,
            Only_NSeal = 0,
            Only_Dseal = 1,
            Both_NSeal_And_Dseal = 2,
            // The name the contents browser (055) connects by: its app-to-app link is the N-Seal one.
            E_APP2APP = Only_NSeal
        }

        public delegate string ReceiveDelegate(LitJson.JsonData InValue);

        /// <summary>
        /// Read once when the type is first used. Every branch in this class depends on this value,
        /// so it does not change at run time.
        /// </summary>
        private static int TVYear = system_info.GetCustomInt("com.quavilor/featureconf/product.tv_year");

        /// <summary>
        /// This stays None until LoadWebsocketSO is called. With None, init connects nothing on
        /// year 22 and earlier, and SendSync and SendAsync refuse to send.
        /// </summary>
        private static E_Connect_Type eConnectType = E_Connect_Type.None;

        private static string strAppName = "";

        public static void LoadWebsocketSO(string AppName, E_Connect_Type connectType = E_Connect_Type.Only_NSeal)
        {
            // The type and app name are stored before the year check, because init reads
            // strAppName for TIDL and PISA even on year 23 and later.
            eConnectType = connectType;
            strAppName = AppName;
            SealLogger.D("Appname : " + strAppName);
            if (TVYear >= 23)
            {
                SealLogger.E("TV year is later than 22, return");
                return;
            }

            SealIPC.WebsocketConnectionInternal.LoadWebsocketSO(AppName, connectType);
        }

        /// <summary>
        /// retryPeriod is only passed to the websocket init. TIDL and PISA are always started with
        /// 500.
        /// </summary>
        public static void init(int retryPeriod = 500)
        {
            SealLogger.D("init IN");
            if (TVYear <= 22)
            {
                if (eConnectType == E_Connect_Type.Only_NSeal || eConnectType == E_Connect_Type.Both_NSeal_And_Dseal)
                {
                    /* SEAL IPC connect websocket- Don't change!*/
                    SealIPC.WebsocketConnectionInternal.init(retryPeriod);
                }

                if (eConnectType == E_Connect_Type.Only_Dseal || eConnectType == E_Connect_Type.Both_NSeal_And_Dseal)
                {
                    // TIDL connects on a background task, so init returns before the connection is
                    // up. Use CheckSealInitStatus to find out when it is ready.
                    Task.Run(() =>
                    {
                        SealLogger.D("Connect to Dseal by tidl start");
                        SealIPC.SealTidlProxy.init(strAppName, 500);
                    });
                }

            }
            else
            {
                // From year 23, PISA is used whatever connect type was given to LoadWebsocketSO.
                Task.Run(() =>
                {
                    SealLogger.D("Connect to Dseal by pisa start");
                    SealIPC.PISAClient.init(strAppName, 500);

                });
            }

            SealLogger.D("init OUT");
        }

        /// <summary>
        /// Check whether seal init.
        /// </summary>
        /// <returns>
        /// Return err value if seal not connected yet.
        /// </returns>
        public static bool CheckSealInitStatus()
        {
            if (TVYear >= 23)
            {
                return SealIPC.PISAClient.CheckSealInitStatus();
            }
            else
            {
                // Only Only_Dseal reports the TIDL status. Both_NSeal_And_Dseal reports only the
                // websocket status.
                if (eConnectType == E_Connect_Type.Only_Dseal)
                {
                    return SealIPC.SealTidlProxy.CheckSealInitStatus();
                }

                return SealIPC.WebsocketConnectionInternal.CheckSealInitStatus();
            }
        }

        /// <summary>
        /// Returns false when no branch applies, for example on year 23 or later when PISA is not
        /// initialised.
        /// </summary>
        public static bool Destroy()
        {
            // On year 22 with TIDL connected, this destroys TIDL, and also the websocket when
            // both channels were selected, then returns.
            if (TVYear == 22 && SealIPC.SealTidlProxy.IsConnected() == true)
            {
                SealLogger.D("TIDL connected, Destroy it");
                bool ret = SealIPC.SealTidlProxy.Destroy();
                if (eConnectType == E_Connect_Type.Both_NSeal_And_Dseal)
                {
                    ret = SealIPC.WebsocketConnectionInternal.Destroy() && ret;
                }
                return ret;
            }

            if (TVYear >= 23 && SealIPC.PISAClient.CheckSealInitStatus() == true)
            {
                SealLogger.D("PISA connected, Destroy it");
                return SealIPC.PISAClient.Destroy();
            }

            if (TVYear <= 22)
            {
                return SealIPC.WebsocketConnectionInternal.Destroy();
            }

            return false;
        }

        /// <summary>
        /// [Api for websokcet send sync message with result]
        /// Send text strings of Nseal to WEBOS side synchronously with result.
        /// Only connect to Nseal. Or return error message.
        /// </summary>
        /// <param name="SendMessage">Nseal SendMessage to WEBOS side</param>
        /// <returns>Return the WEBOS result synchronously</returns>
        public static string SendSync(String SendMessage)
        {
            // Failures come back as the same text, "Seal websocket not connected yet", that a
            // reply would use. Callers cannot tell a failure from a reply by type.
            if ((eConnectType != E_Connect_Type.Only_NSeal) && (eConnectType != E_Connect_Type.Both_NSeal_And_Dseal))
            {
                SealLogger.E("Not connect Nseal, this API unavailable");            
                return "Seal websocket not connected yet";
            }

            if (false == SealIPC.WebsocketConnectionInternal.CheckSealInitStatus())
            {
                SealLogger.E("Seal websocket not connected yet");        
                return "Seal websocket not connected yet";
            }

            return SealIPC.WebsocketConnectionInternal.SendSync(SendMessage);
        }

        /// <summary>
        /// [Api for websokcet send async message with result]
        /// Send text strings of Nseal to WEBOS side asynchronously with result.
        /// Reslut will be call back in the function CbFunc.
        /// Only connect to Nseal.
        /// </summary>
        /// <param name="SendMessage">Nseal SendMessage to WEBOS side</param>
        /// <param name="CbFunc">Callback function. Async result will be called in this func</param>
        public async static void SendAsync(string SendMessage, ReceiveDelegate CbFunc)
        {
            // On failure this only logs and returns, and CbFunc is never called.
            if ((eConnectType != E_Connect_Type.Only_NSeal) && (eConnectType != E_Connect_Type.Both_NSeal_And_Dseal))
            {
                SealLogger.E("Not connect Nseal, this API unavailable");                
                return;
            }

            if (false == SealIPC.WebsocketConnectionInternal.CheckSealInitStatus())
            {
                SealLogger.E("Seal websocket not connected yet");                
                return;
            }

            SealIPC.WebsocketConnectionInternal.SendAsync(SendMessage, CbFunc);
        }

        /// <summary>
        /// [Api for websokcet send message without result]
        /// Send text strings of Nseal to WEBOS side synchronously.
        /// Only connect to Nseal
        /// </summary>
        /// <param name="SendMessage">Nseal SendMessage to WEBOS side</param>
        /// <returns>NA</returns>
        public static void Send(String SendMessage)
        {
            // Unlike SendSync and SendAsync, the connect type is not checked here. Only the
            // websocket init status is checked.
            if (false == SealIPC.WebsocketConnectionInternal.CheckSealInitStatus())
            {
                SealLogger.E("Seal websocket not connected yet");
                return;
            }

            SealIPC.WebsocketConnectionInternal.Send(SendMessage);
            return ;
        }

        /// <summary>
        /// Get TV Product year to control deal with the different product year.
        /// TV Product year such as 22 is Y22.
        /// </summary>
        /// <returns>TV product year to control product version</returns>
        public static int GetTVProductYear()
        {
            return TVYear;
        }

    }
}
