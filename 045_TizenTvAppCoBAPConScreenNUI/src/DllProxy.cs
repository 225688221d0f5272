/*
 * Wraps any object so that subclasses can call its public methods by name through reflection. The
 * constructor builds a name-to-MethodInfo map once. Subclasses call AssertMethodExists to get a
 * readable error, then Call to invoke the method with a loose argument array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal class DllProxy
    {
        private object wrappedObject;
        private Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public DllProxy(object wrappedObject)
        {
            if (wrappedObject == null)
            {
                throw new Exception("Can't make proxy to null object");
            }
            this.wrappedObject = wrappedObject;
            foreach (var method in wrappedObject.GetType().GetMethods())
            {
                // Of overloaded public methods only the first listed is kept.
                methods.TryAdd(method.Name, method);
            }
        }

        protected void AssertMethodExists(string name)
        {
            if (!methods.ContainsKey(name))
            {
                throw new Exception("Method " + name + " does not exist in object of type " + wrappedObject.GetType().FullName);
            }
        }

        /// <summary>
        /// Does no check of its own: an unknown name throws KeyNotFoundException, and an exception
        /// thrown inside the target arrives wrapped by MethodInfo.Invoke.
        /// </summary>
        protected object Call(string name, params object[] args)
        {
            return methods[name].Invoke(wrappedObject, args);
        }
    }
}
