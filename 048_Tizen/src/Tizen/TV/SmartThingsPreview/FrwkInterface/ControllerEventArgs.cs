/*
 * Declares delegate signatures for controller event handlers: each takes the object that raised
 * the event plus one event-argument type, so a subscriber's method must match that exact argument
 * type.
 */
using Tizen.TV.SmartThingsPreview.Controller;

namespace Tizen.TV.SmartThingsPreview.FrwkInterface
{
    /// <summary>
    /// General handler for the base argument type; each delegate below is bound to one device, mode
    /// or main-action argument type instead.
    /// </summary>
    public delegate void ControllerEventHandler(object sender, ControllerEventArgs e);
    public delegate void ControllerEventDeviceRemoveHandler(object sender, ControllerEventDeviceRemoved e);
    public delegate void ControllerEventDeviceUpdatedHandler(object sender, ControllerEventDeviceUpdated e);
    public delegate void ControllerEventModeFoundHandler(object sender, ControllerEventModeFound e);
    public delegate void ControllerEventModeRemoveHandler(object sender, ControllerEventModeRemoved e);
    public delegate void ControllerEventModeUpdatedHandler(object sender, ControllerEventModeUpdated e);
    public delegate void ControllerEventDeviceFoundHandler(object sender, ControllerEventDeviceFound e);
    public delegate void ControllerEventMainActionHandler(object sender, ControllerEventMainAction e);
}
