/*
 * Declares one method that takes an integer bind type, a reflected property and a ViewModelBase
 * instance.
 */
using System.Reflection;

namespace Tizen.TV.Service.Flux.SAF
{
	public interface IBinder
	{
		void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _viewModel);
	}
}
