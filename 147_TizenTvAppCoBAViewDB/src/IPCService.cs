/*
 * Receives named IPC calls from a remote peer and routes each one to a local singleton. The
 * constructor fills the base class's functionList, which maps each call name to a private handler.
 * Each handler reads string items from the incoming Bundle and parses the numeric ones with the
 * invariant culture. It then forwards the values to CompEventHandler, EntityCache, BPIStateManager
 * or CallbackManager. Every handler catches and logs its own exceptions and returns null, so no
 * reply bundle is built and a bad item only skips that one call. State is shared through those
 * singletons, such as the focused ID in EntityCache and RemoteUtil.remoteType.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using CustomIPC = Tizen.TV.Service.CoBA.Common.CustomIPC;
using RemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType;
using BPIEvent = Tizen.TV.Service.CoBA.BPI.BPIEvent;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// IPCStub hands this type to Stub.Listen. The handlers are reachable only through the names
    /// that RegisterFunction adds to functionList.
    /// </summary>
    public class IPCService : CustomIPC.Stub.ServiceBase
    {
        public IPCService()
        {
            FSLogger.DebugC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "");
            // Registration runs in the constructor, so the name table is filled before any call
            // can be looked up.
            RegisterFunction();
        }
        ~IPCService()
        {
        }

        public override void OnConnected()
        {
            FSLogger.DebugC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "DGB IPCService OnConnected");
        }

        public override void OnTerminate()
        {
            FSLogger.ErrorC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "DGB IPCService OnTerminate");
            // The service disposes itself when the connection terminates.
            this.Dispose();
        }

        /// <summary>
        /// Listeners are not stored, so registering or unregistering one has no effect here.
        /// </summary>
        public override void RegisterListener(CustomIPC.Stub.IPCListener listener)
        {
        }

        public override void UnregisterListener(CustomIPC.Stub.IPCListener listener)
        {
        }

        protected override void RegisterFunction()
        {
            FSLogger.DebugC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, "DGB IPCService RegisterFunction");
            // Each key is the call name the remote side sends, and each value is a handler that
            // takes the incoming Bundle and returns a Bundle.
            functionList.Add("OnShow", DelegateOnShow);
            functionList.Add("OnHide", DelegateOnHide);
            functionList.Add("OnFocused", DelegateOnFocused);
            functionList.Add("OnUnfocused", DelegateOnUnfocused);
            functionList.Add("OnSelected", DelegateOnSelected);
            functionList.Add("OnMenuSelected", DelegateOnMenuSelected);
            functionList.Add("OnMove", DelegateOnMove);
            functionList.Add("OnBPIEvent", DelegateBPIEvent);
            functionList.Add("InvokeReplyCB", DelegateInvokeReplyCB);
            functionList.Add("InvokeMsgBoxButtonCB", DelegateInvokeMsgBoxButtonCB);
            functionList.Add("StoredCompEvents", DelegateStoredCompEvents);
            functionList.Add("CommonEvent", DelegateCommonEvent);
        }

        /*************************** START - About CompEvent ************************/
        private Applications.Bundle DelegateOnShow(Applications.Bundle bundle)
        {
            try
            {
                // The success flag of TryGetItem is ignored, so a missing key is not rejected
                // here, and whatever param1 holds is passed on.
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive Show param1: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                // The raw ID string is forwarded together with the event name. OnHide, OnFocused
                // and OnUnfocused follow the same path.
                CompEventHandler.GetInstance().SetCompEvent(param1, "OnShow");
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnHide(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive Hide param1: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                CompEventHandler.GetInstance().SetCompEvent(param1, "OnHide");
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnFocused(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive Focused param1: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                // Parsing comes first, so a non-numeric ID throws and neither the focus nor the
                // comp event is recorded. NumberStyles.Any with the invariant culture accepts
                // group separators and surrounding spaces, so " 1,200 " becomes 1200.
                int focusedId = int.Parse(param1, NumberStyles.Any, CultureInfo.InvariantCulture);
                EntityCache.GetInstance().SetFocusedID(focusedId);
                CompEventHandler.GetInstance().SetCompEvent(param1, "OnFocused");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnUnfocused(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive Unfocused param1: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                // -1 clears the focused ID whatever param1 is. The unfocus event itself still
                // carries param1.
                EntityCache.GetInstance().SetFocusedID(-1);
                CompEventHandler.GetInstance().SetCompEvent(param1, "OnUnfocused");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnSelected(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive Selected param1: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                bundle.TryGetItem("RemoteType", out string remoteType);
                FSLogger.DebugC("RemoteType: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, remoteType);
                // RemoteType must be an integer string. If it is absent or non-numeric, the parse
                // throws and the selection is never processed. The cast accepts any int, including
                // values with no named enum member.
                RemoteUtil.remoteType = (RemoteType)int.Parse(remoteType, NumberStyles.Any, CultureInfo.InvariantCulture);

                // When OnSelected returns false, the second param is read as a component ID. Only
                // if that ID is non-empty does NotFoundEntityHandler run and OnSelectedDone go
                // back to the peer with the UID.
                if (!EntityCache.GetInstance().OnSelected(param1))
                {
                    bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param2);
                    if (!string.IsNullOrEmpty(param2))
                    {
                        FSLogger.InfoC("UID (%s1) / Component ID (%s2)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1, param2);
                        EntityCache.GetInstance().NotFoundEntityHandler?.Invoke(param2);
                        // The reply bundle is disposed as soon as Send returns.
                        using (var data = new Applications.Bundle())
                        {
                            data.AddItem("UID", param1.ToString());
                            IPCProxy.GetInstance().Send("OnSelectedDone", data);
                        }
                    }
                }
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnMenuSelected(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                bundle.TryGetItem("menuIndex", out string param2);
                // menuIndex is required. If it is missing or non-numeric, the parse throws before
                // the menu selection reaches EntityCache.
                int userIndex = int.Parse(param2, NumberStyles.Any, CultureInfo.InvariantCulture);

                // userIndex fills %d1, and param1 and param2 fill %s1 and %s2.
                FSLogger.DebugC("Receive MenuSelected param1: %s1, param2: %s2, %d1", userIndex, 9999999L, 9999999L, 9999999L, 9999999L, param1, param2);
                if (!EntityCache.GetInstance().OnMenuSelected(param1, userIndex))
                {
                    bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param3);
                    if (!string.IsNullOrEmpty(param3))
                    {
                        FSLogger.InfoC("UID (%s1) / Component ID (%s2) / index (%d1)", userIndex, 9999999L, 9999999L, 9999999L, 9999999L, param1, param3);
                        // This fallback runs only when OnMenuSelected returns false and a
                        // component ID was sent as the second param.
                        EntityCache.GetInstance().MenuSelectedHandler?.Invoke(param3, userIndex);
                    }
                }
            }
            catch(global::System.Exception e)
            {
                FSLogger.Error(e);
            }
            return null;
        }

        private Applications.Bundle DelegateOnMove(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param0);
                bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param1);
                bundle.TryGetItem("UID", out string param2);
                // The first two params are the from and to positions and must both parse as
                // integers. The UID stays a string.
                int from = int.Parse(param0, NumberStyles.Any, CultureInfo.InvariantCulture);
                int to = int.Parse(param1, NumberStyles.Any, CultureInfo.InvariantCulture);

                FSLogger.DebugC("Receive OnMove UID: %s1, from: %d1, to: %d2", from, to, 9999999L, 9999999L, 9999999L, param2);
                // Unlike the selection handlers, this fallback gets the component ID by looking up
                // the UID in EntityCache rather than reading it from the bundle.
                if (!EntityCache.GetInstance().OnMove(param2, from, to))
                {
                    string componentID = EntityCache.GetInstance().GetEntityComponentID(param2);
                    if (!string.IsNullOrEmpty(componentID))
                    {
                        FSLogger.InfoC("UID (%s1) / Component ID (%s2)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param2, componentID);
                        EntityCache.GetInstance().NotFoundEntityHandler?.Invoke(componentID);
                    }
                }
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }
        /*************************** END - About CompEvent ************************/

        private Applications.Bundle DelegateBPIEvent(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);

                FSLogger.DebugC("Receive BPIEvent param: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                // The match is case-sensitive against enum member names: "KeyBack" gives
                // BPIEvent.KeyBack, but "keyback", an unknown name or a null param all leave
                // BPIEventNone.
                BPIEvent bpiEvent = BPIEvent.BPIEventNone;
                switch (param1)
                {
                    case nameof(BPIEvent.KeyBack):
                        bpiEvent = BPIEvent.KeyBack;
                        break;
                    case nameof(BPIEvent.KeyHome):
                        bpiEvent = BPIEvent.KeyHome;
                        break;
                    case nameof(BPIEvent.KeySource):
                        bpiEvent = BPIEvent.KeySource;
                        break;
                    case nameof(BPIEvent.KeyExit):
                        bpiEvent = BPIEvent.KeyExit;
                        break;
                    case nameof(BPIEvent.Show):
                        bpiEvent = BPIEvent.Show;
                        break;
                    case nameof(BPIEvent.ShowFinished):
                        bpiEvent = BPIEvent.ShowFinished;
                        break;
                    case nameof(BPIEvent.Hide):
                        bpiEvent = BPIEvent.Hide;
                        break;
                    case nameof(BPIEvent.HideTimeOut):
                        bpiEvent = BPIEvent.HideTimeOut;
                        break;
                    case nameof(BPIEvent.ShowPopup):
                        bpiEvent = BPIEvent.ShowPopup;
                        break;
                    case nameof(BPIEvent.HidePopup):
                        bpiEvent = BPIEvent.HidePopup;
                        break;
                    case nameof(BPIEvent.ShowContentBrowser):
                        bpiEvent = BPIEvent.ShowContentBrowser;
                        break;
                    case nameof(BPIEvent.HideContentBrowser):
                        bpiEvent = BPIEvent.HideContentBrowser;
                        break;
                    case nameof(BPIEvent.KeyMultiView):
                        bpiEvent = BPIEvent.KeyMultiView;
                        break;
                    case nameof(BPIEvent.PageLoadingCompleted):
                        bpiEvent = BPIEvent.PageLoadingCompleted;
                        break;
                    case nameof(BPIEvent.SideBarOpen):
                        bpiEvent = BPIEvent.SideBarOpen;
                        break;
                    case nameof(BPIEvent.SidebarClose):	
                        bpiEvent = BPIEvent.SidebarClose;	
                        break;
                    case nameof(BPIEvent.ShowMenuByLongPress):	
                        bpiEvent = BPIEvent.ShowMenuByLongPress;	
                        break;
                    case nameof(BPIEvent.WindowVisibilityOn):	
                        bpiEvent = BPIEvent.WindowVisibilityOn;	
                        break;
                    case nameof(BPIEvent.ShowMenuByArrow):	
                        bpiEvent = BPIEvent.ShowMenuByArrow;	
                        break;
                    case nameof(BPIEvent.REQUEST_LOAD_RESP):
                        bpiEvent = BPIEvent.REQUEST_LOAD_RESP;
                        break;
                    case nameof(BPIEvent.LOADED):
                        bpiEvent = BPIEvent.LOADED;
                        break;
                }

                // The event is sent even when no case matched, so BPIEventNone can reach
                // BPIStateManager.
                BPIStateManager.GetInstance().SendBpiEvent(bpiEvent);
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateInvokeReplyCB(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem("callbackId", out string param1);

                FSLogger.DebugC("Receive InvokeReplyCB callbackId: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, param1);
                // callbackId is removed before the copy, so the values passed to the callback hold
                // only the payload items.
                bundle.RemoveItem("callbackId");

                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (string key in bundle.Keys)
                {
                    bundle.TryGetItem(key, out string value);
                    values.Add(key, value);
                }

                // If no reply callback is set, the reply is dropped without a log entry.
                CallbackManager.GetInstance().InvokeReplyCallback?.Invoke(param1, values);
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        private Applications.Bundle DelegateInvokeMsgBoxButtonCB(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                // Both the message-box ID and the button index must parse as integers, or the
                // button handler is not called.
                int id = int.Parse(param1, NumberStyles.Any, CultureInfo.InvariantCulture);
                bundle.TryGetItem(CommonKey.KEY_SECOND_PARAM, out string param2);
                int buttonIndex = int.Parse(param2, NumberStyles.Any, CultureInfo.InvariantCulture);
                FSLogger.DebugC("Receive DelegateInvokeMsgBoxButtonCB id: %d1, buttonIndex: %d2", id, buttonIndex);
                CallbackManager.GetInstance().InvokeButtonHandler(id, buttonIndex);
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateStoredCompEvents(Applications.Bundle bundle)
        {
            try
            {
                bundle.TryGetItem(CommonKey.KEY_FIRST_PARAM, out string param1);
                // The stored-events string is passed on unparsed to the method name as it stands.
                CompEventHandler.GetInstance().SetSotredData(param1);
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        private Applications.Bundle DelegateCommonEvent(Applications.Bundle bundle)
        {
            try
            {
                // Unlike the reply path, no key is removed here. Every item is copied and logged
                // before the common-event callback runs.
                Dictionary<string, string> param = new Dictionary<string, string>();
                foreach (string key in bundle.Keys)
                {
                    bundle.TryGetItem(key, out string value);
                    FSLogger.DebugC("%s1, %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, key, value);
                    param.Add(key, value);
                }
                CallbackManager.GetInstance().InvokeCommonEventCallBack(param);
            }
            catch(global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }
    }
}
