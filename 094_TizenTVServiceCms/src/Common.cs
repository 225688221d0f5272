/*
 * Keeps a single CSPisaIPC, created on the first GetIPCInstance call and returned to every later
 * caller.
 */
namespace Tizen.TV.Service.Cms
{
    public class Common
    {
        private static CSPisaIPC m_IpcInstance = null;

        public static CSPisaIPC GetIPCInstance()
        {
            if (m_IpcInstance == null)
            {
                CSLogger.Info("Instance Created");

                m_IpcInstance = new CSPisaIPC();
            }
            return m_IpcInstance;
        }
    }
}
