/*
 * Groups seven string constants, each value being its field name in lower case, named as instance
 * identifiers.
 */
namespace Tizen.Tv.App.CoBA.Components
{
	public static class ConstInstanceID
	{
		public const string SERVICE = "service";
		public const string DEVICE = "device";
		public const string WEB = "web";
		public const string VIDEO = "video";
		public const string COMMUNICATION = "communication";
		public const string PERSONAL = "personal";
		public const string HOWTOUSE = "howtouse";
	}
}
