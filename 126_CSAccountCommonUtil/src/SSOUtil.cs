/*
 * Shared static helpers for the account sign-in app, with one path that carries state between
 * calls. The static constructor reads the app version and opens the outgoing local message port
 * `MessagePortOut`. `GetLaunchRunMode` then records the caller id and whether the launch came
 * through the SSO UG. Those values decide who `SendMessageToNative` and the remote-port watcher
 * talk to, and whether `AppExit` really exits. `Dispose` releases the port and the watcher. The
 * other members are independent helpers: input checks, device strings, resource paths, reflection
 * calls, date and locale conversion, account-id formatting, app launching and easy-setup vconf
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.System;
using static System.Convert;
using System.Threading;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Tizen.TV.Service.Sso;
using System.Globalization;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Web;

namespace CSAccount.Common_Util
{
    /// <summary>
    /// A simple utility that gets the TV information
    /// </summary>
    public class SSOUtil
    {
        /// <summary>
        /// Filled once by the static constructor and left empty if the package lookup throws.
        /// `GetAppYear` reads its last two characters.
        /// </summary>
        public static string CurrentAppVersion = string.Empty;
        /// <summary>
        /// Built once and shared. The local part is one or more dot-separated runs of the listed
        /// characters, so an empty run such as "a..b" fails. After "@" there must be at least one
        /// "label." before a final label, and no label may start or end with a hyphen. For example
        /// "a.b@x-y.com" matches, while "x@com" and "x@-y.com" do not.
        /// </summary>
        static readonly Regex emailRegex = new Regex(@"^([a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+(\.[a-zA-Z0-9!#$%&'*+/=?^_`{|}~-]+)*@([a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?\.)+[a-zA-Z0-9]([a-zA-Z0-9-]*[a-zA-Z0-9])?)$");
        /// <summary>
        /// The total and current OOBE step strings are written only by `SetStepsInOOBE` and read
        /// only by `GetStepsInOOBE`. Both stay empty until the first set.
        /// </summary>
        static string totalStepInOOBE = string.Empty;
        static string currentStepInOOBE = string.Empty;
        /// <summary>
        /// Is to launch by SSO UG
        /// </summary>
        public static bool IsLaunchBySSOUG { get; set; }

        /// <summary>
        /// Is to Type of  by EasySetup mobile SSO app
        /// </summary>
        public static bool IsTypeEasySetupMobileSSO
        {
            get;
            set;
        }

        /// <summary>
        /// message port sends application id
        /// </summary>
        public static string MessagePortSendAppId { get; set; }

        /// <summary>
        /// message port to SSO
        /// </summary>
        public static MessagePort MessagePortOut = null;

        /// <summary>
        /// the path of package
        /// </summary>
        public static readonly string FLUX_RES_FOLDER = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX";
        public static readonly string RESOURCE_ROOT_PATH = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/";

        /// <summary>
        /// remote port watched to exit the SSO UG
        /// </summary>
        private static RemotePort remotePort = null;

        /// <summary>
        /// recommended email list
        /// </summary>
        public static List<string> RecommendEmailList { get; set; } = new List<string>();

        /// <summary>
        /// country domains list
        /// </summary>
        public static List<string> CntrDomainsList { get; set; } = new List<string>();

        /// <summary>
        /// Init
        /// </summary>
        static SSOUtil()
        {
            // A static constructor runs once, before the first use of any static member of the
            // class. The port and version below are therefore created lazily on first use and
            // never again, even after `Dispose`.
            SSOLogger.Start();
            IsLaunchBySSOUG = false;
            IsTypeEasySetupMobileSSO = false;

            //get current app version
            try
            {
                // A thrown lookup is caught below; a null package leaves the version null through
                // the `?.` operator. In both cases `GetAppYear` returns empty.
                CurrentAppVersion = Tizen.Applications.PackageManager.GetPackage("com.quavilor.tv.CSAccount")?.Version;
                SSOLogger.Info("CurrentAppVersion :" + CurrentAppVersion);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }

            //Create message port that CSAccount sometimes send to SSO
            try
            {
                // The port is created as non-trusted under the name `Common_Data.MESSAGEPORTOUT`.
                // That same name is also used as the remote port name by `SendMessageToNative` and
                // by the exit watcher. If this step throws, the senders in this class find a null
                // or non-listening port and either skip sending or call `Listen` again.
                MessagePortOut = new MessagePort(Common_Data.MESSAGEPORTOUT, false);
                SSOLogger.Info("Create CSAccount to SSO message port and listen");
                if (MessagePortOut != null && !MessagePortOut.Listening)
                {
                    MessagePortOut.Listen();
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
        }

        /// <summary>
        /// Disposes the outgoing port and nulls it, so later sends become silent no-ops. It then
        /// removes the exit watcher. The port is not recreated afterwards, because the static
        /// constructor does not run again.
        /// </summary>
        public static void Dispose()
        {
            SSOLogger.Start();
            MessagePortOut?.Dispose();
            MessagePortOut = null;
            RemoveRemotePortCheckingForUGExit();
        }

        /// <summary>
        /// Close current view
        /// </summary>
        /// <param name="forceClose"></param>
        public static void AppExit(bool forceClose = false)
        {
            // The checks run in this order: a forced close always exits; otherwise the app exits
            // only when it was not launched by the SSO UG and the running application id contains
            // the app's own name. In all other cases it stays alive. Every exit path first resets
            // the view status to 0.
            SSOLogger.Start();
            try
            {
                if (forceClose)
                {
                    SSOLogger.Info("Program force to Exit");
                    // The status is reset before `Exit`, so the status key no longer reports a
                    // visible SSO view once the app is gone.
                    SetSSOViewStatus(0);
                    Application.Current?.Exit();
                    return;
                }
                if ((!IsLaunchBySSOUG) && Application.Current != null && Application.Current.ApplicationInfo != null)
                {
                    // The id check separates running as the app itself from being hosted by
                    // another application, which must not be closed from here.
                    if (Application.Current.ApplicationInfo.ApplicationId.Contains(Common_Data.CSACCOUNTAPPNAME))
                    {
                        SSOLogger.Info("Program not LaunchBySSOUG, Exit");
                        SetSSOViewStatus(0);
                        Application.Current?.Exit();
                    }
                    else SSOLogger.Info("No need to exit because of launch by 3rd app");
                    return;
                }
                SSOLogger.End("Program LaunchBySSOUG, not Exit");
            }
            catch (Exception e)
            {
                // Exit failures are only logged and never reach the caller.
                SSOLogger.Err(string.Format("seems app exit get exception, maybe had been exit {0}", e));
            }
        }

        /// <summary>
        /// inform backgroung
        /// 0 TV_SSO_NONE
        /// 1 TV_SSO_MAIN
        /// 2 TV_SSO_TERMS_&_CONDITIONS
        /// 3 TV_SSO_YOUTH_PROTECTION
        /// </summary>
        /// <param name="status"></param>
        public static void SetSSOViewStatus(int status)
        {
            SSOLogger.Start("view status : " + status);
            // Writes the integer into the vconf key `memory/sso/view_status` without checking the
            // range, so values outside the listed 0–3 are written as given.
            Vconf.SetInt("memory/sso/view_status", status);
        }

        /// <summary>
        /// * Some steps may have pass, such as:
        /// 1: step1, 2: step2 which exit sso, so that cnr can only show step1 at next get call
        /// * we should show totalsteps & cur step like origin order
        /// 1: step1 2: step2 3: step3
        /// </summary>
        /// <param name="total"></param>
        /// <param name="cur"></param>
        public static void SetStepsInOOBE(string total, string cur)
        {
            // Stores both strings as given, with no validation; a later call overwrites both.
            totalStepInOOBE = total;
            currentStepInOOBE = cur;
        }

        /// <summary>
        /// Get OOBE Steps
        /// </summary>
        /// <returns></returns>
        public static (string, string) GetStepsInOOBE()
        {
            // Returns the pair as (total, current), which is two empty strings if `SetStepsInOOBE`
            // was never called.
            return (totalStepInOOBE, currentStepInOOBE);
        }

        /// <summary>
        /// Get Data from bundle
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="b">Bundle</param>
        /// <param name="key">Key<</param>
        /// <param name="defaultV">Default Value</param>
        /// <returns></returns>
        public static T GetBundleData<T>(Bundle b, string key, T defaultV)
        {
            try
            {
                // A value is read only when the bundle is non-null, the key is non-empty and the
                // bundle contains the key. A failing `GetItem<T>`, for example asking for an int
                // where a string is stored, is caught, and the default is returned.
                if (b != null && !string.IsNullOrEmpty(key) && b.Contains(key))
                {
                    T t = b.GetItem<T>(key);
                    SSOLogger.Info(string.Format("GetBundleData {0} : {1}", key, t));
                    return t;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
            SSOLogger.Info(string.Format("GetBundleData {0} : {1}", key, defaultV));
            return defaultV;
        }

        /// <summary>
        /// send message to application by messageport
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="msg"></param>
        public static void SendMessageByMessagePort(string appName, string messagePort, Dictionary<string, string> msg)
        {
            SSOLogger.Start();

            // A missing target or an empty message makes this method do nothing, without logging
            // an error.
            if (string.IsNullOrEmpty(appName) || string.IsNullOrEmpty(messagePort) || msg == null || msg.Count == 0) return;

            try
            {
                // This `RemotePort` is used only to ask whether the target is running, and it is
                // disposed at the end of the `using` block. The data itself goes out through the
                // shared `MessagePortOut`.
                using (RemotePort remotePort = new RemotePort(appName, messagePort, false))
                {
                    // If the target is not running, or `MessagePortOut` is null after `Dispose` or
                    // a failed constructor, the message is dropped and only logged.
                    if (remotePort.IsRunning() && MessagePortOut != null)
                    {
                        if (!MessagePortOut.Listening)
                        {
                            MessagePortOut.Listen();
                        }
                        SSOLogger.Info("Will send Message to " + appName + ":" + messagePort);
                        Bundle data = new Bundle();
                        foreach (KeyValuePair<string, string> item in msg)
                        {
                            SSOLogger.Info(item.Key + " : " + item.Value);
                            data.AddItem(item.Key, item.Value);
                        }
                        // Each dictionary entry becomes one string item in the bundle, sent to the
                        // named application and port.
                        MessagePortOut.Send(data, appName, messagePort);
                    }
                    else SSOLogger.Info(appName + ":" + messagePort + " is not running, ignore");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(
                    "send message to " + appName + ":" + messagePort + " failed, " +
                    e.Message + " : " + e.StackTrace + " ");
            }
        }

        /// <summary>
        /// send message to application by messageport
        /// </summary>
        /// <param name="msg"></param>
        public static void SendMessageToNative(Dictionary<string, string> msg)
        {
            // Unlike `SendMessageByMessagePort`, this method does not check whether the receiver
            // is running. Failures are rethrown to the caller as a new `FieldAccessException`, and
            // the original exception only appears in the log.
            SSOLogger.Start();

            if (msg == null || msg.Count == 0)
            {
                return;
            }
            try
            {
                // With no outgoing port, for example after `Dispose`, the call returns silently.
                if (MessagePortOut != null)
                {
                    if (!MessagePortOut.Listening)
                        MessagePortOut.Listen();

                    Bundle data = new Bundle();

                    foreach (KeyValuePair<string, string> item in msg)
                        data.AddItem(item.Key, item.Value);

                    // The receiver is the caller id recorded by `GetLaunchRunMode`, or the wizard
                    // app when no caller is known. The remote port name is the same as the local
                    // port name.
                    string appName = Common_Data.WizardAPPNAME;
                    if (!string.IsNullOrEmpty(MessagePortSendAppId))
                    {
                        appName = MessagePortSendAppId;
                    }
                    SSOLogger.Info("appName : " + appName);
                    // Serializing here only serves the log line; the bundle built above is what
                    // gets sent.
                    string str = Json_Util.Serialize(msg);
                    SSOLogger.Info("Message string : " + str);
                    MessagePortOut.Send(data, appName, Common_Data.MESSAGEPORTOUT);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err("send launch succeeded failed, ignore " +
                        e.Message + " : " + e.StackTrace);
                throw new FieldAccessException();
            }
        }

        /// <summary>
        /// Set vconf for inform SSO UG is EI2 or IDV
        /// </summary>
        public static void SetSSOProcessVconf(string value)
        {
            SSOLogger.Start(value ?? "");
            // The vconf key `db/sso/process_type` is written only in SSO UG mode; in any other
            // mode the value is discarded.
            if (IsLaunchBySSOUG)
            {
                Vconf.SetString("db/sso/process_type", value);
            }
        }

        /// <summary>
        /// Get vconf for sso process
        /// </summary>
        public static string GetSSOProcessVconf()
        {
            SSOLogger.Start();
            // Reads the key whatever the launch mode, so it may return a value written by an
            // earlier session.
            return Vconf.GetString("db/sso/process_type");
        }

        /// <summary>
        /// Set current sso process is monopoly
        /// </summary>
        static bool SetAppToMonopolyInOOBE()
        {
            // Uses reflection so the app still runs where the platform assembly or type is absent.
            // It resolves `AppContextExtension`, finds the `Priority` enum value whose name is
            // "Monopoly" and calls the static `SetPriority` with it. It returns true only after a
            // successful invoke. A missing type or enum value, or a `GetMethod` that throws
            // because of overloads or any other failure, gives false.
            SSOLogger.Start();
            string moduleNamespace = "Tizen.TV.Application";
            string extendClass = "Tizen.TV.Application.AppContextExtension";
            string priEnumType = "Tizen.TV.Application.Priority";
            string priEnum = "Monopoly";
            string targetMethod = "SetPriority";

            try
            {
                // An assembly-qualified name "Type, Assembly" makes `Type.GetType` look in that
                // assembly; an unresolved type returns null here.
                Type t = System.Type.GetType(extendClass + ", " + moduleNamespace);
                SSOLogger.Info(string.Format("{0}", t));
                if (t != null)
                {
                    Type enumType = System.Type.GetType(priEnumType + ", " + moduleNamespace);
                    SSOLogger.Info(string.Format("{0}", enumType));
                    if (enumType != null)
                    {
                        var e = Enum.GetValues(enumType);
                        foreach (object item in e)
                        {
                            SSOLogger.Info(string.Format("{0}", item));
                            // Each enum value is compared by its name text, so the match does not
                            // depend on its numeric value.
                            if (string.Format("{0}", item) == priEnum)
                            {
                                MethodInfo methodInfo = t.GetMethod(targetMethod);
                                if (methodInfo != null)
                                {
                                    // The target is null because `SetPriority` is invoked as a
                                    // static method.
                                    methodInfo.Invoke(null, new object[] { item });
                                    SSOLogger.Info(string.Format("{0} successfully", methodInfo));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)//in fact we do not care it has been successfully
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// the EMP will send bundle value with "boss_running" key set to zero(EMP exit)
        /// to notify the current UG need to exit. due to the EMP launch CSAccount by properties lp=groupID,uri=csaccount://soapLogin?<xml>
        /// this will cause the CSAccount exit together with other UG (like Meetings, OCF2.0)
        /// so set a timely checking condition to check whether the remote port has been cancelled or not
        /// if it's true, the current SSO UG will exit.
        /// </summary>
        static void RomotePortCheckingForUGExit()
        {
            SSOLogger.Start();
            try
            {
                // Watches the same receiver that `SendMessageToNative` targets: the recorded
                // caller, or the wizard app. The watcher is kept in the static field so it stays
                // alive and can be detached later by `RemoveRemotePortCheckingForUGExit`. Creation
                // errors are only logged, which leaves the app without the auto-exit.
                string appId = Common_Data.WizardAPPNAME;
                if (!string.IsNullOrEmpty(MessagePortSendAppId))
                {
                    appId = MessagePortSendAppId;
                }
                remotePort = new RemotePort(appId, Common_Data.MESSAGEPORTOUT, false);
                // From here on, `RemotePortStateChanged` fires on the receiver's registration
                // changes until the handler is removed.
                remotePort.RemotePortStateChanged += RemotePortStateChanged;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Detaches the handler before disposing the port, so no event reaches a disposed object.
        /// With no watcher it does nothing, so repeated calls, including the one in `Dispose`, are
        /// harmless.
        /// </summary>
        public static void RemoveRemotePortCheckingForUGExit()
        {
            if (remotePort != null)
            {
                remotePort.RemotePortStateChanged -= RemotePortStateChanged;
                remotePort.Dispose();
                remotePort = null;
            }
        }

        private static void RemotePortStateChanged(object sender, RemotePortStateChangedEventArgs e)
        {
            // On Unregistered, the handler unsubscribes from that sender first, so the exit runs
            // once per port. It then forces the exit, bypassing the launch-mode checks in
            // `AppExit`. Registered is only logged, and other states are ignored. The static field
            // is left set.
            State status = e.Status;
            if (status == State.Unregistered)
            {
                SSOLogger.Err("Remote Port Unregistered, SSO UG exit ");
                var RemotePortView = sender as RemotePort;
                if (RemotePortView != null) RemotePortView.RemotePortStateChanged -= RemotePortStateChanged;
                AppExit(true);
            }
            else if (status == State.Registered)
            {
                SSOLogger.Err("Remote Port Registered ");
            }
        }

        /// <summary>
        /// Get data for OOBE pop up(not in account by send message from native/sso sidom
        /// </summary>
        /// <param name="e">extra data</param>
        public static void GetLaunchRunMode(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();

            if (e != null && e.ReceivedAppControl != null)
            {
                // The caller id is recorded on every launch, even without a run-mode extra, and
                // redirects later `SendMessageToNative` calls to that caller.
                MessagePortSendAppId = e.ReceivedAppControl.CallerApplicationId;
                SSOLogger.Info("message port send appId : " + MessagePortSendAppId);
                if (e.ReceivedAppControl.ExtraData != null && e.ReceivedAppControl.ExtraData.TryGet(Common_Data.Running_Mode, out string s))
                {
                    SSOLogger.Info("Program RUN_MODE : " + s);
                    // Set only when the run-mode extra is present: true for the OOBE mode value,
                    // false for any other value. Without the extra, the previous value stays.
                    IsLaunchBySSOUG = (s == Common_Data.L_MODE_OOBE);
                    SSOLogger.Info(string.Format("IsLaunchBySSOUG : {0}", IsLaunchBySSOUG));
                }
            }
            // In SSO UG or wizard mode the app tries to take key priority. Only UG mode also
            // installs the remote-port exit watcher.
            if (IsLaunchBySSOUG || IsLaunchByWizard())
            {
                if (IsLaunchBySSOUG) RomotePortCheckingForUGExit();
                if (!SetAppToMonopolyInOOBE())//if do not support monopoly, grap key manually by native
                {
                    SSOLogger.Info("No Monopoly mode. grab key manually");
                    // Falls back to a public method named `GrabKeyinOOBE` on the type
                    // "CSAccount.Common_Util" in the assembly of the same name. Because
                    // `paramsNum` is -1, exactly one public method with that name must exist, or
                    // nothing is called.
                    ReflectMethodInvoke("CSAccount.Common_Util", "CSAccount.Common_Util",
                        "GrabKeyinOOBE", null, null, -1);
                }
            }
        }

        /// <summary>
        /// create an instance  for specified Type
        /// </summary>
        /// <typeparam name="T">the return result</typeparam>
        /// <param name="typeId">Type id</param>
        /// <returns></returns>
        public static T GetInstance<T>(string typeId)
        {
            SSOLogger.Start();
            try
            {
                // The type id must resolve through `Type.GetType`, which for types outside the
                // calling assembly and core library means an assembly-qualified name. A
                // parameterless constructor is required. Resolution, construction and cast
                // failures are all logged and give `default(T)`.
                var result = System.Type.GetType(typeId);
                if (result != null)
                {
                    object obj = Activator.CreateInstance(result);
                    if (obj != null)
                    {
                        return (T)obj;
                    }
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(string.Format("{0} : {1} : {2}", e.GetType(), e.Message, e.StackTrace));
            }
            return default(T);
        }

        /// <summary>
        /// to distinguish different views who subscribe the same event
        /// </summary>
        /// <param name="eventName">event name</param>
        /// <param name="viewID">view id</param>
        /// <returns></returns>
        public static string GetUniqueEventName(string eventName, string viewID)
        {
            // Joins the two with a slash: "Clicked" and "v1" give "Clicked/v1", which
            // `GeViewIdInEventName` splits again.
            return eventName + "/" + viewID;
        }

        /// <summary>
        /// get view id from combined event name
        /// </summary>
        /// <param name="eventName">combined event name</param>
        /// <returns></returns>
        public static string GeViewIdInEventName(string eventName)
        {
            // Returns the text after the last slash: "a/b/c" gives "c" and "a/" gives an empty
            // string. Null, empty or slash-free input also gives an empty string.
            if (!string.IsNullOrEmpty(eventName) && eventName.Contains('/')
                && eventName.Length > eventName.LastIndexOf("/"))
            {
                return eventName.Substring(eventName.LastIndexOf("/") + 1);
            }
            return string.Empty;
        }
        #region validate user input

        /// <summary>
        /// to verify email style
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool ValidateEmail(string text)
        {
            // The regex is anchored, so the whole text must be an address. A null text makes
            // `Regex.Match` throw `ArgumentNullException`, which is not caught here.
            SSOLogger.Info("Email text: " + text);
            var match = emailRegex.Match(text);
            if (match.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// at least 6 characters
        /// </summary>
        /// <returns></returns>
        public static bool ValidateQuavilorPassword(string text)
        {
            // Null or empty input fails before the regex is built.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            // Only length is checked: at least six characters, none of them a line break, since
            // "." excludes "\n". "abcde" fails and "abcdef" passes.
            Regex regexPassword = new Regex(@"^.{6,}$");
            var match = regexPassword.Match(text);
            if (match.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get device type
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceType()
        {
            SSOLogger.Start();
            string deviceType;
            try
            {
                // "NOT_READY" means the product SID is unavailable, so a label is derived from
                // hardware flags instead. Any other SID is used as a resource key and translated
                // by `ResourceText.R`. Any exception falls back to the generic TV string.
                deviceType = DeviceInfo.ProductDeviceSID;
                SSOLogger.Info(deviceType);
                if (deviceType.Equals("NOT_READY"))
                {
                    // the wall
                    int theWallVersion = DeviceInfo.TheWallVersion;
                    bool isProjector = DeviceInfo.ProjectorSupport;
                    bool isSMNT = DeviceInfo.SmartMonitorSupport;

                    // Priority order: projector, then wall version 1, then wall version 2, then
                    // smart monitor, else the generic TV label. A projector that also reports wall
                    // version 1 gets the projector label.
                    deviceType = MyAccountTextResources.MyAccountTextResources.Resources.SID_TV;
                    if (isProjector)
                    {
                        deviceType = MyAccountTextResources.MyAccountTextResources.Resources.PJT_SID_TV;
                    }
                    else if (theWallVersion == 1)
                    {
                        deviceType = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_THE_WALL;
                    }
                    else if (theWallVersion == 2)
                    {
                        deviceType = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_MLED_CAOCT_NON_MICRO_LED;
                    }
                    else if (isSMNT)
                    {
                        deviceType = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_SMNT_CAAUG_MNT;
                    }
                }
                else
                {
                    deviceType = ResourceText.R(deviceType);
                    SSOLogger.Err("deviceType is : " + deviceType);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
                deviceType = MyAccountTextResources.MyAccountTextResources.Resources.SID_TV;
            }
            return deviceType;
        }

        /// <summary>
        /// Get device type SID
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceSid()
        {
            SSOLogger.Start();
            // Returns the raw SID untranslated, so "NOT_READY" passes through unchanged, unlike in
            // `GetDeviceType`. `IsScreenProductSupport` compares against this raw value.
            string deviceType = DeviceInfo.ProductDeviceSID;
            if (string.IsNullOrEmpty(deviceType))
            {
                deviceType = MyAccountTextResources.MyAccountTextResources.Resources.SID_TV;
            }
            return deviceType;
        }

        /// <summary>
        /// to get current Time
        /// </summary>
        /// <returns></returns>
        public static long GetTimeOfDay()
        {
            // Seconds since the Unix epoch in UTC. `Convert.ToInt64` on a double rounds to the
            // nearest second instead of truncating.
            var time = DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1));
            return Convert.ToInt64(time.TotalSeconds);
        }

        /// <summary>
        /// 0-9番
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static bool IsDigitKey(string keyName)
        {
            // Only a one-character name from '0' to '9' counts, so "10" or "KP_1" give false. A
            // null name throws `NullReferenceException`.
            if (keyName.Length == 1 && keyName[0] >= '0' && keyName[0] <= '9')
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Convert the bracket in the <paramref name="text"/> if the Reverse OSD is on
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ConvertBracketIfReverseOSD(string text)
        {
            SSOLogger.Start();
            // Null or empty text yields an empty string.
            if (string.IsNullOrEmpty(text)) return string.Format("");
            SSOLogger.Info("ConvertBracketIfReverseOSD, src: " + text);
            string result = text;
            // The ampersand is escaped before the marks are inserted, so the "&#x200e;" entities
            // added below are not escaped again.
            result = result.Replace("&", "&#38;");
            // In right-to-left OSD, a left-to-right mark entity is put outside each bracket:
            // before "(" and "[", after ")" and "]". So "A (B)" becomes "A &#x200e;(B)&#x200e;".
            // The ampersand escape above is applied in both directions, so "A&B" always becomes
            // "A&#38;B".
            if (DeviceInfo.IsReverseOSD)
            {
                result = result.Replace("(", "&#x200e;(");
                result = result.Replace(")", ")&#x200e;");
                result = result.Replace("[", "&#x200e;[");
                result = result.Replace("]", "]&#x200e;");
                SSOLogger.Info("ConvertBracketIfReverseOSD, dst: " + result);
            }
            return result;
        }

        /// <summary>
        /// json result example:
        ///	"expired_in:"2000"
        /// to statis login time,this time will subtract(login time of day - expired_in)
        /// return result should show mm:ss
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public static string GetExpireTextString(int second, out string min)
        {
            // Only the minutes and seconds parts of the `TimeSpan` are used, and whole hours are
            // dropped. 2000 s is 33 min 20 s, giving "33 : 20" with `min` "33". 3700 s is 1 h 1
            // min 40 s, giving "01 : 40". In reverse OSD the same 2000 s gives "20 : 33".
            TimeSpan ts = new TimeSpan(0, 0, second);
            string expireMin = ts.Minutes < 10 ? string.Format("0{0}", ts.Minutes) : string.Format("{0}", ts.Minutes);
            string expireSec = ts.Seconds < 10 ? string.Format("0{0}", ts.Seconds) : string.Format("{0}", ts.Seconds);
            string expireTime = expireMin + " : " + expireSec;
            if (DeviceInfo.IsReverseOSD)
            {
                expireTime = expireSec + " : " + expireMin;
            }
            min = expireMin;
            return expireTime;
        }

        /// <summary>
        /// get random Str that can be used as a state
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string RadomStrings(int length)
        {
            // Each output character draws four fresh bytes from the cryptographic generator and
            // indexes the 62-character set with the unsigned value modulo 62. A length of 0 gives
            // an empty string; a negative length makes `Enumerable.Repeat` throw.
            string chars = "ABCDEFGHIJKLMNOPQRSTUWVXYZ0123456789abcdefghijklmnopqrstuvwxyz";
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                return new string(Enumerable.Repeat(chars, length)
                .Select(s =>
                {
                    random.GetBytes(buffer);
                    return s[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)chars.Length)];
                }).ToArray());
            }
        }

        /// <summary>
        /// Show the message as a toast by the system alert popup
        /// </summary>
        public static void LaunchSystemToast(string message)
        {
            SSOLogger.Start();
            // Asks the system alert popup to show a toast with the given text and a timeout value
            // of "4". A failing launch request is not caught here.
            var appControl = new AppControl
            {
                ApplicationId = "org.tizen.alert-syspopup",
                Operation = "http://tizen.org/appcontrol/operation/default"
            };
            //add extra key and value
            appControl.ExtraData.Add("type", "toast");
            appControl.ExtraData.Add("text", message);
            appControl.ExtraData.Add("timeout", "4");

            //show toast message
            AppControl.SendLaunchRequest(appControl);
            // Blocks the calling thread for one second after sending the request, including the UI
            // thread if called from there.
            Thread.Sleep(1000);
            SSOLogger.End();
        }

        /// <summary>
        /// if TW15TU Minima product line product set true
        /// </summary>
        /// <returns></returns>
        public static bool IsUBDProduct()
        {
            // Always false, whatever the device.
            return false;
        }

        /// <summary>
        /// Get Resource path via Path Json
        /// /usr/apps/com.quavilor.tv.CSAccount/shared/res
        /// this interface is use for 15.0 cus source now OCF
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetImageResourceURL(string filename)
        {
            // Plain concatenation under the package's shared res folder; the file's existence is
            // not checked.
            string s = Common_Data.PKG_PATH + "/shared/res/" + filename;
            SSOLogger.Info("GetLocalImageResourceURL：" + s);
            return s;
        }
        /// <summary>
        /// Get Resource path via Path Json
        /// /usr/apps/com.quavilor.tv.CSAccount/shared/res/NUI
        ///  this interface is use for 15.0 cus source now OCF
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string GetNUIImageResourceURL(string filename)
        {
            // Same as `GetImageResourceURL`, but under the NUI subfolder.
            string s = Common_Data.PKG_PATH + "/shared/res/NUI/" + filename;
            SSOLogger.Info("GetLocalNUIImageResourceURL：" + s);
            return s;
        }

        /// <summary>
        /// the UI has to be changed when change language settings
        /// </summary>
        /// <returns></returns>
        public static string GetAccountLogo()
        {
            // Starts with the global logo and overrides it when the VD language code, and then the
            // menu language, exactly match a key. A menu-language match wins. For example, VD code
            // "fr" with language "zh_CN" gives the zh logo, while "en_US" in both gives the global
            // logo.
            string lang = DeviceInfo.Lang;
            string vdLangCode = DeviceInfo.VDLangCode;
            string localPath = GetImageResourceURL("i_logo_account_global.svg");
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                {"fr",  GetImageResourceURL("i_logo_account_fr.svg")},
                {"ko_KR",  GetImageResourceURL("i_logo_account_KR.svg")},
                {"zh_CN",  GetImageResourceURL("i_logo_account_zh.svg")},
                {"zh_HK",  GetImageResourceURL("i_logo_account_zh_HK.svg")},
                {"zh_TW",  GetImageResourceURL("i_logo_account_zh_TW.svg")},
            };

            string virtPath = string.Empty;
            if (!string.IsNullOrEmpty(vdLangCode) && dic.ContainsKey(vdLangCode))
            {
                dic.TryGetValue(vdLangCode, out virtPath);
            }
            if (!string.IsNullOrEmpty(lang) && dic.ContainsKey(lang))
            {
                dic.TryGetValue(lang, out virtPath);
            }
            if (!string.IsNullOrEmpty(virtPath))
            {
                localPath = virtPath;
            }
            SSOLogger.Info("logoPath: " + localPath);
            return localPath;
        }


        #region Reflect call
        /// <summary>
        /// reflect method
        /// </summary>
        /// <param name="pkgName">namespace</param>
        /// <param name="className">class</param>
        /// <param name="methodName">method</param>
        /// <param name="ins">instance</param>
        /// <param name="input">method params</param>
        /// <param name="paramsNum">method input params size</param>
        /// <returns></returns>
        public static object ReflectMethodInvoke(string pkgName, string className, string methodName, object ins, object[] input, int paramsNum = -1)
        {
            // Resolves "className, pkgName" and searches only public methods. With `paramsNum` -1
            // exactly one public method must have the name; otherwise that name and parameter
            // count must be unique. It returns the invoked method's result for non-void methods.
            // Null comes back for void methods and for every failure, so null alone does not show
            // success. Exceptions thrown by the target arrive wrapped, are logged and are
            // swallowed.
            try
            {
                Type t = System.Type.GetType(className + ", " + pkgName);
                SSOLogger.Info(string.Format("{0}", t));
                if (t != null)
                {
                    System.Reflection.MethodInfo[] methods = t.GetMethods();
                    MethodInfo targetMethod = null;
                    if (paramsNum == -1)
                    {
                        // `Single` throws when no method or several methods match; the catch below
                        // turns that into a null result. Only a `paramsNum` below -1 reaches the
                        // "No method exist" branch.
                        targetMethod = targetMethod = methods.Single(m => m.Name == methodName);
                    }
                    else if (paramsNum > -1)
                    {
                        targetMethod = methods.Single(m => m.Name == methodName && m.GetParameters().Length == paramsNum);
                    }
                    if (targetMethod != null)
                    {
                        if (targetMethod.ReturnType != typeof(void))
                        {
                            SSOLogger.Info(string.Format("{0} invoked {1}", targetMethod.Name, targetMethod.ReturnType));
                            // `ins` is null for static methods; `input` must match the parameter
                            // list, or `Invoke` throws and null is returned.
                            object result = targetMethod.Invoke(ins, input);
                            SSOLogger.Info("======invoke complete======");
                            return result;
                        }
                        else
                        {
                            SSOLogger.Info(string.Format("{0} invoked {1}", targetMethod.Name, targetMethod.ReturnType));
                            targetMethod.Invoke(ins, input);//no result, likes Show
                            SSOLogger.Info("======invoke complete======");
                        }
                    }
                    else
                    {
                        SSOLogger.Err("No method exist");
                    }
                }
                else
                {
                    SSOLogger.Err(className + " is invalid");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + ", " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// refect file set
        /// </summary>
        /// <param name="obj">class instance</param>
        /// <param name="field">field name</param>
        /// <param name="value">field data</param>
        /// <returns></returns>
        public static bool ReflectFileldSet(object obj, string field, object value)
        {
            try
            {
                // Despite the parameter name, this looks up a public property, not a field. A null
                // object, a missing setter or a value of the wrong type throws, is caught and
                // gives false.
                Type t = obj.GetType();
                SSOLogger.Info(string.Format("{0}", t));
                PropertyInfo pi = t.GetProperty(field);
                if (pi != null)
                {
                    SSOLogger.Info(string.Format("Set {0} : {1}", pi.Name, value));
                    pi.SetValue(obj, value);
                    return true;
                }
                else
                {
                    SSOLogger.Info("Set " + field + " failed because no-exist");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + ", " + e.StackTrace);
            }
            return false;
        }
        #endregion

        #region OCF style pic|walter pic
        /// <summary>
        /// Get pic path via SSO UI lib
        /// </summary>
        /// <param name="filename">filename</param>
        /// <returns></returns>
        public static string GetImageUrlInSSOResource(string filename)
        {
            //tizen 5.5 new method to get resource image resource path
            string sourcePath = ReflectMethodInvoke("Tizen.TV.UIFW.UIConfig", "Tizen.TV.UIFW.UIConfig.ResourceUtility",
                            "GetResourcePath", null, new object[] { "org.tizen.sso", filename }) as string;
            // Three-step lookup. First, the UI config library's `GetResourcePath` is called by
            // reflection for the SSO app. Then the shared theme folder is tried if it exists.
            // Finally the app's own NUI folder is used. `Replace("//", "/")` collapses only
            // non-overlapping pairs, so "a///b" becomes "a//b".
            if (sourcePath != null)
            {
                sourcePath = sourcePath.Replace("//", "/");
                SSOLogger.Info("Image resource path ：" + sourcePath);
                return sourcePath;
            }
            SSOLogger.Info("seems no class ResourceUtility to get resource path");
            if (Directory.Exists(RESOURCE_ROOT_PATH + "/org.tizen.sso/"))
            {
                // Only the folder's existence is checked, not the file's.
                return RESOURCE_ROOT_PATH + "/org.tizen.sso/" + filename;
            }
            SSOLogger.Info(RESOURCE_ROOT_PATH + " is not exist");
            return GetNUIImageResourceURL(filename);
        }

        /// <summary>
        /// Returns the first file in the FLUX folder whose full path contains `filename` as a
        /// substring, so "logo.png" also matches "big_logo.png". Which one wins depends on
        /// enumeration order. With no match it returns the folder joined with the name. A missing
        /// folder throws from `EnumerateFiles`, which is not caught here.
        /// </summary>
        public static string GetCommonResource(string filename)
        {
            SSOLogger.Start(FLUX_RES_FOLDER);
            string finalPath = FLUX_RES_FOLDER + "/" + filename;
            foreach (string filepath in Directory.EnumerateFiles(FLUX_RES_FOLDER))
            {
                if (filepath.Contains(filename))
                {
                    SSOLogger.Info("Image resource path ：" + filepath);
                    return filepath;
                }
            }
            SSOLogger.Info("Image resource path ：" + finalPath);
            return finalPath;
        }

        #endregion
        #region append a string for audio
        /// <summary>
        /// before append string, "COM_IDS_CATEGORY_CALENDAR_BUTTON" and "TV_SID_DISABLED"
        /// should not be appended to "."
        /// These symbols will read with a short pause before them even if there is no ','
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        static bool IsNotPauseSymbol(string s)
        {
            // Compares with the localized strings of the current resource culture, so
            // `InitMenuLanguage` must have run for the comparison to hold in the menu language.
            return s == MyAccountTextResources.MyAccountTextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON ||
                s == MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_DISABLED;
        }

        public static string ConcatTtsText(string s1, string s2)
        {
            SSOLogger.Info(" ");
            // Only an exactly empty first part returns `s2` alone. A null `s1` falls through, so
            // the result starts with ", ".
            if (s1 == "")
            {
                return s2;
            }
            // Before the two listed words the separator has no space: "Title,Disabled". Any other
            // second part gets ", ", as in "Title, Next".
            if (IsNotPauseSymbol(s2)) return s1 + "," + s2;
            return s1 + ", " + s2;
        }
        #endregion

        #region webview
        /// <summary>
        /// sha256
        /// </summary>
        /// <param name="str">string</param>
        /// <returns>encrypted string</returns>
        public static string SHA256(string str)
        {
            // Hashes the UTF-8 bytes and Base64-encodes the 32-byte digest, giving a 44-character
            // string ending in "=". A null input throws from `GetBytes`.
            using (SHA256Managed sha256 = new SHA256Managed())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                return Convert.ToBase64String(sha256.ComputeHash(bytes));
            }
        }
        #endregion

        #region dateFormat
        /// <summary>
        /// country format order
        /// </summary>
        public static string DATE_FORMATE_SHOW
        {
            get
            {
                // Computed on every read. The US country code wins over language. Otherwise the VD
                // language codes "ko", "zh", "fa" and "my", compared exactly, give year-first
                // order, and everything else gives day-first.
                string show = "dd/MM/yyyy";
                if (DeviceInfo.CountryCode == "US")
                {
                    show = "MM/dd/yyyy";
                }
                else if (new string[] { "ko", "zh", "fa", "my" }.Contains(DeviceInfo.VDLangCode))
                {
                    show = "yyyy/MM/dd";
                }
                return show;
            }
        }

        /// <summary>
        /// the world server formate
        /// YYYYMMDD
        /// </summary>
        public static readonly string DATE_FORMATE_SERVER = "yyyyMMdd";

        /// <summary>
        /// An input in the server format is parsed strictly with `ParseExact`. Any other input
        /// format becomes the short date pattern of a fresh `DateTimeFormatInfo` and is parsed
        /// leniently by `Convert.ToDateTime`. For example, an eight-digit year-month-day string
        /// with output "dd/MM/yyyy" comes out day-first with slashes. A parse failure returns an
        /// empty string.
        /// </summary>
        public static string DateFormatChange(string date, string inFormate, string outFormat)
        {
            SSOLogger.Start(date + ", " + inFormate + ", " + outFormat);
            string show = "";
            try
            {
                DateTime dateTime = DateTime.Now;
                if (inFormate == DATE_FORMATE_SERVER)
                {
                    dateTime = DateTime.ParseExact(date, inFormate, CultureInfo.CurrentCulture);
                }
                else
                {
                    DateTimeFormatInfo dtFormat = new DateTimeFormatInfo
                    {
                        ShortDatePattern = inFormate
                    };
                    dateTime = Convert.ToDateTime(date, dtFormat);
                }
                // The invariant format info keeps "/" in the output pattern as a literal slash,
                // whatever the current culture's date separator is.
                show = dateTime.ToString(outFormat, DateTimeFormatInfo.InvariantInfo);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            SSOLogger.End(show);
            return show;
        }
        #endregion

        #region user name format
        public static string GetDefaultAccountName(string accountId)
        {
            SSOLogger.Start(accountId);
            var usernameRule = new Regex(@"^\d+$");
            if (!usernameRule.IsMatch(accountId))
            {
                int indexAt = accountId.IndexOf("@");
                if (indexAt > 0)
                {
                    return accountId.Substring(0, indexAt);
                }
            }
            return accountId;
        }
        #endregion

        #region mask accountid
        public static string AccountIdMasking(string accountId)
        {
            string result = accountId;
            int idLen = accountId.Length;
            var usernameRule = new Regex(@"^\d+$");
            if (!usernameRule.IsMatch(accountId))
            {
                int indexAt = accountId.IndexOf("@"); //return -1 if not contain @
                if (indexAt != 0 && indexAt > 3)
                {
                    // The lookahead count idLen - indexAt equals the length of the "@"-onward
                    // part. A character is masked only if at least that many characters follow it,
                    // which stops masking right before "@".
                    var regexMasking = new Regex("(?<=[\\S]{3})\\S(?=[\\S]{" + (idLen - indexAt) + "})");
                    result = regexMasking.Replace(accountId, "*");
                }
            }
            else if (idLen > 3)
            {
                var regexMasking = new Regex(@"(?<=[\d]{1})\d(?=[\d]{2})");
                result = regexMasking.Replace(accountId, "*");
            }
            return result;
        }
        #endregion

        #region url encode
        public static string UrlEncode(string data)
        {
            // Standard form encoding with UTF-8, so a space becomes "+" and reserved characters
            // become %XX escapes.
            return HttpUtility.UrlEncode(data);
        }
        #endregion

        /// <summary>
        /// Invoked by `LaunchApp` with its `obj` argument when sending the launch request throws.
        /// </summary>
        public delegate void LaunchAppExtendHanlder(object obj);

        /// <summary>
        /// launch app by id
        /// </summary>
        /// <param name="appId">appid</param>
        /// <param name="param">extra kv</param>
        /// <param name="ext">handle exception</param>
        /// <param name="obj">extended params object</param>
        /// <param name="replyCb">reply callback</param>
        public static void LaunchApp(string appId, Dictionary<string, string> param, LaunchAppExtendHanlder ext = null,
            object obj = null, AppControlReplyCallback replyCb = null)
        {
            SSOLogger.Start();
            // Launches in group mode with the default operation, and every entry of `param`
            // becomes a string extra. A reply delegate is always passed; it forwards to `replyCb`
            // when one is given. A synchronous failure from `SendLaunchRequest` is logged and
            // handed to `ext(obj)`.
            var appControl = new AppControl
            {
                ApplicationId = appId,
                Operation = "http://tizen.org/appcontrol/operation/default",
                LaunchMode = AppControlLaunchMode.Group,
            };
            //add extra key and value
            if (param != null && param.Count > 0)
            {
                foreach (var item in param)
                {
                    appControl.ExtraData.Add(item.Key, item.Value);
                }
            }
            try
            {
                AppControl.SendLaunchRequest(appControl, delegate (AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
				{
                    SSOLogger.Info("Reply Callback");
                    // This callback runs when the platform delivers the reply, which may be after
                    // `LaunchApp` has returned.
                    replyCb?.Invoke(launchRequest, replyRequest, result);
                    return;
                });
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
                if (ext != null)
                {
                    ext(obj);
                }
            }
        }

        /// <summary>
        /// launch app by id
        /// </summary>
        /// <param name="appControl">app control</param>
        /// <param name="param">extra kv</param>
        /// <param name="ext">handle exception</param>
        /// <param name="obj">extended params object</param>
        public static void LaunchApp(AppControl appControl, Dictionary<string, string> param, LaunchAppExtendHanlder ext = null, object obj = null)
        {
            SSOLogger.Start();
            // Uses the caller's `AppControl` as it is, keeping its operation and launch mode, and
            // adds the extras to it in place. A null `appControl` does nothing, and `ext` is not
            // called. Replies are only logged.
            if (appControl != null)
            {
                //add extra key and value
                if (param != null && param.Count > 0)
                {
                    foreach (var item in param)
                    {
                        appControl.ExtraData.Add(item.Key, item.Value);
                    }
                }
                try
                {
                    AppControl.SendLaunchRequest(appControl, delegate (AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
                    {
                        SSOLogger.Info("Reply Callback");
                        return;
                    });
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message);
                    if (ext != null)
                    {
                        ext(obj);
                    }
                }
            }
        }

        /// <summary>
        ///是否以指定大小寫方式開頭
        /// </summary>
        /// <param name="src"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsTextStartsWithEN(string src, string str)
        {
            var currentCulture = new CultureInfo("en-US"); //指定區域英文加區域
            // A case-sensitive prefix test under the en-US culture, so the result does not change
            // with the device language. A null `src` throws.
            return src.StartsWith(str, false, currentCulture);
        }

        public static bool IsOOBEOrSmarthubReset()
        {
            // True only for these three exact mode strings; any other text, including a null mode,
            // gives false.
            string s = DeviceInfo.WizardMode;
            SSOLogger.Info(s);
            if (s == "PNP_SETUP" || s == "INITIAL_SETUP" || s == "SMARTHUB_SETUP")
            {
                return true;
            }
            return false;
        }

        public static bool IsLaunchByWizard()
        {
            // Decided by `WizardTypeMode.IsBelong` on the raw mode string. `GetLaunchRunMode` uses
            // it to apply OOBE key handling even when the run-mode extra is missing.
            return WizardTypeMode.IsBelong(DeviceInfo.WizardMode);
        }

        public static bool IsPNPSetup()
        {
            // True only for the exact "PNP_SETUP" mode.
            return DeviceInfo.WizardMode == "PNP_SETUP";
        }

        public static void InitMenuLanguage()
        {
            SSOLogger.Start();
            // Sets the culture of the text resources to the converted menu language, so later
            // resource reads come back in that language. An unknown converted name makes the
            // `CultureInfo` constructor throw, and that is not caught here.
            Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.MenuLanguage, out string origin);
            var menuLanguage = TizenToDotnetLocale(origin);
            SSOLogger.Err("menu language = " + origin + ", TizenToDotnetLocale(menuLanguage) = " + menuLanguage);
            MyAccountTextResources.MyAccountTextResources.Resources.Culture = new CultureInfo(menuLanguage);
            SSOLogger.End();
        }

        #region DotnetToTizenLocale

        public static string TizenToDotnetLocale(string locale)
        {
            SSOLogger.Err("menu language : " + locale);

            if (locale.Contains('.'))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            SSOLogger.Err("locale before change : " + locale);
            // Only the listed codes are rewritten: "az_AZ" becomes "az", both uz forms become
            // "uz-Cyrl-UZ", and "ckb_I" becomes "ckb_IQ". Every other code passes through.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az"; break;
                case "bs_BA":
                    locale = "bs"; break;
                case "ha_NG":
                    locale = "ha"; break;
                case "ks_IN":
                    locale = "ks"; break;
                case "ku_TR":
                    locale = "ku"; break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa"; break;
                case "sr_RS":
                    locale = "sr"; break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ"; break;
                #region new lang TV24
                case "ckb_I":
                    locale = "ckb_IQ"; break;
                case "kok_I":
                    locale = "kok_IN"; break;
                case "mai_I":
                    locale = "mai_IN"; break;
                case "mni_I":
                    locale = "mni_IN"; break;
                case "sat_I":
                    locale = "sat_IN"; break;
                #endregion
                default:
                    break;
            }
            // The underscore replacement runs after the switch, so "en_US" becomes "en-US" and the
            // mapped "ckb_IQ" becomes "ckb-IQ".
            locale = locale.Replace('_', '-');
            SSOLogger.Err("locale after change : " + locale);
            return locale;
        }
        #endregion

        #region enumparse
        public static T EnumParse<T>(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // `Enum.Parse` is case-sensitive and also accepts numeric text, even for
                    // values the enum does not define. A bad name, or a `T` that is not an enum,
                    // is logged and gives `default(T)`.
                    return (T)Enum.Parse(typeof(T), value);
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " " + e.StackTrace);
                }
            }
            return default(T);
        }
        #endregion

        #region 15.0 addtask feature

        /// <summary>
        /// 可以獲取liteMode模式，建議使用這個進行提前加載IME
        /// </summary>
        /// <returns>bool</returns>
        public static bool IsLiteMode()
        {
            // Only the value 1 means lite mode; every other value gives false.
            int platformMode = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.SMART_PLATFORM);
            SSOLogger.Info("platformSmartType = " + platformMode);
            if (platformMode == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 若liteMode模式下，调用IME接口进行提前启动，以降低Pin码输入时IME启动的卡顿。
        /// </summary>
        public static void TriggerImePrelaunched()
        {
            SSOLogger.Start();
            // The check and the reflective `PrelaunchIME` call run on a thread-pool task, so this
            // method returns at once without waiting. `PrelaunchIME` must be the only public
            // method of that name, and failures inside are only logged by `ReflectMethodInvoke`.
            Task.Factory.StartNew(() =>
            {
                if (IsLiteMode())
                {
                    SSOLogger.Err("LiteMode, do prelaunch IME");
                    string assemblyName = "Tizen.Uix.InputMethodManager";
                    string className = "Tizen.Uix.InputMethodManager.Manager";
                    string methodName = "PrelaunchIME";
                    SSOUtil.ReflectMethodInvoke(assemblyName, className, methodName, null, new object[] { });
                }
                else
                {
                    SSOLogger.Info("it is not lite mode, not need to preload IME");
                }
            });
            SSOLogger.End();
        }
        #endregion

        #region IsEasysetupMobile
        /// <summary>
        /// Securing to get data of the db/easysetup/mobile_oobe and configure OOBE step
        /// </summary>

        public class EasySetupVconfValue
        {
            /// <summary>
            /// The lower-case property names follow the keys in the stored easy-setup JSON; only
            /// page, mobilename and pin have properties here.
            /// </summary>
            public string page { get; set; }
            public string mobilename { get; set; }
            public string pin { get; set; }
        };

        public static bool IsEasysetupMobileSuccess()
        {
            SSOLogger.Start();
            bool bEasySetuptMobileSucess = false;
            string strMobileOobe = Vconf.GetString("db/easysetup/mobile_oobe");///{"page":"sso","mobilename":"QUAVILOR-SM-G781N/A/Z2U","pin":"1234","bSkip":false,"ssoMode":"sso"}
            // A raw substring test, so it matches only when the JSON has no spaces around the
            // colon, as in `"page":"success"`.
            if (strMobileOobe.Contains("\"page\":\"success\""))
            {
                bEasySetuptMobileSucess = true;
            }
            SSOLogger.End($"EasySetup Mobile OOBE Success: {bEasySetuptMobileSucess}");
            return bEasySetuptMobileSucess;
        }

        public static bool IsEasysetupMobile(string strEasySetupValue)
        {
            SSOLogger.Start();

            bool bEasyupMobile = false;
            // An empty argument makes the method read the vconf value itself.
            if (string.IsNullOrEmpty(strEasySetupValue))
            {
                strEasySetupValue = Vconf.GetString("db/easysetup/mobile_oobe");///{"page":"sso","mobilename":"QUAVILOR-SM-G781N/A/Z2U","pin":"1234","bSkip":false,"ssoMode":"sso"}
            }
            try
            {
                // Any non-empty page value counts, including "success". Text without "page", JSON
                // that fails to deserialize, or an empty page all give false.
                if (strEasySetupValue.Contains("page"))
                {
                    SSOUtil.EasySetupVconfValue easySetupValue = Json_Util.Deserialize<SSOUtil.EasySetupVconfValue>(strEasySetupValue);
                    if (easySetupValue != null && !string.IsNullOrEmpty(easySetupValue.page))
                    {
                        bEasyupMobile = true;
                    }
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message ?? "");
            }
            SSOLogger.End($"EasySetup Mobile OOBE: {bEasyupMobile}");
            return bEasyupMobile;
        }

        public static bool IsTypeEasySetupMobileOOBESSO()
        {
            SSOLogger.Start();

            string strMobileOobe = Vconf.GetString("db/easysetup/mobile_oobe");///{"page":"sso","mobilename":"QUAVILOR-SM-G781N/A/Z2U","pin":"1234","bSkip":false,"ssoMode":"sso"}
            bool bEasyupMobile = IsEasysetupMobile(strMobileOobe);
            // These substring checks can still report true for "tnc" or "sso" pages when
            // deserialization in `IsEasysetupMobile` fails.
            if (strMobileOobe.Contains("\"page\":\"tnc\"") || strMobileOobe.Contains("\"page\":\"sso\""))
            {
                bEasyupMobile = true;
            }
            SSOLogger.End($"EasySetup Mobile OOBE SSO: {bEasyupMobile}");
            return bEasyupMobile;
        }

        public static string GetAppYear()
        {
            if(!string.IsNullOrEmpty(CurrentAppVersion))
            {
                // The last two characters of the version: a version ending in "24" gives "24". A
                // one-character version makes `Substring` throw, since the start index becomes
                // negative.
                return CurrentAppVersion.Substring(CurrentAppVersion.Length-2);
            }
            return string.Empty;
        }

        public static bool Is23RC()
        {
            // True when the app year is "23" or "24".
            return (GetAppYear()=="23" || GetAppYear() == "24");
        }

        public static bool Is23TV()
        {
            return (GetAppYear() == "23");
        }
        public static bool Is24TV()
        {
            return (GetAppYear() == "24");
        }

        public static bool IsScreenProductSupport()
        {
            SSOLogger.Start();
            // True when the device reports a removable tuner, or when the raw SID from
            // `GetDeviceSid` is exactly "REP.DEVICE.SCREEN".
            return DeviceInfo.RemovableTunerSupport || GetDeviceSid()== "REP.DEVICE.SCREEN";
        }

        public static bool IsAppInstalledByPkgManager(string strPkgId)
        {
            SSOLogger.Start();
            try
            {
                // A lookup that throws is logged and reported as false, and a null package also
                // counts as not installed.
                Package pkg = Tizen.Applications.PackageManager.GetPackage(strPkgId);
                SSOLogger.End("pkgid[" + pkg?.Id + "] installed [" + pkg?.Version + "]");
                return (pkg != null);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message ?? "");
            }
            SSOLogger.End(strPkgId + " not installed");
            return false;
        }
        #endregion
    }
}
