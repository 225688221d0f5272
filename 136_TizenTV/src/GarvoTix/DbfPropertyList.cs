using System;
using Interop;
using Tizen;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// A typed key/value list built through its impl. The native handle stays inside
    /// DbfPropertyListImpl.
    /// </summary>
    public class DbfPropertyList
    {
        /// <summary>
        /// All calls below forward to this impl, so every one of them depends on the impl that a
        /// constructor created.
        /// </summary>
        private DbfPropertyListImpl dbfPropertyListImpl = null;

        /// <summary>
        ///	init dbf_property_list instance
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public DbfPropertyList()
        {
            // Creates a property list without a name. SetName can add one later.
            dbfPropertyListImpl = new DbfPropertyListImpl();
        }

        /// <summary>
        ///	Sets a property list name.
        /// </summary>
        /// <param name="propertyListName">property list name to set</param>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public DbfPropertyList(string propertyListName)
        {
            // The name is given to the impl at creation, so SetName is not needed.
            dbfPropertyListImpl = new DbfPropertyListImpl(propertyListName);
        }

        /// <summary>
        /// Used inside the assembly to wrap an existing native list handle together with its name.
        /// </summary>
        internal DbfPropertyList(string propertyListName, IntPtr propertyListH)
        {
            dbfPropertyListImpl = new DbfPropertyListImpl(propertyListName, propertyListH);
        }

        /// <summary>
        ///	deinit dbf_property_list instance
        ///	deallocate memory
        /// </summary>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        ~DbfPropertyList()
        {
        }

        /// <summary>
        ///	Sets a property list name.
        /// </summary>
        /// <param name="propertyListName">property list name to set</param>
        /// <returns>true : success, False : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        public bool SetName(string propertyListName)
        {
            // Returns the impl's result unchanged. false means the name was not set.
            return dbfPropertyListImpl.SetName(propertyListName);
        }

        /// <summary>
        ///	Gets the property name of specific property list
        /// </summary>
        /// <returns>string : success, null : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param name : the result of getting property list</remarks>
        public string GetName()
        {
            // null signals failure, as the doc states. A successful call gives the stored name.
            return dbfPropertyListImpl.GetName();
        }

        /// <summary>
        ///	Insert a property (String, String) to specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to push property list</remarks>
        /// <remarks>param value : the string value to push property list</remarks>
        public bool PushProperty(string key, string value)
        {
            // The value overloads differ only by value type. The C# overload chosen at compile
            // time decides which native type gets stored.
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        ///	Insert a property (String, int) to specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to push property list</remarks>
        /// <remarks>param value : the integer value to push property list</remarks>
        public bool PushProperty(string key, int value)
        {
            // For an int literal, the compiler picks this overload, not the long one. A value
            // meant to be read as long must be passed as long.
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        ///	Insert a property (String, bool) to specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to push property list</remarks>
        /// <remarks>param value : the bool value to push property list</remarks>
        public bool PushProperty(string key, bool value)
        {
            // Stored as a bool entry, so it should be read back with the bool ReadProperty.
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        ///	Insert a property (String, long) to specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to push property list</remarks>
        /// <remarks>param value : the long integer value to push property list</remarks>
        public bool PushProperty(string key, long value)
        {
            // Picked only for a long-typed argument. An int argument goes to the int overload
            // instead.
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        ///	Insert a property (String, double) to specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to push property list</remarks>
        /// <remarks>param value : the double value to push property list</remarks>
        public bool PushProperty(string key, double value)
        {
            // Picked for a double argument. An int literal would go to the int overload instead.
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        ///	Reads a property (String, bool) from specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to read from property list</remarks>
        /// <remarks>param value : the boolean value to read from property list</remarks>
        public bool ReadProperty(string key, ref bool value)
        {
            // The value is passed by ref, so the caller's variable supplies the starting value and
            // receives what the impl writes. Check the returned bool before using the value.
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        ///	Reads a property (String, int) from specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to read from property list</remarks>
        /// <remarks>param value : the integer value to read from property list</remarks>
        public bool ReadProperty(string key, ref int value)
        {
            // Reads back an int entry. Use the same type the value was pushed with.
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        ///	Reads a property (String, string) from specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to read from property list</remarks>
        /// <remarks>param value : the string value to read from property list</remarks>
        public bool ReadProperty(string key, ref string value)
        {
            // By ref, so the caller's string is replaced only by what the impl writes. The bool
            // result says whether the read succeeded.
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        ///	Reads a property (String, long) from specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to read from property list</remarks>
        /// <remarks>param value : the long value to read from property list</remarks>
        public bool ReadProperty(string key, ref long value)
        {
            // Pairs with the long PushProperty. A value pushed as int would have to be read with
            // the int overload.
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        ///	Reads a property (String, double) from specific property list
        /// </summary>
        /// <returns>true : success, false : fail </returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        /// <remarks>param key : the key string to read from property list</remarks>
        /// <remarks>param value : the double value to read from property list</remarks>
        public bool ReadProperty(string key, ref double value)
        {
            // Pairs with the double PushProperty. The bool result says whether the read succeeded.
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        ///	send Empty Command for daemon process
        /// </summary>
        /// <returns>Returns ret result of operation sending (0 for success)</returns>
        /// <privlevel>public</privlevel>
        /// <privilege>N/A</privilege>
        /// <since_tizen> 4.4 </since_tizen>
        /// <remarks>param dbf_plist : the DbfPropertyList instance</remarks>
        public bool Empty()
        {
            // Returns a bool from the impl, not the numeric code the doc describes. true is the
            // success case.
            return dbfPropertyListImpl.Empty();
        }

        /// <summary>
        /// Exposes the raw native list handle to other classes in this assembly. It is valid only
        /// while the impl holds it.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            return dbfPropertyListImpl.GetPropertyListHandle();
        }
    }
}
