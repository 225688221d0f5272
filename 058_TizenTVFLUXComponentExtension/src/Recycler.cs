using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Views of items (or group titles) that left the screen, kept by view type for reuse. A list
    /// has its own (local, bounded by LocalRecyclerCacheSize); Instance is the one shared by all lists.
    /// </summary>
    public partial class Recycler
    {
        public enum RecyclerType
        {
            ItemView,
            GroupTitle,
        }

        private static Recycler instance;

        /// <summary>The recycler shared by all lists.</summary>
        public static Recycler Instance => instance ??= new Recycler(RecyclerType.ItemView);

        private readonly Dictionary<string, Stack<Component>> pool = new Dictionary<string, Stack<Component>>();

        public Recycler(RecyclerType type)
        {
            Type = type;
        }

        public RecyclerType Type { get; }

        /// <summary>How many views of one type the local recycler keeps.</summary>
        public int LocalRecyclerCacheSize { get; set; } = 10;

        public int Count(string type)
        {
            return pool.TryGetValue(type ?? "", out var views) ? views.Count : 0;
        }

        /// <summary>Keeps the view for reuse.</summary>
        public void Push(string type, Component comp)
        {
            if (comp == null)
            {
                return;
            }
            type ??= "";
            if (!pool.TryGetValue(type, out var views))
            {
                views = new Stack<Component>();
                pool[type] = views;
            }
            if (!views.Contains(comp))
            {
                views.Push(comp);
            }
        }

        public bool Pop(string type, ref Component comp)
        {
            if (pool.TryGetValue(type ?? "", out var views) && views.Count > 0)
            {
                comp = views.Pop();
                return true;
            }
            return false;
        }

        /// <summary>Keeps the view unless the list's cache of that type is full (then false: the caller destroys it).</summary>
        public bool LocalPush(string type, Component comp)
        {
            if (Count(type) >= LocalRecyclerCacheSize)
            {
                return false;
            }
            Push(type, comp);
            return true;
        }

        public bool LocalPop(string type, ref Component comp)
        {
            return Pop(type, ref comp);
        }

        /// <summary>Destroys every kept view through the bridge that made it.</summary>
        public void LocalBridgeClear(NListBridge bridge)
        {
            foreach (var views in pool.Values)
            {
                while (views.Count > 0)
                {
                    var comp = views.Pop();
                    if (bridge == null)
                    {
                        comp.Dispose();
                    }
                    else if (Type == RecyclerType.GroupTitle)
                    {
                        bridge.OnDestroyGroupTitle(comp);
                    }
                    else
                    {
                        bridge.OnDestroyItemComponent(comp);
                    }
                }
            }
            pool.Clear();
        }
    }
}
