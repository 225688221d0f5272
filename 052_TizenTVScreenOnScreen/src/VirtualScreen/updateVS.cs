/*
 * Callback shape taking a state name, a screen index and x, y, w, h values, and returning a bool.
 */
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    public delegate bool updateVS(string statename, int index, int x, int y, int w, int h);
}
