/*
 * Base class for building virtual screen groups per state. Initialize loads the name-to-index map
 * from a file, fetches the shared VirtualScreenControl, and only then calls the subclass's
 * t_CreateVirtualScreens.
 */
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    public abstract class VirtualScreenFactory
    {
        private VirtualScreenControl vsc = null;
        protected VirtualScreenMap VSMap = null;
        protected Dictionary<State, VSGroup> StateDic= new Dictionary<State, VSGroup>();

        protected abstract void t_CreateVirtualScreens();

        /// <summary>
        /// Runs func over every map entry, registers the group under its state and passes
        /// vsc.SetVSGeometry to the group's UpdateAll. Add throws if that state already has a
        /// group.
        /// </summary>
        protected void t_MakeVirtualScreenGroup(VSGroup vsgroup, VirtualScreenMap.func func)
        {
            VSMap.Foreach(func);
            StateDic.Add(vsgroup.State, vsgroup);
            vsgroup.UpdateAll(vsc.SetVSGeometry);
        }

        protected bool Initialize(string vsmap_path)
        {
            VSMap = VirtualScreenMap.GetInstance();
            VSMap.MakeVSMap(vsmap_path);
            // vsc must be assigned before t_CreateVirtualScreens, because groups made there use
            // it.
            vsc = VirtualScreenControl.GetInstance();
            t_CreateVirtualScreens();
            return true;
        }

    }
}
