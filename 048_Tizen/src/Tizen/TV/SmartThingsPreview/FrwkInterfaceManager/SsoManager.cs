/*
 * Reads the current SSO login ID and reports login state changes to FrwkManager. A lazily created
 * single instance fetches the ID in InitSsoManager, stores it in its static field and the app's
 * Globals, then subscribes a callback. Each callback turns the state into a bool and passes it
 * with the account to FrwkManager.SsoChangeCB.
 */
using Tizen.Applications;
using PreviewLog = Tizen.Tv.App.CoBA.Components.SmartThingsPreview.PreviewLogger;
namespace Tizen.TV.SmartThingsPreview.FrwkInterfaceManager
{
    using global::System;
    using Tizen.TV.Service.Sso;

    internal class SsoManager
    {
        private static SsoManager _mSsoManager;
        /// <summary>
        /// Held in a static field so the delegate passed to SubscribeLoginState stays referenced
        /// after InitSsoManager returns.
        /// </summary>
        private static TV.Service.Sso.Sso.SubscribeLoginStateCallback ssoLoginStateCallback;
        public static string sLoginId;
        public static SsoManager GetSsoManager
        {
            get
            {
                if (_mSsoManager == null)
                {
                    _mSsoManager = new SsoManager();
                }
                return _mSsoManager;
            }
        }
        private SsoManager()
        {
        }
        public void InitSsoManager()
        {
            PreviewLog.Entry();
            sLoginId = GetLoginIDFromSSO();
            Tizen.Tv.App.CoBA.Components.SmartThingsPreview.Globals.currentLoginId = sLoginId;
            PreviewLog.Info("Login id " + sLoginId);
            ssoLoginStateCallback = OnLoginStateChangedCallback;
            TV.Service.Sso.Sso.SubscribeLoginState(ssoLoginStateCallback, userData: IntPtr.Zero);
            PreviewLog.Exit();
        }
        private void OnLoginStateChangedCallback(IntPtr userData, Int32 result, TV.Service.Sso.Sso.LoginState state, String account, String userIcon)
        {
            PreviewLog.Info("state: " + (state == TV.Service.Sso.Sso.LoginState.LoginSuccess ? "LOGIN" : "LOGOUT"));
            // True for any state other than the enum's zero value, while the log above prints
            // LOGIN only for LoginSuccess.
            bool bVal = state != default(TV.Service.Sso.Sso.LoginState);
            // sLoginId is not refreshed here, so getLoginId keeps the value read during init.
            FrwkManager.Instance.SsoChangeCB(bVal, account);
            PreviewLog.Info("Account " + account);
        }
        public string getLoginId()
        {
            return sLoginId;
        }
        public static string GetLoginIDFromSSO()
        {
            try
            {
                // A nonzero return code yields null, as do the two caught exception types after
                // logging; any other exception propagates.
                if(Tizen.TV.Service.Sso.Sso.GetLoginInfo(out Tizen.TV.Service.Sso.Sso.LoginInfo loginIdInfo) != 0)
                {
                    return null;
                }
                return loginIdInfo.LoginId;
            }
            catch (InvalidOperationException ex)
            {
                PreviewLog.Error(ex.Message + "\n" + ex.StackTrace);
                return null;
            }
            catch (PlatformNotSupportedException ex)
            {
                PreviewLog.Error(ex.Message + "\n" + ex.StackTrace);
                return null;
            }
        }

    }
}
