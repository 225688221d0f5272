/*
 * Declares one event typed with this namespace's own PropertyChangedEventHandler delegate rather
 * than System.ComponentModel's.
 */
namespace Tizen.TV.Service.Flux.SAF
{
	public interface INotifyPropertyChanged
	{
		event PropertyChangedEventHandler PropertyChanged;
	}
}
