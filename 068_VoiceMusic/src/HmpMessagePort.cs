/*
 * Creates a single instance on first use, which owns a local message port named after this app's
 * id plus "_inPort" and starts listening as soon as it is built. Received messages are logged and
 * relayed to MessageReceived subscribers. Send goes out over the same port. Destroy stops
 * listening and disposes the port; after that, the same instance is still returned, and Send only
 * logs a warning.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Newtonsoft.Json;

namespace VoiceMusic
{
	public class HmpMessagePort
	{
		MessagePort m_messagePort = null;
		static HmpMessagePort m_instance = null;
		public event EventHandler<MessageReceivedEventArgs> MessageReceived;

		HmpMessagePort()
		{
			Tizen.Log.Info("VOICEMUSIC", "");

			string portName = Info.AppId + "_inPort";

			m_messagePort = new MessagePort(portName, false);			
			m_messagePort.MessageReceived += OnMessagePortMessageReceived;
			m_messagePort.Listen();
		}
		
		void StopMessagePort()
		{
			if (m_messagePort != null)
			{
				Tizen.Log.Info("VOICEMUSIC", "");
				m_messagePort.StopListening();
				m_messagePort.MessageReceived -= OnMessagePortMessageReceived;
				m_messagePort.Dispose();
				m_messagePort = null;
			}
		}

		public static HmpMessagePort GetInstance()
		{
			if (m_instance == null)
			{	
				m_instance = new HmpMessagePort();
			}
			return m_instance;
		}

		public static void Destroy()
		{
			if (m_instance == null)
			{
				return;
			}
			m_instance.StopMessagePort();
		}

		public void Send(Bundle message, string remoteAppId, string remotePortName)
		{
			if (m_messagePort == null)
			{
				Tizen.Log.Warn("VOICEMUSIC", "local message port not initialized");
				return;
			}

			m_messagePort.Send(message, remoteAppId, remotePortName);
		}

		/// <summary>
		/// An exception thrown by a subscriber is caught and logged here. Because multicast
		/// invocation stops at the first exception, any subscribers after the failing one are not
		/// called for that message.
		/// </summary>
		void OnMessagePortMessageReceived(object sender, MessageReceivedEventArgs mrEa)
		{
			try
			{
				RemoteValues remote = mrEa.Remote;
				if (remote != null)
				{
					Tizen.Log.Info("VOICEMUSIC", "Start AppId:" + remote.AppId + "  PortName:" + remote.PortName);
				}
				else
				{
					Tizen.Log.Info("VOICEMUSIC", "Start");
				}
				
				if (MessageReceived != null)
				{
					MessageReceived(sender, mrEa);
				}

				Tizen.Log.Info("VOICEMUSIC", "Finished");
			}
			catch (Exception e)
			{
				Tizen.Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}
	}
}
