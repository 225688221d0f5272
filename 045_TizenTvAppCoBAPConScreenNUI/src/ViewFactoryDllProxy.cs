using System;
using System.Drawing;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Dynamic proxy can wrap 'ViewFactory' from plugin dll
    /// </summary>
    internal class ViewFactoryDllProxy : DllProxy, IViewFactory<View>
    {
        /// <summary>
        /// Wrap the given object and check that it provides every IViewFactory method
        /// </summary>
        /// <param name="wrappedObject">object to be wrapped</param>
        public ViewFactoryDllProxy(object wrappedObject) : base(wrappedObject)
        {
            // Every method is checked here, at construction. A plugin missing one fails when it is
            // wrapped, not on first use.
            AssertMethodExists("GetSupportedUiTypes");
            AssertMethodExists("CanCreateView");
            AssertMethodExists("CreateOrUpdateView");
            AssertMethodExists("GetUnfocusedSize");
            AssertMethodExists("GetFocusedSize");
            AssertMethodExists("OnFocused");
            AssertMethodExists("OnUnfocused");
            AssertMethodExists("OnClicked");
            FSLogger.Debug("ViewFactoryDllProxy for " + wrappedObject + " done");
        }

        public string[] GetSupportedUiTypes()
        {
            // The cast throws if the plugin returns a different array type.
            return (string[])Call("GetSupportedUiTypes");
        }

        public bool CanCreateView(string json)
        {
            // A null result throws on unboxing.
            return (bool)Call("CanCreateView", new object[] { json });
        }

        public View CreateOrUpdateView(string json, View oldView)
        {
            // Arguments are passed in the interface's order, json then oldView. The plugin method
            // must accept them in that order.
            Object viewObject = Call("CreateOrUpdateView", new object[] { json, oldView });
            // A null return is logged and then yields null from the "as" conversion.
            FSLogger.Error("Type of returned object is " + viewObject?.GetType().FullName);
            return viewObject as View;
        }

        public Size? GetUnfocusedSize(string json)
        {
            // Any result that is not a boxed Size, null included, becomes a null size.
            return Call("GetUnfocusedSize", new object[] { json }) as Size?;
        }

        public Size? GetFocusedSize(string json)
        {
            return Call("GetFocusedSize", new object[] { json }) as Size?;
        }

        public void OnFocused(View view)
        {
            Call("OnFocused", new object[] { view });
        }

        public void OnUnfocused(View view)
        {
            Call("OnUnfocused", new object[] { view });
        }

        public void OnClicked(View view)
        {
            Call("OnClicked", new object[] { view });
        }

        /// <summary>
        /// Convert given object to IViewFactory, if possible.
        /// For implicit DynamicProxy is not transparent but look like actual IViewFactory,
        /// when the object is to be wrapped, just wrap it with new DynamicProxy forcely
        /// </summary>
        public static IViewFactory<View> MakeViewFactory(object factoryObj)
        {
            // An object that already implements the interface is returned as is, so it is never
            // wrapped twice.
            var vfObj = factoryObj as IViewFactory<View>;
            if (vfObj != null)
            {
                return vfObj;
            }
            else
            {
                return new ViewFactoryDllProxy(factoryObj);
            }
        }
    }
}
