// Stand-in for the UI toolkit's bindable object, the base of every UI handle (Tizen.NUI.Binding):
// the values of its bindable properties. SetValue keeps the value and calls the property's
// propertyChanged when it differs from the current one; GetValue reads the property's
// defaultValueCreator where it has one (the property lives elsewhere), else the kept value, else
// the default.
using System.Collections.Generic;

namespace Tizen.NUI.Binding
{
    public abstract class BindableObject
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();

        public object GetValue(BindableProperty property)
        {
            if (property.DefaultValueCreator != null)
            {
                return property.DefaultValueCreator(this);
            }
            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            var old = GetValue(property);
            values[property] = value;
            if (!Equals(old, value))
            {
                property.PropertyChanged?.Invoke(this, old, value);
            }
        }
    }
}
