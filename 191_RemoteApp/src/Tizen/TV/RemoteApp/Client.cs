using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Tizen.TV.RemoteApp
{
    /// <summary>
    /// This class is representation of a RemoteApp Client
    /// </summary>
    public sealed class Client : IDisposable
    {
        /// <summary>
        /// Delegate for a found host profile.
        /// </summary>
        public delegate void OnFound(in Profile profile);

        /// <summary>
        /// Delegate for type of incomplete connection.
        /// </summary>
        public delegate void OnIncompletedConnection(IncompletedConnectionReason reason);

        /// <summary>
        /// Delegate for type of online presence changed.
        /// </summary>
        public delegate void OnHostOnlinePresenceChanged(int id, HostOnlinePresenceStatus status);

        private const string LOGTAG = "REMOTEAPP_CS_API";
        private IntPtr remoteapp = IntPtr.Zero;
        private bool disposed = false;
        private bool broadcast = false;

        /// <summary>
        /// Read only by the Broadcast setter, so it must be set before broadcasting starts;
        /// changing it while broadcasting has no effect until broadcasting is started again.
        /// </summary>
        public bool CheckOnline { private get; set; } = false;

        /// <summary>
        /// These fields hold the delegates passed to native code; keeping them referenced stops the
        /// garbage collector from collecting a callback the library may still call.
        /// </summary>
        private Interop.RemoteAppClient.OnFound found = null;
        private Interop.RemoteAppClient.OnIncompletedConnection incompletedConnection = null;
        private Interop.RemoteAppClient.OnHostOnlinePresenceChanged hostOnlinePresenceChanged = null;

        /// <summary>
        /// Client.
        /// <para>
        /// The Client() constructor creates a new RemoteApp object.
        /// </para>
        /// <para>Use the remoteapp object to host RemoteApp sessions and to query on the status of existing ones.</para>
        /// </summary>
        public Client()
        {
            Log.Info(LOGTAG, "Client.");

            Interop.RemoteAppClient.ErrorCode error;

            try
            {
                // A missing native library shows up here as DllNotFoundException on the first
                // P/Invoke call, so it is translated to PlatformNotSupportedException.
                remoteapp = Interop.RemoteAppClient.Create();
            }
            catch (global::System.DllNotFoundException e)
            {
                Log.Error(LOGTAG, e.Message);
                throw new PlatformNotSupportedException("This platform is not supported.", e);
            }

            // A zero handle means creation failed; nothing has been allocated, so there is nothing
            // to release before throwing.
            if (IntPtr.Zero == remoteapp)
            {
                throw new Exception("RemoteAppClient.Create(): SessionRemoteApp.Zero == remoteapp");
            }

            // If Init or any callback registration below fails, the constructor throws and the
            // handle is released only by the finalizer, because no object exists for Dispose to be
            // called on.
            error = Interop.RemoteAppClient.Init(remoteapp);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                throw new Exception("RemoteAppClient.Init(): " + error);

            found = new Interop.RemoteAppClient.OnFound((id, profile, data) =>
            {
                // The profile pointer is only read here, during the callback; Profile copies the
                // id and name so the event handler never touches native memory.
                Profile _profile = new Profile(profile);
                Log.Info(LOGTAG, String.Format("Profile found: {0}, {1}", _profile.Id, _profile.PCName));
                Found?.Invoke(_profile);
            });

            error = Interop.RemoteAppClient.SetFoundCallback(remoteapp, found, IntPtr.Zero);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
            {
                throw new Exception("RemoteAppClient.SetFoundCallback(): " + error);
            }

            incompletedConnection = new Interop.RemoteAppClient.OnIncompletedConnection((reason, data) =>
            {
                // The native value is cast by number, so the public and interop enums must keep
                // the same values.
                IncompletedConnectionReason _reason = (IncompletedConnectionReason)reason;
                Log.Info(LOGTAG, "Incompleted connection: " + _reason);
                IncompletedConnection?.Invoke(_reason);
            });

            error = Interop.RemoteAppClient.SetIncompletedConnectionCallback(remoteapp, incompletedConnection, IntPtr.Zero);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
            {
                throw new Exception("RemoteAppClient.SetIncompletedConnectionCallback(): " + error);
            }

            hostOnlinePresenceChanged = new Interop.RemoteAppClient.OnHostOnlinePresenceChanged((id, status, data) =>
            {
                HostOnlinePresenceStatus _status = (HostOnlinePresenceStatus)status;
                Log.Info(LOGTAG, String.Format("Host online presence changed: id = {0}, status = {1}", id, _status));
                HostOnlinePresenceChanged?.Invoke(id, _status);
            });
            error = Interop.RemoteAppClient.SetHostOnlinePresenceChangedCallback(remoteapp, hostOnlinePresenceChanged, IntPtr.Zero);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
            {
                throw new Exception("RemoteAppClient.SetHostOnlinePresenceChangedCallback(): " + error);
            }
        }

        /// <summary>
        /// ~Client.
        /// <para>A destructor of the Client class</para>
        /// </summary>
        ~Client()
        {
            Log.Info(LOGTAG, "~Client.");
            // The native handle is deinitialized and released here; callback unregistration is
            // skipped on the finalizer path.
            dispose(disposing: false);
        }

        /// <summary>
        /// Dispose
        /// <para>
        /// This interface gives a chance to the user to assign an execution time of destructors and the Clean Up of the Client.
        /// Client.Dispose() can dispose system resources at any time, user does not need to wait for Garbage Collection.
        /// </para>
        /// </summary>
        public void Dispose()
        {
            Log.Info(LOGTAG, "Dispose.");
            dispose(true);
            // Once disposed, the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// History
        /// <para>Returns the list of managed ids.</para>
        /// </summary>
        public ReadOnlyCollection<Profile> History
        {
            get
            {
                Log.Info(LOGTAG, "History.");

                int error;
                IntPtr profiles;

                // A negative result is an error code; zero or positive is taken as success.
                error = Interop.RemoteAppClient.ReadProfiles(remoteapp, out profiles);

                if (0 > error)
                {
                    var _error = (Interop.RemoteAppClient.ErrorCode)error;
                    if (Interop.RemoteAppClient.ErrorCode.SUCCESS != _error)
                        throw new Exception("RemoteAppClient.ReadProfiles(): " + _error);
                }

                List<Profile> results = new List<Profile>();
                // The result is a null-terminated array of profile pointers, read one pointer-size
                // step at a time. For example, on a 64-bit process the second entry is at offset
                // 8.
                if (IntPtr.Zero != profiles)
                {
                    IntPtr profile = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(profiles);
                    int offset = 0;
                    while (IntPtr.Zero != profile)
                    {
                        results.Add(new Profile(profile));
                        offset += IntPtr.Size;
                        profile = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(profiles, offset);
                    }
                    // Freed only after every Profile has copied its data, because the pointers in
                    // the array are not valid after this.
                    Interop.RemoteAppClient.FreeProfiles(out profiles);
                }
                return results.AsReadOnly();
            }
        }

        /// <summary>
        /// Broadcast
        /// <para>Sets the current broadcast state.</para>
        /// </summary>
        public bool Broadcast
        {
            get
            {
                return broadcast;
            }
            set
            {
                // The field is set before the native call, so if StartBroadcast fails and throws,
                // Broadcast still reads true.
                broadcast = value;
                if (broadcast)
                {
                    // CheckOnline is passed at start time, which is why it must be set first.
                    Interop.RemoteAppClient.ErrorCode error = Interop.RemoteAppClient.StartBroadcast(remoteapp, CheckOnline);
                    if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                    {
                        throw new Exception("RemoteAppClient.StartBroadcast(): " + error);
                    }
                }
                else
                {
                    // The StopBroadcast result is ignored, so stopping never throws; this matters
                    // when Dispose calls it.
                    Interop.RemoteAppClient.StopBroadcast(remoteapp);
                }
            }
        }

        /// <summary>
        /// RemoveProfileFromHistory
        /// <para>Removes registered host.</para>
        /// <para>This function removes registered host from API's internal list.</para>
        /// </summary>
        /// <param name="id">Profile identifier</param>
        public void RemoveProfileFromHistory(int id)
        {
            Log.Info(LOGTAG, "RemoveProfile.");
            Interop.RemoteAppClient.ErrorCode error = Interop.RemoteAppClient.RemoveProfile(remoteapp, id);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                throw new Exception("RemoteAppClient.RemoveProfile(): " + error);

        }

        /// <summary>
        /// StartBroadcast
        /// <para>Sends packages to discover RemoteApp Hosts.</para>
        /// <para>You must call StartBroadcast() to start discovering RemoteApp hosts.</para>
        /// </summary>
        public void StartBroadcast()
        {
            Log.Info(LOGTAG, "StartBroadcast.");
            Broadcast = true;
        }

        /// <summary>
        /// StopBroadcast
        /// <para>Cancels the discovery of RemoteApp Hosts.</para>
        /// <para>You can stop discovering mirroring host which are using StopBroadcast().</para>
        /// </summary>
        public void StopBroadcast()
        {
            Log.Info(LOGTAG, "StopBroadcast.");
            Broadcast = false;
        }

        /// <summary>
        /// Connect
        /// <para>Initiates connection to a discovered host.</para>
        /// <para>Use connect to initiate a connection with one of the discovered hosts.</para>
        /// </summary>
        /// <param name="id">identificator of host's profile.</param>
        public void Connect(int id)
        {
            Log.Info(LOGTAG, "Connect.");
            Interop.RemoteAppClient.ErrorCode error = Interop.RemoteAppClient.Connect(remoteapp, id);
            if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                throw new Exception("RemoteAppClient.Connect(): " + error);
        }

        /// <summary>
        /// Occurs when the remote control point finds some remoteapp hosts.
        /// <para> If you set RemoteAppClient.Broadcast, this signal is emitted when user device finds some remoteapp hosts.</para>
        /// </summary>
        public event OnFound Found;

        /// <summary>
        /// Occurs when a connection failed.
        /// <para> If connection failed when you called Connect(), you receive IncompletedConnection signal.</para>
        /// <para> There are two failed reasons follows.</para>
        /// </summary>
        public event OnIncompletedConnection IncompletedConnection;

        /// <summary>
        /// Occurs when the presence of Host online is changed.
        /// </summary>
        public event OnHostOnlinePresenceChanged HostOnlinePresenceChanged;

        /// <summary>
        /// Releases the client's resources.
        /// </summary>
        /// <param name="disposing">If true clients's resorces are disposed.</param>
        private void dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Broadcasting is stopped before the callbacks are cleared, so no discovery
                    // events arrive while they are being removed.
                    Broadcast = false;

                    // The callbacks are unregistered before Deinit and Release so native code
                    // cannot call delegates that are about to be dropped. If any of these throws,
                    // disposed stays false and the handle is kept.
                    Interop.RemoteAppClient.ErrorCode error = Interop.RemoteAppClient.SetHostOnlinePresenceChangedCallback(remoteapp, null, IntPtr.Zero);
                    if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                    {
                        throw new Exception("RemoteAppClient.SetHostOnlinePresenceChangedCallback(): " + error);
                    }

                    error = Interop.RemoteAppClient.SetIncompletedConnectionCallback(remoteapp, null, IntPtr.Zero);
                    if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                    {
                        throw new Exception("RemoteAppClient.SetIncompletedConnectionCallback(): " + error);
                    }

                    error = Interop.RemoteAppClient.SetFoundCallback(remoteapp, null, IntPtr.Zero);
                    if (Interop.RemoteAppClient.ErrorCode.SUCCESS != error)
                    {
                        throw new Exception("RemoteAppClient.SetFoundCallback(): " + error);
                    }

                }

                if (IntPtr.Zero != remoteapp)
                {
                    Interop.RemoteAppClient.Deinit(remoteapp);

                    Interop.RemoteAppClient.Release(remoteapp);
                }

                hostOnlinePresenceChanged = null;
                incompletedConnection = null;
                found = null;
                // Any later call passes a zero handle to the native library; no call checks for
                // disposal first.
                remoteapp = IntPtr.Zero;
                disposed = true;
            }
        }
    }
}
