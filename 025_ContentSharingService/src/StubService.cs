/*
 * Bridges IPC calls to a ContentResolver, and resolver events back to the IPC client. The
 * constructor creates the resolver with this object as its callback target, then maps each
 * function name a caller can send to a private handler. Each handler reads a serialized string
 * from the request bundle and deserializes it. It then calls the matching resolver method and
 * returns a new bundle holding the serialized result, or the serialized exception if anything
 * threw. The three event callbacks build a bundle with a message-type tag and hand it to whichever
 * listener was last registered; OnTerminate disposes the resolver.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Log = Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.ContentSharing;
using Tizen.TV.Service.ContentSharing.Resolver;

namespace ContentSharingService
{
    public class StubService : ServiceBase, IContentResolverListener
    {
        /// <summary>
        /// Created in the constructor and disposed in OnTerminate; every handler and event callback
        /// goes through this single instance.
        /// </summary>
        private ContentResolver contentResolver = null;
        /// <summary>
        /// Holds at most one listener; the event callbacks read it, and while it is null their
        /// messages are dropped.
        /// </summary>
        private IPCListener listener = null;

        public StubService()
        {
            Log.Info("[CoSS-S] ");
            // Passing this lets the resolver call back OnRequestDone, OnContentProviderChanged and
            // OnContentSharingFrameworkChanged.
            contentResolver = new ContentResolver(this, RuntimeMode.ContentSharingService);
            RegisterFunction();
        }

        public override void OnConnected()
        {
            Log.Info("[CoSS-S] ");
        }

        public override void OnTerminate()
        {
            Log.Info("[CoSS-S] ");
            contentResolver.Dispose();
        }

        public override void RegisterListener(IPCListener listener)
        {
            Log.Info("[CoSS-S] ListernID:[" + listener.ListenerId + "]");
            // Replaces any listener registered before, so only the latest one receives events.
            this.listener = listener;
        }

        public override void UnregisterListener(IPCListener listener)
        {
            Log.Info("[CoSS-S] ListernID:[" + listener.ListenerId + "]");
            // Clears the field whatever listener is passed in, not only when it matches the stored
            // one.
            this.listener = null;
        }

        protected override void RegisterFunction()
        {
            // Each key is the function name a caller sends; the six SQL-style names all route
            // through ExecuteSQL with a different SqlType.
            this.functionList.Add("GetContentSharingFrameworkInfo", this.DelegateGetContentSharingFrameworkInfo);
            this.functionList.Add("GetContentProviderInfo", this.DelegateGetContentProviderInfo);
            this.functionList.Add("SetUserConfigurationInfo", this.DelegateSetUserConfigurationInfo);
            this.functionList.Add("Insert", this.DelegateInsert);
            this.functionList.Add("Query", this.DelegateQuery);
            this.functionList.Add("Update", this.DelegateUpdate);
            this.functionList.Add("Delete", this.DelegateDelete);
            this.functionList.Add("Refresh", this.DelegateRefresh);
            this.functionList.Add("CopyTo", this.DelegateCopyTo);
            this.functionList.Add("GetResponseInfo", this.DelegateGetResponseInfo);
            this.functionList.Add("CancelRequest", this.DelegateCancelRequest);
        }

        /// <summary>
        /// The bundle argument is never read, which is why OnContentSharingFrameworkChanged can
        /// call this with null.
        /// </summary>
        private Bundle DelegateGetContentSharingFrameworkInfo(Bundle bundle)
        {
            try
            {
                contentResolver.GetContentSharingFrameworkInfo(out ContentSharingFrameworkInfo contentSharingFrameworkInfo);
                // The reply has two entries: the serialized list of all content providers under
                // the message key, and the version string as is.
                return GetBundle(new Dictionary<string, string>
                {
                    { Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(contentSharingFrameworkInfo.AllContentProviders) },
                    { Globals.MessageKey.COSS_RESERVED_VERSION, contentSharingFrameworkInfo.Version }
                });
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        private Bundle DelegateGetContentProviderInfo(Bundle bundle)
        {
            try
            {
                contentResolver.GetContentProviderInfo(out ContentProviderInfo contentProviderInfo);
                return GetBundle(new Dictionary<string, string>
                {
                    { Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(contentProviderInfo) }
                });
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        private Bundle DelegateSetUserConfigurationInfo(Bundle bundle)
        {
            try
            {
                // If the key is absent, serializedData stays null and is still handed to
                // Deserialize; any exception that follows is turned into an error bundle by the
                // catch.
                bundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_DATA, out string serializedData);
                contentResolver.SetUserConfigurationInfo(Serializer.Deserialize<UserConfigurationInfo>(serializedData));

                // An empty bundle is the success reply, since nothing is returned.
                return GetBundle();
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        private Bundle DelegateInsert(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.Insert);
        }

        private Bundle DelegateQuery(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.Query);
        }

        private Bundle DelegateUpdate(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.Update);
        }

        private Bundle DelegateDelete(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.Delete);
        }

        private Bundle DelegateRefresh(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.Refresh);
        }

        private Bundle DelegateCopyTo(Bundle bundle)
        {
            return ExecuteSQL(bundle, SqlType.CopyTo);
        }

        private Bundle DelegateGetResponseInfo(Bundle bundle)
        {
            try
            {
                // This key carries a whole serialized Request, not just a bare id.
                bundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, out string serializedRequest);
                contentResolver.GetResponseInfo(Serializer.Deserialize<Request>(serializedRequest), out ResponseInfo response);

                // The reply uses the request-side data key rather than the message key used by the
                // info handlers.
                return GetBundle(new Dictionary<string, string>
                {
                    { Globals.RequestKey.COSS_RESERVED_DATA, Serializer.Serialize(response) }
                });
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        private Bundle DelegateCancelRequest(Bundle bundle)
        {
            try
            {
                // Stays null when there is no bundle or no request-id entry, and is passed to
                // CancelRequest as null in that case.
                List<Request> requestList = null;

                if (bundle != null)
                {
                    bundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_REQUEST_ID, out string serializedRequestList);
                    if (serializedRequestList != null)
                    {
                        requestList = Serializer.Deserialize<List<Request>>(serializedRequestList);
                    }
                }

                contentResolver.CancelRequest(requestList);

                return GetBundle();
            }
            catch (Exception ex)
            {
                return HandleException(ex);
            }
        }

        /// <summary>
        /// Builds a bundle tagged "Request" that holds the serialized event args. The using block
        /// disposes it as soon as Invoke returns, so a listener must not keep the bundle.
        /// </summary>
        public void OnRequestDone(RequestDoneEventArgs e)
        {
            Log.Info("[CoSS-S] ");
            
            try
            {
                using (var bundle = new Bundle())
                {
                    bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGETYPE, "Request");
                    bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(e));

                    // The null-conditional call silently drops the event when no listener is
                    // registered.
                    listener?.Invoke(bundle);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so no exception escapes back into the resolver's
                // callback.
                Log.Error(string.Format("[CoSS-S] Exception: {0}", ex));
            }
        }

        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            Log.Info("[CoSS-S] ");

            try
            {
                using (var bundle = new Bundle())
                {
                    bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGETYPE, "ContentProviderEvent");
                    bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGE, Serializer.Serialize(e));

                    listener?.Invoke(bundle);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("[CoSS-S] Exception: {0}", ex));
            }
        }

        public void OnContentSharingFrameworkChanged()
        {
            Log.Info("[CoSS-S] ");

            try
            {
                // Reuses the info handler to build the payload. If that handler failed, the bundle
                // holds the exception entry instead, yet it is still tagged and sent.
                using (Bundle bundle = DelegateGetContentSharingFrameworkInfo(null))
                {
                    bundle.AddItem(Globals.MessageKey.COSS_RESERVED_MESSAGETYPE, "ContentSharingFrameworkEvent");

                    listener?.Invoke(bundle);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format("[CoSS-S] Exception: {0}", ex));
            }
        }

        /// <summary>
        /// Shared body for the six SQL-style functions. For example, Query reads the data entry,
        /// deserializes it as SqlQuery, calls contentResolver.Query, and returns the resulting
        /// Request serialized under the request-id key.
        /// </summary>
        private Bundle ExecuteSQL(Bundle bundle, SqlType sqlType)
        {
            try
            {
                bundle.TryGetItem(Globals.RequestKey.COSS_RESERVED_DATA, out string serializedData);

                Request request = null;

                switch (sqlType)
                {
                    case SqlType.Insert:
                        request = contentResolver.Insert(Serializer.Deserialize<SqlInsert>(serializedData));
                        break;
                    case SqlType.Query:
                        request = contentResolver.Query(Serializer.Deserialize<SqlQuery>(serializedData));
                        break;
                    case SqlType.Update:
                        request = contentResolver.Update(Serializer.Deserialize<SqlUpdate>(serializedData));
                        break;
                    case SqlType.Delete:
                        request = contentResolver.Delete(Serializer.Deserialize<SqlDelete>(serializedData));
                        break;
                    case SqlType.Refresh:
                        request = contentResolver.Refresh(Serializer.Deserialize<SqlRefresh>(serializedData));
                        break;
                    case SqlType.CopyTo:
                        request = contentResolver.CopyTo(Serializer.Deserialize<SqlCopyTo>(serializedData));
                        break;

                    default:
                        // Reached only for a SqlType value that has no case above.
                        throw new ArgumentException(string.Format("Unkown SqlType : {0}", sqlType));
                }

                return GetBundle(new Dictionary<string, string>
                {
                    { Globals.RequestKey.COSS_RESERVED_REQUEST_ID, Serializer.Serialize(request) }
                });
            }
            catch (Exception ex)
            {
                // Passes the SqlType name so the log line shows which operation failed, e.g.
                // "[CoSS-S][Insert]".
                return HandleException(ex, sqlType.ToString());
            }
        }

        /// <summary>
        /// Returns a new bundle that the caller owns and must dispose; a null dictionary yields an
        /// empty bundle.
        /// </summary>
        private Bundle GetBundle(Dictionary<string, string> bundleData = null)
        {
            Bundle bundle = null;

            try
            {
                bundle = new Bundle();

                if (bundleData != null)
                {
                    foreach (var data in bundleData)
                    {
                        bundle.AddItem(data.Key, data.Value);
                    }
                }

                return bundle;
            }
            catch
            {
                // Disposes the partly filled bundle before rethrowing, so a failed AddItem leaves
                // no undisposed bundle behind.
                bundle?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The caller-info parameters are filled in at each call site, so the log names the handler
        /// that caught the exception rather than this method. The returned bundle carries the
        /// serialized exception under the exception key; if building it fails, that exception
        /// leaves the handler uncaught.
        /// </summary>
        private Bundle HandleException(Exception ex, string sqlType = "",
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            Log.Error(string.Format("[CoSS-S][{0}] Exception: {1}", sqlType, ex), memberName, sourceFilePath, sourceLineNumber);

            return GetBundle(new Dictionary<string, string>
            {
                { Globals.MessageKey.COSS_RESERVED_EXCEPTION, Serializer.Serialize(ex) }
            });
        }
    }
}
