/*
 * Builds a version label from three integer constants; with the current values ToString returns
 * "cms-api.net-0.5.0".
 */
namespace Tizen.TV.Service.Cms
{
	public static class ApiVersion
	{
		public const int VERSION_MAJOR = 0;
		public const int VERSION_MINOR = 5;
		public const int VERSION_PATCH = 0;

		public static string ToString()
		{
			return "cms-api.net-" + VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_PATCH;
		}
	}
}
