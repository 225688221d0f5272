/*
 * Keeps the menu language as a cached string on a singleton. The constructor seeds it from the
 * config adapter, UpdateMenuLanguage overwrites it from a vconf key, and MenuLanguage returns it.
 * The getter reloads from config only when the cached value is null or empty. It does that under a
 * lock with a 5-second wait, and if the lock is not acquired it returns the current cached value
 * as it is.
 */
using System;
using System.Text;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class MenuLanguageUtil : Singleton<MenuLanguageUtil>
    {
        private string menuLanguage = "";
        private object autolock = new object();

        private MenuLanguageUtil()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out menuLanguage);
            FSLogger.ErrorC("Menu Language : %s1", menuLanguage);
        }

        ~MenuLanguageUtil()
        {
        }

        /// <summary>
        /// Update the Menu language.
        /// </summary>
        public void UpdateMenuLanguage()
        {
            menuLanguage = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
            FSLogger.DebugC(menuLanguage);
        }

        public string MenuLanguage()
        {
            bool TakeLock = false;
            string ret = null;
            try
            {
                // The reload-and-read is wrapped in a closure so it runs only once the lock is
                // held, with ret capturing the result.
                Action func = () =>
                {
                    if (string.IsNullOrEmpty(menuLanguage))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MenuLanguage, out menuLanguage);
                        FSLogger.ErrorC("Menu Language : %s1", menuLanguage);
                    }
                    ret = menuLanguage;
                };

                // TryEnter sets TakeLock to true only when the lock was acquired, so the finally
                // block exits only a lock this call holds.
                global::System.Threading.Monitor.TryEnter(autolock, TimeSpan.FromMilliseconds(5000), ref TakeLock);
                if (TakeLock == true)
                {
                    func();
                }
                else
                {
                    // On timeout no reload happens, so the returned value may still be empty.
                    FSLogger.ErrorC("Cannot TryEnter!!! Use Previous Value");
                    ret = menuLanguage;
                }
            }
            finally
            {
                if (TakeLock == true)
                {
                    Monitor.Exit(autolock);
                }
            }
            return ret;
        }
    }
}
