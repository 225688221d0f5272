// Stand-in for the signage (EP) product's source service (Tizen.TV.System.Source.SourceAPI): the
// sources the device has and the current one come from the run's settings,
//   epsource.existing=<type>,<type>,...   epsource.current=<type>   (the service's type numbers)
// per profile (0 main, 1 PIP, 2 background; the current source is kept for each). SetSource prints
// `source: set <type> profile <profile>` and makes it the profile's current one. Results: 0 success,
// -1 failure (a source the device has not, a profile without a current source).
using System;
using System.Collections.Generic;
using System.Linq;
using StubHost;

namespace Tizen.TV.System.Source
{
    public static class SourceAPI
    {
        static readonly Dictionary<int, int> current = new Dictionary<int, int>();

        static IEnumerable<int> Existing()
        {
            return (Host.Setting("epsource.existing") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(t => int.TryParse(t, out int n) ? n : int.MinValue);
        }

        public static int CheckSourceExisted(int source)
        {
            return Existing().Contains(source) ? 0 : -1;
        }

        public static int SetSource(int source, int profile)
        {
            if (CheckSourceExisted(source) != 0)
            {
                return -1;
            }
            lock (current)
            {
                current[profile] = source;
            }
            Host.Print("source", "set " + source + " profile " + profile);
            return 0;
        }

        public static int GetSource(ref int source, int profile)
        {
            lock (current)
            {
                if (current.TryGetValue(profile, out int kept))
                {
                    source = kept;
                    return 0;
                }
            }
            if (profile == 0 && int.TryParse(Host.Setting("epsource.current"), out int main))
            {
                source = main;
                return 0;
            }
            return -1;
        }
    }
}
