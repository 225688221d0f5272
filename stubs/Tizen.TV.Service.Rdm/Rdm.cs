// Stand-in for the TV's registered-device manager (Tizen.TV.Service.Rdm): the phones and other
// devices the viewer has registered with the TV. The list is the run's setting
// rdm.devices=<JSON array, e.g. [{"Device":{"devname":"Phone","mirroring_Id":"id-1"}}]> (default []).
using StubHost;

namespace Tizen.TV.Service.Rdm
{
    public static class Rdm
    {
        public static bool Initialized { get; private set; }

        public static int Initialize()
        {
            Initialized = true;
            return 0;
        }

        public static int Finalize()
        {
            Initialized = false;
            return 0;
        }

        /// <summary>The registered devices as JSON; result 0.</summary>
        public static void GetList(out string json, out int result)
        {
            json = Host.Setting("rdm.devices", "[]");
            result = 0;
        }
    }
}
