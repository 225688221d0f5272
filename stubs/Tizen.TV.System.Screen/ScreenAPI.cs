// Stand-in for the TV's screen service API (Tizen.TV.System.Screen). Its signals come from the
// screen service; here a run sends them with the launcher's `message` command to the service's
// port: `message ScreenAPI.AmbientappWakeup value=<n>` raises AmbientappWakeupChanged.
using System;
using Tizen.Applications.Messages;

namespace Tizen.TV.System.Screen
{
    public class AmbientappWakeupEventArgs : EventArgs
    {
        public int value;
    }

    public static partial class ScreenAPI
    {
        /// <summary>The port that stands for the screen service's ambient wake-up signal.</summary>
        public const string AmbientappWakeupPort = "ScreenAPI.AmbientappWakeup";

        static EventHandler<AmbientappWakeupEventArgs> ambientappWakeup;
        static MessagePort ambientappWakeupPort;

        public static event EventHandler<AmbientappWakeupEventArgs> AmbientappWakeupChanged
        {
            add
            {
                ambientappWakeup += value;
                if (ambientappWakeupPort == null)
                {
                    ambientappWakeupPort = new MessagePort(AmbientappWakeupPort, false);
                    ambientappWakeupPort.MessageReceived += (s, e) =>
                    {
                        if (!e.Message.TryGetItem("value", out string text))
                        {
                            text = "1";
                        }
                        int.TryParse(text, out int v);
                        ambientappWakeup?.Invoke(null, new AmbientappWakeupEventArgs { value = v });
                    };
                    ambientappWakeupPort.Listen();
                }
            }
            remove
            {
                ambientappWakeup -= value;
            }
        }

        /// <summary>The main video scaler is switched on (printed).</summary>
        public static void ScreenManagerEnableMainScaler() => StubHost.Host.Print("screen", "main scaler on");

        /// <summary>The video planes go back to their usual order (printed).</summary>
        public static void ScreenManagerRestoreVideoPlaneOrder() => StubHost.Host.Print("screen", "restore video plane order");
    }
}
