/*
 * Event data that carries a property name and an optional parameter object. Both are set once in
 * the constructor and exposed as overridable read-only properties.
 */
using System;
using System.ComponentModel;

namespace Tizen.TV.Service.Flux.SAF
{
    public class PropertyChangedEventArgs: EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, object obj = null)
        {
            PropertyName = propertyName;
            Parameter = obj;
        }

        public virtual string PropertyName
        {
            get;
        }

        public virtual object Parameter
        {
            get;
        }
    }
}
