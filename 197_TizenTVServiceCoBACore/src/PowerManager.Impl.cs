using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// PowerManager class for providing state of power of TV and descriptor about listener for changing in power state.
    /// </summary>
    /// <privlevel>public</privlevel>
    /// <privilege>http://tizen.org/privilege/coba.power</privilege>
    /// <product_product>TV or Related device only.</product_product>
    /// <feature>http://tizen.org/feature/coba.common</feature>
    /// <feature>http://tizen.org/feature/coba.common.full</feature>
    /// <feature>http://tizen.org/feature/coba.common.lite</feature>
    /// <example intro="use power manager and print power state log">
    /// <![CDATA[
    ///using System;
    ///using Tizen.TV.Service.CoBA.Core;
    ///
    ///class ExampleApp
    ///{
    ///    private PowerManager pm = new PowerManager();
    ///    private ExampleApp()
    ///    {
    ///        Listener listener = new Listener();
    ///        pm.SetListener(listener);
    ///    }
    ///
    ///    ~ExampleApp()
    ///    {
    ///        pm.RemoveListener(new Listener());
    ///    }
    ///
    ///    private void SetPowerState()
    ///    {
    ///        pm.SetPowerState(PowerManager.State.On);
    ///    }
    ///
    ///    private PowerManager.State GetPowerState()
    ///    {
    ///        return pm.PowerState();
    ///    }
    ///
    ///    public class Listener : PowerManager.IListener
    ///    {
    ///        public void OnPowerChange(PowerManager.State current, PowerManager.State previous)
    ///        {
    ///            Console.WriteLine("Power State Change : " + current);
    ///        }
    ///    }
    ///}
    ///]]>
    /// </example>
    [global::System.Obsolete("PowerManager is deprecated, please use FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class PowerManager
    {
        /// <summary>The power state of the TV as its peripherals see it: 0 on, 1 off or suspended, 2 hibernating.</summary>
        public enum FSPeripheralPowerState
        {
            On = 0,
            Off = 1,
            Hibernating = 2,
        }

        /// <summary>
        /// Guards stCnt and st across all instances, since constructors and finalizers can run on
        /// different threads.
        /// </summary>
        private static readonly object autolock = new object();
        /// <summary>
        /// One shared implementation backs every PowerManager instance. All instance methods
        /// forward to it, so calling them after the last instance has been finalized would hit
        /// null.
        /// </summary>
        private static PowerManagerST st = null;
        /// <summary>
        /// Counts the live PowerManager instances. The shared st is created when the count goes
        /// from 0 to 1 and dropped when it returns to 0.
        /// </summary>
        private static int stCnt = 0;

        /// <summary>
        /// SetListener of PowerManager is deprecated, please use SetListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// Add the Listener instance that inherit the IListener.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <param name="listener">Instance of the class that implements the IListener interface must be registered.</param>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/coba.power</privilege>
        /// <code>
        /// class PowerEventListener : IListener
        /// {
        ///     public void OnPowerChange(State current, State previous)
        ///     {
        ///     }
        /// }
        /// 
        /// SetListener(new PowerEventListener());
        /// </code>
        /// <example intro="use power manager and print power state log">
        /// <![CDATA[
        /// using System;
        /// using Tizen.TV.Service.CoBA.Core;
        /// 
        /// class ExampleApp
        /// {
        ///     private PowerManager pm = new PowerManager();
        ///     private ExampleApp()
        ///     {
        ///         Listener listener = new Listener();
        ///		    pm.SetListener(listener);
        ///     }
        /// 
        ///     ~ExampleApp()
        ///     {
        ///         pm.RemoveListener(new Listener());
        ///     }
        /// 
        ///     private void SetPowerState()
        ///     {
        ///         pm.SetPowerState(PowerManager.State.On);
        ///     }
        /// 
        ///     private PowerManager.State GetPowerState()
        ///     {
        ///         return pm.PowerState();
        ///     }
        /// 
        ///     public class Listener : PowerManager.IListener
        ///     {
        ///         public void OnPowerChange(PowerManager.State current, PowerManager.State previous)
        ///         {
        ///             Console.WriteLine("Power State Change : " + current);
        ///         }
        ///     }
        /// }
        /// ]]>
        /// </example>
        [global::System.Obsolete("SetListener of PowerManager is deprecated, please use SetListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void SetListener(IListener listener) { st.AddListener(listener); }

        /// <summary>
        /// RemoveListener of PowerManager is deprecated, please use RemoveListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// Remove the Listener which inherit the IListener.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <param name="listener">Instance of the class that implements the IListener interface must be unregistered.</param>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/coba.power</privilege>
        /// <code>
        /// RemoveListener(new PowerEventListener());
        /// </code>
        /// <example intro="use power manager and print power state log">
        /// <![CDATA[
        /// using System;
        /// using Tizen.TV.Service.CoBA.Core;
        /// 
        /// class ExampleApp
        /// {
        ///     private PowerManager pm = new PowerManager();
        ///     private ExampleApp()
        ///     {
        ///         Listener listener = new Listener();
        ///		    pm.SetListener(listener);
        ///     }
        /// 
        ///     ~ExampleApp()
        ///     {
        ///         pm.RemoveListener(new Listener());
        ///     }
        /// 
        ///     private void SetPowerState()
        ///     {
        ///         pm.SetPowerState(PowerManager.State.On);
        ///     }
        /// 
        ///     private PowerManager.State GetPowerState()
        ///     {
        ///         return pm.PowerState();
        ///     }
        /// 
        ///     public class Listener : PowerManager.IListener
        ///     {
        ///         public void OnPowerChange(PowerManager.State current, PowerManager.State previous)
        ///         {
        ///             Console.WriteLine("Power State Change : " + current);
        ///         }
        ///     }
        /// }
        /// ]]>
        /// </example>
        [global::System.Obsolete("RemoveListener of PowerManager is deprecated, please use RemoveListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void RemoveListener(IListener listener) { st.RemoveListener(listener); }

        /// <summary>
        /// SetPowerState of PowerManager is deprecated, please use SetPowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// Set power state to TV.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <param name="state">The state of power want to set.</param>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/coba.power</privilege>
        /// <code>
        /// SetPowerState(PowerManager.State.On);
        /// </code>
        /// <example intro="use power manager and print power state log">
        /// <![CDATA[
        /// using System;
        /// using Tizen.TV.Service.CoBA.Core;
        /// 
        /// class ExampleApp
        /// {
        ///     private PowerManager pm = new PowerManager();
        ///     private ExampleApp()
        ///     {
        ///         Listener listener = new Listener();
        ///		    pm.SetListener(listener);
        ///     }
        /// 
        ///     ~ExampleApp()
        ///     {
        ///         pm.RemoveListener(new Listener());
        ///     }
        /// 
        ///     private void SetPowerState()
        ///     {
        ///         pm.SetPowerState(PowerManager.State.On);
        ///     }
        /// 
        ///     private PowerManager.State GetPowerState()
        ///     {
        ///         return pm.PowerState();
        ///     }
        /// 
        ///     public class Listener : PowerManager.IListener
        ///     {
        ///         public void OnPowerChange(PowerManager.State current, PowerManager.State previous)
        ///         {
        ///             Console.WriteLine("Power State Change : " + current);
        ///         }
        ///     }
        /// }
        /// ]]>
        /// </example>
        [global::System.Obsolete("SetPowerState of PowerManager is deprecated, please use SetPowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void SetPowerState(State state) { st.SetPowerState(state); }

        /// <summary>
        /// PowerState of PowerManager is deprecated, please use PowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// Get power state of TV.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <returns>Power state.</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>http://tizen.org/privilege/coba.power</privilege>
        /// <code>
        /// PowerState();
        /// </code>
        /// <example intro="use power manager and print power state log">
        /// <![CDATA[
        /// using System;
        /// using Tizen.TV.Service.CoBA.Core;
        /// 
        /// class ExampleApp
        /// {
        ///     private PowerManager pm = new PowerManager();
        ///     private ExampleApp()
        ///     {
        ///         Listener listener = new Listener();
        ///		    pm.SetListener(listener);
        ///     }
        /// 
        ///     ~ExampleApp()
        ///     {
        ///         pm.RemoveListener(new Listener());
        ///     }
        /// 
        ///     private void SetPowerState()
        ///     {
        ///         pm.SetPowerState(PowerManager.State.On);
        ///     }
        /// 
        ///     private PowerManager.State GetPowerState()
        ///     {
        ///         return pm.PowerState();
        ///     }
        /// 
        ///     public class Listener : PowerManager.IListener
        ///     {
        ///         public void OnPowerChange(PowerManager.State current, PowerManager.State previous)
        ///         {
        ///             Console.WriteLine("Power State Change : " + current);
        ///         }
        ///     }
        /// }
        /// ]]>
        /// </example>
        [global::System.Obsolete("PowerState of PowerManager is deprecated, please use PowerState of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public State PowerState() { return st.PowerState(); }

        /// <summary>
        /// PowerManager is deprecated, please use FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [global::System.Obsolete("PowerManager is deprecated, please use FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public PowerManager()
        {
            // The privilege check and creation run only for the first instance. Later instances
            // reuse st without checking again.
            lock (autolock)
            {
                if (stCnt == 0)
                {
                    try
                    {
                        // Runs before the shared object is created, so if this check throws, st stays
                        // unset and stCnt does not change.
                        FSPrivilegeUtil.PrivilegeChecker();
                        st = new PowerManagerST();
                    }
                    catch
                    {
                        global::System.GC.SuppressFinalize(this);
                        throw;
                    }
                }
                stCnt++;
            }
        }

        /// <summary>
        /// ~PowerManager
        /// </summary>
        ~PowerManager()
        {
            lock (autolock)
            {
                // Each finalizer undoes one increment. Once the count reaches zero, st is
                // released, and the next constructor builds a new one.
                stCnt--;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        /// <summary>
        /// PowerManagerST class for implement with FSPowerManager
        /// </summary>
        #region internal class PowerManagerST
        protected internal class PowerManagerST : FSPowerManager.IListener
        {
            private FSPowerManager pm = new FSPowerManager();
            private List<IListener> listListener = new List<IListener>();

            public PowerManagerST()
            {
                // Registering in the constructor means events start flowing as soon as the shared
                // instance exists.
                pm.SetListener(this);
            }

            /// <summary>
            /// Unregisters from FSPowerManager so it stops receiving events, then drops the
            /// registered IListener objects.
            /// </summary>
            ~PowerManagerST()
            {
                pm.RemoveListener(this);
                lock (listListener)
                {
                    listListener.Clear();
                }
            }

            /// <summary>
            /// The state values are cast by number, so the On/Standby/Off order of the State enum
            /// must match FSPowerManager.State.
            /// </summary>
            public void SetPowerState(State s) { pm.SetPowerState((FSPowerManager.State)s); }
            public State PowerState() { return (State)pm.PowerState(); }

            public void AddListener(IListener listener)
            {
                FSLogger.DebugC("AddListener");
                lock (listListener)
                {
                    // Duplicates are not checked, so adding the same listener twice means it gets
                    // every event twice.
                    listListener.Add(listener);
                }
            }
            public void RemoveListener(IListener listener)
            {
                FSLogger.DebugC("RemoveListener");
                lock (listListener)
                {
                    // List.Remove matches by Equals. Passing a new instance, as in the example
                    // above, removes nothing unless that type overrides Equals.
                    listListener.Remove(listener);
                }
            }

            /// <summary>
            /// Callbacks are run on a copy of the list taken under the lock. That way a listener
            /// can add or remove listeners without changing the list being looped over, and slow
            /// callbacks do not hold the lock.
            /// </summary>
            public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
            {
                List<IListener> tmpList = null;
                lock (listListener)
                {
                    tmpList = new List<IListener>(listListener);
                }

                if (tmpList != null)
                {
                    foreach (var listener in tmpList)
                    {
                        FSLogger.ErrorC("listener:BEGIN:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, listener.GetType().Name);
                        // Listeners are called in registration order. An exception thrown by one
                        // propagates and the remaining listeners are not called.
                        listener.OnPowerChange((State)current, (State)previous);
                        FSLogger.ErrorC("listener:END:%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, listener.GetType().Name);
                    }
                }
            }
        }
        #endregion internal class PowerManagerST

        /// <summary>
        /// IListener of PowerManager is deprecated, please use IListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.
        /// Polling is prohibited as a principle. IListener is necessary for detection of information change.
        /// Listen target is PowerManager.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [global::System.Obsolete("IListener of PowerManager is deprecated, please use IListener of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public interface IListener
        {
            /// <summary>
            /// Listening Method for detection of Power state.
            /// Notify change of power state.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            /// <param name="current">Current state of power to know.</param>
            /// <param name="previous">Previous state of power.</param>
            void OnPowerChange(State current, State previous);
        }

        #region State
        /// <summary>
        /// Enumeration for the Power State.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        [global::System.Obsolete("State of PowerManager is deprecated, please use State of FSPowerManager(Tizen.TV.Service.CoBA.Common) instead.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public enum State
        {
            /// <summary>
            /// TV is in on state.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            On,
            /// <summary>
            /// TV is in standby state.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Standby,

            /// <summary>
            /// TV is in off state.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            Off
        }
        #endregion enum State
    }
}
