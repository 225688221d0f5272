/*
 * Tracks the single sign-on login state for the art app and answers queries about it. Creating the
 * singleton subscribes a login state callback. Each change is broadcast over the IoT server,
 * turned into a data manager command and passed on to the ambient photo reset control. The query
 * methods return false or an empty string when the user is not logged in.
 */
using System;

using Tizen.TV.Service.Sso;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class SSOControl
    {
        private static readonly SSOControl instance = new SSOControl();
        public static SSOControl Instance => instance;

        private SSOControl()
        {
            ArtLog.E("SSOControl+");

            ssoLoginStateCallback = OnLoginStateChangedCallback;
            Sso.SubscribeLoginState(ssoLoginStateCallback, IntPtr.Zero);
        }

        ~SSOControl()
        {
            ArtLog.E("SSOControl-");
            Sso.UnsubscribeLoginState();
        }

        /// <summary>
        /// Holds the delegate handed to native code so it stays referenced while subscribed.
        /// </summary>
        private static Sso.LoginStateCallback ssoLoginStateCallback;

        /// <summary>
        /// Only logs; calling it through Instance is enough to create the singleton and subscribe
        /// the callback.
        /// </summary>
        public void Initialize()
        {
            ArtLog.I("SSOControl Initialize");
        }

        private void OnLoginStateChangedCallback(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            ArtLog.E("state: " + (state == Sso.LoginState.LOGIN ? "LOGIN" : "LOGOUT"));
            // Any state other than LOGOUT counts as logged in.
            bool isLogin = (state == Sso.LoginState.LOGOUT) ? false : true;

            IoTServerControl.Instance.SendBroadcast(MobileBroadcastEvent.GetBroadcastSsoLoginStatusChanged(isLogin ? "Yes" : "No"));

            // Frame devices get a state-change command for both login and logout; other devices
            // only request a server sync on login.
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Frame)
            {
                CommandTask.RequestCommand("ArtDataManager", new DataChangedSSOStateCommand(isLogin));
            }
            else if (isLogin)
            {
                CommandTask.RequestCommand("ArtDataManager", new DataRequestServerSyncCommand());
            }

            AmbientPhotoResetControl.Instance.OnLoginStateChanged(isLogin);
        }

        public bool IsSSOLoginStatus()
        {
            try
            {
                // Exceptions from the status query are logged and treated as logged out.
                if (Sso.GetLoginStatus() == (int)Sso.LoginState.LOGIN)
                {
                    ArtLog.E("SSO login status!! true");
                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            ArtLog.E("SSO logout status!! false");
            return false;
        }

        internal string GetSSOGuid()
        {
            if (IsSSOLoginStatus())
            {
                string Guid = Sso.GetGuid();
                ArtLog.E($"guid = {Guid}");
                return Guid;

            }
            return "";
        }

        public bool LaunchSSOLogin()
        {
            // The result callback only logs, and the return value of ShowAccountView is only
            // logged.
            Sso.ShowCallback m_Callback = (IntPtr UserData, int success, int state) =>
            {
                ArtLog.I($"success : {success}, state : {state}");
            };

            const string pkgName = "org.tizen.art-app";
            var ret = Sso.ShowAccountView(pkgName, m_Callback);
            ArtLog.I($"ShowAccountView ret = {ret}");
            return true;
        }

        internal string GetSSOLoginUid()
        {
            if (IsSSOLoginStatus())
            {
                string loginUid = Sso.GetLoginUid();
                ArtLog.I($"uid = {loginUid}");
                return loginUid;
            }
            return "";
        }
    }
}
