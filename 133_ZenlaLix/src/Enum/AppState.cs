/*
 * Names the application lifecycle events, numbered from Created at 0 to AppLocaleChanged at 5.
 */
namespace ZenlaLix.Enum
{
	public enum AppState
	{
		Created,
		Paused,
		Resumed,
		AppControlReceived,
		Terminated,
		AppLocaleChanged
	}
}
