/*
 * Four attribute tags for map devices, with None last at 3.
 */
namespace ZenlaLix.MapData
{
	public enum DeviceAttribute
	{
		st,
		d2d,
		self,
		None
	}
}
