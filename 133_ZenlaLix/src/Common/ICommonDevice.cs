/*
 * Lets source devices and other device kinds be stored, cloned and updated through one shared set
 * of settable fields.
 */
using System;
using ZenlaLix.Enum.Things;

namespace ZenlaLix.Common
{
	public interface ICommonDevice : ICloneable
	{
		string DeviceId { get; set; }
		string Name { get; set; }
		string StateText { get; set; }
		DeviceType DeviceType { get; set; }
		DeviceService DeviceService { get; set; }
		ActionState ActionState { get; set; }
	}
}
