/*
 * Defines the handler signature for PropertyChanged events: a sender plus
 * PropertyChangedEventArgs.
 */
using System;

namespace Tizen.TV.Service.Flux.SAF
{
	public delegate void PropertyChangedEventHandler(Object sender, PropertyChangedEventArgs e);
}
