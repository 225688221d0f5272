/*
 * Defines a frame-layer component that renders a section header and supplies its ordered list of
 * child tile components. The element reads this instance's HomeUISection from
 * LifestyleHomeDataManager and emits layer JSON carrying the section title. The cache asks the
 * same manager for the section's children. It picks one item class ID from the section's category
 * type, overrides it per tile for the artist-all category, and returns the resulting component IDs
 * sorted by each tile's position.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleFrameLayer : Component
    {
        public static readonly string CLASS_ID = "d/art.category.frame.layer";

        public CompLifestyleFrameLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache handed to ComponentControl is what later produces this layer's child item
            // list through GetItems.
            m_control = new ComponentControl(this, new CompLifestyleFrameLayerCache(this));
            Elements = new Element[] { new CompLifestyleFrameLayerElement(this) };
            CurrentElement = Elements[0];
        }

        new public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleFrameLayer(parent, instanceId);
        }
    }

    class CompLifestyleFrameLayerElement : Element
    {
        public CompLifestyleFrameLayerElement(Entity parent) : base(parent)
        {
        }


        public override void Update()
        {
            // A missing entry or data that is not a HomeUISection yields a null title rather than
            // an exception.
            var data = Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUISection;
            string title = data?.title;
            var json = ResourceSection.Data();
            json.type = "layer";
            json.title = title;

            UIJson = json.ToString();
        }
    }

    class CompLifestyleFrameLayerCache : CompLifestyleBaseCache
    {
        public CompLifestyleFrameLayerCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Returns false only when the base cache fails. A section with no data succeeds with an
        /// empty array. Otherwise it returns one component ID per child that still has HomeUITile
        /// data, ordered by tile position.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("CompLifestyleFrameLayerCache >>> [%s1]", m_component.InstanceID);
            if (false == base.GetItems(out items))
            {
                FSLogger.ErrorC("CompLifestyleFrameLayerCache [%s1] data was missing!", m_component.InstanceID);
                return false;
            }

            var unsortedItems = new List<SortNode>();
            // The section data is looked up again here, and not only in the base call, because its
            // category type decides which item class the children become.
            var sectionData = Singleton<LifestyleHomeDataManager>.GetInstance().Data(m_component.InstanceID)?.Data as HomeUISection;
            if (sectionData == null)
            {
                items = new string[] { };
                return true;
            }

            string category_type = sectionData.section_category_type;
            string component_id = "";
            // One class ID is chosen for the whole section. Any category not listed here,
            // including null, falls back to the my-page item class.
            switch (category_type)
            {
                case "SEC_CLIENT_MY_PAGE":
                    component_id = CompLifestyleMyPage.CLASS_ID;
                    break;
                case "SEC_ART_STORE_ARTIST":
                case "SEC_ART_STORE_CATEGORY":
                    component_id = CompLifestyleFolder.CLASS_ID;
                    break;
                case "SEC_ART_AMBIENT_CATEGORY":
                    component_id = CompLifestyleComplimentary.CLASS_ID;
                    break;
                case "SEC_ART_STORE_POPULAR_CATEGORY":
                    component_id = CompLifestylePopular.CLASS_ID;
                    break;
                default:
                    component_id = CompLifestyleMyPage.CLASS_ID;
                    break;
            }

            foreach (string child in Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID))
            {
                string child_id = component_id;
                int position = 999;
                // A child listed under the section whose data is gone or is not a HomeUITile is
                // dropped from the result instead of failing the whole list.
                var data = Singleton<LifestyleHomeDataManager>.GetInstance().Data(child)?.Data as HomeUITile;
                if (data != null)
                {
                    position = data.position;
                    string cat_type = data?.frame_tile_info?.tile_category_type;
                    // The override applies only to this tile, so a section can mix artist-all
                    // items with the section-wide class.
                    if(cat_type != null && cat_type.ToString().Equals("C_STORE_ARTIST_ALL"))
                    {
                        child_id = CompLifestyleArtistAll.CLASS_ID;
                    }
                }
                else
                {
                    FSLogger.ErrorC("%s1 was removed, SKIP that tile!", child);
                    continue;
                }
                FSLogger.ErrorC("%s1  position [%d1]", child, position);
                // Each node pairs the tile's position with an ID built from the chosen class and
                // the child's own instance ID, so the sort below orders complete IDs.
                unsortedItems.Add(new SortNode(position, Component.ComponentID(child_id, child)));
            }
            // For example, children at positions 3, 1 and 2 come out in the order of positions 1,
            // 2 and 3.
            unsortedItems.Sort(SortNode.Ascending);

            var sortedItems = new List<string>();
            for (int i = 0; i < unsortedItems.Count; i++)
            {
                // The Value stored in each SortNode is the ID string built above, so this cast
                // recovers it.
                sortedItems.Add(unsortedItems[i].Value as string);
                FSLogger.ErrorC(unsortedItems[i].Value as string);
            }

            items = sortedItems.ToArray();
            return true;
        }
    }
}
