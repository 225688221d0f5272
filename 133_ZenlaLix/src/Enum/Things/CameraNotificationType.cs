/*
 * Flags for camera alert kinds; Unknown is 0, meaning no bit set.
 */
using System;

namespace ZenlaLix.Enum.Things
{
	[Flags]
	public enum CameraNotificationType
	{
		Motion = 1 << 0,
		Sound = 1 << 1,
		Person = 1 << 2,
		Ring = 1 << 3,
		Unknown = 0
	};
}
