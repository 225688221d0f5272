/*
 * Contract for receiving bound view-model property updates, with the same signature as BindData's
 * callback.
 */
using System.Reflection;

namespace Tizen.TV.Service.Flux.SAF
{
    public interface IBinder
    {

        void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _viewModel);

    }

}
