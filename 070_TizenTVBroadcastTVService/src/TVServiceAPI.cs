/*
 * Keeps one lazily created instance that owns a single TVServiceAPIConnection and hands out
 * interface objects built on it. The constructor creates the connection and gives it to
 * SignalSubscriber before any caller can reach the instance. Most factory methods build a new
 * bridge object on each call, bound to the shared connection and, where given, a profile and sub
 * id. CreateServiceUtility and CreateSignalSubscriber return those classes' own shared instances
 * instead. A lock-guarded set records objects added and removed through AddTVSDisposable and
 * RemoveTVSDisposable.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>
    /// Entry point of the TV service client: holds the one connection to the TV service and makes
    /// the interface objects that talk through it. Every interface object registers here while it
    /// lives (see TVSDisposable).
    /// </summary>
    public sealed class TVServiceAPI
    {
        /// <summary>
        /// Every bridge made below gets this same connection, so they all talk to the TV service
        /// through it.
        /// </summary>
        private readonly TVServiceAPIConnection tvsConnection;
        /// <summary>
        /// Being a set, adding the same object twice keeps one entry, and removing an object that
        /// is not there does nothing. HashSet is not safe for concurrent writes, so both methods
        /// lock on it.
        /// </summary>
        private readonly HashSet<object> disposables = new HashSet<object>();

        /// <summary>
        /// The constructor is private, so the static initializer in Nested is the only place that
        /// creates an instance.
        /// </summary>
        private TVServiceAPI()
        {
            tvsConnection = new TVServiceAPIConnection();
            // The connection must exist before SignalSubscriber receives it, which is why it is
            // assigned on the line above.
            SignalSubscriber.InitTVSConnection(tvsConnection);
            Logger.Debug("TVServiceAPI created");
        }

        /// <summary>
        /// The nested class defers creating the single instance until Instance() is first called.
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The runtime runs this static initializer once, on the first access to Nested. If the
            /// constructor throws, the type initialization fails and later calls to Instance throw
            /// as well.
            /// </summary>
            internal static readonly TVServiceAPI instance = new TVServiceAPI();
        }

        public static TVServiceAPI Instance()
        {
            return Nested.instance;
        }

        internal void AddTVSDisposable(object disposable)
        {
            lock (disposables)
            {
                disposables.Add(disposable);
            }
        }

        internal void RemoveTVSDisposable(object disposable)
        {
            lock (disposables)
            {
                disposables.Remove(disposable);
            }
        }

        /// <summary>
        /// No caching: each call returns a new object on the shared connection.
        /// </summary>
        public IService CreateService()
        {
            return new API.Bridges.Service(tvsConnection);
        }

        public IServiceNavigation CreateServiceNavigation(Profile profileId, ushort subId = 0)
        {
            return new ServiceNavigation(tvsConnection, profileId, subId);
        }

        public ISourceControl CreateSourceControl(Profile profileId = Profile.Main, ushort subId = 0)
        {
            return new SourceControl(tvsConnection, profileId, subId);
        }

        public IAVControl CreateAVControl(Profile profileId, ushort subId = 0)
        {
            return new AVControl(tvsConnection, profileId, subId);
        }

        public IVideoControl CreateVideoControl(Profile profileId, ushort subId = 0)
        {
            return new VideoControl(tvsConnection, profileId, subId);
        }

        public IDataControl CreateDataControl(Profile profileId, ushort subId = 0)
        {
            return new DataControl(tvsConnection, profileId, subId);
        }

        public IRatingUtil CreateRatingUtil(Profile profileId, ushort subId = 0)
        {
            return new RatingUtil(tvsConnection, profileId, subId);
        }

        public IReferenceCount CreateReferenceCount(Profile profileId, ushort subId = 0)
        {
            return new ReferenceCount(tvsConnection, profileId, subId);
        }

        public IServiceDataAux CreateServiceDataAux(Profile profileId, ushort subId = 0)
        {
            return new ServiceDataAux(tvsConnection, profileId, subId);
        }

        /// <summary>
        /// The service-name lookups go straight to the native library and use no profile; the
        /// arguments are accepted for the callers that pass one.
        /// </summary>
        public IServiceDataUtility CreateServiceDataUtility(Profile profileId = Profile.Main, ushort subId = 0)
        {
            return new ServiceDataUtility();
        }

        public IServiceGuide CreateServiceGuide()
        {
            return new ServiceGuide(tvsConnection);
        }

        public IServiceOperatorSpecControl CreateServiceOperatorSpecControl()
        {
            return new ServiceOperatorSpecControl(tvsConnection);
        }

        public IUtil CreateUtil()
        {
            return new Util(tvsConnection);
        }

        public IServiceUtility CreateServiceUtility()
        {
            // Unlike the factories above, this returns the shared ServiceUtility instance.
            return ServiceUtility.Instance();
        }

        public ISignalSubscriber CreateSignalSubscriber()
        {
            return SignalSubscriber.Instance();
        }
    }
}
