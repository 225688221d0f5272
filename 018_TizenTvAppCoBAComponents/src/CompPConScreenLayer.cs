/*
 * A pconscreen layer component whose items come from a CompPConScreenLayerList keyed by its
 * instance ID. When a child is added, the "device" layer attaches a remove menu to it. In work
 * mode, an added HDMI, USB-C, DisplayPort or web-app child whose ID matches the stored launch-work
 * key gets focus. Removing a child sends a KPI report for it, and BPI events are only logged.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Newtonsoft.Json.Linq;

using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompPConScreenLayer : Component, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/pconscreen.layer";
        private readonly CompPConScreenLayerList layerList = null;

        public CompPConScreenLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            SetID(instanceId);
            Elements = new Element[] { new CompPConScreenLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, layerList = new CompPConScreenLayerList(instanceId, this));
          }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPConScreenLayer(parent, instanceId);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.BPI_EVENT_COMPONENT_SHOW:
                    FSLogger.Debug("CompPConScreenLayer OnShow");
                    break;
                default:
                    break;
            }
        }


        public override void OnChildEvent(Component.ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.Debug(string.Format("{0}, {1}", type, comp.ID));
            switch (type)
            {
                case Component.ChildEvent.ADD_CHILD_COMPONENT:
                    // Runs for every added child. AddDeviceMenuItem itself returns at once unless
                    // this layer's instance ID is "device".
                    AddDeviceMenuItem(comp);
                    if (ResourcePConScreen.workMode)
                    {
                        // Only these four class IDs are focus candidates; any other child added in
                        // work mode gets no move request.
                        if (comp.ClassID == "s/source.layer.hdmi" || comp.ClassID == "s/source.layer.usb_c" || comp.ClassID == "d/webapp" || comp.ClassID == "s/source.layer.displayport")
                        {
                            FSLogger.Debug("comp.classid = " + comp.ClassID + " -yh1");
                            SetFocusForAddToHome(comp);
                        }
                    }
                    break;
                case Component.ChildEvent.REMOVE_CHILD_COMPONENT:
                    SourceListUtil.Instance.SendKPIForSource(InstanceID, comp.ID);
                    break;
                default:
                    break;
            }
        }

        private void SetFocusForAddToHome(Component comp)
        {
            string launchID = null;
            string launchWorkKey;
            // The vconf value is parsed as JSON with a "launcher_id" field. An empty string means
            // there is nothing to match, and the method returns without moving focus.
            SystemConfigUtil.Instance.GetVconfLaunchWorkKey(out launchWorkKey);
            if (launchWorkKey.Length != 0)
            {
                FSLogger.Debug("launchWork ID = " + launchID + " -yh1");
                JObject parse = JObject.Parse(launchWorkKey);
                launchID = parse["launcher_id"].ToString();
            } else
            {
                return;
            }
            // Example: with the key {"launcher_id":"x"}, RequestMove is sent only when the added
            // child's ID is "x".
            if (launchID.Equals(comp.ID))
            {
                FSLogger.Debug(string.Format("RequestMove - node : {0} , ID: {1} -yh1", comp.Node, comp.ID));
                BPIFactory.GetInstance().RequestMove(comp.Node, false);
            }
        }

        private void AddDeviceMenuItem(Component comp)
        {
            // Only the "device" layer gives its children a menu. The edit child for the current
            // mode is skipped ("d/pconscreen.edit" in work mode, "d/pconscreen.tv.edit"
            // otherwise), so it gets no remove option.
            if (InstanceID.Equals("device"))
            {
                FSLogger.Debug("OnAddChild device InstanceID : " + InstanceID + ", comp.InstanceID : " + comp.ID);
                if (ResourcePConScreen.workMode)
                {
                    if (comp.ID.Equals("d/pconscreen.edit"))
                    {
                        return;
                    }
                }
                else
                {
                    if (comp.ID.Equals("d/pconscreen.tv.edit"))
                    {
                        return;
                    }
                }

                // One list, holding a MenuRemove bound to this layer's current element and the
                // child, is shared by all of the child's elements. The child then refreshes its
                // elements and item so the menu takes effect.
                List<MenuItem> deviceMenulist = new List<MenuItem>() { new MenuRemove(CurrentElement, comp) };
                foreach (Element element in comp.Elements)
                {
                    FSLogger.Debug("OnAddChild element.Menu "+ element.ElementID);
                    element.Menu = deviceMenulist;
                }
                comp.UpdateElements();
                comp.UpdateItem();
            }
        }
   }
}
