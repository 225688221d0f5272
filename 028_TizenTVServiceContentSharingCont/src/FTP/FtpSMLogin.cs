/*
 * Walks the login exchange on the control connection: greeting 220 → USER, 331 → PASS, 230 → SYST,
 * 215 → PWD, 257 → TYPE I. The 200 reply, normally the answer to TYPE I, reports success through
 * data.handler.LogIn, so binary mode is set before the caller hears of success. A 530 reply
 * reports failure, and other codes are only logged.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    internal class FtpSMLogin : FtpStateMachine
    {
        public FtpSMLogin(Data data) : base(data)
        {
        }

        ~FtpSMLogin()
        {
            FSLogger.Info("");
        }

        public override void OnReceive(string message)
        {
            if (GetBuffer(message, out string[] words))
            {
                switch (words[0])
                {
                    case "220":
                        Send("USER " + data.info.user);
                        break;
                    case "331":
                        Send("PASS " + data.info.passwd);
                        break;
                    case "230":
                        Send("SYST");
                        break;
                    case "215":
                        Send("PWD");
                        break;
                    case "530":
                        data.handler.LogIn.Invoke(false);
                        break;
                    case "257":
                        Send("TYPE I");
                        break;
                    case "200":
                        data.handler.LogIn.Invoke(true);
                        break;
                    default:
                        FSLogger.Info("Unknown Code: [" + words[0] + "]");
                        break;
                }
            }
        }
    }
}
