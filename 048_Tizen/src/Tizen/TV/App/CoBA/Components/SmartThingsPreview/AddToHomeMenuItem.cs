/*
 * A menu item that adds a SmartThings component to the home screen through the shared
 * AddToHomeManager singleton. The constructor uses the class name as the item ID, and Update
 * enables the item and reloads its localized title each time it runs. On selection, the base
 * handling runs first. Then a component ID is built from Globals.ICON_ID and Globals.homeID. The
 * add request is prepared, and the page switch only happens if preparation succeeds.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using ResourceSmartThingsPreview;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
    public sealed class AddToHomeMenuItem : CommonMenuItem
    {
        public AddToHomeMenuItem()
        {
            PreviewLogger.Entry();
            ID = GetType().Name;
        }

        public override void Update()
        {
            PreviewLogger.Entry();
            Enable = true;
            Title = ResourceHelper.Text("TV_SID_ADD_TO_HOME");
        }

        public override void OnSelected()
        {
            PreviewLogger.Entry();
            base.OnSelected();

            string componentId = Component.ComponentID(Globals.ICON_ID, Globals.homeID);
            AddToHome(componentId);
        }

        private void AddToHome(string componentID)
        {
            PreviewLogger.Entry();
            try
            {
                bool result = Singleton<AddToHomeManager>.GetInstance().
                    MakeAddInfo(componentID,
                    AddToHomeManager.AddType.COMPONENT,
                    AddToHomeManager.AddToHomeFrom.SMARTTHINGS);
                // MakeAddInfo must return true before SwitchPageAndAddComponent is called, so that
                // the switch has add info to work with; on false the item only logs.
                if (result)
                {
                    Singleton<AddToHomeManager>.GetInstance().
                        SwitchPageAndAddComponent(AddToHomeManager.AddType.COMPONENT);
                }
                else
                {
                    PreviewLogger.Info("failed");
                }
            }
            catch (Exception e)
            {
                // Any exception from either manager call is caught and logged, so selecting the
                // item never throws to the caller.
                PreviewLogger.Error("Exception coming :-" + e.Message);
            }
        }
    }
}
