using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>What happened to an entity in the presentation.</summary>
    public enum EntityEventType
    {
        Focused,
        Unfocused,
        Selected,
        MenuSet,
        Show,
        Hide,
        // The virtual remote's presentation (213) names the same events so.
        NotifyEntityShow = Show,
        NotifyEntityHide = Hide,
        NotifyEntityFocused = Focused,
        NotifyEntityUnfocused = Unfocused,
        NotifyEntitySelected = Selected,
        // The view DB names two of them so.
        UnFocused = Unfocused,
        MenuSelected = MenuSet,
    }

    /// <summary>Hears of entity events before (and may veto) and after the entity handles them.</summary>
    public interface IEntityListenter
    {
        bool OnEntityPreCondition(EntityEventType eventType, object obj);

        void OnEntityPostCondition(EntityEventType eventType, object obj);
    }

    /// <summary>
    /// Hands the presentation's entity events to the subscribed listeners (held weakly): the
    /// presentation asks CheckPreCondition before calling the entity (true from any listener:
    /// skip it) and SetPostCondition after.
    /// </summary>
    public class EntityObserver : Singleton<EntityObserver>
    {
        private readonly List<WeakReference<IEntityListenter>> listeners = new List<WeakReference<IEntityListenter>>();

        protected EntityObserver()
        {
        }

        public void SubscribeListener(IEntityListenter listener)
        {
            lock (listeners)
            {
                listeners.Add(new WeakReference<IEntityListenter>(listener));
            }
        }

        public void UnsubscribeListener(IEntityListenter listener)
        {
            lock (listeners)
            {
                listeners.RemoveAll(item => !item.TryGetTarget(out var target) || target == listener);
            }
        }

        private List<IEntityListenter> Listeners()
        {
            var targets = new List<IEntityListenter>();
            lock (listeners)
            {
                foreach (var item in listeners)
                {
                    if (item.TryGetTarget(out var target))
                    {
                        targets.Add(target);
                    }
                }
            }
            return targets;
        }

        /// <summary>True when a listener vetoes the event; every listener is asked.</summary>
        public bool CheckPreCondition(EntityEventType eventType, object obj)
        {
            bool ret = false;
            Listeners().ForEach(s => ret |= s.OnEntityPreCondition(eventType, obj));
            return ret;
        }

        public void SetPostCondition(EntityEventType eventType, object obj)
        {
            Listeners().ForEach(s => s.OnEntityPostCondition(eventType, obj));
        }
    }
}
