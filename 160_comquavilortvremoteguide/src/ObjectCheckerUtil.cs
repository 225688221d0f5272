/*
 * Passes a value through unchanged, or throws a general `Exception` if it is null.
 */
using System;

namespace com.quavilor.tv.remoteguide
{
    public class ObjectCheckerUtil{
        public static T CheckElementNull<T>(T obj)
        {
            if(obj == null)
            {
                throw new Exception("Compoenent object is null");
            }

            return obj;
        }
    }
}
