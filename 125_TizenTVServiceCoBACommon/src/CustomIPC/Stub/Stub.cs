/*
 * Hosts an RPC port and keeps one ServiceBase object per connected client instance, created from
 * the type given to Listen. Connection events create or terminate those services. Each received
 * parcel starts with a method ID, which selects listener registration or unregistration, a
 * synchronous call with a reply parcel, or a fire-and-forget call run inline or on a worker
 * thread. The listen flag, guarded by autolock, lets Listen bind the port at most once until
 * termination resets the flag. After Dispose the service list is null, and every event handler
 * returns early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.Applications.RPCPort;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public sealed class Stub : StubBase, IStub
    {
        #region variable
        private bool disposed = false;
        private Type serviceType;
        /// <summary>
        /// Services are matched to clients by their Instance string; the handlers below find them
        /// with linear scans.
        /// </summary>
        private List<ServiceBase> serviceList = new List<ServiceBase>();
        /// <summary>
        /// Guards only the listen flag, not serviceList.
        /// </summary>
        private readonly Object autolock = new Object();
        private bool listen = false;
        #endregion

        #region override
        /// <summary>
        /// Returns true when the parcel was read and dispatched, and false when no service matches
        /// the instance, the parcel cannot be read, or the method ID is unknown.
        /// </summary>
        protected override bool OnReceivedEvent(string sender, string instance, Port port)
        {
            if (serviceList == null)
            {
                return false;
            }

            ServiceBase service = null;
            // find service using instance id.
            try
            {
                foreach(ServiceBase tmp in serviceList)
                {
                    if (tmp.Instance.Equals(instance))
                    {
                        service = tmp;
                        break;
                    }
                }
                if (service == null)
                {
                    FSLogger.ErrorC("No service");
                    return false;
                }
            } 
            catch(Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            Parcel parcel;
            try
            {
                // Constructing a Parcel from the port reads the pending request. The finally block
                // below disposes it on every path except the threaded case.
                parcel = new Parcel(port);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            int methodID = 0;
            try
            {
                methodID = parcel.ReadInt();
                FSLogger.DebugC("methodID: %s1", ((MethodId)methodID).ToString());
                // at this, parcel contains function Name, function parameter, callback id.
                switch ((MethodId)methodID)
                {
                    case MethodId.RegisterListener:
                        {
                            // The listener is bound to this instance's callback port and holds the
                            // service only weakly, so a stored listener does not keep a
                            // disconnected service alive.
                            IPCListener listener = new IPCListener(this.GetPort(Port.Type.Callback, instance), new WeakReference(service));
                            // Fills delegateId, once and ListenerId from the rest of the parcel;
                            // the method ID was already consumed above.
                            ParcelUtil.ParseParcel(parcel, listener);
                            service.RegisterListener(listener);
                        }
                        break;
                    case MethodId.UnregisterListener:
                        {
                            IPCListener listener = new IPCListener(this.GetPort(Port.Type.Callback, instance), new WeakReference(service));
                            ParcelUtil.ParseParcel(parcel, listener);
                            service.UnregisterListener(listener);
                        }
                        break;
                    case MethodId.SendSync:
                        {
                            string functionID;
                            Tizen.Applications.Bundle inparam;
                            ParcelUtil.ParseParcel(parcel, out functionID, out inparam);

                            FunctionDelegate function;
                            service.GetFunction(functionID, out function);

                            FSLogger.DebugC("functionID : %s1", functionID);

                            Tizen.Applications.Bundle outparam = function(inparam);

                            using (Parcel outResult = new Parcel())
                            {
                                // The reply reuses the call layout with MethodId.Result as its
                                // method ID and the same function ID, so the caller can match it.
                                // A null outparam goes out as the no-parameter marker.
                                ParcelUtil.MakeParcel(outResult, (int)MethodId.Result, functionID, outparam);
                                FSLogger.DebugC("Send Return");
                                outResult.Send(port);
                            }
                        }
                        break;
                    case MethodId.SendAsync:
                        {
                            string functionID;
                            Tizen.Applications.Bundle inparam;
                            ParcelUtil.ParseParcel(parcel, out functionID, out inparam);

                            FSLogger.DebugC("functionID : %s1", functionID);

                            FunctionDelegate function;
                            service.GetFunction(functionID, out function);

                            // send void, ignore outparam
                            function(inparam);
                        }
                        break;
                    case MethodId.SendAsyncByThread:
                        {
                            // Parsing and the function call both happen inside the delegate, which
                            // reads from this same parcel. The parcel therefore stays open here,
                            // and the delegate disposes it itself.
                            FSParallelThread.Task(delegate (object o)
                            {
                                string functionID;
                                Tizen.Applications.Bundle inparam;
                                ParcelUtil.ParseParcel(parcel, out functionID, out inparam);

                                FSLogger.DebugC("SendThreadHandle functionID : %s1", functionID);

                                FunctionDelegate function;
                                service.GetFunction(functionID, out function);

                                function(inparam);
                                
                                parcel.Dispose();

                                return null;
                            }, null, false, 5000
                            );
                        }
                        break;
                    default:
                        // Unknown IDs end up here; the finally block still disposes the parcel.
                        return false; //invalid
                }
                return true;
            } 
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            } 
            finally
            {
                
                // For SendAsyncByThread the worker delegate owns the parcel. If reading the method
                // ID itself failed, methodID is still 0 and the parcel is disposed here.
                if (methodID != (int)MethodId.SendAsyncByThread)
                {
                    parcel.Dispose();
                }
            }
        }

        protected override void OnConnectedEvent(string sender, string instance)
        {
            if (serviceList == null)
            {
                return;
            }
            // The service type needs a public parameterless constructor. The as-cast yields null,
            // handled below, when the created object is not a ServiceBase.
            ServiceBase service = Activator.CreateInstance(serviceType) as ServiceBase;
            if (null == service)
            {
                FSLogger.Exception(new Exception("Fail to create serviceType " + serviceType.ToString()));
                return;
            }

            // Sender and Instance are set before the service is added to the list and before
            // OnConnected, so the service can use them there and OnReceivedEvent can find it by
            // Instance.
            service.Sender = sender;
            service.Instance = instance;
            FSLogger.ErrorC("OnConnectedEvent sender: %s1 instance: %s2", sender, instance);
            serviceList.Add(service);
            service.OnConnected();
        }

        protected override void OnDisconnectedEvent(string sender, string instance)
        {
            FSLogger.ErrorC("");

            if (serviceList == null)
            {
                return;
            }

            // delete Service
            // instance id is unique. use instance id.
            foreach (ServiceBase service in serviceList)
            {
                // Breaking right after Remove is required, because continuing a foreach over a
                // modified List would throw.
                if (service.Instance.Equals(instance))
                {
                    service.OnTerminate();
                    serviceList.Remove(service);
                    break;
                }
            }
        }

        protected override void OnTerminatedEvent()
        {
            FSLogger.ErrorC("");

            if (serviceList == null)
            {
                return;
            }
            // all service disconnected.
            foreach (ServiceBase service in serviceList)
            {
                // Termination calls OnTerminate on each service, but unlike Dispose it does not
                // dispose them.
                service.OnTerminate();
            }
            serviceList.Clear();
            lock (autolock)
            {
                // Resetting the flag lets a later Listen call bind the port again.
                listen = false;
            }
        }
        #endregion

        #region Functions
        public Stub(string portName) : base(portName)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Create Stub, portName: %s1", portName);
        }

        ~Stub()
        {
            FSLogger.DebugC("");
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only once. The finalizer path only marks the object disposed and leaves the
        /// services and the base stub untouched.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.DebugC("");

            if (disposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                serviceType = null;
                // Each service gets OnTerminate followed by Dispose, then the list is dropped;
                // from here on the event handlers find serviceList null and return early.
                foreach (ServiceBase service in serviceList)
                {
                    service.OnTerminate();
                    service.Dispose();
                }
                serviceList.Clear();
                serviceList = null;

                base.Dispose();
            }

            disposed = true;
        }

        public void Listen(Type type)
        {
            FSLogger.DebugC("");
            // is already listning???
            lock (autolock)
            {
                // A quick check before the blocking waits below. It is repeated under the lock
                // just before binding, because another thread may start listening in the meantime.
                if (listen)
                {
                    return;
                }
            }

            try
            {
                if (!(typeof(ServiceBase).IsAssignableFrom(type)))
                {
                    FSLogger.ErrorC("Not Vaild type");
                    throw new ArgumentException("Invalid type");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            while (true)
            {
                // Polls every 100 ms, with no upper bound, until the marker file appears.
                if (!File.Exists("/run/.amd_ready"))
                {
                    Thread.Sleep(100);
                    FSLogger.DebugC("Waiting for amd_ready...");
                    continue;
                }
                else
                {
                    break;
                }
            }
            
            try
            {
                // set service type
                serviceType = type;

                // wait dbus service starteup
                int retry = 3;
                // Allows up to three waits of 10 seconds each, and any return value other than 1
                // counts as not ready. If all three fail, the loop ends with listen still false
                // and the exception only logged.
                while (retry > 0)
                {
                    int ret = SysEvent.WaitDbusReady(SysEvent.BusType.SystemBus, 10000); // timeout is 10000ms(10sec)
                    FSLogger.DebugC("ret: %d1, retry: %d2", ret, retry);
                    if (ret != 1)
                    {
                        if (retry == 1)
                        {
                            Exception e = new Exception("Dbus is not ready!!");
                            FSLogger.Exception(e);
                        }
                        retry--;
                        continue;
                    }

                    lock (autolock)
                    {
                        // is already listining???
                        if (listen)
                        {
                            return;
                        }
                        // Binding the port and setting the flag inside one lock keeps IsListening
                        // and concurrent Listen calls consistent with the actual port state.
                        base.Listen();
                        listen = true;
                        break;
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public bool IsListening()
        {
            lock (autolock)
            {
                return listen;
            }
        }

        public IEnumerable<ServiceBase> GetServices()
        {
            // Returns the live list, not a copy, so it reflects later connects and disconnects; it
            // is null after Dispose.
            return serviceList;
        }
        #endregion
    }
}
