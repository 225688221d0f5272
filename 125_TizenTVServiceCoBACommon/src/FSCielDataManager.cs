/*
 * Fetches placement data from the /ciel/ambient/v2/store/placement API and shares the results
 * among all instances. Every FSCielDataManager forwards to one static FSCielDataManagerST. It is
 * created when the instance count rises from zero and dropped when finalizers bring the count back
 * to zero. That shared object builds a JSON key from the API path and the serialized header and
 * parameters. It returns a cached string when a deep-equal key exists; otherwise it marks the key
 * in progress, performs the HTTP request and caches a usable result. A caller whose identical
 * request is already running polls until it finishes, then reads the cache.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// FSCielDataManager
    /// </summary>
    public sealed class FSCielDataManager
    {
        /// <summary>
        /// Shared worker and the count of live instances using it; both change only under stLock.
        /// </summary>
        private static FSCielDataManagerST st;
        private static int stCnt;
        private static readonly object stLock = new object();

        /// <summary>
        /// ciel api type
        /// </summary>
        public enum APIType
        {
            Placement
        }

        /// <summary>
        /// interface for ciel data result
        /// </summary>
        public interface ICielDataChangedListener
        {
            /// <summary>
            /// callee send result of ciel 
            /// </summary>
            /// <param name="e"> api type</param>
            /// <param name="data"> ciel data</param>
            void OnDataUpdate(APIType e, string data);
        }

        /// <summary>
        /// get placement ciel data
        /// </summary>
        /// <param name="requestData">request data</param>
        /// <param name="listener">result listener</param>
        /// <returns>placement data</returns>
        public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
        {
            // The privilege check runs first, and the listener is registered on the shared worker
            // before the data request is awaited.
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.Debug("GetPlacementData");
            st.AddListener(requestData, listener);
            return await st.GetPlacementData(requestData);
        }

        /// <summary>
        /// contructor
        /// </summary>
        public FSCielDataManager()
        {
            // A single static lock serializes stCnt and st across instances.
            lock (stLock)
            {
                // The first instance creates the shared worker and later ones only raise the
                // count, so all instances share one cache.
                if (stCnt == 0)
                {
                    st = new FSCielDataManagerST();
                }
                stCnt++;
            }
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~FSCielDataManager()
        {
            lock (stLock)
            {
                // Runs on the garbage collector's finalizer thread. Dropping st when the last
                // instance goes lets the next constructor start with an empty cache.
                stCnt--;
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        internal class FSCielDataManagerST
        {
            /// <summary>
            /// Pairs a listener with the JSON key describing the request it registered for.
            /// </summary>
            public class NotifyKey
            {
                public ICielDataChangedListener listener;
                public JObject cielDataKey;
            }

            /// <summary>
            /// Number of one-second polls WaitForRequestDone makes, so a wait lasts about 30
            /// seconds at most.
            /// </summary>
            private const int MAX_WAIT_TIME = 30;

            /// <summary>
            /// Entries are held only through weak references, so a registration alone does not keep
            /// its NotifyKey alive.
            /// </summary>
            private List<WeakReference<NotifyKey>> cielDataChangedNotifyList = new List<WeakReference<NotifyKey>>();

            /// <summary>
            /// Keys are matched by a linear JToken.DeepEquals scan over all entries, so separately
            /// built keys with equal content hit the same entry.
            /// </summary>
            private Dictionary<JObject, string> cielDataCache = new Dictionary<JObject, string>();

            /// <summary>
            /// Keys of requests being fetched right now; WaitForRequestDone polls this to learn
            /// when a duplicate request has finished.
            /// </summary>
            private List<JObject> progressList = new List<JObject>();

            public FSCielDataManagerST()
            {
            }

            ~FSCielDataManagerST()
            {
                cielDataChangedNotifyList.Clear();
                lock (cielDataCache)
                {
                    cielDataCache.Clear();
                }
                progressList.Clear();
            }

            /// <summary>
            /// Builds the same key shape as MakeRequestDataObject, but adds header and parameter
            /// only when they are non-null.
            /// </summary>
            public void AddListener(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
            {
                FSLogger.Debug("AddListener");
                NotifyKey notifyKey = new NotifyKey();
                notifyKey.listener = listener;
                JObject cielDataKey = new JObject();
                cielDataKey.Add("api", "/ciel/ambient/v2/store/placement");
                if (requestData.Header != null) {
                    cielDataKey.Add("header", Newtonsoft.Json.JsonConvert.SerializeObject(requestData.Header));
                }
                if (requestData.Parameter != null) {
                    cielDataKey.Add("parameter", Newtonsoft.Json.JsonConvert.SerializeObject(requestData.Parameter));
                }
                notifyKey.cielDataKey = cielDataKey;

                cielDataChangedNotifyList.Add(new WeakReference<NotifyKey>(notifyKey));
            }

            /// <summary>
            /// Header and parameter are stored as JSON strings, so two keys compare equal only when
            /// both serialize identically. A serialization exception is logged and yields null,
            /// which GetPlacementData turns into an empty result.
            /// </summary>
            private JObject MakeRequestDataObject(string api, FSHttpRequest.RequestData requestData)
            {
                try
                {
                    JObject requestObj = new JObject();
                    requestObj.Add("api", api);
                    requestObj.Add("header", Newtonsoft.Json.JsonConvert.SerializeObject(requestData.Header));
                    requestObj.Add("parameter", Newtonsoft.Json.JsonConvert.SerializeObject(requestData.Parameter));
                    return requestObj;
                }
                catch(Exception e)
                {
                    FSLogger.Error(e);
                    return null;
                }
            }

            /// <summary>
            /// Returns true and sets data to the first deep-equal entry's value; on a miss it
            /// returns false and data stays the empty string.
            /// </summary>
            private bool GetCielDataCache(JObject requestDataObject, ref string data)
            {
                data = "";
                lock (cielDataCache)
                {
                    foreach (KeyValuePair<JObject, string> pair in cielDataCache)
                    {
                        FSLogger.Debug("Cache: "+((object)pair.Key).ToString());
                        if (JToken.DeepEquals(pair.Key, requestDataObject))
                        {
                            FSLogger.Error("CielDataCache have cache data");
                            data = pair.Value;
                            return true;
                        }
                    }
                }
                FSLogger.Error("CielDataCache don't have cache data");
                return false;
            }

            /// <summary>
            /// Caches only a result that is non-empty and not the BadRequest status name, so a
            /// failed fetch is tried again on the next call.
            /// </summary>
            private void SaveCielDataCache(JObject requestDataObject, string result)
            {
                //Success to receive data
                if (string.IsNullOrEmpty(result) ==false && result != FSHttpRequest.CoBAHttpStatusCode.BadRequest.ToString()) {
                    lock (cielDataCache)
                    {
                        FSLogger.Debug("Add in CielDataCache");
                        cielDataCache.Add(requestDataObject, result);
                    }
                }
                else
                {
                    //Failed to receive data
                    FSLogger.Error("result is null or BasRequest");
                }
            }

            /// <summary>
            /// Uses the same deep-equality scan as the cache, done under the progressList lock.
            /// </summary>
            private bool IsProgress(JObject requestDataObject)
            {
                bool isProgress = false;
                lock (progressList)
                {
                    foreach(JObject obj in progressList)
                    {
                        if(JToken.DeepEquals(obj, requestDataObject))
                        {
                            FSLogger.Error("Request is on progress");
                            isProgress = true;
                            break;
                        }
                    }
                }
                return isProgress;
            }

            private void AddProgress(JObject requestDataObject)
            {
                FSLogger.Debug("AddProgressList");
                lock (progressList)
                {
                    progressList.Add(requestDataObject);
                }
            }

            private void RemoveProgress(JObject requestDataObject)
            {
                FSLogger.Debug("RemoveProgressList");
                lock(progressList)
                {
                    progressList.Remove(requestDataObject);
                }
            }

            /// <summary>
            /// Steps run in order: cache hit, then wait on an identical in-flight request, then
            /// fetch. A waiter returns the cached value if the first fetch stored one, and an empty
            /// string otherwise, without fetching itself. Exceptions are logged, and whatever
            /// result holds at that point is returned.
            /// </summary>
            public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData)
            {
                string result = "";
                try
                {
                    JObject requestObj = MakeRequestDataObject("/ciel/ambient/v2/store/placement", requestData);
                    if (requestObj == null)
                    {
                        return result;
                    }

                    if (GetCielDataCache(requestObj, ref result))
                    {
                        return result;
                    }

                    if (IsProgress(requestObj))
                    {
                        FSLogger.Error("Wait...");
                        await WaitForRequestDone(requestObj);

                        if (GetCielDataCache(requestObj, ref result))
                        {
                            return result;
                        }
                        FSLogger.Error("Failed to get GetCielDataCache");
                        return "";
                    }

                    // Marking the key before the request makes concurrent calls with the same key
                    // wait instead of fetching again. Removing it only after saving means waiters
                    // find the cache filled once the key disappears.
                    AddProgress(requestObj);
                    FSHttpRequest httpRequest = new FSHttpRequest();
                    result = await httpRequest.GetHttpWebRequestData("/ciel/ambient/v2/store/placement", requestData);
                    SaveCielDataCache(requestObj, result);

                    RemoveProgress(requestObj);
                }
                catch(Exception e)
                {
                    FSLogger.Error(e);
                }
                return result;
            }

            /// <summary>
            /// Polls on a thread-pool thread through Task.Run, so the blocking Sleep does not hold
            /// the caller's thread. The lock is held only for each scan and not during the sleep,
            /// so the fetching call can remove its key meanwhile. The poll returns once the key is
            /// absent, or after MAX_WAIT_TIME polls even if the request is still running.
            /// </summary>
            private async Task WaitForRequestDone(JObject key)
            {
                FSLogger.Info("WaitForRequestDone");
                /*
                 * Wait until Request is done.
                 * Max wait time: 30 seconds
                 */
                await Task.Run(() =>
                {
                    for (int i = 0; i < MAX_WAIT_TIME; i++)
                    {
                        bool isWaiting = false;
                        /* Progress List에 없을때까지 Wait */
                        lock (progressList)
                        {
                            foreach (JObject obj in progressList)
                            {
                                if(JToken.DeepEquals(obj, key))
                                {
                                    isWaiting = true;
                                }
                            }
                        }

                        if (isWaiting == false)
                        {
                            return;
                        }
                        global::System.Threading.Thread.Sleep(1000);
                    }
                });
            }
        }
    }
}
