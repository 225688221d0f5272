/*
 * Ways the app can be launched, counted from None at 0; no two names share a value, so each mode,
 * the upper-case MODE_ forms included, stays distinct.
 */
namespace ZenlaLix.Enum
{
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
		Unknown,
		AutoControl,
		Abort,
		MapViewShow,
		QuickPanel,
		Camera,
		VOICE,
		HOME,
		HOMEPAGE_DEVICE_GROUP,
		Click,
		DefaultView,
		FavoriteTap,
		Full_CameraTabCard,
		LaunchCameraFullViewMode,
		MODE_INIT,
		MODE_INSTANTON,
		MODE_NORMAL,
		MODE_ONEVENT,
		MODE_QPANEL,
		MODE_IRE,
		MODE_DEVICESETTINGS,
		MODE_EA,
		MODE_AWARENESS
	};
}
