/*
 * Implements the layer holding the app launcher items and a Move menu entry for them. The layer
 * registers a listener with the third-party app manager in Run and unregisters it in OnExit. Every
 * added child gets one Move menu item on all its elements, and choosing that item sends a move
 * request to one of two services depending on the first screen type. After a move, the stored
 * order is updated, and the children are reloaded and redrawn through a queued event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class LauncherMenuMove : MenuItem
    {
        /// <summary>
        /// The child this menu item moves; if it is null, OnSelected logs and returns.
        /// </summary>
        private Component component = null;
        public LauncherMenuMove(Component comp)
        {
            component = comp;
            VoiceType = VoiceMenuType.Move;
        }
        
        public override void Update()
        {
            Title = ResourceHelper.GetText (ResourceHelper.TextType.Move);
        }

        public override void OnSelected()
        {
            if (component == null)
            {
                FSLogger.ErrorC ("LauncherMenuMove  Related Component was not EXIST!");
                return;
            }
            
            // When the package name equals the first screen type, the CoBA2 service receives the
            // component; otherwise the older service receives the component's node.
            if(Common.DB.PACKAGE_NAME == Service.LifestyleHome.Util.TVCommonUtil.FirstScreenType)
            {                
                CoBA2.BPI.BPIFactory2.GetInstance()?.RequestMove(component, false);
            }
            else
            {
                BPI.BPIFactory.GetInstance()?.RequestMove(component.Node, false);
            }   
            
            // Base selection runs after the move request, and does not run at all on the null path
            // above.
            base.OnSelected();
        }
    }

    class CompLifestyleAppLauncherLayer : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.apps.launcher.layer";

        public CompLifestyleAppLauncherLayer(Component parent, string instanceId)
         : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleAppLauncherLayerCache(this));
            Elements = new Element[] { 
                                        new CompLifestyleAppLauncherLayerElement(this)
                                        };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            // Base Run completes before the listener is registered.
            base.Run(syncCount);

            // request register app_launcher third_party_apps status
            Data.LifestyleThirdPartyAppManager.GetInstance().RegisterListener();
        }

        public override void OnExit()
        {
            // Base exit runs first, then the listener registered in Run is removed.
            base.OnExit();

            // request unregister app_launcher third_party_apps status
            Data.LifestyleThirdPartyAppManager.GetInstance().UnRegisterListener();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleAppLauncherLayer(parent, instanceId);
        }

        public override void OnMove(int from, int to)
        {
            FSLogger.DebugC("OnMove from:%d1 , to:%d2", from, to);
            int index = 0;
            string stringId = "";
            int section = 0;

            // Takes the moved child by its old index before base.OnMove runs and resets its status
            // to Normal.
            Component c = m_control.listComponent[from];
            c.SetStatus(Component.Status.Normal);
            c.PositionIndex(ref index, ref stringId, ref section);
            
            base.OnMove(from, to);
            // The saved order gets the same from and to indexes, so the layer cache sorts children
            // in the new order on the reload below.
            Data.LifestyleThirdPartyAppManager.GetInstance().UpdateAppLauncherOrder(from, to);
            
            // ReloadChild and UpdateAll are queued as an event instead of running inline inside
            // OnMove.
            FSEventManager.Send(delegate(FSEventManager.Object unused)
            {
               ReloadChild();
               UpdateAll();
            }, null);
        }

       
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.DebugC("%s1, %s2", FSLogger.GetEnumName(type), comp.ID);
            switch (type)
            {
                case ChildEvent.Add:
                    OnAddChild(comp);
                    break;
                case ChildEvent.DeletingSelected:
                    //to Refrash launcherEdit layer when item is deleted.
                    this.Parent?.OnChildEvent(type, comp);
                    break;
            }
        }

        /// <summary>
        /// One shared list is assigned to every element of the new child, then its elements and
        /// item are refreshed after the menu is set.
        /// </summary>
        private void OnAddChild(Component comp)
        {
            List<MenuItem> menuItems = new List<MenuItem>();

            menuItems.Add(new LauncherMenuMove(comp));

            foreach (var e in comp.Elements)
            {
                e.Menu = menuItems;
            }
            comp.UpdateElements();
            comp.UpdateItem();
        }
    }
}
