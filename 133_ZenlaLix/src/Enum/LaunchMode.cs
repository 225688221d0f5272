namespace ZenlaLix.Enum
{
	/// <summary>
	/// None is zero, the default value.
	/// </summary>
	public enum LaunchMode
	{
		None,
		Normal,
		MapView,
		HubOnboarding,
		Bixby,
		HomeCCTV,
		MultiView,
		TransitToMultiView,
		FridgeInnerView,
		TermsAndCondition,
		Unknown
	};
}
