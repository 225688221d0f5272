/*
 * Defines the first-screen component with a single configuration element and a cache that decides
 * its child items. VirtualRemoteFirstScreenCache reads the shared VirtualRemoteLoadMgr.IsNeedLoad
 * flag and lists either the "s/setting" item or nothing. When the RootReload command arrives, the
 * screen sets that flag and queues an event callback that reloads its children and updates
 * everything.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.VirtualRemote
{
  public class VirtualRemoteFirstScreenCache : ComponentCache
  {

    /// <summary>
    /// Always returns true; the flag only chooses between one item and none. For example,
    /// IsNeedLoad true gives ["s/setting"], and false gives an empty array.
    /// </summary>
    public override bool GetItems(out string[] items)
    {
      FSLogger.ErrorC("---------------%s1-------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, VirtualRemoteLoadMgr.IsNeedLoad ? "TRUE" : "FALSE", null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "GetItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/CompBase/VirtualRemoteFirstScreen.cs", 18);
      if (VirtualRemoteLoadMgr.IsNeedLoad)
      {
        items = new string[]{"s/setting"};
      }
      else
      {
        items = new string[]{};
      }
      return true;
    }
  }

  public class FirstScreenElement : BPI.Element
  {
    public FirstScreenElement(BPI.Entity parent, string json = null) : base(parent, json)
    {
    }

    /// <summary>
    /// Rebuilds the UI description on each call. UIJson gets the indented JObject text with title
    /// "Virtual Remote", type "Config" and hide_priority "window".
    /// </summary>
    public override void Update()
    {
      var json = new JObject
      {
        { "title", "Virtual Remote" },
        { "type", "Config" },
        { "hide_priority", "window" }
      };

      UIJson = json.ToString();
    }
  }

  public class VirtualRemoteFirstScreen : Component, IHandleService
  {
    public static readonly string CLASS_ID = "s/firstscreen";

    /// <summary>
    /// Wires the cache in through a ComponentControl and exposes one element, which is also the
    /// current one. It then registers this component as the handler of RootReload, the command
    /// Program.OnResume invokes.
    /// </summary>
    public VirtualRemoteFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
    {
      m_control = new ComponentControl(this, new VirtualRemoteFirstScreenCache());
      Elements = new BPI.Element[]{
        new FirstScreenElement(this)
      };
      CurrentElement = Elements[0];

      Singleton<ServiceManager>.GetInstance().RegisterCommand("RootReload", "Reload Root Component", this);
    }

    /// Component factory.
    public static Component Alloc(Component parent, string instanceId)
    {
      return new VirtualRemoteFirstScreen(parent, instanceId);
    }

    public override void OnShow()
    {
      FSLogger.DebugC("FirstScreen OnShow", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnShow", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/CompBase/VirtualRemoteFirstScreen.cs", 76);
      base.OnShow();
    }

    public override void OnPrepare()
    {
      FSLogger.DebugC("FirstScreen OnPrepare", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnPrepare", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/CompBase/VirtualRemoteFirstScreen.cs", 82);
      base.OnPrepare();
    }
    public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
    {
      // The flag is set before the reload is queued, so it is already true when the callback
      // reloads the children.
      VirtualRemoteLoadMgr.IsNeedLoad = true;
      FSLogger.ErrorC("-------%s1----------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, VirtualRemoteLoadMgr.IsNeedLoad ? "TRUE" : "FALSE", null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "OnCommand", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/CompBase/VirtualRemoteFirstScreen.cs", 89);
      FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(Callback), null, FSEventManager.Priority.NORMAL, "OnCommand", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.virtual-remote-1.0.4/Main/CompBase/VirtualRemoteFirstScreen.cs", 90);
    }
    /// <summary>
    /// Runs when the event manager delivers the queued event. Node is replaced with a new object
    /// before ReloadChild and UpdateAll refresh the component.
    /// </summary>
    void Callback(FSEventManager.Object o)
    {
      Node = new object();
      ReloadChild();
      UpdateAll();
    }
  }
}
