/*
 * Maps integer property types to view-model property names and forwards view-model changes to a
 * widget callback. The overload of AddBindData that takes a view model subscribes to that model's
 * PropertyChanged event. It moves the subscription when a different model arrives, then pushes the
 * current property at once. On each change notification, the property name is looked up in reverse
 * to find its type. The callback then receives that type with the reflected PropertyInfo. Dispose
 * empties the map and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tizen.TV.Service.Flux.SAF
{
    internal class BindData : IDisposable
    {
        /// <summary>
        /// Each key holds one name, but several keys may share the same name.
        /// </summary>
        private Dictionary<int, string> bindListMap;


        /// <summary>
        /// The single view model whose PropertyChanged this instance is subscribed to, or null
        /// before the first subscription.
        /// </summary>
        private ViewModelBase viewModel = null;
        
        /// <summary>
        /// Null when the parameterless constructor is used, and then updates are skipped by the
        /// null-conditional invoke.
        /// </summary>
        private PropertyChangeHdl onPropertyChangeCB = null;

        /// <summary>
        /// propertyType is -1 when the name is not bound, and propertyInfo is null when the view
        /// model has no runtime property of that name.
        /// </summary>
        public delegate void PropertyChangeHdl(int propertyType, PropertyInfo propertyInfo, ViewModelBase _vm);

        public BindData()
        {
            bindListMap = new Dictionary<int, string>();
        }

        public BindData(PropertyChangeHdl propertyChangeCB)
        {
            bindListMap = new Dictionary<int, string>();
            onPropertyChangeCB = propertyChangeCB;
        }

        public void Dispose()
        {
            clearBindData();
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
        }


        /// <summary>
        /// vm must be non-null when no view model is held yet, because subscribing dereferences it.
        /// </summary>
        public void AddBindData(int propertyType, ViewModelBase vm, string _VMPropertyName)
        {
            if (viewModel == null)
            {
                viewModel = vm;
                viewModel.PropertyChanged += onVMPropertyChanged;
            }
            else
            {
                // Passing the same instance again keeps the existing subscription, so the handler
                // is not attached twice and does not fire twice per change.
                if(!viewModel.Equals(vm))
                {
                    viewModel.PropertyChanged -= onVMPropertyChanged;
                    viewModel = vm;
                    viewModel.PropertyChanged += onVMPropertyChanged;
                }
            }

            SAFLogger.Log("propertyType = " + propertyType + ", _VMPropertyName = " + _VMPropertyName);
            // Removing the key first lets a rebind replace the old name, since Dictionary.Add
            // throws on a duplicate key.
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType, _VMPropertyName);

            // Pushes the current value right away, so the widget shows the model's state without
            // waiting for a change.
            updatePropertyField(_VMPropertyName, viewModel);
        }

        private void updatePropertyField(string VMPropertyName, ViewModelBase _viewModel)
        {
            int propertyType = -1;
            propertyType = GetBindSrcProperty(VMPropertyName);

            SAFLogger.Log("binding, propertyType =" + propertyType + ", VMPropertyName =" + VMPropertyName);
            Type vmType = _viewModel.GetType();

            PropertyInfo p = null;

            p = vmType.GetRuntimeProperty(VMPropertyName);

            SAFLogger.Log("Invoke Callback that the widget set");
            // Runs even when the name is unbound and propertyType is -1, so the callback must
            // accept that value.
            onPropertyChangeCB?.Invoke(propertyType, p, viewModel);
        }


        /// <summary>
        /// Only records the mapping: it neither subscribes nor pushes a value, so changes reach the
        /// callback only through a model attached by the other overload.
        /// </summary>
        public void AddBindData(int propertyType, string _VMPropertyName)
        {
            SAFLogger.Log("[BindData.cs@addBindData] propertyType=" + propertyType + " and _VMPropertyName=" + _VMPropertyName);
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
            bindListMap.Add(propertyType, _VMPropertyName);
        }

        /// <summary>
        /// Fires for every property the view model reports, bound or not.
        /// </summary>
        private void onVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SAFLogger.Log("e.PropertyName = " + e.PropertyName);
            updatePropertyField(e.PropertyName, viewModel);
        }


        public bool IsBindType(int propertyType)
        {
            bool bound = false;

            if (bindListMap.ContainsKey(propertyType))
            {
                bound = true;
            }
            return bound;
        }

        public bool IsBindProperty(string propertyName)
        {
            bool bound = false;
            if (bindListMap.ContainsValue(propertyName))
            {
                bound = true;
            }
            return bound;
        }

        /// <summary>
        /// The loop does not stop at a match, so with {1:"Title", 2:"Title"} it returns whichever
        /// matching key comes last in the enumeration order, and it returns -1 when nothing
        /// matches.
        /// </summary>
        public int GetBindSrcProperty(string target)
        {
            int propertyType = -1;
            foreach (KeyValuePair<int, string> kvp in bindListMap)
            {
                SAFLogger.Log("[BindData.cs@getBindSrcProperty] key = " + kvp.Key + ", value =" + kvp.Value);
                if (kvp.Value.Equals(target))
                {
                    SAFLogger.Log("[BindData.cs@getBindSrcProperty] target = " + target + "'s key =" + kvp.Key);
                    propertyType = kvp.Key;

                }
            }

            if (propertyType == -1)
            {
                SAFLogger.Log("[BindData.cs@getBindSrcProperty] This value is not bind into this widget");
            }
            return propertyType;
        }

        /// <summary>
        /// A key that is not present is ignored.
        /// </summary>
        public void DelBindData(int propertyType)
        {
            SAFLogger.Log("[BindData.cs@DelBindData] propertyType=" + propertyType);
            if (bindListMap.ContainsKey(propertyType))
            {
                bindListMap.Remove(propertyType);
            }
        }

        private void clearBindData()
        {
            bindListMap.Clear();
        }
    }
}
