/*
 * Keeps a map from widget property keys to view-model property names and forwards view-model
 * change notifications to a callback as (key, PropertyInfo, view model). The first AddBindData
 * overload also subscribes to the given view model's PropertyChanged event, switching the
 * subscription when a different view model is passed, and pushes the current value at once. After
 * that, each change notification is routed through updatePropertyField, which looks up the key by
 * property name. Dispose clears the map and drops the subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Tizen.TV.Service.Flux.SAF
{
    class BindData : IDisposable
    {
        /// <summary>
        /// propertyType is the key found for the changed property name, or -1 when that name has no
        /// binding.
        /// </summary>
        public delegate void PropertyChangeHdl(int propertyType, PropertyInfo propertyInfo, ViewModelBase _vm);

        /// <summary>
        /// Each key maps to one property name, but one name can sit under several keys.
        /// </summary>
        private Dictionary<int, String> bindListMap;
        /// <summary>
        /// Only one view model is subscribed at a time; AddBindData replaces it when a different
        /// one is passed.
        /// </summary>
        private ViewModelBase viewModel = null;
        private PropertyChangeHdl onPropertyChangeCB = null;

        public BindData()
        {
            bindListMap = new Dictionary<int, String>();
        }
        public BindData(PropertyChangeHdl propertyChangeCB)
        {
            bindListMap = new Dictionary<int, String>();
            onPropertyChangeCB = propertyChangeCB;
        }

        /// <summary>
        /// The map is cleared and the handler detached, but the viewModel reference is kept.
        /// </summary>
        public void Dispose()
        {
            //do clear
            clearBindData();
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= onVMPropertyChanged;
            }
        }

        /// <summary>
        /// A second call for the same key replaces the old name rather than throwing.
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
                // The Equals check keeps the same view model from being subscribed twice, which
                // would fire the callback twice per change.
                if(viewModel.Equals(vm)==false)
                {
                    viewModel.PropertyChanged -= onVMPropertyChanged;
                    viewModel = vm;
                    viewModel.PropertyChanged += onVMPropertyChanged;
                }
            }
            SAFLogger.Log("propertyType = " + propertyType + ", _VMPropertyName = " + _VMPropertyName);

            //clear old and insert new
            if (bindListMap.ContainsKey(propertyType) == true)
            {
                bindListMap.Remove(propertyType);
            }

            bindListMap.Add(propertyType, _VMPropertyName);

            // The callback runs at once so the widget gets the current value without waiting for a
            // change event.
            updatePropertyField(_VMPropertyName, viewModel);
        }

        /// <summary>
        /// The key comes from a reverse lookup on the map. GetRuntimeProperty gives null when the
        /// type has no such public property, and the callback is still invoked with that null.
        /// </summary>
        private void updatePropertyField(string VMPropertyName, ViewModelBase _viewModel)
        {
            int src_property = -1;
            src_property = GetBindSrcProperty(VMPropertyName);
            SAFLogger.Log("binding, propertyType =" + src_property + ", VMPropertyName =" + VMPropertyName);
            Type type = _viewModel.GetType();
            PropertyInfo p = null;

            //Other Property
            p = type.GetRuntimeProperty(VMPropertyName);

            //invoke callback, and tell to style set it
            SAFLogger.Log("Invoke Callback that the widget set");
            onPropertyChangeCB?.Invoke(src_property, p, viewModel);
        }

        /// <summary>
        /// This overload only records the mapping: no subscription and no initial callback.
        /// </summary>
        public void AddBindData(int propertyType, string _VMPropertyName)
        {
            SAFLogger.Log("[BindData.cs@addBindData] propertyType=" + propertyType + " and _VMPropertyName=" + _VMPropertyName);

            //清除旧的再插入新的
            if (bindListMap.ContainsKey(propertyType) == true)
            {
                bindListMap.Remove(propertyType);
            }

            bindListMap.Add(propertyType, _VMPropertyName);
        }

        /// <summary>
        /// Every change on the view model reaches the callback, including names with no binding,
        /// which arrive with key -1.
        /// </summary>
        private void onVMPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            SAFLogger.Log("e.PropertyName = " + e.PropertyName);
            updatePropertyField(e.PropertyName, viewModel);
        }

        public bool IsBindType(int propertyType)
        {
            bool rtv = false;

            if (bindListMap.ContainsKey(propertyType) == true)
            {
                rtv = true;
            }

            return rtv;
        }

        public bool IsBindProperty(string propertyName)
        {
            bool rtv = false;

            if (bindListMap.ContainsValue(propertyName) == true)
            {
                rtv = true;
            }

            return rtv;
        }

        /// <summary>
        /// If a name is bound under several keys, the key returned is the last match seen while
        /// enumerating the dictionary.
        /// </summary>
        public int GetBindSrcProperty(string target)
        {
            int rtv = -1;
            foreach (KeyValuePair<int, string> value in bindListMap)
            {
                SAFLogger.Log("[BindData.cs@getBindSrcProperty] key = " + value.Key + ", value =" + value.Value);
                if (value.Value.Equals(target))
                {
                    SAFLogger.Log("[BindData.cs@getBindSrcProperty] target = " + target + "'s key =" + value.Key);

                    rtv = value.Key;
                }
            }
            if (rtv == -1)
            {
                SAFLogger.Log("[BindData.cs@getBindSrcProperty] This value is not bind into this widget");
            }
            return rtv;
        }

        /// <summary>
        /// An unknown key is a no-op.
        /// </summary>
        public void DelBindData(int propertyType)
        {
            SAFLogger.Log("[BindData.cs@DelBindData] propertyType=" + propertyType);

            if (bindListMap.ContainsKey(propertyType) == true)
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
