/*
 * Declares two nested enums: the app's power lifecycle states, and four screen orientations plus
 * an invalid value.
 */
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Configs
{
	public class Enums
	{
		public enum POWER_STATE
		{
			NONE,
			PAUSE,
			RESUME,
			TERMINATE,
		};
		public enum ROTATION_STATUS
		{
			INVALID,
			LANDSCAPE,
			LANDSCAPE_REVERSED,
			PORTRAIT,
			PORTRAIT_REVERSED,
		};
	}
}
