/*
 * Builds the top-level source component. It owns one CompSourceElement as its current element and
 * a ComponentControl whose child list comes from the nested CompSourceList. That list picks child
 * layer class IDs from platform flags each time GetItems runs, so its output follows those flags.
 * The private helpers turn the current source into a component ID and look up a child of the
 * source layer by that ID. Title returns the title the element stored in its last update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Default Source component
    /// </summary>
    public class CompSource : Component
    {
        public static readonly string CLASS_ID = "s/source";

        /// <summary>
        /// SmartThings Card layer component.
        /// </summary>
        private static readonly string SMARTTHINGS_CARD_LAYER_ID = "s/connect.layer.smartthings.cards";

        public CompSource(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Construction runs inside a CheckTime using block, so that object is disposed once
            // the element and the control are in place.
            using (new CheckTime("CompSource Constructor - Ver.2"))
            {
                // Elements
                Elements = new Element[] { new CompSourceElement(this) };
                // CurrentElement is taken from the array just built, so Elements must be assigned
                // first or Elements[0] would fail.
                CurrentElement = Elements[0];
                PriorityLoad = true;

                // container
                m_control = new ComponentControl(this, new CompSourceList());
            }
        }

        ~CompSource()
        {
            FSLogger.DebugC("CompSource Destructor");
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSource(parent, instanceId);
        }

        /// <summary>
        /// Always claims focus and writes priority 1 through the ref parameter, whatever value the
        /// caller passed in.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.DebugC("set priority : 1");
            priority = 1;
            return true;
        }
        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }

        public override string ContentInfo()
        {
            return "Connected Devices";
        }

        public override string ContentType()
        {
            return "source";
        }

        /// <summary>
        /// Reads the current source ID, asks SourceManager for its type and builds the component ID
        /// from both. An exception anywhere in those steps is logged, and the TV component ID built
        /// from Globals.CLASS_ID_TV and "TV" is returned instead of the exception propagating.
        /// </summary>
        private string CurrentSourceComponentID()
        {
            try
            {
                string sourceId;
                CurrentSourceInfo.Status status;
                CurrentSourceInfo.GetCurrentSource(out sourceId, out status);

                SourceType sourceType = SourceManager.GetInstance().SourceType(sourceId);
                string componentId = CompSourceCommon.GenerateComponentID(sourceType, sourceId);

                FSLogger.InfoC("  current sourceID : %s1", componentId);
                return componentId;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
                return Component.ComponentID(Globals.CLASS_ID_TV, "TV"); // Threre is not most recent source. temporary component id.
            }
        }

        /// <summary>
        /// Finds the first control child whose ID equals CompSourceLayer.CLASS_ID and asks it for
        /// the child with the given ID. The result is null when no such layer exists, the cast
        /// fails, Child returns null or an exception is thrown; exceptions are only logged.
        /// </summary>
        private Component SourceComponent(String sourceComponentID)
        {
            Component retVal = null;
            try
            {
                CompSourceLayer layerList = m_control.listComponent.Where<Component>(comp => comp.ID == CompSourceLayer.CLASS_ID).FirstOrDefault() as CompSourceLayer;
                retVal = layerList?.Child(sourceComponentID);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Exception : %s1", e.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Returns null when the current element is not a CompSourceElement; otherwise it returns
        /// the title stored by that element's last Update, which is null before any update.
        /// </summary>
        public string Title()
        {
            CompSourceElement sourceElement = CurrentElement as CompSourceElement;
            return sourceElement?.title;
        }

        private class CompSourceList : ComponentCache
        {
            /// <summary>
            /// Builds the ordered child layer list. The source and default layers are always
            /// present, with the default layer always last. The connect and card layers are added
            /// only without AoT support, the featured layer except on signage, and the Luxo layer
            /// only when IsTVtoLuxo is set. For example, with AoT supported, not signage and no
            /// Luxo, the list is source, featured, default.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                List<string> itemList = new List<string>();
                if (!CompSourceCommon.IsSupportAoT)
                {
                    itemList.Add(CompSourceConnectLayer.CLASS_ID);
                }
                itemList.Add(CompSourceLayer.CLASS_ID);
                if (!FSSystemProperty.IsSignage)
                {
                    itemList.Add(CompSourceFeaturedLayer.CLASS_ID);
                }
                if (!CompSourceCommon.IsSupportAoT)
                {
                    itemList.Add(SMARTTHINGS_CARD_LAYER_ID);
                }
                if (FSSystemProperty.IsTVtoLuxo)
                {
                    itemList.Add(CompSourceLuxoLayer.CLASS_ID);
                }
                itemList.Add(CompSourceDefaultLayer.CLASS_ID);

                items = itemList.ToArray();
                return true;
            }
        }
    }
}
