// Stand-in for the UI toolkit's XAML name scope (Tizen.NUI.Binding.Internals.NameScope): the x:Name
// names of one loaded XAML tree, kept on its root view.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tizen.NUI.Binding.Internals
{
    public class NameScope
    {
        private static readonly ConditionalWeakTable<object, NameScope> scopes = new ConditionalWeakTable<object, NameScope>();
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public void RegisterName(string name, object scopedElement)
        {
            names[name] = scopedElement;
        }

        public object FindByName(string name)
        {
            return names.TryGetValue(name, out object element) ? element : null;
        }

        public static NameScope GetNameScope(object bindable)
        {
            return bindable != null && scopes.TryGetValue(bindable, out NameScope scope) ? scope : null;
        }

        public static void SetNameScope(object bindable, NameScope value)
        {
            scopes.AddOrUpdate(bindable, value);
        }
    }
}
