/*
 * Picks the handler object that processes a property-list notification, based on a service name
 * and a property name. Create looks up a per-service selector in a static table and calls it with
 * the property name. Each selector switches on the name and returns a new handler instance. An
 * unregistered service fails in the dictionary lookup, and an unknown property name throws
 * NotSupportedException. The only shared state is the read-only table.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class PropertyListHandlerFactory
    {
        /// <summary>
        /// Built once when the type is initialized. Adding a service means adding a key here and a
        /// matching selector method below. A duplicate key would make the initializer throw.
        /// </summary>
        private static readonly Dictionary<string, Func<string, IPropertyListHandler>> serviceTable = new Dictionary<string, Func<string, IPropertyListHandler>>()
        {
            { ServiceNames.SmartThings, GetSmartThingsHandler },
            { ServiceNames.BT, GetBtHandler },
            { ServiceNames.Ir, GetIrHandler },
            { ServiceNames.Source, GetSourceHandler },
        };

        public static IPropertyListHandler Create(string serviceName, string propertyName)
        {
            // The indexer throws KeyNotFoundException for a service name that is not in the table,
            // and ArgumentNullException for null, before any selector runs.
            var propertyListMethod = serviceTable[serviceName];
            // The selector creates a new handler on every call, so callers never share handler
            // instances.
            var handler = propertyListMethod(propertyName);
            return handler;
        }

        private static IPropertyListHandler GetSmartThingsHandler(string propertyName)
        {
            switch (propertyName)
            {
                case SmartThingsPropertyName.DeviceStateUpdated:
                    return new DeviceStateUpdatedHandler();
                case SmartThingsPropertyName.UpdateMode:
                    return new ModeUpdatedHandler();
                case SmartThingsPropertyName.UpdateRoutine:
                    return new RoutineUpdatedHandler();
                case SmartThingsPropertyName.InstalledAppInfoUpdated:
                    return new LifeUpdatedHandler();
                default:
                    throw new NotSupportedException("not supported property list name for Smartthings service");
            }
        }

        private static IPropertyListHandler GetBtHandler(string propertyName)
        {
            switch (propertyName)
            {
                // All three Bluetooth property names map to the same handler type, though each
                // case still builds its own instance.
                case BtPropertyName.ConnectionUpdated:
                    return new BtConnectionUpdatedHandler();
                case BtPropertyName.DeviceBondCreated:
                    return new BtConnectionUpdatedHandler();
                case BtPropertyName.DeviceBondDestroyed:
                    return new BtConnectionUpdatedHandler();
                default:
                    throw new NotSupportedException("not supported property list name for Bt service");
            }
        }

        private static IPropertyListHandler GetIrHandler(string propertyName)
        {
            switch (propertyName)
            {
                case IrPropertyName.UpdateVisibility:
                    return new IrUpdateVisibilityHandler();
                default:
                    throw new NotSupportedException("not supported property list name for Ir service");
            }
        }

        private static IPropertyListHandler GetSourceHandler(string propertyName)
        {
            switch (propertyName)
            {
                // These four property names fall through to one handler, so SourceUpdatedHandler
                // must cope with any of them.
                case SourcePropertyName.NameChanged:
                case SourcePropertyName.IconUrlChanged:
                case SourcePropertyName.ConnStateChanged:
                case SourcePropertyName.PowerStateChanged:
                    return new SourceUpdatedHandler();
                default:
                    throw new NotSupportedException("not supported property list name for Ir service");
            }
        }
    }
}
