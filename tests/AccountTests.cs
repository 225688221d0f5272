/*
 * Drives the account app (100) and the sign-in reminder (088) end to end through Run.Start. Each
 * call takes the part, its launch arguments, its settings and a script of newline-separated steps,
 * and the test then checks the run's output, log and exit code. Tests that talk to the account
 * server start a local HttpListener through Server and pass its address as the curl.server
 * setting, so each path the app requests gets a canned XML answer. The `using var` on each
 * listener stops it when the test ends, after the run has returned.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>The account app (100 with its page modules) and the sign-in reminder (088).</summary>
    public class AccountTests
    {
        /// <summary>
        /// The appid setting each account-app run starts under; NudgeApp plays the same part for
        /// the reminder.
        /// </summary>
        const string AccountApp = "appid=com.quavilor.tv.CSAccount";
        const string NudgeApp = "appid=com.quavilor.tv.AccountNudgeService";

        /// <summary>
        /// The account server: a listener on this machine, reached through the curl.server setting,
        /// answering each path with the answer's body (a fail of code 404 where it gives none).
        /// </summary>
        static HttpListener Server(Func<string, string> answer, out string server)
        {
            // Binding to port 0 lets the system pick a free loopback port, which is read and
            // released so the HttpListener can take that exact prefix.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            server = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var http = new HttpListener();
            http.Prefixes.Add(server);
            http.Start();
            Task.Run(() =>
            {
                // Serves one request at a time on a background task while the listener runs;
                // GetContext blocks until a request arrives.
                while (http.IsListening)
                {
                    var ctx = http.GetContext();
                    // Answers depend on the path alone, so callers match on how the path ends; any
                    // path the callback maps to null gets a failure answer with code 404.
                    string body = answer(ctx.Request.Url.AbsolutePath) ?? "<rsp stat=\"fail\"><err code=\"404\" msg=\"no\"/></rsp>";
                    byte[] b = Encoding.UTF8.GetBytes(body);
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
            return http;
        }

        [Fact]
        public void QrSignInRepliesToTheNudgeAndSignsInWhenTheServerConfirms()
        {
            // The usercode answer gives a 300-second expiry and a 1000 ms polling interval;
            // remotelogin then confirms carol, and that login is what the script waits for.
            using var http = Server(path => path.EndsWith("/usercode") ? "<rsp stat=\"ok\"><expiryinsec>300</expiryinsec><url>http://127.0.0.1/signin</url><qrcode>http://127.0.0.1/qr</qrcode><trxcode>T1</trxcode><usercode>ABCD</usercode><polling_interval_msec>1000</polling_interval_msec></rsp>"
                : path.EndsWith("/remotelogin") ? "<rsp stat=\"ok\"><loginid>carol@example.com</loginid><guid>g-carol</guid><userauth_token>tok</userauth_token></rsp>"
                : null, out string server);

            // Launched with the arguments the reminder sends (page 98, RemoteLoginQR_Signin) and
            // the reminder as caller, with a connected network and an access token so the QR page
            // can request its code; the first dump shows the QR page and the second the state
            // after the sign-in.
            var run = Run.Start("100", new[] { "LAUNCH_TYPE=RemoteLoginQR_Signin", "page=98", "data={\"request_action\":\"signin\",\"mode\":\"0\"}" },
                new[] { AccountApp, "caller=com.quavilor.tv.AccountNudgeService", "network.type=Ethernet", "network.state=Connected", "curl.server=" + server, "db/comss/ssoatoken=atoken-1" },
                "wait 800\ndump\nuntil sso: login carol@example.com\ndump\n");

            Assert.Contains("SSOImageBox \"QrCodeImage\"", run.Out);
            Assert.Contains("reply: Succeeded Result=Complete", run.Out);
            Assert.Contains("sso: login carol@example.com", run.Out);
            Assert.Contains("RootLayout \"Template_RootLayoutSigninDone\"", run.Out);
        }

        /// <summary>The wizard asks for the QR sign-in twice: each confirmed sign-in ends on its completion page.</summary>
        [Fact]
        public void ASecondQrSignInInTheWizardShowsTheCompletionPageAgain()
        {
            using var http = Server(path => path.EndsWith("/usercode") ? "<rsp stat=\"ok\"><expiryinsec>300</expiryinsec><url>http://127.0.0.1/signin</url><qrcode>http://127.0.0.1/qr</qrcode><trxcode>T1</trxcode><usercode>ABCD</usercode><polling_interval_msec>1000</polling_interval_msec></rsp>"
                : path.EndsWith("/remotelogin") ? "<rsp stat=\"ok\"><loginid>carol@example.com</loginid><guid>g-carol</guid><userauth_token>tok</userauth_token></rsp>"
                : null, out string server);
            // One sign-in step, sent over the message port as the wizard sends it: it waits for
            // the login and then 2000 ms for the completion page, and the script sends it twice.
            const string signIn = "message SSO_CSAccount_MessagePort LAUNCH_TYPE=RemoteLoginQR_Signin\nuntil sso: login carol@example.com\nwait 2000\n";

            var run = Run.Start("100", new[] { "RUN_MODE=WizardOOBE" },
                new[] { "appid=com.quavilor.tv.CSAccountOOBE", "app.com.quavilor.tv.CSAccountOOBE.package=com.quavilor.tv.CSAccount", "caller=org.tizen.wizard", "app.org.tizen.wizard.running=1",
                    "network.type=Ethernet", "network.state=Connected", "curl.server=" + server, "db/comss/ssoatoken=atoken-1" },
                "wait 800\n" + signIn + signIn + "dump\n");

            Assert.Contains("RootLayout \"Template_RootLayoutSigninDone\"", run.Out);
            // The only dump, taken after the second sign-in, must no longer show the QR page.
            Assert.DoesNotContain("RootLayout \"Template_RootLayouteRemoteLoginQRPage\"", run.Out);
        }

        [Fact]
        public void WithoutAnAccountTheDefaultModuleOpens()
        {
            // Without an sso.accounts setting no account exists, so the start module with its
            // sign-in button opens.
            var run = Run.Start("100", new string[0], new[] { AccountApp }, "wait 1500\ndump\n");

            Assert.Contains("text=\"TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS\"", run.Out);
            Assert.Contains("text=\"COM_SID_ACCOUNT_CCNOV_SIGN_IN\"", run.Out);
        }

        [Fact]
        public void PickingAnAccountFromTheListSignsItInAfterItsPassword()
        {
            // Two accounts, only alice with a password; Return picks the focused first entry, then
            // p, w, 1 and Return enter pw1.
            var run = Run.Start("100", new string[0],
                new[] { AccountApp, "sso.accounts=alice@example.com,bob@example.com", "sso.account.alice@example.com.password=pw1" },
                "wait 800\ndump\nkey Return\nwait 500\nkey p\nkey w\nkey 1\nkey Return\nuntil sso: login alice@example.com\n");

            // The dump shows alice's entry focused, which is why the first Return picks her.
            Assert.Matches("SSOButtonText \"alice@example.com\" .*\\[focused\\]", run.Out);
            Assert.Contains("SSOButtonText \"bob@example.com\"", run.Out);
            Assert.Contains("sso: login alice@example.com", run.Out);
        }

        [Fact]
        public void MyAccountOpensForTheSignedInAccount()
        {
            var run = Run.Start("100", new[] { "LAUNCH_TYPE=MyAccount", "ACCOUNT_ID=alice@example.com" },
                new[] { AccountApp, "sso.accounts=alice@example.com", "sso.login=1" }, "wait 800\ndump\n");

            Assert.Contains("text=\"COM_TV_SID_MY_ACCOUNT\"", run.Out);
            Assert.Contains("SSOImageTileBottom \"TV_SID_EDIT_PROFILE_KR_MODY\"", run.Out);
        }

        [Fact]
        public void EditProfileExitsWhenTheProfileCannotBeFetched()
        {
            // No account server: the profile request fails, so no page opens and the app ends.
            var run = Run.Start("100", new[] { "LAUNCH_TYPE=EditProfile", "ACCOUNT_ID=alice@example.com" },
                new[] { AccountApp, "sso.accounts=alice@example.com", "sso.login=1" }, "wait 3000\ndump\n");

            // Exit code 0 and no "Window size=" header mean the dump requested after 3000 ms
            // printed no window, because the app had already ended.
            Assert.Equal(0, run.Code);
            Assert.DoesNotContain("Window size=", run.Out);
        }

        [Fact]
        public void ASignOutTheAccountServiceRefusesShowsTheErrorPopup()
        {
            // Three Downs and Return pick an entry, and Left and Return answer the dialog that
            // follows; with sso.login=0 this sign-out fails and the try-again message shows.
            var run = Run.Start("100", new[] { "LAUNCH_TYPE=MyAccount", "ACCOUNT_ID=alice@example.com" },
                new[] { AccountApp, "sso.accounts=alice@example.com", "sso.login=0" },
                "wait 800\nkey Down\nkey Down\nkey Down\nkey Return\nwait 300\nkey Left\nkey Return\nwait 500\ndump\n");

            Assert.Contains("text=\"COM_TV_SID_TRY_AGAIN_LATER\"", run.Out);
        }

        [Fact]
        public void WizardStepsComeByMessagePortAndLaunchSuccessIsSentBack()
        {
            // Runs as the wizard's OOBE app, whose package is the account app, with the wizard as
            // a running caller; the first message opens step 2 of 5, then condition is answered
            // with result 0 and LaunchSuccess is sent back over the wizard's port.
            var run = Run.Start("100", new[] { "RUN_MODE=WizardOOBE" },
                new[] { "appid=com.quavilor.tv.CSAccountOOBE", "app.com.quavilor.tv.CSAccountOOBE.package=com.quavilor.tv.CSAccount", "caller=org.tizen.wizard", "app.org.tizen.wizard.running=1" },
                "wait 800\nmessage SSO_CSAccount_MessagePort LAUNCH_TYPE=MainBenefit Total_Step_Count=5 Current_Step_Num=2\nwait 800\ndump\n" +
                "message SSO_CSAccount_MessagePort LAUNCH_TYPE=condition\nmessage SSO_CSAccount_MessagePort LAUNCH_TYPE=LaunchSuccess\nuntil REPLY_MESSAGE=LaunchSuccess\n");

            Assert.Contains("text=\"TV_SID_ACCOUNT_CBAUG_USE_VARIOUS_APPS\"", run.Out);
            Assert.Contains("message: org.tizen.wizard/CSAccount_SSO_MessagePort REPLY_MESSAGE={\"command\":\"condition\",\"result\":\"0\"}", run.Out);
            Assert.Contains("message: org.tizen.wizard/CSAccount_SSO_MessagePort REPLY_MESSAGE=LaunchSuccess", run.Out);
        }

        [Fact]
        public void SetupSmartHubLaterRepliesAndSetUpOpensTheAccounts()
        {
            // Both runs share these settings: on the setup prompt, Right then Return answers
            // Later, while Return alone sets up and lands on the account list.
            string[] settings = { AccountApp, "sso.accounts=alice@example.com" };
            var later = Run.Start("100", new[] { "LAUNCH_TYPE=SetupSmartHub" }, settings, "wait 800\nkey Right\nkey Return\nuntil reply: Succeeded Result=Later\n");
            var setUp = Run.Start("100", new[] { "LAUNCH_TYPE=SetupSmartHub" }, settings, "wait 800\nkey Return\nwait 800\ndump\n");

            Assert.Contains("reply: Succeeded Result=Later", later.Out);
            Assert.Contains("SSOButtonText \"alice@example.com\"", setUp.Out);
        }

        /// <summary>A signed-in account with a password on a server whose user info says it has one.</summary>
        static string[] Verifying(string server) => new[]
        {
            AccountApp, "caller=com.quavilor.tv.example", "network.type=Ethernet", "network.state=Connected", "curl.server=" + server, "db/comss/ssoatoken=atoken-1",
            "sso.accounts=alice@example.com", "sso.login=1", "sso.account.alice@example.com.password=pw1", "sso.account.alice@example.com.usertoken=tok-a",
        };

        /// <summary>
        /// passwordYN=Y tells the app that the account has a password, which verification then asks
        /// for.
        /// </summary>
        const string UserInfo = "<rsp stat=\"ok\"><userid>alice@example.com</userid><passwordYN>Y</passwordYN></rsp>";

        [Fact]
        public void ACallersPasswordVerificationRepliesCompleteAndPINSetupGoesOnToThePINPage()
        {
            // Only /user/info is answered; every other path gets the 404 failure.
            using var http = Server(path => path.EndsWith("/user/info") ? UserInfo : null, out string server);

            // Both runs wait 2500 ms for the user info before typing pw1: verification replies
            // Complete to its caller, and PIN setup moves on to its page, which the dump captures.
            var verify = Run.Start("100", new[] { "LAUNCH_TYPE=Verification", "ACCOUNT_ID=alice@example.com" }, Verifying(server),
                "wait 2500\nkey p\nkey w\nkey 1\nkey Return\nwait 1500\n");
            var pin = Run.Start("100", new[] { "LAUNCH_TYPE=PinCode", "ACTION=PINSetup" }, Verifying(server),
                "wait 2500\nkey p\nkey w\nkey 1\nkey Return\nwait 1500\ndump\n");

            Assert.Contains("reply: Succeeded Result=Complete", verify.Out);
            Assert.Contains("text=\"TV_SID_ACCOUNT_MIX_CBSEP_SETUP_PIN\"", pin.Out);
        }

        [Fact]
        public void AWrongPasswordOnTheSignInPageShowsItsMessageAndOKClearsThePassword()
        {
            // The terms request fails with code 105, and the sign-in page shows it as an incorrect
            // ID or password.
            using var http = Server(path => path.EndsWith("/user/requesttncmandatory") ? "<rsp stat=\"fail\"><err code=\"105\" msg=\"wrong password\"/></rsp>" : null, out string server);

            // Enters the ID a and the password wrong1, then moves to the sign-in button and
            // presses it; the first dump follows the error, and the second follows pressing its
            // OK.
            var run = Run.Start("100", new[] { "LAUNCH_TYPE=Signin" }, new[] { AccountApp, "network.type=Ethernet", "network.state=Connected", "curl.server=" + server, "db/comss/ssoatoken=atoken-1" },
                "wait 2000\nkey Return\nkey a\nkey Return\nwait 500\nkey w\nkey r\nkey o\nkey n\nkey g\nkey 1\nkey Return\nwait 500\n" +
                "key Down\nkey Left\nkey Left\nkey Return\nwait 2500\ndump\nkey Return\nwait 800\ndump\n");

            // Each dump starts with "Window size=", so the split yields the text before the first
            // dump and then one piece per dump; exactly two dumps must appear, and the whole
            // output is shown if they do not.
            string[] dumps = run.Out.Split("Window size=");
            Assert.True(dumps.Length == 3, run.Out);
            Assert.Contains("text=\"SID_INCORRECT_ID_PW_MSG\"", dumps[1]);
            // wrong1 has six characters, so the masked field shows six dots while the message is
            // up.
            Assert.Contains("text=\"••••••\"", dumps[1]);
            Assert.Matches("SSOInputFieldS \"idEntry\" [^\\n]*\\[focused\\]", dumps[2]);
            // After OK the ID field has the focus and the password field is empty.
            Assert.DoesNotContain("••••••", dumps[2]);
        }

        [Fact]
        public void NudgeShowsTheBenefitsAndLaunchesTheAccountApp()
        {
            // IsHalfOfMaxDuration=true lets the reminder show, and sso.accountui names the app
            // that Return launches.
            var run = Run.Start("088", new[] { "IsHalfOfMaxDuration=true" }, new[] { NudgeApp, "sso.accountui=com.quavilor.tv.CSAccount" }, "dump\nkey Return\nuntil launch: com.quavilor.tv.CSAccount\n");

            // The checkbox line ends right after its screen position, so it carries no trailing
            // mark such as opacity=0.
            Assert.Matches("NudgeCheckBox \"checkbox\" [^\\n]*screen=[0-9,]+\\n", run.Out);
            // The launch carries the same page and launch type the QR sign-in test starts the
            // account app with.
            Assert.Contains("launch: com.quavilor.tv.CSAccount http://tizen.org/appcontrol/operation/default caller=com.quavilor.tv.AccountNudgeService page=98 LAUNCH_TYPE=RemoteLoginQR_Signin", run.Out);
        }

        [Fact]
        public void NudgeClosedWithTheBoxTickedWritesTheState()
        {
            var run = Run.Start("088", new[] { "IsHalfOfMaxDuration=true" }, new[] { NudgeApp },
                // Up to the box over the buttons, tick it (the focus goes to Close), then Close.
                "key Up\nkey Return\nkey Return\nuntil setting: db/login_nudge/state=\n");

            // Ticking the box and then closing writes 2 as the reminder's state.
            Assert.Contains("setting: db/login_nudge/state=2", run.Out);
        }

        [Fact]
        public void NudgeExitsWhenSignedIn()
        {
            // With sso.login=1 the reminder exits with code 0, and the dump holds no reminder
            // layout.
            var run = Run.Start("088", new string[0], new[] { NudgeApp, "sso.login=1" }, "dump\n");

            Assert.Equal(0, run.Code);
            Assert.DoesNotContain("NudgeLayout", run.Out);
        }
    }
}
