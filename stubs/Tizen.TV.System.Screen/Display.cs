// Stand-in for the TV's display service (Tizen.TV.System.Screen.Display): a display by id and its
// power state, read from the setting display.state (on | off; default on).
using StubHost;

namespace Tizen.TV.System.Screen
{
    public interface IDisplay
    {
        public enum State
        {
            OFF,
            ON,
        }

        State GetState();
    }
}

namespace Tizen.TV.System.Screen.Display
{
    public enum DisplayId
    {
        MAIN,
        SUB,
    }

    public class Factory
    {
        public static Factory Instance { get; } = new Factory();

        public IDisplay Create(DisplayId id) => new SettingDisplay();

        class SettingDisplay : IDisplay
        {
            public IDisplay.State GetState() => Host.Setting("display.state", "on") == "off" ? IDisplay.State.OFF : IDisplay.State.ON;
        }
    }
}
