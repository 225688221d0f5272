// Stand-in for the TV's Hybridcast programme API: the programme on air on a service, whose title
// comes from the setting hybridcast.program.<serviceId>.title (none when unset), its start (UTC
// seconds) and duration (seconds) from hybridcast.program.<serviceId>.start / .duration (0).
using StubHost;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public interface IHCProgram
    {
        string Title();

        ulong StartTime();

        int Duration();
    }

    public class HCProgramAPI
    {
        class Program : IHCProgram
        {
            readonly string title;
            readonly ulong start;
            readonly int duration;

            public Program(string title, ulong start = 0, int duration = 0)
            {
                this.title = title;
                this.start = start;
                this.duration = duration;
            }

            public string Title() => title;

            public ulong StartTime() => start;

            public int Duration() => duration;
        }

        /// <summary>True with the programme on air on the service; false with an empty one when none is known.</summary>
        public (bool, IHCProgram) GetPresentProgram(ulong serviceId)
        {
            string title = Host.Setting("hybridcast.program." + serviceId + ".title", "");
            ulong.TryParse(Host.Setting("hybridcast.program." + serviceId + ".start", "0"), out ulong start);
            int.TryParse(Host.Setting("hybridcast.program." + serviceId + ".duration", "0"), out int duration);
            return (title.Length > 0, new Program(title, start, duration));
        }
    }
}
