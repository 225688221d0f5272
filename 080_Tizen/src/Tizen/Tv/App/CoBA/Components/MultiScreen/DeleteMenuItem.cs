/*
 * Adds a delete entry for one named saved item to a multiscreen menu. The name given at
 * construction has two later uses: it is formatted into the confirmation message and passed to
 * MMODataControl.RemoveData when the first button is chosen. A successful removal shows the
 * deleted toast, a failed one does nothing further, and the second button only logs.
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
    internal class DeleteMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Set once in the constructor and read by both the message text and the removal call; this
        /// class does not check it for null or empty.
        /// </summary>
        private string name;
        public DeleteMenuItem(string name) : base()
        {
            FSLogger.Error("[MVP] name : [" + name + "]");
            this.name = name;
            VoiceType = MenuItem.VoiceMenuType.DELETE;
        }

        public override void Update()
        {
            FSLogger.Error("[MVP] Update");
            Title = ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE);

        }

        public override void OnSelected()
        {
            FSLogger.Error("[MVP] OnSelected");
            base.OnSelected();

            RemoveMMOSavedData();

        }

        private void RemoveMMOSavedData()
        {
            FSLogger.Error("[MVP] RemoveMMOSavedData");
            List<Button> buttons = new List<Button>();
            Button btn1 = new Button(ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE), OnButton1SelectedEvent);
            Button btn2 = new Button(ResourceMultiScreen.Text(ResourceMultiScreen.ButtonType.NO), OnButton2SelectedEvent);

            buttons.Add(btn1);
            buttons.Add(btn2);

            // The DELETE message text is used as a format string with name as its only argument.
            // For example, with name "Sports", a {0} in that text becomes "Sports".
            MessageBox msgBox = new MessageBox(ResourceMultiScreen.Text(ResourceMultiScreen.MenuItem.DELETE), string.Format(ResourceMultiScreen.Text(ResourceMultiScreen.MessageType.DELETE), name), buttons, 0, DimType.Normal);
            msgBox.Show();

        }

        private void OnButton1SelectedEvent()
        {
            FSLogger.Error("[MVP] OnButton1SelectedEvent Clicked:[Yes]");
            bool result = Singleton<MMODataControl>.GetInstance().RemoveData(name);
            // On a false result no toast or log follows, so a failed delete is silent here.
            if (result)
            {
                Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(ResourceMultiScreen.Text(ResourceMultiScreen.ToastPopupType.POPUP_DESIGN_TILE_DELETED), 3);
            }
        }
        private void OnButton2SelectedEvent()
        {
            FSLogger.Error("[MVP] OnButton2SelectedEvent Clicked:[No]");

        }

    }
}
