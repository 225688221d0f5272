/*
 * A context-menu entry that removes a home-screen tile after the user confirms in a popup. The
 * constructor looks up the tile's device data by the component's instance ID. Selecting the entry
 * builds a message box whose title, body text and image depend on the device type, then shows it.
 * The Remove button deletes the stored device entry through DeviceDataManager, detaches the tile
 * from its parent component and reloads that parent. Losing focus hides the entry.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Text.PConScreen;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components
{
    public class MenuRemove : Tizen.TV.Service.CoBA.BPI.MenuItem
    {
        /// <summary>
        /// The tile this entry removes. Its InstanceID keys the device data, and its Parent is the
        /// component that is changed and reloaded.
        /// </summary>
        Tizen.TV.Service.CoBA.Core.Component componentTile = null;
        Tizen.TV.Service.CoBA.BPI.Element parent = null;

        /// <summary>
        /// Fetched once in the constructor. ShowRemovePopup reads it without a null check, so the
        /// lookup has to return data for the tile.
        /// </summary>
        DeviceData deviceData = null;

        public MenuRemove(Tizen.TV.Service.CoBA.BPI.Element parent, Tizen.TV.Service.CoBA.Core.Component comp)
        {
            this.parent = parent;
            this.componentTile = comp;
            // comp is dereferenced here, so the constructor needs a non-null component.
            this.deviceData = DeviceDataManager.GetDictionaryData(comp.InstanceID);
            VoiceType = Tizen.TV.Service.CoBA.BPI.MenuItem.VoiceMenuType.Normal;
            Enable = true;
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The base handler runs before the popup is built.
            ShowRemovePopup();
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            // The entry only stays visible while it has focus.
            this.Visible = false;
        }

        public override void Update()
        {
            // The label is set here rather than in the constructor.
            this.Title = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.UID_REMOVE;
        }

        private void ShowRemovePopup()
        {
            string sTitle = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_RA_CAJUL_REMOVE_DEVICE;
            // Sources and apps get the short remove title. Every other type, easy connection
            // included, keeps the remove-device title.
            if (this.deviceData.deviceType == DEVICE_TYPE.DEVICE_TYPE_SOURCE ||
                this.deviceData.deviceType == DEVICE_TYPE.DEVICE_TYPE_APP)
            {
                sTitle = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.UID_REMOVE;
            }

            string sBody = "";
            switch (this.deviceData.deviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION:
                    sBody = string.Format(Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.GetSID(Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.SIDType.common_remove_confrim_pop_up_body), this.deviceData.deviceName);
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_SOURCE:
                    {
                        string sTitleInfo;
                        // For sources, the stored name is replaced by the current source title.
                        // The new name is written into the shared deviceData object, so later
                        // reads see it too. If the lookup fails, the stored name is kept.
                        if (SourceListUtil.Instance.GetSrcTitle(this.deviceData.uidata.instancID, out sTitleInfo))
                        {
                            FSLogger.Debug("Success Get current sourceTitle : " + sTitleInfo + " -yh1");
                            deviceData.deviceName = sTitleInfo;
                        }
                    }
                    sBody = string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN, this.deviceData.deviceName);
                    // Joins the remove sentence and the add-it-again sentence with a space.
                    sBody += " ";
                    sBody += string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_HOME_MIX_CBAUG_ADD_IT_GOING_MENU, Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_EDEN_SOURCES_KR_SHORCUT);
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_APP:
                    // The two strings are joined with a newline before formatting, so the single
                    // device name fills the placeholders in the combined text.
                    sBody = string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN + "\n" + Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_EDEN_ADD_IT_AGAIN_LATER_APPS, this.deviceData.deviceName);
                    break;
                default:
                    sBody = string.Format(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.TV_SID_PCONTV_MIX_CBAUG_WANT_TO_REMOVE_APP, this.deviceData.deviceName);
                    break;
            }

            MessageBox msgbox = new MessageBox(sTitle, sBody,
                                                new List<MessageBox.Button>()
                                                {
                                                new MessageBox.Button(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.UID_REMOVE, delegate()
                                                {
                                                    FSLogger.Error("parent.ElementID : " + this.parent.ElementID);
                                                    FSLogger.Error("this.component.ID : " + this.componentTile.ID);

                                                    // The data entry is removed before the component
                                                    // tree is touched. If the tile turns out to have no
                                                    // parent below, only this removal takes effect.
                                                    DeviceDataManager.RemoveItem(this.componentTile.InstanceID, DeviceController.RequestRemoveDeviceToController);
                                                    Component parentComp = componentTile.Parent;

                                                    if (parentComp == null)
                                                    {
                                                        FSLogger.Error(string.Format("parentComp : {0}", parentComp));
                                                        return;
                                                    }

                                                    parentComp.RemoveChild(componentTile);

                                                    // In work mode, the grandparent reloads its children
                                                    // as well, before the parent does.
                                                    if (Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                                                    {
                                                        parentComp?.Parent?.ReloadChild();
                                                    }

                                                    // After the tile is detached, the parent reloads its
                                                    // children and refreshes.
                                                    parentComp.ReloadChild();
                                                    parentComp.UpdateAll();

                                                }),
                                                new MessageBox.Button(Tizen.Tv.App.CoBA.Text.PConScreen.Resources.COM_SID_CANCEL, delegate()
                                                {

                                                }),
                                                }, 1, Tizen.TV.Service.CoBA.BPI.DimType.Pop);


            // Only sources and apps get an icon. Any other device type shows the popup without an
            // image.
            if (this.deviceData.deviceType == DEVICE_TYPE.DEVICE_TYPE_SOURCE)
            {
                string filepath = Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.GetImageResource("home_i_icon_remove_popup_source.webp");
                FSLogger.Debug("source imagepath is " + filepath);
                msgbox.SetImage(filepath);
            }
            else if (this.deviceData.deviceType == DEVICE_TYPE.DEVICE_TYPE_APP)
            {
                string filepath = Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.GetImageResource("home_i_icon_remove_popup_app.svg");
                FSLogger.Debug("webapp imagepath is " + filepath);
                msgbox.SetImage(filepath);
            }

                // Show is called last, so the image is already set when the popup appears.
                msgbox.Show();
        }
    }
}
