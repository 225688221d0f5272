/*
 * An element for the preview icon. Its Update renders home icon JSON when the instance id equals
 * Globals.homeID and icon JSON otherwise. For every other instance it builds an add-to-home menu
 * item and keeps it in step with the shared flag Globals.menuPresent. The owning component calls
 * UpdateMenuItems when the home app list changes.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using System.Collections.Generic;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components.SmartThingsPreview
{
  public class CompSmartThingsPreviewElement: Element
  {
    /// <summary>
    /// Created only for non-home instances, so it stays null on the home instance.
    /// </summary>
    private MenuItem addToHome;
    private string InstanceId { get; set;} 
    public CompSmartThingsPreviewElement(Entity parent) : base(parent) {
        PreviewLogger.Entry();
        InstanceId = parent.InstanceID;
        // The home instance gets no Menu and no add-to-home item; UpdateMenuItems returns early
        // for it.
        if (Globals.homeID != InstanceId) {
          UpdateFlagandMenu();
        }
    }

    public void UpdateMenuItems(bool flag) {
        PreviewLogger.Info("InstanceID is:- " +InstanceId);
        if (InstanceId == Globals.homeID) {
          return;
        }
        // A true flag means the icon is already in the home list. The item is added only when the
        // icon is absent and the shared flag says it is not shown, and removed only in the reverse
        // case, so repeated calls with the same flag change nothing.
        if(!flag && !Globals.menuPresent) {
            Menu.Add(addToHome);
            Globals.menuPresent = true;
        } else if (flag && Globals.menuPresent) {
            Menu.Remove(addToHome);
            Globals.menuPresent = false;
        }
    }

    public override void Update() {
        PreviewLogger.Info("InstanceID is:- " +InstanceId);
        UIJson = UIData();
        if(InstanceId != Globals.homeID) {
            UIJson = UIData();
        } else {
            UIJson = UIDataHome();
        }
    }

    private string UIData() {
        ResourceManager resourceMgr = new ResourceManager();
        return resourceMgr.GetIconJson();
    }

    private string UIDataHome() {
        ResourceManager resourceMgr = new ResourceManager();
        return resourceMgr.GetHomeIconJson();
    }

    private void UpdateFlagandMenu() {
        PreviewLogger.Info("InstanceID is:- " +InstanceId);
        addToHome = new AddToHomeMenuItem();
        Menu = new List<MenuItem>();
        // The home app list is a single vconf string; membership is a substring test for
        // Globals.ICON_ID.
        string addedSTApp = Tizen.TV.System.Vconf.GetString(Globals.homeAppListVconf);
        // Icon already listed: the menu starts empty and the flag is cleared. Otherwise the
        // add-to-home item is shown.
        if(addedSTApp.Contains(Globals.ICON_ID))
        {
            Globals.menuPresent = false;
        } else {
            Menu.Add(addToHome);
            Globals.menuPresent = true;
        }
    }
  }
}
