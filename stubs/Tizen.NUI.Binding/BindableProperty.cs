// Stand-in for the UI toolkit's bindable property (Tizen.NUI.Binding): a named property of a type
// on a declaring type, with its default value, the callback run when its value changes, and the
// callback that reads its current value.
using System;

namespace Tizen.NUI.Binding
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty()
        {
        }

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; private set; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; private set; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            object defaultBindingMode = null, object validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            object propertyChanging = null, object coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DeclaringType = declaringType,
                DefaultValue = defaultValue,
                PropertyChanged = propertyChanged,
                DefaultValueCreator = defaultValueCreator,
            };
        }
    }
}
