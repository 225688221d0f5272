/*
 * Lists Bluetooth connection states for connect, disconnect, delete and replace, each as request,
 * progress and outcome, followed by a second set of upper-case names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// StringEnumConverter writes member names to JSON, so renaming a member changes the serialized
	/// text, while reordering changes only the numbers.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum BTConnectionType
	{
		Connect,
		ConnectInProgress,
		ConnectSuccess,
		ConnectFailed,
		Disconnect,
		DisconnectInProgress,
		DisconnectSuccess,
		DisconnectFailed,
		Delete,
		DeleteInProgress,
		DeleteSuccess,
		DeleteFailed,
		Replace,
		ReplaceInProgress,
		ReplaceDisconnecting,
		ReplaceConnecting,
		ReplaceCompleted,
		Default,
		// Names the IoT apps (071, 087) use.
		BT_NONE,
		BT_CONNECT_REQUEST,
		BT_ON_CONNECTING,
		BT_CONNECT_SUCCESS,
		BT_CONNECTION_SUCCESS,
		BT_CONNECT_FAIL,
		BT_CONNECTION_ERROR,
		BT_DISCONNECT_REQUEST,
		BT_ON_DISCONNECTING,
		BT_DISCONNECT_SUCESS,
		BT_DISCONNECTION_SUCCESS,
		BT_DISCONNECT_FAIL,
		BT_DISCONNECTION_ERROR,
		BT_DELETE_REQUEST,
		BT_DELETE_ASK_USER,
		BT_REPLACE_ASK_USER,
		BT_REPLACE_DISCONNECTREQUEST,
		BT_REPLACE_CONNECTREQUEST,
		BT_REPLACE_DISCONNECTSUCESS,
		BT_REPLACE_CONNECTSUCESS,
		NEED_USER_CONFIRM_TO_CONNECT,
		NEED_USER_CONFIRM_TO_DELETE,
		PERFORM_DEVICE_CHANGE,
		PERFORM_TV_DELETE,
		/// <summary>
		/// Members count from 0, so this is 42, the number of members above it; InitialPairing then
		/// shares 19 with BT_CONNECT_REQUEST.
		/// </summary>
		NUM_OF_CONNECTION_STATES,
		// Pairing a device the add-device popup found is a connect request.
		InitialPairing = BT_CONNECT_REQUEST
	}
}
