/*
 * Reads the "content_info" JSON from the host info and uses its d2d_mode to build a ProviderD2D
 * around either a socket server or a socket client, then prepares it with the connection ID and
 * the shared listeners list. Send requests are later passed on to that ProviderD2D. The d2dRequest
 * field is set here and read by SendToDevice, so D2DControl must succeed before any transfer can
 * go out.
 */
using System;
using System.Collections.Generic;
using Tizen.Network.Connection;
using Tizen.TV.Security;
using Newtonsoft.Json;
using Tizen.TV.Service.ContentSharing.Provider;
using CoBA = Tizen.TV.Service.CoBA;
using D2DSocket = Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
	public sealed partial class ContentProviderD2D : IContentProvider
	{
		#region --- D2D
		private void D2DControl(Dictionary<string, string> hostInfo)
		{
			if (hostInfo == null)
			{
				CoBA.Common.FSLogger.Error("HostInfo is null!");
				return;
			}

			// Stays None for a missing or unknown d2d_mode, so the switch only logs an error and
			// d2dRequest is left as it was.
			var d2dMode = D2DMode.None;
			hostInfo.TryGetValue("content_info", out var content_info);
			CoBA.Common.FSLogger.Info("content_info:" + content_info);
			try
			{
				if (string.IsNullOrEmpty(content_info))
				{
					CoBA.Common.FSLogger.Error("content_info value is null or empty!!!");
					return;
				}

				ContentInfoData value = JsonConvert.DeserializeObject<ContentInfoData>(content_info);

				if (value == null)
				{
					CoBA.Common.FSLogger.Error("objvalue is null!!!");
					return;
				}
				CoBA.Common.FSLogger.Info("d2d_mode:" + value.D2DMode);
				CoBA.Common.FSLogger.Info("connection_id:" + value.ConnectionID);
				CoBA.Common.FSLogger.Info("request_id:" + value.RequestID);
				CoBA.Common.FSLogger.Info("id:" + value.ID);
				// The match is exact and case-sensitive, so "Socket" or "CLIENT" leaves the mode
				// as None.
				if (value.D2DMode == "socket")
				{
					d2dMode = D2DMode.Socket;
				}
				else if (value.D2DMode == "client")
				{
					d2dMode = D2DMode.Client;
				}

				switch (d2dMode)
				{
					case D2DMode.Socket:
						{
							// Each successful call builds a new ProviderD2D and replaces any
							// earlier one.
							d2dRequest = new ProviderD2D(new D2DSocket.SocketServer());
							// Server mode passes null as the connect data, while client mode
							// passes value.ConnectData.
							d2dRequest.D2DReadyToUse(value.ConnectionID, content_info, listeners, null);
						}
						break;
					case D2DMode.Client:
						{
							d2dRequest = new ProviderD2D(new D2DSocket.SocketClient());
							d2dRequest.D2DReadyToUse(value.ConnectionID, content_info, listeners, value.ConnectData);
						}
						break;
					case D2DMode.None:
					default:
						{
							CoBA.Common.FSLogger.Error("this mode is none!!");
						}
						break;
				}
			}
			catch (Exception ex)
			{
				// Bad JSON and exceptions thrown by D2DReadyToUse are logged only and never reach
				// the caller.
				CoBA.Common.FSLogger.Exception(ex);
			}
		}

		private void SendToDevice(string requestID, List<string> cids, List<string> sources, IRequestCallback cb, object userData)
		{
			// When D2DControl has not set up a provider, the request is logged and dropped, and cb
			// is never called.
			if (d2dRequest == null)
			{
				CoBA.Common.FSLogger.Error("D2D Provider set not yet");
			}
			else
				d2dRequest.SendToDevice(requestID, cids, sources, cb, userData);
		}

		#endregion
	}
}
