using System;

namespace Tizen.TV.GarvoTix
{
    /// <summary>
    /// <para>The SmartThings API can be used to deal with the Property list.</para>
    /// </summary>
    public class DbfPropertyList
    {
        /// <summary>
        /// Every public call is forwarded to this wrapper.
        /// </summary>
        private DbfPropertyListImpl dbfPropertyListImpl;

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DbfPropertyList"/> class.</para>
        /// </summary>
        public DbfPropertyList()
        {
            // No native list is created here; pushes and reads on this instance use a zero handle
            // until a named list exists.
            dbfPropertyListImpl = new DbfPropertyListImpl();
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DbfPropertyList"/> class.</para>
        /// <para>This will make a new DbfPropertyList instance with property list name.</para>
        /// </summary>
        /// <param name="propertyListName">Setting name for new DbfPropertyList
        /// instance</param>
        public DbfPropertyList(string propertyListName)
        {
            // Creates a native list under the given name.
            dbfPropertyListImpl = new DbfPropertyListImpl(propertyListName);
        }

        /// <summary>
        /// Used for native handles. The handle is copied, so the caller's handle and this list are
        /// separate.
        /// </summary>
        internal DbfPropertyList(string propertyListName, IntPtr propertyListH)
        {
            dbfPropertyListImpl = new DbfPropertyListImpl(propertyListName, propertyListH);
        }

        /// <summary>
        /// Destructor for Finalize.
        /// </summary>
        ~DbfPropertyList()
        {

        }

        /// <summary>
        /// Sets the private attribute of DbfPropertyList instance.
        /// </summary>
        /// <param name="propertyListName">Set property list name, not NULL</param>
        /// <returns>true : successful, false : fail</returns>
        public bool SetName(string propertyListName)
        {
            return dbfPropertyListImpl.SetName(propertyListName);
        }

        /// <summary>
        /// Gets the private attribute of DbfPropertyList instance.
        /// </summary>
        /// <returns>the name of property list</returns>
        public string GetName()
        {
            return dbfPropertyListImpl.GetName();
        }

        /// <summary>
        /// Push the string data and save as a string of the property list.
        /// </summary>
        /// <param name="key">Setting key name for pushing data</param>
        /// <param name="value">Setting value name for pushing data</param>
        /// <returns> true : successful, false : fail </returns>
        public bool PushProperty(string key, string value)
        {
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        /// Push the integer data and save as a integer of the property list.
        /// </summary>
        /// <param name="key">Setting key name for pushing data</param>
        /// <param name="value">Setting value name for pushing data</param>
        /// <returns> true : successful, false : fail </returns>
        public bool PushProperty(string key, int value)
        {
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        /// Push the Boolean data and save as a Boolean of the property list.
        /// </summary>
        /// <param name="key">Setting key name for pushing data</param>
        /// <param name="value">Setting value name for pushing data</param>
        /// <returns> true : successful, false : fail </returns>
        public bool PushProperty(string key, bool value)
        {
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        /// Push the long data and save as a long of the property list.
        /// </summary>
        /// <param name="key">Setting key name for pushing data</param>
        /// <param name="value">Setting value name for pushing data</param>
        /// <returns> true : successful, false : fail </returns>
        public bool PushProperty(string key, long value)
        {
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        /// Push the double data and save as a double of the property list.
        /// </summary>
        /// <param name="key">Setting key name for pushing data</param>
        /// <param name="value">Setting value name for pushing data</param>
        /// <returns> true : successful, false : fail </returns>
        public bool PushProperty(string key, double value)
        {
            return dbfPropertyListImpl.PushProperty(key, value);
        }

        /// <summary>
        /// Read the Boolean value on the property list.
        /// </summary>
        /// <param name="key">Setting key name</param>
        /// <param name="value">Setting return value name for return value</param>
        /// <returns> true : successful, false : fail </returns>
        public bool ReadProperty(string key, ref bool value)
        {
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        /// Read the integer value on the property list.
        /// </summary>
        /// <param name="key">Setting key name</param>
        /// <param name="value">Setting return value name for return value</param>
        /// <returns> true : successful, false : fail </returns>
        public bool ReadProperty(string key, ref int value)
        {
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        /// Read the string value on the property list.
        /// </summary>
        /// <param name="key">Setting key name</param>
        /// <param name="value">Setting return value name for return value</param>
        /// <returns> true : successful, false : fail </returns>
        public bool ReadProperty(string key, ref string value)
        {
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        /// Read the long value on the property list.
        /// </summary>
        /// <param name="key">Setting key name</param>
        /// <param name="value">Setting return value name for return value</param>
        /// <returns> true : successful, false : fail </returns>
        public bool ReadProperty(string key, ref long value)
        {
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        /// Read the double value on the property list.
        /// </summary>
        /// <param name="key">Setting key name</param>
        /// <param name="value">Setting return value name for return value</param>
        /// <returns> true : successful, false : fail </returns>
        public bool ReadProperty(string key, ref double value)
        {
            return dbfPropertyListImpl.ReadProperty(key, ref value);
        }

        /// <summary>
        /// Checks a property list as empty state or not.
        /// </summary>
        /// <returns> true : successful, false : fail </returns>
        public bool Empty()
        {
            return dbfPropertyListImpl.Empty();
        }

        /// <summary>
        /// Lets other wrappers in this library pass this list to native calls.
        /// </summary>
        internal IntPtr GetPropertyListHandle()
        {
            // The handle stays owned by the inner wrapper.
            return dbfPropertyListImpl.GetPropertyListHandle();
        }
    }
}
