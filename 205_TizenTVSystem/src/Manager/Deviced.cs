using System;
using StubHost;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Stand-in for the TV's device daemon (deviced) power interface, beside its types in this
    /// part: the daemon is not here, so the power state comes from the run's settings,
    /// power.state=&lt;PowerState name&gt; (default Normal). A run raises a state change with the
    /// launcher's `message Deviced.StateChanged prev=&lt;PowerState&gt; cur=&lt;PowerState&gt;
    /// prevmode=&lt;AmbientMode&gt; curmode=&lt;AmbientMode&gt;` (missing names: Normal / Off).
    /// </summary>
    public static partial class Deviced
    {
        static EventHandler<PowerStateChangedEventArgs> stateChanged;
        static Tizen.Applications.Messages.MessagePort statePort;

        public static event EventHandler<PowerStateChangedEventArgs> StateChanged
        {
            add
            {
                stateChanged += value;
                if (statePort == null)
                {
                    statePort = new Tizen.Applications.Messages.MessagePort("Deviced.StateChanged", false);
                    statePort.MessageReceived += (s, e) =>
                    {
                        string Item(string key) => e.Message.TryGetItem(key, out string v) ? v : "";
                        var args = new PowerStateChangedEventArgs
                        {
                            PrevState = Enum.TryParse(Item("prev"), true, out PowerState p) ? p : PowerState.Normal,
                            CurState = Enum.TryParse(Item("cur"), true, out PowerState c) ? c : PowerState.Normal,
                            PrevMode = Enum.TryParse(Item("prevmode"), true, out AmbientMode pm) ? pm : AmbientMode.Off,
                            CurMode = Enum.TryParse(Item("curmode"), true, out AmbientMode cm) ? cm : AmbientMode.Off,
                        };
                        stateChanged?.Invoke(null, args);
                    };
                    statePort.Listen();
                }
            }
            remove => stateChanged -= value;
        }

        public static PowerState DevicePowerGetState()
        {
            return Enum.TryParse<PowerState>(Host.Setting("power.state", "Normal"), true, out var state) ? state : PowerState.Normal;
        }
    }
}
