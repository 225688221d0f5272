/*
 * Adds a tile's component to the home when its menu entry is chosen, and shows a fixed title. The
 * request goes to the shared AddToHomeManager, and any failure is only logged.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// Menu entry of a recommended app's tile that adds the tile's component to the home.
    /// </summary>
    public sealed class AddToHomeMenuItem : CommonMenuItem
    {
        readonly string componentId;

        public AddToHomeMenuItem(string componentId)
        {
            // The entry's ID is the class name, so every instance of this menu item has the same
            // ID.
            ID = GetType().Name;
            this.componentId = componentId;
        }

        public override void Update()
        {
            Enable = true;
            Title = "TV_SID_ADD_TO_HOME";
        }

        public override void OnSelected()
        {
            // The base handling runs first, before the add is attempted.
            base.OnSelected();
            try
            {
                // The page switch happens only when MakeAddInfo returns true for this component,
                // requested as a COMPONENT added by the user. An exception from either call is
                // logged and not rethrown.
                if (Singleton<AddToHomeManager>.GetInstance().MakeAddInfo(componentId, AddToHomeManager.AddType.COMPONENT, AddToHomeManager.AddToHomeFrom.User))
                {
                    Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.COMPONENT);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
