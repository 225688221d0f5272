/*
 * Tracks the hotel home web app by listening to component framework events. The singleton
 * subscribes itself when it is constructed and unsubscribes with the same mask in its finalizer.
 * Before an element is selected, it reports whether the element belongs to the hotel home app.
 * When a "d/webapp" component runs or exits, it updates HotelHomeAppManager's home-app record, and
 * on run it may also set the launcher icon.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    /// <summary>
    /// Built through Singleton with a private constructor, so the one instance's construction is
    /// where the subscription happens.
    /// </summary>
    public class HotelCompObserver : Singleton<HotelCompObserver>, IComponentListener
    {
        /// <summary>
        /// Subscribing and unsubscribing both use this mask, so they cover the same event set:
        /// Selected pre-condition checks plus Run and Exit notifications.
        /// </summary>
        private readonly uint mask = Mask.EventType.Selected | Mask.NotifyType.Run | Mask.NotifyType.Exit;

        private HotelCompObserver()
        {
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, mask);
        }

        /// <summary>
        /// Removes the listener registration with the same mask the constructor used.
        /// </summary>
        ~HotelCompObserver()
        {
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, mask);
        }

        /// <summary>
        /// Only logs the event; no post-condition logic is applied.
        /// </summary>
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
            FSLogger.Debug($"type:{eventType} obj:{obj.ToString()}");
        }

        /// <summary>
        /// Returns false for every event type other than Selected, and for a Selected payload that
        /// is not an Element; otherwise the result comes from CheckPreSelected.
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            FSLogger.Debug($"type:{eventType} obj:{obj.ToString()}");
            bool ret = false;
            switch (eventType)
            {
                case CompEventType.Selected:
                    Element element = obj as Element;
                    if (element == null)
                    {
                        FSLogger.Error("obj type is not Element");
                        return ret;
                    }

                    ret = CheckPreSelected(element);
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Notify types other than Run and Exit are logged and ignored; a payload that is not a
        /// Component is logged as an error.
        /// </summary>
        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
            FSLogger.Debug($"type:{notifyType} obj:{obj.ToString()}");
            switch (notifyType)
            {
                case CompNotifyType.Run:
                    {
                        Component component = obj as Component;
                        if (component != null)
                        {
                            CheckPostRun(component);
                        }
                        else
                        {
                            FSLogger.Error("obj type is not Component");
                        }
                        break;
                    }
                case CompNotifyType.Exit:
                    {
                        Component component = obj as Tizen.TV.Service.CoBA.Core.Component;
                        if (component != null)
                        {
                            CheckPostExit(component);
                        }
                        else
                        {
                            FSLogger.Error("obj type is not Component");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Decides by the parent's ClassID. For "d/webapp", the result is true only when the
        /// parent's InstanceID is a hotel home app. For "d/webapp.layer.tile", it is true only when
        /// the owning app is a hotel home app and the information button is not enabled for this
        /// element. Any other ClassID, or a null element or parent, gives false.
        /// </summary>
        private bool CheckPreSelected(Element currentElement)
        {
            bool ret = false;
            if (currentElement == null || currentElement.Parent == null)
            {
                FSLogger.Error("currentElement or currentElement.Parent type is null");
                return ret;
            }

            FSLogger.Debug($"Parent ID:{currentElement.Parent.ID} ClassID:{currentElement.Parent.ClassID} InstanceID:{currentElement.Parent.InstanceID}");
            switch (currentElement.Parent.ClassID)
            {
                case "d/webapp":
                    {
                        if (HotelHomeAppManager.IsHotelHomeApp(currentElement.Parent.InstanceID))
                        {
                            FSLogger.Debug("The App is Enterprise Home Service.");
                            ret = true;
                        }
                        break;
                    }

                case "d/webapp.layer.tile":
                    {
                        // Walks up from the tile's parent component two more levels to reach the
                        // owning app's InstanceID; if the parent is not a Component or any link is
                        // null, instanceID becomes null and is still passed to IsHotelHomeApp.
                        string instanceID = (currentElement.Parent as Component)?.Parent?.Parent?.InstanceID;
                        FSLogger.Debug($"instanceID : {instanceID}");
                        if (HotelHomeAppManager.IsHotelHomeApp(instanceID) && !HotelHomeAppManager.IsInformationButtonEnabled(currentElement))
                        {
                            ret = true;
                        }
                        break;
                    }

                default:
                    FSLogger.Debug("currentElement.Parent.ClassID default case");
                    break;
            }

            return ret;
        }

        /// <summary>
        /// A null component or a ClassID other than "d/webapp" only produces a log entry.
        /// </summary>
        private void CheckPostRun(Component currentComponent)
        {
            if (currentComponent == null)
            {
                FSLogger.Error("currentComponent type is null");
                return;
            }

            FSLogger.Debug("Self ID:" + currentComponent.ID + " ClassID:" + currentComponent.ClassID + " InstanceID:" + currentComponent.InstanceID);
            switch (currentComponent.ClassID)
            {
                case "d/webapp":
                    // The app's id is recorded as running before the launcher icon check, so the
                    // manager already holds the new id when SetLauncherIcon runs.
                    HotelHomeAppManager.UpdateHomeAppId(true, currentComponent.InstanceID);
                    if (HotelHomeAppManager.IsSupportLauncherIconSetting(currentComponent.InstanceID))
                    {
                        HotelHomeAppManager.SetLauncherIcon(currentComponent);
                    }

                    break;

                default:
                    FSLogger.Debug("currentComponent.Parent.ClassID default case");
                    break;
            }
        }

        private void CheckPostExit(Component currentComponent)
        {
            if (currentComponent == null)
            {
                FSLogger.Error("currentComponent type is null");
                return;
            }

            FSLogger.Debug("Self ID:" + currentComponent.ID + " ClassID:" + currentComponent.ClassID + " InstanceID:" + currentComponent.InstanceID);
            switch (currentComponent.ClassID)
            {
                case "d/webapp":
                    // Mirrors CheckPostRun by passing false for the exiting app's InstanceID; no
                    // launcher icon change happens on exit.
                    HotelHomeAppManager.UpdateHomeAppId(false, currentComponent.InstanceID);
                    break;

                default:
                    FSLogger.Debug("currentComponent.Parent.ClassID default case");
                    break;
            }
        }
    }
}
