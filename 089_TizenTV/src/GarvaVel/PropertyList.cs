/*
 * Forwards every call to one PropertyListImpl created in the constructor, so setting the name,
 * pushing typed key-value properties, reading them back and the empty check all act on the same
 * underlying list. It can be created empty, with a name, or with a name plus an existing native
 * handle. GetPropertyListHandle exposes that handle for interop.
 */
using System;

namespace Tizen.TV.GarvaVel
{
    internal class PropertyList
    {
        /// <summary>
        /// Assigned only in the constructors, so each PropertyList maps to exactly one
        /// implementation object.
        /// </summary>
        private PropertyListImpl propertyListImpl;

        public PropertyList()
        {
            propertyListImpl = new PropertyListImpl();
        }


        public PropertyList(string propertyListName)
        {
            propertyListImpl = new PropertyListImpl(propertyListName);
        }

        internal PropertyList(string propertyListName, IntPtr propertyListH)
        {
            propertyListImpl = new PropertyListImpl(propertyListName, propertyListH);
        }


        /// <summary>
        /// Empty finalizer; this class releases nothing itself.
        /// </summary>
        ~PropertyList()
        {
        }


        public bool SetName(string propertyListName)
        {
            return propertyListImpl.SetName(propertyListName);
        }


        public string GetName()
        {
            return propertyListImpl.GetName();
        }


        /// <summary>
        /// The overload is chosen by the C# type of value, so a literal 5 goes to the int version,
        /// 5L to the long one and 5.0 to the double one.
        /// </summary>
        public bool PushProperty(string key, string value)
        {
            return propertyListImpl.PushProperty(key, value);
        }


        public bool PushProperty(string key, int value)
        {
            return  propertyListImpl.PushProperty(key, value);
        }


        public bool PushProperty(string key, bool value)
        {
            return  propertyListImpl.PushProperty(key, value);
        }


        public bool PushProperty(string key, long value)
        {
            return  propertyListImpl.PushProperty(key, value);
        }


        public bool PushProperty(string key, double value)
        {
            return  propertyListImpl.PushProperty(key, value);
        }


        /// <summary>
        /// The ref argument is passed straight through, so whatever the implementation writes to it
        /// is what the caller sees, and the bool result is returned unchanged.
        /// </summary>
        public bool ReadProperty(string key, ref bool value)
        {
            return propertyListImpl.ReadProperty(key, ref value);
        }


        public bool ReadProperty(string key, ref int value)
        {
            return propertyListImpl.ReadProperty(key, ref value);
        }


        public bool ReadProperty(string key, ref string value)
        {
            return propertyListImpl.ReadProperty(key, ref value);
        }


        public bool ReadProperty(string key, ref long value)
        {
            return propertyListImpl.ReadProperty(key, ref value);
        }


        public bool ReadProperty(string key, ref double value)
        {
            return propertyListImpl.ReadProperty(key, ref value);
        }


        public bool Empty()
        {
            return propertyListImpl.Empty();
        }


        internal IntPtr GetPropertyListHandle()
        {
            return propertyListImpl.GetPropertyListHandle();
        }
    }
}
