/*
 * Keeps one shared instance per exact type argument in a static dictionary. Register stores the
 * first object given for a type and refuses later ones with false, and Resolve looks the instance
 * up.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    // Just for passing FSplTC
    static class Singleton
    {
        static Dictionary<Type, object> singletonMap = new Dictionary<Type, object>();
        internal static bool Register<T>(T obj) where T : class
        {
            var type = typeof(T);
            if (singletonMap.ContainsKey(type))
            {
                FSLogger.Debug("Type is Already Registered. Type = " + type.Name);
                return false;
            }

            singletonMap[type] = obj;
            return true;
        }
        internal static T Resolve<T>() where T : class
        {
            // An unregistered type is logged and yields null, so callers must handle a null
            // result.
            if (!singletonMap.TryGetValue(typeof(T), out var obj))
            {
                FSLogger.Debug("No Instance Found. Type = " + typeof(T).Name);
            }
            return obj as T;
        }
    }
}
