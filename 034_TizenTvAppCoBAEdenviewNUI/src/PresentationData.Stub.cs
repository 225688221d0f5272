/*
 * Takes incoming notices, each tagged with a sender process and a function name, and replays them
 * one at a time into the PresentationData update calls. Received queues each non-null bundle and
 * drains the queue at once. While the window is focused and KeyChecker reports a key event not yet
 * arrived, draining pauses and a 100 ms timer retries until the queue is empty. ProcessRecivedData
 * routes each notice by function name. For DBChanged notices it turns the CHILDLIST bytes into an
 * entity list through GetEntityDataList, whose binder admits only the listed view types, and each
 * bundle is disposed once processed.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.NUI;
using Tizen.Applications;
using DBBPIType = Tizen.TV.Service.CoBA.Common.DBBPIType;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    partial class PresentationData : Singleton<PresentationData>, IReceived
    {
        /// <summary>
        /// Holds one received call until the queue drains it; from then on the queue owns the
        /// bundle and disposes it after processing.
        /// </summary>
        class ReceivedData
        {
            public ReceivedData(string process, string funcName, Bundle data)
            {
                Process = process;
                FuncName = funcName;
                Data = data;
            }
            public string Process { get; set; }
            public string FuncName { get; set; }
            public Bundle Data { get; set; }
        }

        /// <summary>
        /// Binds only the types of the view DB's change notice (the entity list that 147 sends);
        /// any other type in the data stops the read.
        /// </summary>
        class EntityDataBinder : global::System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// The list, element and array forms are listed separately because the binder compares
            /// exact type names, so each form must appear here to be accepted.
            /// </summary>
            static readonly Type[] types =
            {
                typeof(List<EntityData>), typeof(EntityData), typeof(EntityData[]),
                typeof(List<ElementData>), typeof(ElementData), typeof(ElementData[]),
                typeof(List<TableMenuItem>), typeof(TableMenuItem), typeof(TableMenuItem[]),
                typeof(TableEntity), typeof(TableElement), typeof(MenuTitleType), typeof(MenuItem.VoiceMenuType),
            };

            /// <summary>
            /// Matches on the full type name only and ignores assemblyName. For the generic list
            /// entries that name includes the bracketed type arguments, so the stream must name
            /// them exactly the same way.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (var type in types)
                {
                    if (type.FullName == typeName)
                    {
                        return type;
                    }
                }
                // Throwing here aborts the whole Deserialize call, which GetEntityDataList catches
                // and turns into a null result.
                throw new global::System.Runtime.Serialization.SerializationException("Unexpected type " + typeName);
            }
        }

        /// <summary>
        /// FIFO of calls still waiting. Only Received adds and only UnprocessedReceivedData
        /// removes, so notices are handled in arrival order.
        /// </summary>
        Queue<ReceivedData> ReceivedDataQueue = new Queue<ReceivedData>();
        public void Received(string process, string funcName, Bundle data)
        {
            FSLogger.InfoC("[%s1]-[%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, funcName, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "Received", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 86);
            // A call without a bundle is dropped before it is queued and never reaches the timer
            // logic.
            if (data == null)
            {
                return;
            }
            ReceivedData item = new ReceivedData(process, funcName, data);
            ReceivedDataQueue.Enqueue(item);
            // The timer is built once and reused. The tick handler's return value decides whether
            // it keeps firing: true ticks again after 100 ms, false stops once the queue is empty.
            if (dequeueTimer == null)
            {
                dequeueTimer = new Timer(100);
                dequeueTimer.Tick += (object source, Timer.TickEventArgs e) =>
                {
                    if (UnprocessedReceivedData())
                    {
                        return true;
                    }
                    return false;
                };
            }
            // Stopping first and then draining synchronously means a fresh notice is handled at
            // once when nothing blocks it; the timer restarts only when draining paused.
            dequeueTimer.Stop();
            if (UnprocessedReceivedData())
            {
                // The synchronous attempt already counted one deferral, so the reset gives the
                // ticks a full budget. For example, one Received followed by keys that keep
                // pending yields 1 + 10 deferrals, about one second of ticks, before the item is
                // processed anyway.
                retryCount = 0;
                dequeueTimer.Start();
            }
        }

        Timer dequeueTimer = null;
        /// <summary>
        /// Counts consecutive deferrals caused by pending key events; it is reset whenever an item
        /// is processed and by Received after a pause.
        /// </summary>
        int retryCount = 0;
        /// <summary>
        /// Drains the queue in a loop and returns true when it stopped early with items left, or
        /// false once the queue is empty. The timer tick and Received use that result to decide
        /// whether to keep ticking.
        /// </summary>
        bool UnprocessedReceivedData()
        {
            bool isTimeOut = true;
            do
            {
                if (ReceivedDataQueue.Count <= 0)
                {
                    FSLogger.InfoC("Success, Count  == 0", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UnprocessedReceivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 120);
                    return false;
                }
                // Key waits apply only while the window has focus; when unfocused, items are
                // processed without delay.
                if (CurrentState.WindowFocused)
                {
                    // When the check returns true and fewer than 10 deferrals have happened in a
                    // row, the item stays queued for the next tick. Once the count reaches 10 the
                    // check is ignored, so pending keys cannot hold the queue indefinitely.
                    isTimeOut = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                    // Break doneQueue when KeyEvent is queued to KeyChecker
                    if (isTimeOut && retryCount < 10)
                    {
                        FSLogger.InfoC("Break CheckNotArrivedKeyEvent. retryCount %d1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UnprocessedReceivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 128);
                        retryCount++;
                        return true;
                    }
                }

                retryCount = 0;
                // The handler runs before Dispose, so handlers must not keep the bundle; after
                // Dispose the loop continues with the next item in the same call.
                ReceivedData item = ReceivedDataQueue.Dequeue();
                ProcessRecivedData(item.Process, item.FuncName, item.Data);
                item.Data.Dispose();
                item = null;
            }
            while (true);
        }
        /// <summary>
        /// Routes one notice by funcName. Every branch needs a non-empty UID item in the bundle,
        /// and function names not listed here are ignored.
        /// </summary>
        void ProcessRecivedData(string process, string funcName, Bundle data)
        {
            string strUID;
            // TryGetItem leaves strUID null when the item is absent, which IsNullOrEmpty rejects
            // the same way as an empty string.
            data.TryGetItem("UID", out strUID);
            if (string.IsNullOrEmpty(strUID))
            {
                FSLogger.ErrorC("UID is empty", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 146);
                return;
            }
            FSLogger.InfoC("[%s1/%s3]-[%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, funcName, strUID, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 149);

            switch (funcName)
            {
                case "DBChanged":
                    string strType;
                    data.TryGetItem("DBBPITYPE", out strType);
                    if (string.IsNullOrEmpty(strType))
                    {
                        FSLogger.Exception(new Exception("DBBPITYPE is empty"), "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 157);
                        break;
                    }
                    // The type travels as a number string and is parsed with invariant culture. A
                    // string that is not a number makes int.Parse throw out of this method rather
                    // than being logged.
                    DBBPIType dbbpiType = (DBBPIType)int.Parse(strType, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                    List<EntityData> childList = null;
                    byte[] dataArray;
                    data.TryGetItem("CHILDLIST", out dataArray);
                    // Without CHILDLIST only UPDATE_ITEM is rejected; other types continue with a
                    // null childList, which the handlers below receive as is.
                    if (dataArray == null)
                    {
                        if (dbbpiType == DBBPIType.UPDATE_ITEM)
                        {
                            FSLogger.Exception(new Exception(string.Format("[Notify Type({0})] Failed to get serialized data", dbbpiType)), "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 170);
                            break;
                        }
                    }
                    else
                    {
                        // When bytes are present, a failed or empty deserialization ends the
                        // notice here for every type, so no handler sees an empty list.
                        childList = GetEntityDataList(dbbpiType, process, strUID, dataArray);
                        if (childList == null || childList.Count == 0)
                        {
                            FSLogger.Exception(new Exception(string.Format("No Update List[{0}:NotifiedUID({1})] {2}", FSLogger.GetEnumName(dbbpiType), strUID, process)), "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 179);
                            break;
                        }
                    }

                    // UPDATE_ITEM goes to UpdateItem, while the multi-item and request types all
                    // go to UpdateChild; any other type value falls through with nothing done.
                    switch (dbbpiType)
                    {
                        case DBBPIType.UPDATE_ITEM:
                            UpdateItem(process, strUID, childList);
                            break;

                        case DBBPIType.UPDATE_MULTIPLE_ITEM:
                            UpdateChild(process, strUID, childList);
                            break;

                        case DBBPIType.REQUEST_LOAD_PAGE:
                        case DBBPIType.REQUEST_MOVE:
                        case DBBPIType.REQUEST_MENU:
                        case DBBPIType.SET_FOCUS:
                            UpdateChild(process, strUID, childList);
                            break;
                    }
                    break;

                case "RequestMove":
                {
                    string strTimeout = null;
                    // TIMEOUT is optional; when the item is missing, strTimeout stays null and is
                    // passed to RequestMove unchanged.
                    data.TryGetItem("TIMEOUT", out strTimeout);
                    FSLogger.DebugC("RequestMove : %s1, %s2, %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, strTimeout, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 205);
                    RequestMove(process, strUID, strTimeout);
                    break;
                }
                case "RequestMenu":
                    FSLogger.DebugC("RequestMenu : %s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 210);
                    RequestMenu(process, strUID);
                    break;

                case "RequestLoadPage":
                    FSLogger.DebugC("RequestLoadPage : %s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 215);
                    RequestLoadPage(process, strUID);
                    break;

                case "SetFocus":
                    FSLogger.DebugC("SetFocus : %s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 220);
                    SetFocus(process, strUID);
                    break;

                case "UpdateAll":
                    FSLogger.DebugC("UpdateAll : %s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 225);
                    // UpdateAll is called with the fixed value "1", not the received UID.
                    UpdateAll(process, "1");
                    break;

                case "OnSelectedDone":
                    FSLogger.DebugC("OnSelectedDone : %s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 230);
                    // Only the sidebar process may finish a selection; from any other sender the
                    // notice is logged and dropped.
                    if (!process.Equals(GUIDef.SIDEBAR_PROCESS))
                    {
                        FSLogger.DebugC("OnSelectedDone can be called from %s1: %s2, %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, GUIDef.SIDEBAR_PROCESS, process, strUID, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ProcessRecivedData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 234);
                        break;
                    }
                    SelectedDoneItem(process, strUID);
                    break;
            }
        }
        /// <summary>
        /// Turns the serialized CHILDLIST bytes into the entity list. Every failure is logged and
        /// yields null, so callers treat null and empty alike. Failures include null input, a type
        /// the binder rejects, and a stream whose root is not a List&lt;EntityData&gt;.
        /// </summary>
        public List<EntityData> GetEntityDataList(DBBPIType type, string process, string UID, byte[] dataArray)
        {
            try
            {
                // Throwing inside the try sends null input through the same log-and-return-null
                // path as a bad stream.
                if (dataArray == null)
                {
                    throw new Exception("Serialized Data is null");
                }

                List<EntityData> childList = null;
                // CheckTime is disposed at the end of the using block, so it spans only the
                // deserialization.
                using (new CheckTime("Deserialize Notified Data, " + process + "'s Notified UID(" + UID + ")", "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 47))
                {
                    global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(dataArray);
                    // The binder limits which types the formatter may create from the bytes; any
                    // other name in the stream ends the read with an exception.
                    global::System.Runtime.Serialization.IFormatter formatter = new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new EntityDataBinder() };
                    ms.Seek(0, global::System.IO.SeekOrigin.Begin);
                    childList = (List<EntityData>)formatter.Deserialize(ms);
                }

                if (childList != null && childList.Count > 0)
                {
                    FSLogger.DebugC("[Notified UID(%s1):%s2] Received update data: Update EntityData Count(%d1), %s3", childList.Count, 9999999L, 9999999L, 9999999L, 9999999L, UID, FSLogger.GetEnumName(type), process, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 58);
                    foreach (var child in childList)
                    {
                        // elementDataList may be null, in which case the log shows -1 as the
                        // element count and the inner loop is skipped.
                        FSLogger.DebugC("[Notified UID(%s1):%s2] EntityUID(%d1), ElementCount(%d2)", child.entityData.UID, child.elementDataList?.Count ?? -1, 9999999L, 9999999L, 9999999L, UID, FSLogger.GetEnumName(type), null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 62);
                        if (child.elementDataList?.Count > 0)
                        {
                            foreach (var element in child.elementDataList)
                            {
                                FSLogger.DebugC("[Notified UID(%s1):%s2] EntityUID(%d1), ElementCount(%d2), UIJson(%s3)", child.entityData.UID, child.elementDataList?.Count ?? -1, 9999999L, 9999999L, 9999999L, UID, FSLogger.GetEnumName(type), element.elementData.UIJson, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 68);
                            }
                        }
                    }
                }
                // May be null or empty; ProcessRecivedData checks for both before dispatching.
                return childList;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] %s1, %s2, %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(type), process, UID, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 78);
                FSLogger.Exception(e, "GetEntityDataList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.Stub.cs", 79);
                return null;
            }
        }
    }
}
