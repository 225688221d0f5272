/*
 * Exposes static play-mode entry points for last schedule, direct, internal, local, network and
 * USB play. Each one only writes an info log line under LogTag and returns. No method reads its
 * argument, so StartDirectPlay leaves the caller's list reference unchanged. No call order or
 * shared state is involved.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    /*
    * MIAgent Interface API for CSAPI.
    */
    public class MIAGENTINTERFACE
    {
        public MIAGENTINTERFACE()
        {
        }

        /// <summary>
        /// Even an empty finalizer makes the runtime queue each instance for finalization before
        /// its memory is reclaimed.
        /// </summary>
        ~MIAGENTINTERFACE()
        {
        }

        /// <summary>
        /// The field is public and not readonly, so assigning it changes the tag for every later
        /// log call in this class.
        /// </summary>
        public static string LogTag = "mi-agent-interface-cs";

        /*
         * Last Schedule Play
         */
        public static void PlayLastMode(int nMode)
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }

        /*
         * Content Direct Play
         */
        public static void StartDirectPlay(ref List<FileContent> listFileContent)
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }

        /*
         * Internal Play
         */
        public static void StartInternalPlay()
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }

        /*
         * Local Play
         */
        public static void StartLocalPlay(eLocalModePath eMode)
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }

        /*
         * Network Play
         */
        public static void StartNetworkPlay()
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }

        /*
         * USB Play
         */
        public static void StartUSBPlay()
        {
            Tizen.Log.Info(LogTag, "Not Supported API");
        }
    }
}
