// Stand-in for the TV's backup-and-restore service (Tizen.TV.Service.Bnr): a client registers
// under an id, backs up a JSON text (printed `bnr: backup <id> <json>`, kept for the run) and
// finishes.
using System.Collections.Generic;
using StubHost;

namespace Tizen.TV.Service.Bnr
{
    public static class Bnr
    {
        public enum ErrorCode
        {
            ERROR_NONE = 0,
            ERROR_INVALID_PARAMETER = -1,
        }

        private static readonly Dictionary<string, string> clients = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> backups = new Dictionary<string, string>();

        public static ErrorCode Initialize(string id, string name)
        {
            lock (clients)
            {
                clients[id] = name;
            }
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode Backup(string id, string data, object callback)
        {
            lock (clients)
            {
                if (!clients.ContainsKey(id))
                {
                    return ErrorCode.ERROR_INVALID_PARAMETER;
                }
                backups[id] = data;
            }
            Host.Print("bnr", "backup " + id + " " + data);
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode Finalize(string id)
        {
            lock (clients)
            {
                clients.Remove(id);
            }
            return ErrorCode.ERROR_NONE;
        }
    }
}
