// Stand-in for the UI toolkit's FindByName (Tizen.NUI.Binding.NameScopeExtensions): the element an
// x:Name names in the XAML loaded into this view (null when none was loaded or the type differs).
using Tizen.NUI.Binding.Internals;

namespace Tizen.NUI.Binding
{
    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this object element, string name)
        {
            return NameScope.GetNameScope(element)?.FindByName(name) is T found ? found : default(T);
        }
    }
}
