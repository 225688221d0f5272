/*
 * Flags naming privacy notice kinds, so one value can hold several, such as US | KR = 4 | 8 = 12.
 */
using System;

namespace ZenlaLix.Enum
{
	[Flags]
	public enum SmartThingsPNType
	{
		/// <summary>
		/// CalmTech is 0 and has no bit, so HasFlag(CalmTech) is true for any value; only an
		/// equality test finds it.
		/// </summary>
		CalmTech = 0,
		GDPRAndLGPD = 1 << 0,
		NonGDPR = 1 << 1,
		US = 1 << 2,
		KR = 1 << 3,
		TURKEY = 1 << 4,
		CN = 1 << 5,
		/// <summary>
		/// Unknown takes bit 15, between bits 0 to 12 above and bits 16 to 28 below.
		/// </summary>
		Unknown = 1 << 15,
		Need_Agreement = 1 << 6,
		RemoteExperienceAndSmartTasks_PersonalInformationCollect = 1 << 7,
		Service_PersonalInformationCollect = 1 << 8,
		ConsentToCommunicatingPersonalInformationToPRC = 1 << 9,
		Deleting_GarvotixAccount = 1 << 10,
		ThirdParthDataSharing = 1 << 11,
		NoNeedDefiningForNotInstalledPPExecutor = 1 << 12,
		// Names the IoT apps (071, 087) use.
		None = 1 << 16,
		Basic = 1 << 17,
		Bixby = 1 << 18,
		BixbyDreamKorea = 1 << 19,
		Caoct = 1 << 20,
		CaoctDreamKorea = 1 << 21,
		FooterMobile = 1 << 22,
		IoTHubOptional = 1 << 23,
		Minimum = 1 << 24,
		Policies = 1 << 25,
		SAC_CHINA = 1 << 26,
		SAC_KR = 1 << 27,
		SAC_UK = 1 << 28
	}
}
