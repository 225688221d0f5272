/*
 * Holds one process-wide registry of launcher reset listeners. Callers reach it through
 * GetInstance, which runs a privilege check on every call. Listeners are added and removed under a
 * lock on the list. InvokeResetListener copies the list under that lock and then calls each
 * listener's OnReset outside it.
 */
using System.Collections.Generic;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class HandlerManager
    {
        private static readonly HandlerManager instance = new HandlerManager();
        private List<IReset> listReset = new List<IReset>();

        /// <summary>
        /// Get singleton instance of class HandlerManager.
        /// </summary>
        /// <returns>HandlerManager instance</returns>
        public static HandlerManager GetInstance()
        {
            FSPrivilegeUtil.PrivilegeChecker( );
            return instance;
        }
        // <summary>
        // Add launcher reset listener
        // </summary>
        // <param name="listener"></param>
        public void AddResetListener(IReset listener)
        {
            FSLogger.DebugC("AddResetListener");
            lock (listReset)
            {
                // Duplicates are not filtered, so a listener added twice is notified twice; each
                // RemoveResetListener call drops one occurrence.
                listReset.Add(listener);
            }
        }

        // <summary>
        // Remove launcher reset listener
        // </summary>
        // <param name="listener"></param>
        public void RemoveResetListener(IReset listener)
        {
            FSLogger.DebugC("RemoveResetListener");
            lock (listReset)
            {
                listReset.Remove(listener);
            }
        }

        // <summary>
        // Invoke launcher reset listener
        // </summary>
        public void InvokeResetListener(ref List<string> list)
        {
            FSLogger.DebugC("InvokeResetListener");
            List<IReset> reset;
            lock(listReset)
            {
                // Working on a copy lets a listener add or remove listeners from inside OnReset
                // without changing the list being iterated and without waiting on the lock.
                reset = new List<IReset>(listReset); 
            }
            foreach (IReset listener in reset)
            {
                // Every listener receives the same list object, so changes one listener makes to
                // it are seen by the listeners called after it.
                listener.OnReset(list);
            }
        }
        
    }
}
