// Stand-in for the TV's Hybridcast programme API: the programme on air on a service, whose title
// comes from the setting hybridcast.program.<serviceId>.title (none when unset).
using StubHost;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public interface IHCProgram
    {
        string Title();
    }

    public class HCProgramAPI
    {
        class Program : IHCProgram
        {
            readonly string title;

            public Program(string title)
            {
                this.title = title;
            }

            public string Title() => title;
        }

        /// <summary>True with the programme on air on the service; false with an empty one when none is known.</summary>
        public (bool, IHCProgram) GetPresentProgram(ulong serviceId)
        {
            string title = Host.Setting("hybridcast.program." + serviceId + ".title", "");
            return (title.Length > 0, new Program(title));
        }
    }
}
