// Stand-in for the sign-in service's accounts (Tizen.TV.Service.Sso): the accounts registered on
// the TV are kept in memory, first read from the run's settings:
//   sso.accounts=<id>[,<id>...]            the accounts on the TV (ids are e-mail addresses)
//   sso.account.<id>.guid=<guid>           sso.account.<id>.icon=<icon index>   (default 0)
//   sso.account.<id>.usertoken=<token>     sso.account.<id>.password=<password> (for verification)
//   sso.account.<id>.pin=<pin>             sso.account.<id>.pincount=<failed tries>
//   sso.login=1                             an account is signed in (default 0)
//   sso.loginid=<id>                        the signed-in account (default the first account)
// Account commands (the JSON the account app sends to GetAccountInfo and DoAccountAction) work on
// that list: Get_LoginInfo / Get_AccountsInfo answer {"result":0,"response":{"<id>":{...}}},
// Do_Login adds the account and signs it in, Do_PerformLogout signs out, Do_RemoveAccount removes
// one, Do_EditProfile / Do_PinCode change its icon or PIN. Each sign-in and sign-out prints
// `sso: login <id>` / `sso: logout <id>` and reaches the login-state subscriber on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using StubHost;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public enum LoginState
        {
            NotLoggedIn = 0,
            None = NotLoggedIn,
            LoginSucceed = 1,
            // The name that the SmartThings preview (048) uses.
            LoginSuccess = LoginSucceed,
            LoginFailed = 2,
            Logout = 3,
            SSOLoggedIN = LoginSucceed,
            Login = LoginSucceed,
            LoggedIn = LoginSucceed,
            Authenticated = LoginSucceed,
            // The names that the art app uses.
            LOGIN = LoginSucceed,
            LOGOUT = Logout,
            // The name the workspace components (018) use.
            LoginStateNormal = LoginSucceed,
        }

        public partial struct LoginInfo
        {
            public string LoginId;
            public string Guid;
            public string UserIcon;
        }

        public delegate void LoginStateCallback(IntPtr userData, int result, LoginState state, string account, string userIcon);

        public delegate void RequestAccountSwitchCallback(IntPtr userData, int result, string responseData);

        public delegate void RequestVerifyPasswordCallback(IntPtr userData, int result, string responseData);

        static LoginStateCallback loginStateCallback;
        static IntPtr loginStateUserData;

        public static int SubscribeLoginState(LoginStateCallback callback, IntPtr userData)
        {
            loginStateCallback = callback;
            loginStateUserData = userData;
            return 0;
        }

        public static int UnsubscribeLoginState()
        {
            loginStateCallback = null;
            return 0;
        }

        /// <summary>0 and the signed-in account; -1 (and an empty id) when no one is signed in.</summary>
        public static int GetLoginInfo(out LoginInfo loginInfo)
        {
            var account = Accounts.LoginAccount;
            loginInfo = new LoginInfo { LoginId = account?.Id ?? "", Guid = account?.Guid ?? "", UserIcon = account?.Icon ?? "" };
            return account != null ? 0 : -1;
        }

        /// <summary>
        /// Signs in another account of the TV; the answer comes on the main loop: 0, or -1 for an
        /// unknown account or a wrong password (an account with sso.account.&lt;id&gt;.password set
        /// needs it).
        /// </summary>
        public static int RequestAccountSwitch(string accountId, RequestAccountSwitchCallback callback, IntPtr userData, string password)
        {
            var account = Accounts.Find(accountId);
            bool known = account != null && (account.Password == null || account.Password == password);
            if (known)
            {
                Accounts.SignIn(accountId);
            }
            Host.Loop.Post(() => callback?.Invoke(userData, known ? 0 : -1, known ? accountId : ""));
            return 0;
        }

        /// <summary>
        /// Checks the password of the signed-in account (its sso.account.&lt;id&gt;.password): 0 when it
        /// matches, else the account server's code for a wrong password (105, as 100's error messages
        /// read it); -1 when no account is signed in.
        /// </summary>
        public static int RequestVerifyPassword(string password, RequestVerifyPasswordCallback callback, IntPtr userData)
        {
            var account = Accounts.LoginAccount;
            bool ok = account != null && account.Password != null && account.Password == password;
            int result = ok ? 0 : account != null ? 105 : -1;
            Host.Loop.Post(() => callback?.Invoke(userData, result, ok ? "success" : "fail"));
            return 0;
        }

        /// <summary>Get_LoginInfo / Get_AccountsInfo: the signed-in account or all of them.</summary>
        public static string GetAccountInfo(string command)
        {
            string name = Command(command, out _);
            IEnumerable<Accounts.Account> list = name == "Get_LoginInfo"
                ? (Accounts.LoginAccount != null ? new[] { Accounts.LoginAccount } : Array.Empty<Accounts.Account>())
                : name == "Get_AccountsInfo" ? Accounts.All : null;
            if (list == null)
            {
                return Answer(-1, null);
            }
            var response = new JsonObject();
            foreach (var account in list)
            {
                response[account.Id] = new JsonObject
                {
                    ["strAccountID"] = account.Id,
                    ["strGuid"] = account.Guid,
                    ["strIconPath"] = account.Icon,
                    ["strUserToken"] = account.UserToken,
                    ["strAccountPin"] = account.Pin,
                    ["strAccountPinCount"] = account.PinCount,
                    ["eAutoLogin"] = account.AutoLogin,
                    ["eLoginMethod"] = account.LoginMethod,
                };
            }
            return Answer(0, response);
        }

        /// <summary>Do_Login, Do_PerformLogout, Do_RemoveAccount, Do_EditProfile, Do_PinCode on the accounts.</summary>
        public static string DoAccountAction(string command)
        {
            string name = Command(command, out JsonNode parameter);
            string id = parameter?["strAccountID"]?.GetValue<string>();
            switch (name)
            {
                case "Do_Login":
                    if (string.IsNullOrEmpty(id))
                    {
                        return Answer(-1, null);
                    }
                    var added = Accounts.Find(id) ?? Accounts.Add(id);
                    added.Icon = Text(parameter, "strIcon") ?? added.Icon;
                    added.AutoLogin = Number(parameter, "eAutoLoginOpt") ?? added.AutoLogin;
                    added.LoginMethod = Number(parameter, "eLoginMethod") ?? added.LoginMethod;
                    Accounts.SignIn(id);
                    return Answer(0, JsonValue.Create(id));
                case "Do_PerformLogout":
                    return Answer(Accounts.SignOut() ? 0 : -1, null);
                case "Do_RemoveAccount":
                    return Answer(Accounts.Remove(id) ? 0 : -1, null);
                case "Do_EditProfile":
                case "Do_PinCode":
                    var account = Accounts.Find(id);
                    if (account == null)
                    {
                        return Answer(-1, null);
                    }
                    account.Icon = Text(parameter, "strIcon") is string icon && icon.Length > 0 ? icon : account.Icon;
                    if (name == "Do_PinCode")
                    {
                        account.Pin = Text(parameter, "strAccountPin") ?? account.Pin;
                        account.PinCount = Text(parameter, "strAccountPinCount") ?? account.PinCount;
                    }
                    return Answer(0, null);
            }
            return Answer(-1, null);
        }

        static string Command(string json, out JsonNode parameter)
        {
            parameter = null;
            try
            {
                var node = JsonNode.Parse(json ?? "");
                parameter = node?["parameter"];
                return node?["command"]?.GetValue<string>();
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static string Text(JsonNode node, string key)
        {
            var value = node?[key];
            return value == null ? null : value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        }

        static int? Number(JsonNode node, string key)
        {
            var value = node?[key];
            return value != null && value.GetValueKind() == JsonValueKind.Number ? value.GetValue<int>() : (int?)null;
        }

        static string Answer(int result, JsonNode response)
        {
            var answer = new JsonObject { ["result"] = result };
            if (response != null)
            {
                answer["response"] = response;
            }
            return answer.ToJsonString();
        }

        /// <summary>The accounts on the TV and which one is signed in.</summary>
        static class Accounts
        {
            internal class Account
            {
                public string Id;
                public string Guid;
                public string Icon;
                public string UserToken;
                public string Password;
                public string Pin;
                public string PinCount;
                public int AutoLogin;
                public int LoginMethod;
            }

            static readonly object sync = new object();
            static List<Account> all;
            static string loginId;
            static bool loggedIn;

            static void Load()
            {
                if (all != null)
                {
                    return;
                }
                all = new List<Account>();
                foreach (string id in (Host.Setting("sso.accounts") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    string prefix = "sso.account." + id + ".";
                    all.Add(new Account
                    {
                        Id = id,
                        Guid = Host.Setting(prefix + "guid", ""),
                        Icon = Host.Setting(prefix + "icon", "0"),
                        UserToken = Host.Setting(prefix + "usertoken", ""),
                        Password = Host.Setting(prefix + "password"),
                        Pin = Host.Setting(prefix + "pin", ""),
                        PinCount = Host.Setting(prefix + "pincount", "0"),
                    });
                }
                loggedIn = Host.Setting("sso.login", "0") == "1";
                loginId = Host.Setting("sso.loginid") ?? all.FirstOrDefault()?.Id;
            }

            internal static bool LoggedIn
            {
                get
                {
                    lock (sync)
                    {
                        Load();
                        return loggedIn;
                    }
                }
            }

            internal static Account LoginAccount
            {
                get
                {
                    lock (sync)
                    {
                        Load();
                        return loggedIn ? all.FirstOrDefault(a => a.Id == loginId) : null;
                    }
                }
            }

            internal static List<Account> All
            {
                get
                {
                    lock (sync)
                    {
                        Load();
                        return all.ToList();
                    }
                }
            }

            internal static Account Find(string id)
            {
                lock (sync)
                {
                    Load();
                    return all.FirstOrDefault(a => a.Id == id);
                }
            }

            internal static Account Add(string id)
            {
                lock (sync)
                {
                    Load();
                    var account = new Account { Id = id, Guid = "", Icon = "0", UserToken = "", Pin = "", PinCount = "0" };
                    all.Add(account);
                    return account;
                }
            }

            internal static bool Remove(string id)
            {
                lock (sync)
                {
                    Load();
                    if (all.RemoveAll(a => a.Id == id) == 0)
                    {
                        return false;
                    }
                    if (loginId == id)
                    {
                        loggedIn = false;
                    }
                    return true;
                }
            }

            internal static void SignIn(string id)
            {
                string icon;
                lock (sync)
                {
                    Load();
                    loginId = id;
                    loggedIn = true;
                    icon = all.FirstOrDefault(a => a.Id == id)?.Icon ?? "";
                }
                Host.Print("sso", "login " + id);
                Notify(LoginState.LoginSucceed, id, icon);
            }

            internal static bool SignOut()
            {
                string id;
                lock (sync)
                {
                    Load();
                    if (!loggedIn)
                    {
                        return false;
                    }
                    loggedIn = false;
                    id = loginId;
                }
                Host.Print("sso", "logout " + id);
                Notify(LoginState.Logout, id, "");
                return true;
            }

            static void Notify(LoginState state, string id, string icon)
            {
                var callback = loginStateCallback;
                var userData = loginStateUserData;
                if (callback != null)
                {
                    Host.Loop.Post(() => callback(userData, 0, state, id, icon));
                }
            }
        }
    }
}
