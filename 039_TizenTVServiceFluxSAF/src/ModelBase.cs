/*
 * Base for observable models. SetProperty writes a backing field, defaulting the property name to
 * the calling member, and raises PropertyChanged through RaisePropertyChanged. It returns false
 * when it skips the write.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Tizen.TV.Service.Flux.SAF
{
    public class ModelBase : INotifyPropertyChanged
    {
        public int Type { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [global::System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            SAFLogger.Log("SetProperty, field = " + field + ", value = " + value + ",propertyName = " + propertyName);

            // For a value type T this is never true, so value types always take the else branch.
            if (value == null)
            {
                if (field == null)
                {
                    SAFLogger.Log("field and value both null");
                    return false;
                }
                else
                {
                    SAFLogger.Log("value is null but field is not null");
                    field = value;
                    if (propertyName != null)
                    {
                        // The null case also passes the new value, null, as the event parameter.
                        RaisePropertyChanged(propertyName, value);
                    }

                    return true;
                }
            }
            else
            {
                Type type = value.GetType();

                // Only primitive types are compared for equality. Field 5 and value 5 return
                // false, but strings and other references are always written and raise the event
                // again even when equal.
                if (type.GetTypeInfo().IsPrimitive) //int, double
                {
                    if (object.Equals(field, value))
                    {
                        SAFLogger.Log("isPrim= true, and field = value");
                        return false;
                    }
                }
                
                field = value;

                if (propertyName != null)
                {
                    RaisePropertyChanged(propertyName);
                }
            }

            return true;
        }

        public void RaisePropertyChanged(string propertyName, object parameter = null)
        {
            SAFLogger.Log("RaisePropertyChanged, propertyName = " + propertyName);
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName, parameter));
            }
        }
    }
}
