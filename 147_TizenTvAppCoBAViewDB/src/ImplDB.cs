/*
 * Implements the BPI interface for a process with no UI of its own. Item edits, moves and focus
 * requests are forwarded to the ImplViewDB singleton inside a CheckTime measurement, while message
 * boxes, toasts and Pause travel as keyed Bundles over the IPCProxy singleton. The constructor
 * starts the socket server, builds ImplViewDB on a background task, records the constructing
 * thread as the main thread and creates the ServiceApp that RegisterApp and RunApplication use.
 * Most BPI calls check that they run on that main thread, but the check only logs. Many other
 * members just log and return a fixed value such as true, false, null or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BusinessData;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class ImplDB : BPIBase
    {
        /// <summary>
        /// Created in the constructor; RegisterApp and RunApplication both use it.
        /// </summary>
        ServiceApp serviceApp;
        /// <summary>
        /// Managed thread ID of the thread that ran the constructor; CheckMainThread compares
        /// against it.
        /// </summary>
        public int mainThreadID {get; private set;}

        public void RegisterEvent(OnBPIListener listener)
        {
            // Listeners are registered on the shared BPIStateManager rather than on this instance,
            // so registration applies across every ImplDB.
            Singleton<BPIStateManager>.GetInstance().RegisterEvent(listener);
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            Singleton<BPIStateManager>.GetInstance().UnregisterEvent(listener);
        }

        /// <summary>
        /// Built on the first GetLibrary call and reused after that.
        /// </summary>
        LibraryImpl library = null;

        public ImplDB()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: DGB_DB");
            using (new CheckTime("CT:DGB_DB()"))
            {
                Singleton<SocketServer>.GetInstance().Initialize();
                // Creating the ImplViewDB singleton, which the log ties to its DB tables, runs on
                // a worker so the constructor does not wait for it. Later forwarding calls reach
                // the same instance through Singleton.
                FSParallelThread.Task(o =>
                {
                    FSLogger.InfoC("Create ImplViewDB Instance with DB Tables");
                    Singleton<ImplViewDB>.GetInstance();
                    return null;
                });

                // Recorded here, so ImplDB must be constructed, directly or via Alloc, on the
                // thread that will make BPI calls; otherwise every checked call logs an error.
                mainThreadID = Thread.CurrentThread.ManagedThreadId;
                FSLogger.DebugC("MainThread ID: %d1", mainThreadID);

                serviceApp = new ServiceApp();
                serviceApp.SetServiceAppHander(ref serviceApp);
            }
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: DGB_DB END");
        }

        public int MainThreadID()
        {
            return mainThreadID;
        }

        public void Create()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Create");
        }

        public void Destroy()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Destroy");
        }

        public void Start()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Start");
            FSLogger.CheckTimeC("%s1", "GUI Start - END");
        }

        public void Stop()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Stop");
        }

        /// <summary>
        /// Compares the calling thread with mainThreadID. On a mismatch it logs an error and passes
        /// a newly built exception to the logger rather than throwing it, so the call still
        /// proceeds on the worker thread.
        /// </summary>
        void CheckMainThread()
        {
            int invokeThreadID = Thread.CurrentThread.ManagedThreadId;

            if (mainThreadID != invokeThreadID)
            {
                FSLogger.ErrorC("BPI Call has been called by ThreadID (%d1) / MainThreadID (%d2)", invokeThreadID, mainThreadID);
                FSLogger.Exception(new Exception("BPI Call has been called from worker thread. It should be called by main thread"));
            }

            FSLogger.DebugC("BPI Call has been called by MainThread (%s1)", invokeThreadID == mainThreadID ? "TRUE" : "FALSE");
        }

        public void Pause()
        {
            CheckMainThread();

            // Sends the "Pause" command with no bundle.
            Singleton<IPCProxy>.GetInstance().Send("Pause", null);
        }

        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            CheckMainThread();
        }

        /// <summary>
        /// Forwards to ImplViewDB and returns its result. CheckTime marks a STEP after the call and
        /// is disposed on return, so it times the whole operation. InsertItem, UpdateItem,
        /// RemoveItem, MoveItem, RequestMove and SetFocus follow the same pattern.
        /// </summary>
        public object AddItem(object parent, Entity entity)
        {
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_DB_AddItem"))
            {
                object result = Singleton<ImplViewDB>.GetInstance().AddItem(parent, entity);

                check.Check("STEP");

                return result;
            }
        }

        public object InsertItem(object parent, object previous, Entity entity)
        {
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_DB_InsertItem"))
            {
                object result = Singleton<ImplViewDB>.GetInstance().InsertItem(parent, previous, entity);

                check.Check("STEP");

                return result;
            }
        }

        public bool UpdateItem(object curr, Entity entity)
        {
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_DB_UpdateItem"))
            {
                bool result = Singleton<ImplViewDB>.GetInstance().UpdateItem(curr, entity);

                check.Check("STEP");

                return result;
            }
        }

        public bool RemoveItem(object curr)
        {
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_DB_RemoveItem"))
            {
                bool result = Singleton<ImplViewDB>.GetInstance().RemoveItem(curr);

                check.Check("STEP");

                return result;
            }
        }

        public bool MoveItem(object parent, object previous, object curr)
        {
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_DB_MoveItem"))
            {
                bool result = Singleton<ImplViewDB>.GetInstance().MoveItem(parent, previous, curr);

                check.Check("STEP");

                return result;
            }
        }

        public bool RequestMove(object obj, bool timeout = false)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RequestMove");
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_RequestMove"))
            {
                bool result = Singleton<ImplViewDB>.GetInstance().RequestMove(obj, timeout);

                check.Check("STEP");

                return result;
            }
        }

        public bool SetFocus(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetFocus");
            CheckMainThread();

            using (CheckTime check = new CheckTime("DGB_SetFocus"))
            {
                // Focus is sent through SendWithUID as a "SetFocus" message for curr, not through
                // a dedicated ImplViewDB method.
                bool result = Singleton<ImplViewDB>.GetInstance().SendWithUID("SetFocus", curr);

                check.Check("STEP");

                return result;
            }
        }

        /// <summary>
        /// Always true, whatever curr is; IsVisible does the same.
        /// </summary>
        public bool IsOnScreen(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsOnScreen");
            return true;
        }

        public bool IsVisible(object curr)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsVisible");
            return true;
        }

        public bool ShowMenu()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: ShowMenu");

            CheckMainThread();

            return true;
        }

        public Entity FocusedEntity()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: FocusedEntity");

            CheckMainThread();

            // Focus state comes from the shared EntityCache, not from ImplViewDB.
            return Singleton<EntityCache>.GetInstance().FocusEntity();
        }

        public void SetGetURLHandler(GetPathHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetGetURLHandler");
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetCheckShowStatusHandler");
            CheckMainThread();
        }

        public void SetUseDoneImageHandler(UseDoneImageHandler handler)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: SetUseDoneImageHandler");
            // Replaces any handler set earlier on the shared EntityCache.
            Singleton<EntityCache>.GetInstance().NotFoundEntityHandler = handler;
        }

        public void SetResourceRootDir(string dir)
        {
            FSLogger.ErrorC("[PERFORMANCE_TEST]: SetResourceRootDir: %s1", dir);
        }

        /// <summary>
        /// Factory used in place of the constructor; because the constructor records the main
        /// thread, Alloc must be called from that thread too.
        /// </summary>
        public static ImplDB Alloc()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: Alloc");
            return new ImplDB();
        }

        public void NotifyDownloadDone(string url)
        {
            FSLogger.ErrorC("[PERFORMANCE_TEST]: NotifyDownloadDone %s1", url);
            CheckMainThread();
        }

        public void RegisterApp(BPIMain app)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterApp");
            serviceApp.RegisterApp(app);
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterApp END");
        }

        public void RunApplication(string[] args)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RunApplication");
            serviceApp.Run(args);
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RunApplication End");
        }

        public bool IsMovingMode()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: IsMovingMode");
            return true;
        }

        public bool RegisterViewFactory(Object viewFactory)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterViewFactory");
            return false;
        }

        public bool UnregisterViewFactory(Object viewFactory)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterViewFactory");
            return false;
        }

        /// <summary>
        /// Returns null; a caller's using statement accepts null and simply skips Dispose.
        /// </summary>
        public IDisposable NewBulkOperation()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: NewBulkOperation");
            CheckMainThread();
            return null;
        }

        internal void SetUiUpdateEnabled(bool enabled)
        {
            FSLogger.ErrorC("[PERFORMANCE_TEST]: SetUiUpdateEnabled %s1", enabled ? "TRUE" : "FALSE");
        }

        static void LoadResources()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void Show(VisibleType type)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void Hide(VisibleType type)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: not support this api");
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterWidget");
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterWidget");
        }

        public void VisibleChange(bool visible, bool ani = true, DimType type = DimType.DIM_BACKGROUND_FROM_HOME, bool keepVisible = false)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: VisibleChange");
        }

        public DirectoryInfo DirInfo()
        {
            return null;
        }

        public ApplicationInfo AppInfo()
        {
            return null;
        }

        /// <summary>
        /// Serializes the box into string entries. Title, contents, focus index, dim type and
        /// button count are always sent, image and icon only when non-empty. Each button gets its
        /// own BUTTONn key, and MsgExtraNum plus MsgExtraContentn appear only when extra contents
        /// exist. Example: two buttons give MSGBUTTONNUM "2", BUTTON0 and BUTTON1. Any exception
        /// while building or sending is logged and swallowed, and the using block disposes the
        /// bundle either way.
        /// </summary>
        public void ShowMessageBox(MessageBox msgBox)
        {
            using (Bundle bundle = new Bundle())
            {
                try
                {
                    // Registration comes first because it yields the index sent as MsgBoxId, so
                    // CallbackManager holds the box before the IPC message goes out.
                    int msgIndex = Singleton<CallbackManager>.GetInstance().RegisterMsgBox(msgBox);
                    bundle.AddItem("MSGTITLE", msgBox.Title());
                    bundle.AddItem("MSGCONTENTS", msgBox.Contents());
                    bundle.AddItem("MSGFOCUSINDEX", msgBox.FocusButtonIndex().ToString());
                    if (!string.IsNullOrEmpty(msgBox.Image()))
                    {
                        bundle.AddItem("MSGIMG", msgBox.Image());
                    }
                    if (!string.IsNullOrEmpty(msgBox.Icon()))
                    {
                        bundle.AddItem("MSGICON", msgBox.Icon());
                    }
                    // Enum values are sent as their integer text, so the receiving side has to use
                    // the same numbering.
                    bundle.AddItem("MSGDIMTYPE", ((int)msgBox.GetDimType()).ToString());

                    List<MessageBox.Button> button = msgBox.ListButtons();
                    bundle.AddItem("MSGBUTTONNUM", button.Count.ToString());
                    for (int i = 0; i < button.Count; i++)
                    {
                        string key = "BUTTON" + i.ToString();
                        bundle.AddItem(key, button[i].Text());
                    }

                    bundle.AddItem("MsgBoxId", msgIndex.ToString());
                    bundle.AddItem("MsgBoxType", ((int)msgBox.Type()).ToString());
                    List<string> listExtraContents = msgBox.ExtraContents();
                    if (listExtraContents != null && listExtraContents.Count > 0)
                    {
                        bundle.AddItem("MsgExtraNum", listExtraContents.Count.ToString());
                        for (int i = 0; i < listExtraContents.Count; i++)
                        {
                            string key = "MsgExtraContent" + i.ToString();
                            bundle.AddItem(key, listExtraContents[i]);
                        }
                    }
                    Singleton<IPCProxy>.GetInstance().Send("ShowMessageBox", bundle);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Same keyed-bundle scheme as ShowMessageBox. Message, type, position and timeout are
        /// always sent, image and background image only when non-empty. Failures are logged, not
        /// thrown.
        /// </summary>
        public void ShowToastPopup(ToastPopup toastPopup)
        {
            using (Bundle bundle = new Bundle())
            {
                try
                {
                    bundle.AddItem("TOASTMSG", toastPopup.Message());
                    if (!string.IsNullOrEmpty(toastPopup.ImageUrl()))
                    {
                        bundle.AddItem("TOASTIMG", toastPopup.ImageUrl());
                    }
                    if (!string.IsNullOrEmpty(toastPopup.BGImageUrl()))
                    {
                        bundle.AddItem("TOASTBGIMG", toastPopup.BGImageUrl());
                    }
                    bundle.AddItem("TOASTTYPE", ((int)toastPopup.ToastType()).ToString());
                    bundle.AddItem("TOASTPOS", ((int)toastPopup.ToastPosition()).ToString());
                    bundle.AddItem("TOASTTIME", toastPopup.Timeout().ToString());
                    Singleton<IPCProxy>.GetInstance().Send("ShowToastPopup", bundle);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Does nothing: debug toasts are neither sent nor logged.
        /// </summary>
        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
        }

        public bool IsMenuVisible()
        {
            return false;
        }

        public bool IsMessageBoxVisible()
        {
            return false;
        }

        public RemoteType RemoteType()
        {
            // Reads the static value held by RemoteUtil; nothing in this class sets it.
            return RemoteUtil.remoteType;
        }

        /// <summary>
        /// Lazily creates one LibraryImpl and returns that same instance on later calls.
        /// </summary>
        public LibraryBase GetLibrary()
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: GetLibrary");
            if (library == null)
            {
                library = new LibraryImpl();
            }
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: GetLibrary END");
            return library;
        }

        /// <summary>
        /// Always 0.
        /// </summary>
        public int WindowID()
        {
            return 0;
        }
    }
}
