/*
 * Enumerates view kinds numbered from zero, so MAX takes the value 3, the count of the members
 * before it.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	public enum ViewType
	{
		DEFAULT = 0,
		SUBVIEW,
		POPUPVIEW,
		MAX
	}
}
