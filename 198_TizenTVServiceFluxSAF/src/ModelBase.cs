using Tizen.TV.FLUX;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Provides notifications when a property value has changed.
    /// </summary>
    /// <remarks>
    ///The name of the property that is changed.
    /// </remarks>
    public class PropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// propertyChangedEventArgs
        /// </summary>
        /// <param name="propertyName">Property</param>
        /// <param name="obj">Parameter</param>
        public PropertyChangedEventArgs(string propertyName, Object obj = null)
        {
            this.PropertyName = propertyName;
            this.Parameter = obj;
        }

        /// <summary>
        /// PropertyName
        /// </summary>
        public virtual string PropertyName { get; }

        /// <summary>
        /// Parameter Send With PropertyName
        /// </summary>
        public virtual object Parameter { get; }
    }


    /// <summary>
    /// ModelBase is the parent class of Model,provides SetProperty and RasiePropertyChanged methods
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Model's Type
        /// </summary>
        public int Type { set; get; }


        /// <summary>
        /// Implement INotifyPropertyChanged PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// setProperty
        /// </summary>
        /// <typeparam name="T">Generic T</typeparam>
        /// <param name="field">field</param>
        /// <param name="value">value</param>
        /// <param name="propertyName">propertyName</param>
        /// <returns>true false</returns>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            SAFLogger.Log("SetProperty, field = " + field + ", value = " + value + ",propertyName = " + propertyName);

            // Assigning null over a non-null value always notifies, passing null as the event
            // parameter.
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
                    // propertyName is filled by CallerMemberName, so it is null only when a caller
                    // passes null explicitly.
                    if (propertyName != null)
                    {
                        RaisePropertyChanged(propertyName, value);
                    }
                    return true;
                }
            }


            var type = value.GetType();
            // Equality is only checked for primitive types; strings, enums, structs and reference
            // types always overwrite and notify, even when equal.
            if (type.GetTypeInfo().IsPrimitive && Object.Equals(field, value))
            {
                SAFLogger.Log("isPrim= true, and field = value");
                return false;
            }

            field = value;
            if (propertyName != null)
            {
                // Unlike the null branch, no parameter is sent with the event here.
                RaisePropertyChanged(propertyName);
            }

            return true;
        }


        /// <summary>
        /// Raises PropertyChanged event, Notifies the changed property name and new value to
        /// the view.
        /// </summary>
        /// <param name="propertyName">the changed model property name</param>
        /// <param name="parameter">propertyName Event Parameter</param>
        public void RaisePropertyChanged(string propertyName, object parameter = null)
        {
            SAFLogger.Log("RaisePropertyChanged, propertyName = " + propertyName);
            // Copying the delegate through ?. keeps a handler removed on another thread from
            // causing a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName, parameter));
        }
    }
}
