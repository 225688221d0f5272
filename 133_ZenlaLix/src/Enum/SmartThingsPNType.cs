using System;

namespace ZenlaLix.Enum
{
	/// <summary>
	/// Flags, but CalmTech is zero, so it cannot be tested with HasFlag.
	/// </summary>
	[Flags]
	public enum SmartThingsPNType
	{
		CalmTech = 0,
		GDPRAndLGPD = 1 << 0,
		NonGDPR = 1 << 1,
		US = 1 << 2,
		KR = 1 << 3,
		TURKEY = 1 << 4,
		CN = 1 << 5,
		Unknown = 1 << 15,
		Need_Agreement = 1 << 6,
		RemoteExperienceAndSmartTasks_PersonalInformationCollect = 1 << 7,
		Service_PersonalInformationCollect = 1 << 8,
		ConsentToCommunicatingPersonalInformationToPRC = 1 << 9,
		Deleting_GarvotixAccount = 1 << 10,
		ThirdParthDataSharing = 1 << 11,
		NoNeedDefiningForNotInstalledPPExecutor = 1 << 12
	}
}
