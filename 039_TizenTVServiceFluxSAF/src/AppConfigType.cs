/*
 * Enumerates application configuration kinds, each with an explicit numeric code.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	public enum AppConfigType
	{
		NONE = 0,
		DISABLE_MENU = 160,
		WINDOW_EVT = 161,
	}
}
