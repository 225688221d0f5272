/*
 * Serializes incoming data updates so that their callbacks run one at a time on a worker thread.
 * Add wraps each update in a RecieveData and inserts it into a shared priority list ordered by
 * Compare. It starts a drain chain only if none is running. StartFirst pops the head item, runs
 * its action while holding fetchDataMgrLock, then reposts itself until the list is empty. A
 * separate binary semaphore lets callers block with WaitOne until another caller calls Release.
 */
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace ContentsBrowser
{
    public class FetchDataMgr
    {
        /// <summary>
        /// Compare uses the numeric order of these members, so reordering them changes which
        /// pending update is taken first.
        /// </summary>
        public enum RECIEVE_TYPE
        {
            NONE,
            ALL,
            GROUP,
            HOME,
            CONFIG,
            PREFERCP,
            CACHE,
            UPDATE,
            UPDATECW,
            UPDATELIVEOTT,
            UPDATENETFLIX,
            UPDATEDEDICATED,
            UPDATETVPLUS,
            CLEAR,
            REMOVEALL,
            MAX
        }

        /// <summary>
        /// Every field the class uses is static, so any instance shares the same list, flags and
        /// locks.
        /// </summary>
        private static FetchDataMgr instance = new FetchDataMgr();

        public static FetchDataMgr Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Backing storage handed to receiveQueue on each Add and DeleteTop; StartFirst treats
        /// element 0 as the next item to process.
        /// </summary>
        private static List<RecieveData> restReceiveList = new List<RecieveData>();
        /// <summary>
        /// True when no drain chain is running; Add flips it to false before starting one, and
        /// StartFirst sets it back to true when a task ends.
        /// </summary>
        private static bool isReadyToRestReceive = true;
        private static PriorityQueue<RecieveData> receiveQueue = new PriorityQueue<RecieveData>(Compare);
        /// <summary>
        /// Starts at count 0 with a maximum of 1, so the first WaitOne blocks until some Release,
        /// and two Releases with no wait in between throw SemaphoreFullException.
        /// </summary>
        private static Semaphore sema = new Semaphore(0, 1);
        private static object fetchDataMgrLock = new object();
        private static object isReadyToStart = new object();

        public void Add(RECIEVE_TYPE type, SafeJsonElement data, DateTime time, Action<SafeJsonElement, bool> action, bool check = false, [CallerMemberName] string member = "")
        {
            FSLogger.InfoC("[CBHome] %s1: type = %s2, time = %s3", s1: member, s2: FSLogger.GetEnumName(type), s3: time.ToString());
            RecieveData recieveData = new RecieveData(type, data, time, action, check);
            lock (receiveQueue)
            {
                FSLogger.InfoC("[CBHome] receiveQueue get.");
                // These types replace everything pending, so older queued updates are dropped
                // before the new one is inserted.
                if ((recieveData.type == RECIEVE_TYPE.ALL) || (recieveData.type == RECIEVE_TYPE.HOME) || (recieveData.type == RECIEVE_TYPE.CACHE) || (recieveData.type == RECIEVE_TYPE.CONFIG) || (recieveData.type == RECIEVE_TYPE.REMOVEALL))
                {
                    FSLogger.InfoC("[CBHome] Clear all recieve list.");
                    restReceiveList.Clear();
                }

                receiveQueue.Add(restReceiveList, recieveData);
            }
            FSLogger.InfoC("[CBHome] receiveQueue unlock, isReadyToRestReceive = %s1", s1: isReadyToRestReceive == true ? "TRUE" : "FALSE");
            // The flag is checked again under isReadyToStart, so two concurrent Adds that both see
            // true start only one chain.
            if (isReadyToRestReceive == true)
            {
                FSLogger.InfoC("[CBHome] isReadyToStart Wait");
                lock (isReadyToStart)
                {
                    FSLogger.InfoC("[CBHome] isReadyToStart Get");
                    if (isReadyToRestReceive == true)
                    {
                        isReadyToRestReceive = false;
                        StartFirst();
                    }
                }
                FSLogger.InfoC("[CBHome] isReadyToStart Unlock");
            }
        }

        /// <summary>
        /// Each posted task handles at most one item, then posts another task from the finally
        /// block; the chain ends when a task finds the list empty.
        /// </summary>
        private void StartFirst()
        {
            CBThreadMgr.Instance.SendTaskToWorkerThread((o) => {
                FSLogger.InfoC("[CBHome] fetchDataMgrLock Wait");
                lock (fetchDataMgrLock)
                {
                    isReadyToRestReceive = false;
                    FSLogger.InfoC("[CBHome] fetchDataMgrLock Get");
                    FSLogger.InfoC("[CBHome] restReceiveList Count = %d1", d1: restReceiveList.Count);
                    RecieveData rd = null;
                    lock (receiveQueue)
                    {
                        FSLogger.InfoC("[CBHome] receiveQueue get");
                        // With an empty list rd stays null, no new task is posted, and the flag is
                        // reset so the next Add restarts the chain.
                        if (restReceiveList.Count > 0)
                        {
                            rd = restReceiveList[0];
                            receiveQueue.DeleteTop(restReceiveList);
                        }
                    }
                    if (rd != null)
                    {
                        FSLogger.InfoC("[CBHome] receiveQueue unlock,type = %s1, time = %s2", s1: FSLogger.GetEnumName(rd.type), s2: rd.time.ToString());
                        // The action runs while fetchDataMgrLock is held. The follow-up StartFirst
                        // is queued even if the action throws.
                        try
                        {
                            rd.action(rd.data, rd.check);
                        }
                        finally
                        {
                            StartFirst();
                        }
                    }
                    // Set even after the follow-up task is queued; that task clears it again on
                    // entry, and fetchDataMgrLock keeps the two tasks from overlapping.
                    isReadyToRestReceive = true;
                }
                FSLogger.InfoC("[CBHome] fetchDataMgrLock Unlock");
                return null;
            }, null, true);
        }

        public void WaitOne([CallerMemberName] string member = "")
        {
            FSLogger.InfoC("[CBHome] %s1: Wait", s1: member);
            sema.WaitOne();
        }

        public void Release([CallerMemberName] string member = "")
        {
            FSLogger.InfoC("[CBHome] %s1: Rlease", s1: member);
            sema.Release();
        }

        /// <summary>
        /// Returns true when dataA has the larger type value, or when the types match and dataA is
        /// earlier. For example, UPDATE against GROUP gives true, and two UPDATEs at 10:00 and
        /// 10:05 give true for the 10:00 one.
        /// </summary>
        private static bool Compare(RecieveData dataA, RecieveData dataB)
        {
            if (dataA.type != dataB.type)
                return (dataA.type > dataB.type);
            else if (DateTime.Compare(dataA.time, dataB.time) < 0)
                return true;
            return false;
        }
    }

    public class RecieveData
    {
        public DateTime time { get; set; }
        public SafeJsonElement data { get; set; }
        public FetchDataMgr.RECIEVE_TYPE type { get; set; }
        public Action<SafeJsonElement, bool> action { get; set; }
        public bool check { get; set; }

        public RecieveData(FetchDataMgr.RECIEVE_TYPE type, SafeJsonElement data, DateTime time, Action<SafeJsonElement, bool> action, bool check = false)
        {
            this.type = type;
            this.data = data;
            this.time = time;
            this.action = action;
            this.check = check;
        }
    }
}
