using System;

namespace Tizen.TV.Service.Flux.SAF
{
	/// <summary>
	/// Defines a handler type taking a single untyped argument, with no sender parameter.
	/// </summary>
	public delegate void _EventHandler(Object para);
}
