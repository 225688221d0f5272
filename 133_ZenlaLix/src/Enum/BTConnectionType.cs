using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Serialized by name, so renaming a member changes the JSON. Each operation has request,
	/// in-progress, success and failure stages.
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
	}
}
