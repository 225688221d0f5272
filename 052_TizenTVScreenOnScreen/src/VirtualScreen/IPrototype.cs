/*
 * Contract for making a named, indexed VirtualScreen copy shaped by a CloneProperty.
 */
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.ScreenOnScreen.Common;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    internal interface IPrototype
    {
        VirtualScreen Clone(string name, int index, CloneProperty cp);
    }
}
