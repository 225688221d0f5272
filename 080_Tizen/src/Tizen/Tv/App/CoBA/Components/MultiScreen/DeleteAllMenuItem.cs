/*
 * Adds a delete-all entry to a multiscreen menu. Selecting it runs the base selection and then
 * shows a confirmation message box with two buttons. Only the first button's callback acts: it
 * asks the singleton MMODataControl to remove all saved data and shows the deleted toast on
 * success. The second button only logs.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using CompMultiScreen.CompMultiScreen.Control;
using CompMultiScreen.CompMultiScreen.Common;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class DeleteAllMenuItem : CommonMenuItem
    {

        public DeleteAllMenuItem() : base()
        {
            // Tags the item with the delete-all voice menu type.
            VoiceType = MenuItem.VoiceMenuType.DELETE_ALL;
        }

        public override void Update()
        {
            FSLogger.Error("[MVP] Update");
            Title = ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE_ALL);
        }

        public override void OnSelected()
        {
            FSLogger.Error("[MVP] OnSelected");
            base.OnSelected();

            RemoveAllMMOSavedData();

        }

        private void RemoveAllMMOSavedData()
        {
            FSLogger.Error("[MVP] RemoveAllMMOSavedData");
            List<Button> buttons = new List<Button>();
            // The confirming button reuses the delete-all menu text as its label, so its caption
            // matches the title set in Update.
            Button btn1 = new Button(ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE_ALL), OnButton1SelectedEvent);
            Button btn2 = new Button(ResourceMultiScreen.Text(ResourceMultiScreen.ButtonType.NO), OnButton2SelectedEvent);

            buttons.Add(btn1);
            buttons.Add(btn2);

            MessageBox msgBox = new MessageBox(ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE_ALL), ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.DELETE_ALL), buttons, 0, DimType.Normal);

            msgBox.Show();

        }

        private void OnButton1SelectedEvent()
        {
            FSLogger.Error("[MVP] OnButton1SelectedEvent Clicked:[Yes]");
            // The boolean from RemoveAllData decides between the deleted toast and a failure log;
            // nothing else happens on failure.
            bool isSuccess = Singleton<MMODataControl>.GetInstance().RemoveAllData();

            if (isSuccess)
            {
                FSLogger.Error("[MVP] Success to clear");
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.POPUP_DESIGN_TILE_DELETED), 3);
            }
            else
            {
                FSLogger.Error("[MVP] Fail to clear");
            }
        }
        private void OnButton2SelectedEvent()
        {
            // Declining only logs, so no saved data is touched.
            FSLogger.Error("[MVP] OnButton2SelectedEvent Clicked:[No]");

        }
    }
}
