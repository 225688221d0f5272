/*
 * Applies hotel-specific rules to component events. The constructor subscribes the singleton to
 * ComponentObserver, and the finalizer unsubscribes it with the same uint.MaxValue argument.
 * Pre-condition checks return true in two cases. The first is selecting an item under the ambient
 * component while the disclaimer is not agreed, which also shows a toast. The second is setting a
 * menu on an element whose grandparent is the app layer while hotel mode is off. Condition-change
 * notifications hide the apps and edit components whenever hotel mode is off.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.Tv.App.CoBA.Components.Hotel
{
    public class CompHotelObserver : Singleton<CompHotelObserver>, IComponentListener
    {
        private CompHotelObserver()
        {
            ComponentObserver.GetInstance().SubscribeListener(this, uint.MaxValue);
        }
        ~CompHotelObserver()
        {
            ComponentObserver.GetInstance().UnsubscribeListener(this, uint.MaxValue);
        }

        /// <summary>
        /// Post-condition events are only logged.
        /// </summary>
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
            FSLogger.Debug($"type:{eventType} obj:{obj}");
        }

        /// <summary>
        /// Returns false for every event type except GENERAL_SELECTED and MENU_SET, and also for
        /// those two when obj is not an Element.
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            FSLogger.Debug($"type:{eventType} obj:{obj}");
            bool ret = false;

            switch (eventType)
            {
                case CompEventType.GENERAL_SELECTED:
                    {
                        Element currentElement = obj as Element;
                        if (currentElement == null)
                        {
                            FSLogger.Error($"obj type is not Element");
                            return ret;
                        }
                        ret = CheckPreSelected(currentElement);
                        break;
                    }
                case CompEventType.MENU_SET:
                    {
                        // The menu check runs only when IsHotelMode reads false; in hotel mode
                        // MENU_SET always yields false.
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IsHotelMode, out bool hotelModeEnabled);
                        if(!hotelModeEnabled)
                        {
                            Element currentElement = obj as Element;
                            if (currentElement == null)
                            {
                                FSLogger.Error($"obj type is not Element");
                                return ret;
                            }
                            ret = CheckPreMenuSet(currentElement);
                        }
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Acts only on CONDITION_CHANGE for a component whose class ID is "s/apps" or "d/edit",
        /// and reads the hotel mode setting again on each such notification.
        /// </summary>
        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
            FSLogger.Debug($"type:{notifyType} obj:{obj}");

            if (notifyType.Equals(CompNotifyType.CONDITION_CHANGE))
            {
                Component curComponent;
                curComponent = obj as Component;

                if (curComponent != null && !String.IsNullOrWhiteSpace(curComponent.ClassID) &&
                    (curComponent.ClassID.Equals("s/apps") ||
                     curComponent.ClassID.Equals("d/edit")))
                {
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IsHotelMode, out bool hotelModeEnabled);
                    if (!hotelModeEnabled)
                    {
                        FSLogger.Info("This is User mode, hiding: " + curComponent.ClassID);
                        // No path in this class sets Visible back to true.
                        curComponent.Visible = false;
                        curComponent.UpdateAll();
                    }
                }
            }
        }

        /// <summary>
        /// Checks only elements whose parent has class ID "s/ambient". The toast is shown and true
        /// returned when both the DefaultDisclaimerAgree bool setting and Disclaimer's
        /// default-agree check are false. Any other parent class gives false.
        /// </summary>
        private bool CheckPreSelected(Element currentElement)
        {
            bool ret = false;
            if (currentElement == null || currentElement.Parent == null)
            {
                FSLogger.Error($"currentElement or currentElement.Parent type is null");
                return ret;
            }
            FSLogger.Debug("Parent ID:" + currentElement.Parent.ID + " ClassID:" + currentElement.Parent.ClassID + " InstanceID:" + currentElement.Parent.InstanceID);
            switch (currentElement.Parent.ClassID)
            {
                case "s/ambient":
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DefaultDisclaimerAgree, out bool bSetupAgree);
                    if (!bSetupAgree && !Disclaimer.GetInstance().IsDisclaimerAgreeDefault())
                    {
                        FSLogger.Debug("Disclaimer is not agreed.");
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceHotel.Text(ResourceHotel.TextType.DISCLAIMER_AGREEMENT_REQUEST_AT_MENU)));
                        ret = true;
                    }
                    break;
                default:
                    {
                        FSLogger.Debug("currentElement.Parent.ClassID default case" );
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when the element's parent is a Component whose own parent has class ID
        /// "s/app.layer". A parent that is not a Component makes the grandparent null and the
        /// result false.
        /// </summary>
        private bool CheckPreMenuSet(Element currentElement)
        {
            bool ret = false;
            if (currentElement == null || currentElement.Parent == null)
            {
                FSLogger.Error($"currentElement or currentElement.Parent type is null");
                return ret;
            }
            var grantParent = (currentElement.Parent as Component)?.Parent;
            if(grantParent == null)
            {
                FSLogger.Error($"Grand Parent is null");
                return ret;
            }
            if(grantParent.ClassID == "s/app.layer")
            {
                ret = true;
            }
            return ret;
        }
    }
}
