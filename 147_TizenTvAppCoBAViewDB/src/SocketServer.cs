/*
 * Runs a background Unix domain socket server that handles one client connection at a time,
 * reading a single JSON request and acting on its eventType. Initialize starts the worker thread.
 * Start creates the listening socket and then loops on OnClientDataReceived until an exception
 * ends the loop. After that it closes the socket and clears the thread field, so a later
 * Initialize can start a new one. SELECT requests record the remote type and forward the selection
 * to the entity cache. WantToFocus requests get a JSON reply naming the highest-priority child of
 * "s/firstscreen" that wants focus.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using Deviced = Tizen.TV.System.Manager.Deviced;
using AmbientMode = Tizen.TV.System.Manager.AmbientMode;
using AmbientModeType = Tizen.TV.System.Manager.AmbientModeType;
using System.Text.Json;
using Socket = System.Net.Sockets.Socket;
using RequestSocketData = Tizen.TV.Service.CoBA.Common.Socket.RequestSocketData;
using ReturnSocketData = Tizen.TV.Service.CoBA.Common.Socket.ReturnSocketData;
using SocketEvent = Tizen.TV.Service.CoBA.Common.Socket.SocketEvent;

namespace Tizen.Tv.App.CoBA.ViewDB
{
  public class SocketServer : Singleton<SocketServer>
  {
    /// <summary>
    /// Initialize
    /// </summary>
    public void Initialize()
    {
      FSLogger.DebugC("Initialize. Socket thread[%s1]", (this.thread == null) ? "null" : "running");
      // The check and the creation happen under one lock, so concurrent callers start at most one
      // worker thread.
      lock (initLock) {
        if (this.thread == null) {
          thread = new Thread(()=>{ Start();});
          // As a background thread, it does not keep the process alive at shutdown.
          thread.IsBackground = true;
          thread.Start();
        }
      }
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~SocketServer()
    {
      FSLogger.DebugC();
      // The finalizer closes the listening socket if it is still open.
      CloseSocket();
    }

    private void Start()
    {
      FSLogger.DebugC("Start");

      // Only failures in socket creation, Accept or Receive reach this catch, because the handlers
      // catch their own exceptions. The finally then resets state so Initialize can restart the
      // server.
      try {
        CreateUnixSocket();
        while(true) {
          OnClientDataReceived();
        }
      }
      catch(Exception e) {
        FSLogger.Exception(e);
      }
      finally {
        FSLogger.DebugC("END");
        CloseSocket();
        thread = null;
      }
    }

    /// <summary>
    /// Create unix socket
    /// </summary>
    private void CreateUnixSocket()
    {
      // A non-null socket means one is already bound and listening. CloseSocket sets it back to
      // null, so a restart creates a fresh one.
      if (serverSocket != null) {
        return;
      }

      Socket newServerSocket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.IP);
      string endPoint = GetSocketFilePath();
      // A leftover socket file from an earlier run would make Bind fail, so it is removed first.
      if (File.Exists(endPoint)) {
        FSLogger.DebugC("unlink exist file");
        File.Delete( endPoint );
      }

      FSLogger.ErrorC("%s1 - path:%s2", DB.PACKAGE_NAME, endPoint);
      EndPoint ep = CreateEndPoint(endPoint);
      newServerSocket.Bind(ep);
      newServerSocket.Listen(5);
      // The field is only set after Bind and Listen succeed, so a failed setup leaves it null.
      serverSocket = newServerSocket;
    }

    /// <summary>
    /// Close Socket
    /// </summary>
    private void CloseSocket()
    {
      FSLogger.DebugC();
      if (serverSocket != null) {
        FSLogger.DebugC("dispose serverSocket");
        serverSocket.Close();
        serverSocket.Dispose();
        serverSocket = null;
      }
    }

    private string GetSocketFilePath()
    {
      // Plain concatenation with no separator added, so the shared directory constant must end
      // with one for home.sock to land inside it.
      return Tizen.TV.Service.CoBA.Common.DB.PATH_SHARED_TRUSTED + endPointFile;
    }

    private EndPoint CreateEndPoint(string endPoint)
    {
      //WARNING: This only works for current .NET implementation
      var type = typeof(Socket).Assembly.GetType("System.Net.Sockets.UnixDomainSocketEndPoint")
                 ?? Type.GetType("System.Net.Sockets.UnixDomainSocketEndPoint, System.Core");

      if (type == null) {
        throw new PlatformNotSupportedException("Current process is not running a compatible .NET runtime.");
      }

      var contructorInfo = type.GetConstructor(new [] { typeof(string) });
      return (EndPoint) contructorInfo.Invoke(new object[] {endPoint});
    }

    private void OnClientDataReceived()
    {
      FSLogger.DebugC();

      // Accept blocks until a client connects. The using disposes the client socket after
      // handling, so any reply must be sent before this block ends.
      using (Socket clientSocket = serverSocket.Accept()) {
        FSLogger.DebugC("Accept!");
        byte[] receiveBuffer = new byte[1024];
        // A single Receive of at most 1024 bytes is read; longer requests are cut off. Bytes not
        // filled remain zero.
        clientSocket.Receive(receiveBuffer);
        string received = global::System.Text.Encoding.ASCII.GetString(receiveBuffer);
        // Strips the zero padding left in the buffer, then whitespace. For example, a 40-byte
        // request leaves 984 trailing zero bytes that are removed here.
        received = received.Trim('\0').Trim();

        RequestSocketData jsonSocketData;
        string received_action;
        // Requests with an unknown eventType are ignored, and the connection closes without a
        // reply.
        if (ParseReceivedData(received, out jsonSocketData, out received_action)) {
          if (received_action == SocketEvent.SELECT.ToString()) {
            DoSelectAction(jsonSocketData);
          }
          else if (received_action == SocketEvent.WantToFocus.ToString()) {
            DoWantToFocus(clientSocket);
          }
        }
      }
    }

    private bool ParseReceivedData(string jsonString, out RequestSocketData jsonSocketData,
                                   out string action)
    {
			// Returns false with a null action when the JSON deserializes to null, lacks an
			// eventType, or fails to parse.
			action = null;

      try {
        jsonSocketData = JsonSerializer.Deserialize<RequestSocketData>(jsonString);
        if (jsonSocketData == null || jsonSocketData.eventType == null) {
          FSLogger.ErrorC("Received data is invalid. %s1", jsonString);
          return false;
        }

        action = jsonSocketData.eventType;
      }
      catch(Exception e) {
        FSLogger.Error(e);
        action = null;
				jsonSocketData = null;
        return false;
      }

      return true;
    }

    private void DoSelectAction(RequestSocketData socketData)
    {
      try {
        // uid, componentId and remoteType are all required; missing any of them drops the request.
        if (socketData == null || string.IsNullOrWhiteSpace(socketData.uid)
                                || string.IsNullOrWhiteSpace(socketData.componentId)
                                || string.IsNullOrWhiteSpace(socketData.remoteType)) {
          FSLogger.ErrorC("Received data is invalid. %s1", socketData?.GetDataString());
          return;
        }

        string UID = socketData.uid;
        string remoteType = socketData.remoteType;
        string targetComponentId = socketData.componentId;

        FSLogger.DebugC("Selected UID: %s1", UID);
        FSLogger.DebugC("Selected CompID: %s1", targetComponentId);
        FSLogger.DebugC("RemoteType: %s1", remoteType);

        // The remote type arrives as text and is parsed as an integer with invariant culture. For
        // example, "2" becomes RemoteType value 2. A non-numeric value throws, which the catch
        // below logs, and nothing else is done.
        RemoteUtil.remoteType = (RemoteType)int.Parse(remoteType, NumberStyles.Any, CultureInfo.InvariantCulture);

        // If the cache does not handle the UID, the not-found handler receives the component id.
        // OnSelectedDone is then sent over IPC with the UID.
        if (!EntityCache.GetInstance().OnSelected(UID)) {
          if (!String.IsNullOrEmpty(targetComponentId)) {
            FSLogger.InfoC("UID (%s1) / Component ID (%s2)", UID, targetComponentId);

            EntityCache.GetInstance().NotFoundEntityHandler?.Invoke(targetComponentId);

            FSEventManager.Send<FSEventManager.Object>(delegate
            {
              // The bundle is disposed right after the IPC send inside the queued delegate.
              using (Bundle kWordset = new Bundle())
              {
                kWordset.AddItem("UID", UID.ToString());
                IPCProxy.GetInstance().Send("OnSelectedDone", kWordset);
              }
            });
          }
        }
        return;
      }
      catch(Exception e) {
        FSLogger.Error(e);
      }
    }

    private void DoWantToFocus(Socket clientSocket)
    {
      try
      {
        // The candidate may be null, in which case the reply carries a null candidateId.
        string candidateID = GetRuntimeFocusCategoryID();
        FSLogger.InfoC("candidate ID: %s1", candidateID);

        ReturnSocketData returnData = new ReturnSocketData();
        returnData.eventType = SocketEvent.WantToFocus.ToString();
        returnData.candidateId = candidateID;

        string jsonResult = JsonSerializer.Serialize(returnData);
        // Encoding.ASCII replaces any non-ASCII character with '?'.
        byte[] sendBuffer = Encoding.ASCII.GetBytes(jsonResult);

        int ret = clientSocket.Send(sendBuffer,sendBuffer.Length,SocketFlags.None);
        FSLogger.ErrorC("ret: %d1", ret);
      }
      catch(Exception e) {
        FSLogger.Error(e);
      }
    }

    private string GetRuntimeFocusCategoryID()
    {
			string              candidateID   = null;
			List<Component>     listComponent = new List<Component>();
			AppListManager.GetInstance().GetComponents("s/firstscreen", ref listComponent);
			List<Component> listTgt;
			// Only the children of the first returned component are considered. With no children,
			// null is returned.
			if( (listTgt = listComponent[0].ChildAll()) == null || listTgt.Count == 0) {
				FSLogger.ErrorC("Can not set run time focus!!! listComponent.Count: %d1", ((listTgt == null)? 0: listTgt.Count));
				return candidateID;
			}

      FSPowerManager powerManager = new FSPowerManager();
      FSPowerManager.State curPwrState = powerManager.PowerState();

      int BACKLIGHT_MAX = 0;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BACKLIGHT_MAX, out BACKLIGHT_MAX);

      //Prevent to bother user selection when TV in ART Mode or Standby mode.
      if (IsFrameArtMode() == true || (curPwrState == FSPowerManager.State.STANDBY && BACKLIGHT_MAX != 0)) {
        FSLogger.InfoC("    Set to %s1 (power state: %s2)", candidateID, FSLogger.GetEnumName(curPwrState));
        return candidateID;
      }

      // Only positive priorities count, and a later component must be strictly higher to win. For
      // example, priorities 3, 5, 5 pick the second component.
      int candidatePriority = -1;
      foreach(Component component in listTgt) {
        int priority = 0;
        if(component.WantToFocus(ref priority) && priority > 0 && candidatePriority < priority) {
          candidatePriority = priority;
          candidateID       = component.ID;
          FSLogger.InfoC("[candidateID] ... %s1 (priority: %d1)", candidatePriority, candidateID);
        }
        FSLogger.DebugC("... %s1 (priority: %d1)", priority, component.ID);
      }
			return candidateID;
		}

    /// <summary>
    /// Checks whether the current screen mode is Frame Art mode or not.
    /// </summary>
    /// <returns>Returns whether current device is in ArtMode or not.</returns>
    private bool IsFrameArtMode()
    {
      AmbientMode ambMode = Deviced.GetAmbientMode();
      AmbientModeType ambType = Deviced.GetAmbientModeType();

      // Both conditions must hold: the ambient mode is ART_MODE and the mode type has the
      // FRAME_ART flag set.
      bool isArtMode = ((ambMode == AmbientMode.ART_MODE) && (((ambType & AmbientModeType.FRAME_ART) != 0) ? true : false));
      FSLogger.InfoC("    AmbientMode: %s1, AmbientModeType: %s2 => Art Mode: %s3",
                    FSLogger.GetEnumName(ambMode), FSLogger.GetEnumName(ambType), ((isArtMode) ? "T" : "F"));
      return (isArtMode);
    }

    /// <summary>
    /// Guards the check-and-create of the worker thread in Initialize.
    /// </summary>
    private readonly object initLock = new object();
    /// <summary>
    /// Null whenever no worker is running, including after Start exits.
    /// </summary>
    private Thread thread = null;
    /// <summary>
    /// Shared between the worker thread and the finalizer; null before creation and after
    /// CloseSocket.
    /// </summary>
    private Socket serverSocket = null;
    private readonly string endPointFile = "home.sock";
  }
}
