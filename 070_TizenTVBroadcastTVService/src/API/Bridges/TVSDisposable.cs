using System.Runtime.Serialization;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class TVSDisposable: global::System.IDisposable
    {
        /// <summary>
        /// Zero marks a trace number not yet assigned; the getter treats it as "assign now".
        /// </summary>
        private const long INVALID_TRACE_ID = 0;
        private static readonly object locker = new object();
        private long _traceId;
        public TVSDisposable()
        {
            _traceId = INVALID_TRACE_ID;
            // Every instance registers with the service singleton on construction and stays
            // registered until Dispose removes it.
            TVServiceAPI.Instance().AddTVSDisposable(this);
            Logger.Debug("Create TVSDisposable object");
        }
        internal long traceId
        {
            get
            {
                Logger.Debug("traceId");
                // The number is assigned lazily on first read and then cached, so later reads skip
                // the lock.
                if (_traceId == INVALID_TRACE_ID)
                {
                    lock (locker)
                    {
                        Logger.Debug("Create ObjectIDGenerator");
                        bool firstTime;
                        // A new generator is made for each assignment, so numbers do not come from
                        // one shared sequence.
                        ObjectIDGenerator id = new ObjectIDGenerator();
                        _traceId = id.GetId(this, out firstTime);
                        id = null;
                    }
                }
                return _traceId;
            }
        }

        #region IDisposable Support

        #region Dispose(bool disposing)
        #region Member variables
        /// <summary>
        /// Member variable that flags if Dispose has already been called.
        /// </summary>
        private bool disposedValue = false;
        #endregion
        #region Implementation
        /// <summary>
        /// This function should only be called from this class binding or from an inheriting class.
        /// When disposing is true, the code should Dispose all managed objects held.
        /// </summary>
        /// <param name="disposing">true or false to determine if only the unmanaged resources should be released.</param>
        protected virtual void Dispose(bool disposing)
        {
            Logger.Debug(string.Format("Dispose(%{0})", disposing));
            // The flag makes repeated Dispose calls harmless: the object is unregistered from the
            // service at most once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Release all managed references
                }
                //Release all Unmanaged memory here
                TVServiceAPI.Instance().RemoveTVSDisposable(this);
                Logger.Debug("Destroy TVSDisposable object");
                disposedValue = true;
            }
        }
        #endregion
        #endregion

        #region Implementation of IDisposable interface
        /// <summary>
        /// Dispose method of IDisposable interface.
        /// </summary>
        public virtual void Dispose()
        {
            Logger.Debug("Dispose");
            Dispose(true);
        }
        #endregion

        #endregion
    }
}
