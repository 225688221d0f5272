/*
 * A managed facade over a named native property list, in which every member forwards to a private
 * PropertyListImpl that holds the native handle. Values are written with typed PushProperty
 * overloads and read back with matching ReadProperty overloads that fill a ref argument, each
 * returning the impl's bool result.
 */
using System;
using Tizen;

namespace Tizen.TV.GarvaVel
{
    internal class PropertyList
    {
        private PropertyListImpl propertyListImpl = null;

        public PropertyList()
        {
            propertyListImpl = new PropertyListImpl();
        }

        public PropertyList(string propertyListName)
        {
            propertyListImpl = new PropertyListImpl(propertyListName);
        }

        /// <summary>
        /// Wraps an existing native list handle under the given name. The handle goes to
        /// PropertyListImpl, and GetPropertyListHandle later returns whatever that impl keeps.
        /// </summary>
        internal PropertyList(string propertyListName, IntPtr propertyListH)
        {
            propertyListImpl = new PropertyListImpl(propertyListName, propertyListH);
        }

        ~PropertyList()
        {
        }

		public bool SetName(string propertyListName) {
            return propertyListImpl.SetName(propertyListName);
		}

		public string GetName() {
            return propertyListImpl.GetName();
		}

		public bool PushProperty(string key, string value) {
            return propertyListImpl.PushProperty(key, value);
		}

		public bool PushProperty(string key, int value) {
            return propertyListImpl.PushProperty(key, value);
		}

		public bool PushProperty(string key, bool value) {
            return propertyListImpl.PushProperty(key, value);
		}

		public bool PushProperty(string key, long value) {
            return propertyListImpl.PushProperty(key, value);
		}

		public bool PushProperty(string key, double value) {
            return propertyListImpl.PushProperty(key, value);
		}

		/// <summary>
		/// The ref argument is passed straight through, so value changes only if the impl writes
		/// it; check the returned bool before using value.
		/// </summary>
		public bool ReadProperty(string key, ref bool value) {
            return propertyListImpl.ReadProperty(key, ref value);
		}

		public bool ReadProperty(string key, ref int value) {
            return propertyListImpl.ReadProperty(key, ref value);
		}

		public bool ReadProperty(string key, ref string value) {
            return propertyListImpl.ReadProperty(key, ref value);
		}

		public bool ReadProperty(string key, ref long value) {
            return propertyListImpl.ReadProperty(key, ref value);
		}

		public bool ReadProperty(string key, ref double value) {
            return propertyListImpl.ReadProperty(key, ref value);
		}

		public bool Empty() {
            return propertyListImpl.Empty();
		}

        /// <summary>
        /// Lets native calls reach the handle held by PropertyListImpl.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            return propertyListImpl.GetPropertyListHandle();
        }

    }
}
