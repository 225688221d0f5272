/*
 * Event argument types that each carry one payload: a controller event type, a device or mode
 * object, a removed device or mode ID, or a main action result. FrwkManager attaches handlers
 * taking these types and hands each payload on to the device manager.
 */
using System;

namespace Tizen.TV.SmartThingsPreview.FrwkInterface
{


    using Tizen.Applications;
    public class ControllerEventArgs : EventArgs
    {
        public global::SmartThingsPreview.Enum.EventType EventType
        {
            get;set;
        }
    }
    public class ControllerEventDeviceFound : EventArgs
    {
        public TV.GarvaVel.IDevice IDevice
        {
            get; set;
        }
        
    }
    public class ControllerEventDeviceUpdated : EventArgs
    {
        public TV.GarvaVel.IDevice IDevice
        {
            get; set;
        }

    }
    public class ControllerEventDeviceRemoved : EventArgs
    {
        public string DeviceID
        {
            get; set;
        }

    }
    public class ControllerEventModeFound : EventArgs
    {
        public TV.GarvaVel.IMode IMode
        {
            get; set;
        }
    }
    public class ControllerEventModeUpdated : EventArgs
    {
        public TV.GarvaVel.IMode IMode
        {
            get; set;
        }

    }
    public class ControllerEventModeRemoved : EventArgs
    {
        public string ModeID
        {
            get; set;
        }

    }
    public class ControllerEventMainAction : EventArgs
    {
        /// <summary>
        /// Public field set only by the constructor; FrwkManager reads its Id, Result, LocationId
        /// and Type when forwarding the result.
        /// </summary>
        public MainAction mainAction;
        public ControllerEventMainAction(MainAction action)
        {
            mainAction = action;
        }
    }
}
