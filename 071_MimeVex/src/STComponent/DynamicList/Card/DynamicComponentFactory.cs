/*
 * Creates and recycles card components for a dynamic list, grouped by view type. CreateDynamicCard
 * reuses the most recently pooled card of that type or builds one through OnCreateDynamicCard, and
 * records it under its component ID. DestroyDynamicCard looks that record up and either returns
 * the card to its type's pool, up to RecyclePoolSize, or passes it to OnDestroyDynamicCard.
 * Subclasses override those two hooks to build and tear down real cards; the base versions make a
 * plain Component and dispose it. Titles are created and disposed separately, without pooling.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.DynamicList.Card
{
    public class DynamicComponentFactory
    {
        private sealed class DynamicCardItem
        {
            public string ViewType { get; set; }

            public ComponentBase Card { get; set; }
        }

        /// <summary>
        /// Maps a card's ID to its pool record, so that DestroyDynamicCard can find the card's view
        /// type; each create adds or overwrites an entry. A card not created here is ignored on
        /// destroy.
        /// </summary>
        private Dictionary<uint, DynamicCardItem> allocatedItems = new Dictionary<uint, DynamicCardItem>();

        private bool enableRecycling = true;
        /// <summary>
        /// Largest number of pooled cards per view type: with the default of 12, a 13th card of one
        /// type destroyed while 12 are waiting is disposed instead. A value of zero or less means
        /// nothing is pooled.
        /// </summary>
        public int RecyclePoolSize { get; set; } = 12;

        /// <summary>
        /// Idle cards per view type, used as a stack: the last card returned is the first one
        /// reused.
        /// </summary>
        private Dictionary<string, List<DynamicCardItem>> dynamicCardPool = new Dictionary<string, List<DynamicCardItem>>();

        public ComponentBase CreateDynamicCard(string viewType)
        {
            DynamicCardItem item = CreateItem(viewType);
            allocatedItems[item.Card.ID] = item;
            return item.Card;
        }

        protected virtual ComponentBase OnCreateDynamicCard(string viewType)
        {
            return new Component();
        }

        public void DestroyDynamicCard(ComponentBase dynamicCard)
        {
            if (allocatedItems.TryGetValue(dynamicCard.ID, out DynamicCardItem item))
            {
                DestroyItem(item);
            }
        }

        protected virtual void OnDestroyDynamicCard(ComponentBase dynamicCard, string viewType)
        {
            dynamicCard?.Dispose();
        }


        /// <summary>
        /// Default title: single line, left-aligned, ellipsized when too long, natural height.
        /// </summary>
        public virtual TextBox CreateTitle(string titleText)
        {
            return new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,                
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                Text = titleText,                
                UnitSize = new UnitSize(20, 6),
                OverflowOption = TextBox.TextOverflowOptionType.Ellipsis,
                LayoutParam = new FluxLayoutParam
                {
                    HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE,
                }
            };
        }

        public virtual void DestroyTitle(TextBox title)
        {
            title?.Dispose();
        }

        public bool EnableRecycling
        {
            get
            {
                return enableRecycling;
            }
            set
            {
                // Turning recycling off disposes every pooled card at once; turning it back on
                // starts with empty pools.
                SetEnableRecycling(value);
            }
        }

        private void SetEnableRecycling(bool enable)
        {
            enableRecycling = enable;
            if (!enableRecycling)
            {
                ClearPool();
            }
        }

        private DynamicCardItem CreateItem(string viewType)
        {
            // A reused card comes back in whatever state it was in when destroyed; nothing here
            // resets it.
            if (EnableRecycling && dynamicCardPool.TryGetValue(viewType, out var itemPool))
            {
                // return item if there is available instance.
                if (itemPool.Count > 0)
                {
                    var poolItem = itemPool[itemPool.Count - 1];
                    itemPool.RemoveAt(itemPool.Count - 1);
                    return poolItem;
                }
            }

            // otherwise, return new item.
            return new DynamicCardItem
            {
                ViewType = viewType,
                Card = OnCreateDynamicCard(viewType)
            };
        }

        private void DestroyItem(DynamicCardItem item)
        {
            if (enableRecycling)
            {
                // add to available pool.
                if (!dynamicCardPool.ContainsKey(item.ViewType))
                {
                    dynamicCardPool.Add(item.ViewType, new List<DynamicCardItem>());
                }

                // The list is created on the first destroy of a type, so this lookup always
                // succeeds and only the size cap decides.
                if (dynamicCardPool.TryGetValue(item.ViewType, out var itemPool) && itemPool.Count < RecyclePoolSize)
                {
                    itemPool.Add(item);
                    return;
                }
            }

            // remove instesad of adding to pool becuase enableRecycling is false or pool is full.
            OnDestroyDynamicCard(item.Card, item.ViewType);
        }

        public void ClearPool()
        {
            foreach (var pair in dynamicCardPool)
            {
                foreach (var item in pair.Value)
                {
                    // Each pooled card is disposed with its pool key as the view type, the same
                    // key it was stored under.
                    OnDestroyDynamicCard(item.Card, pair.Key);
                }
            }

            dynamicCardPool.Clear();
        }
    }
}
