/*
 * Provides the move and remove entries of a launcher tile's menu. Selecting move asks the BPI
 * layer to start moving the tile, through BPIFactory on CoBA_1 and BPIFactory2 otherwise.
 * Selecting remove works out whether the tile is a web app, TV Plus or another source, and builds
 * a title from preview data or UI JSON. It then shows a confirm popup whose buttons call OnOk,
 * OnDisable or OnCancel. A TV Plus tile already disabled through OnDisable shows a restoring toast
 * instead, because OnDisable stores a custom Vdb flag that CheckExceptionCase reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.TV.Service.CoBA.Core
{
    class LauncherMenuMove : BPI.MenuItem
    {
        private Component component = null;
        public LauncherMenuMove(Component comp)
        {
            this.component = comp;
            this.VoiceType = VoiceMenuType.ACTION;
        }

        public override void Update()
        {
            this.Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuMove);
        }

        public override void OnSelected()
        {
            if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
            {
                // CoBA_1 passes the component's Node, while later versions pass the component
                // itself.
                Tizen.TV.Service.CoBA.BPI.BPIFactory.GetInstance().RequestMove(this.component.Node, false);
            }
            else
            {
                Tizen.TV.Service.CoBA2.BPI.BPIFactory2.GetInstance().RequestMove(this.component, false);
            }
            // Runs after the move request in both branches.
            base.OnSelected();
        }
    }

    class LauncherMenuRemove : BPI.MenuItem
    {
        /// <summary>
        /// Used only on versions after CoBA_1, where LauncherListManager removes by launcher type
        /// and component id.
        /// </summary>
        private string launcherType;
        /// <summary>
        /// OnDisable writes this key with TVPLUS_DISABLED, and CheckExceptionCase treats only that
        /// exact value as disabled.
        /// </summary>
        const String VDB_TVPLUS_DISABLED = "TVPlusDisabled";
        const String TVPLUS_DISABLED = "1";

        private Component component = null;
        /// <summary>
        /// Filled by SetRemoveTitle just before the popup is built; it stays null when the UI JSON
        /// title cannot be read.
        /// </summary>
        private string removeTitle = null;
        public LauncherMenuRemove(Component comp, string launcherType)
        {
            this.component = comp;
            this.VoiceType = VoiceMenuType.NEGATIVE;
            this.launcherType = launcherType;
        }

        protected void OnOk()
        {
            // The usage report and the "removed_by_user" service call are made before the tile is
            // removed from its list.
            KPIManager.SendDeleteLauncher(component);

            var param = new Dictionary<string, string>();
            param.Add("ComponentID", component.ID);

            Singleton<ServiceManager>.GetInstance().InvokeService("removed_by_user", param);

            if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
            {
                AppListManager.GetInstance().RemoveComponent(component.ID);
            }
            else
            {
                Singleton<LauncherListManager>.GetInstance().Remove(launcherType, component.ID);
            }

            FSLogger.DebugC("%s RemoveComponent Done", component.ID);
            ToastPopup popup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.RemoveTile));
            popup.Show();

        }

        protected void OnCancel()
        {
            //Do nothing
        }

        protected void OnDisable()
        {
            ITVPlus tvPlusAPI = HybridcastAPIFactory.GetTVPlusAPI();
            if (tvPlusAPI == null)
            {
                FSLogger.ErrorC("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
            }
            else
            {
                // Nothing is stored or removed unless switching TV Plus off succeeds; a failure is
                // only logged.
                if (tvPlusAPI.SetTVPlusOnOff(false) == true)
                {
                    // Stored so that a later remove on this tile shows the restoring toast instead
                    // of the popup.
                    Vdb.GetInstance().SetCustomKey(VDB_TVPLUS_DISABLED, TVPLUS_DISABLED);
                    KPIManager.SendDisableTVPlus(component);

                    if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1)
                    {
                        AppListManager.GetInstance().RemoveComponent(component.ID);
                    }
                    else
                    {
                        Singleton<LauncherListManager>.GetInstance().Remove(launcherType, component.ID);
                    }

                    FSLogger.DebugC("%s RemoveComponent Done", component.ID);
                    ToastPopup popup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.DisableTile));
                    popup.Show();
                }
                else
                {
                    FSLogger.ErrorC("Failed to SetTVPlusOnOff");
                }
            }
        }


        public override void OnSelected()
        {
            ResourceBaseComponent.AppType type = ComponentAppType();
            // When the exception case applies, the title and popup are skipped; base.OnSelected
            // runs either way.
            if (!CheckExceptionCase(type))
            {
                SetRemoveTitle(type);
                ShowRemoveTilePopup(type);
            }
            base.OnSelected();
        }

        public override void Update()
        {
            this.Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuRemove);
        }

        private ResourceBaseComponent.AppType ComponentAppType()
        {           
            // The web class check comes first, so a web tile is never handled as TV Plus.
            // Otherwise an InstanceID of "TVPLUS" in any letter case, compared with invariant
            // culture rules, means TV Plus.
            if (component.ClassID == CompWebApp.CLASS_ID)
            {
                return ResourceBaseComponent.AppType.FSWebApp;
            }
            else if(string.Compare(component.InstanceID, "TVPLUS", true, CultureInfo.InvariantCulture) == 0)
            {
                return ResourceBaseComponent.AppType.TvPlus;
            }
            // Anything that is neither a web app nor TV Plus is handled as a source.
            return ResourceBaseComponent.AppType.Source;
        }

        private void SetRemoveTitle(ResourceBaseComponent.AppType type)
        {   
            if(type == ResourceBaseComponent.AppType.FSWebApp){
                // The instance id is the fallback title: a non-blank "title" in the preview data
                // replaces it, and missing preview data keeps the id.
                removeTitle = this.component.InstanceID;
                PreviewManager pm = new PreviewManager();
                string data = pm.Data(removeTitle);
                if (data != null)
                {
                    JObject pdata = JObject.Parse(data);
                    string[] keys = { "title" };
                    foreach (string s in keys)
                    {
                        FSLogger.DebugC("PARSING: %s", s);
                        string v = pdata.Value<string>(s);
                        if (!string.IsNullOrWhiteSpace(v))
                        {
                            removeTitle = v;
                        }
                    }
                }

            }
            else
            {
                try
                {
                    // A missing CurrentElement, bad JSON or an absent "title" ends in the catch
                    // and leaves the title null.
                    string b = this.component.CurrentElement.UIJson;
                    JObject j = JObject.Parse(b);
                    removeTitle = j["title"].ToString();
                }
                catch(Exception ex)
                {
                    FSLogger.Exception(ex);
                    removeTitle = null;
                }
            }
        }

        //A disabled TV Plus tile is not removed; a toast message is shown instead.
        private bool CheckExceptionCase(ResourceBaseComponent.AppType type)
        {
            if(type == ResourceBaseComponent.AppType.TvPlus){
                var tvPlusDisableValue = Vdb.GetInstance().DataCustomKey(VDB_TVPLUS_DISABLED)?.ToString();
                if (!string.IsNullOrEmpty(tvPlusDisableValue) && tvPlusDisableValue == TVPLUS_DISABLED)
                {
                    ToastPopup popup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.RestoringTvPlus));
                    popup.Show();
                    return true;
                }
            }
            return false;
        }


        private void ShowRemoveTilePopup(ResourceBaseComponent.AppType type)
        {
            //Data Setting
            List<MessageBox.Button> buttons = null;
            int buttonNum = 0;

            string removeMenuText = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnRemove);
            string disableMenuText = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnDisable);
            string cancelMenuText = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnCancel);

            switch (type)
            {
                case ResourceBaseComponent.AppType.FSWebApp:
                case ResourceBaseComponent.AppType.Source:
       
                    // Web apps and sources get only Remove and Cancel; TV Plus also gets Disable.
                    buttons = new List<MessageBox.Button>()
                    {
                            new MessageBox.Button(removeMenuText, new MessageBox.Button.ButtonSelectHandler(OnOk)),
                            new MessageBox.Button(cancelMenuText, new MessageBox.Button.ButtonSelectHandler(OnCancel))
                    };
                    // buttonNum is the position of Cancel, the last button in each list: 1 of two
                    // buttons, 2 of three.
                    buttonNum = 1;
                    break;
                case ResourceBaseComponent.AppType.TvPlus:

                    buttons = new List<MessageBox.Button>()
                    {
                            new MessageBox.Button(removeMenuText, new MessageBox.Button.ButtonSelectHandler(OnOk)),
                            new MessageBox.Button(disableMenuText, new MessageBox.Button.ButtonSelectHandler(OnDisable)),
                            new MessageBox.Button(cancelMenuText, new MessageBox.Button.ButtonSelectHandler(OnCancel))
                    };
                    buttonNum = 2;
                    break;
                // ComponentAppType returns only the three handled types, so OnSelected never
                // reaches this branch; it would leave buttons null.
                default:
                    FSLogger.DebugC("Need to set type!");
                    break;
            }

            string compId = component.InstanceID;
            if(component.ClassID == "org.tizen.browser")
            {
                compId = component.ClassID;
            }

            FSLogger.DebugC("remove TILE : [%s | %s]", FSLogger.GetEnumName(type), removeTitle);
            var msgBox = new MessageBox(ResourceBaseComponent.MessageBoxTitle(ResourceBaseComponent.MessageType.RemoveTile),
                                 ResourceBaseComponent.MessageBoxContent(type, ResourceBaseComponent.MessageType.RemoveTile, removeTitle),
                                 buttons, buttonNum, DimType.Background);

            // The image is chosen by app type, the same type used for the popup's content text.
            string imgPath = ResourceBaseComponent.ImagePath(type);
            msgBox.SetImage(imgPath);

            msgBox.Show();

        }
    }

}
