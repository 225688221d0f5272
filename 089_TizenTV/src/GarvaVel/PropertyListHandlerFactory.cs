/*
 * Picks the property-list handler for a service and property name pair. Create looks up the
 * service in a static table, then calls that service's selector with the property name. Each call
 * returns a new handler instance.
 */
namespace Tizen.TV.GarvaVel
{
    using global::System;
    using global::System.Collections.Generic;

    internal class PropertyListHandlerFactory
    {
        /// <summary>
        /// Maps each service name to a selector that takes the property name. Adding a service
        /// needs both a new entry here and a matching selector method.
        /// </summary>
        private static readonly Dictionary<string, Func<string, IPropertyListHandler>> serviceTable = new Dictionary<string, Func<string, IPropertyListHandler>>()
        {
            { ServiceNames.SmartThings, GetSmartThingsHandler },
            { ServiceNames.BT, GetBtHandler },
            { ServiceNames.Ir, GetIrHandler },
            { ServiceNames.Source, GetSourceHandler }
        };

        public static IPropertyListHandler Create(string serviceName, string propertyName)
        {
            // An unknown service name makes the dictionary indexer throw KeyNotFoundException, and
            // a null name throws ArgumentNullException. An unknown property name throws
            // NotSupportedException from the selector.
            return serviceTable[serviceName](propertyName);
        }

        private static IPropertyListHandler GetSmartThingsHandler(string propertyName)
        {
            // Each supported SmartThings property gets its own handler type. Any other name throws
            // NotSupportedException.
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
                case SmartThingsPropertyName.EnergyInfoUpdated:
                    return new EnergyInfoUpdatedHandler();
                default:
                    throw new NotSupportedException("not supported property list name for Smartthings service");
            }
        }

        private static IPropertyListHandler GetBtHandler(string propertyName)
        {
            // Connection updates and bond creation or destruction all map to the same connection
            // handler.
            switch (propertyName)
            {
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
            // Visibility updates are the only Ir property accepted.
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
            // Name, icon URL, connection-state and power-state changes all fall through to one
            // shared source handler.
            switch (propertyName)
            {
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
