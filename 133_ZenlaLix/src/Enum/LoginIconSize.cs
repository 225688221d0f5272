/*
 * Keys for UserAccount's icon dictionary, one per icon size.
 */
namespace ZenlaLix.Enum
{
	public enum LoginIconSize
	{
		IconPath40,
		IconPath60,
		IconPath120,
		IconPath300,
		IconPathSVG,
		IconPathUserCustom
	}
}
