/*
 * Builds the third-party row of the lifestyle home from LifestyleHomeDataManager data.
 * CompLifestyle3rdParty reads its row record once, when it is constructed. It hides itself when
 * that record is absent and otherwise keeps the row's two NFT values. Its cache lists one layer
 * component ID per child section, and its element builds the row JSON. CompLifestyle3rdPartyTile
 * elements read those NFT values back through their parent chain when they build tile JSON.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyle3rdPartyCache : ComponentCache
    {
        public CompLifestyle3rdPartyCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Returns one layer component ID per child section, in the order the data manager gives
        /// them. A row with no children yields an empty array, and the method reports success
        /// either way.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> ch = new List<string>();

            foreach (string childId in Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID))
            {
                FSLogger.ErrorC("CompLifestyle3rdPartyCache GetItems %s1 SectionId : %s2", m_component.InstanceID, childId);
                ch.Add(Component.ComponentID(CompLifestyle3rdPartyLayer.CLASS_ID, childId));
            }

            items = ch.ToArray();

            return true;
        }
    }

    internal class CompLifestyle3rdPartyElement : Element
    {
        public CompLifestyle3rdPartyElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Update Base Resource
            UIJsonRow resource = ResourceRow.Data();

            // Title Update
            resource.priority = CommonUtil.GetFocusPriority(Util.IsTopRow(Parent.InstanceID));
            // The null-conditional casts mean a missing record, or one of another type, leaves
            // rowId null instead of throwing.
            string rowId = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUIRow)?.row_id;

            var childs = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(Parent.InstanceID);
            // The title comes only from the first section. With no sections, the title keeps
            // whatever ResourceRow.Data() supplied.
            if (childs.Length > 0)
            {
                resource.title = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(childs[0])?.Data as HomeUISection)?.title;
            }

            FSLogger.ErrorC("CompLifestyle3rdPartyElement  RowId : %s1  Section Length : %d1", rowId, childs.Length);

            // The last argument says whether the row has more than one section: two sections give
            // true, one gives false.
            Util.SetNFTLayerStyleData(resource.extension, rowId, childs.Length > 1);

            UIJson = resource.ToString();
        }
    }

    internal class CompLifestyle3rdParty : Component
    {
        public static readonly string CLASS_ID = "d/art.category.3rdparty";

        public string TVNFT { get; private set; } = string.Empty;
        public string TVNFTCP { get; private set; } = string.Empty;

        public CompLifestyle3rdParty(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Control and element are set before the data lookup, so a component whose row is
            // missing still has a working element and is only hidden.
            m_control = new ComponentControl(this, new CompLifestyle3rdPartyCache(this));
            Elements = new Element[] { new CompLifestyle3rdPartyElement(this) };
            CurrentElement = Elements[0];

            HomeUIRow row = Singleton<LifestyleHomeDataManager>.GetInstance().Data(instanceId)?.Data as HomeUIRow;
            // When no HomeUIRow exists for this ID, the component stays invisible and TVNFT and
            // TVNFTCP keep their empty-string defaults.
            if (row == null)
            {
                Visible = false;
                FSLogger.ErrorC("CompLifestyle3rdParty  instanceId : %s1 was not exist now!", instanceId);
                return;
            }

            Visible = true;
            TVNFT = row.tv_nft;
            TVNFTCP = row.tv_nft_cp;

            FSLogger.ErrorC("CompLifestyle3rdParty  instanceId : %s1", instanceId);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyle3rdParty(parent, instanceId);
        }
    }

    internal class CompLifestyle3rdPartyTileElement : CompLifestyleBaseElement
    {
        public CompLifestyle3rdPartyTileElement(Entity parent, string childId) : base(parent, childId)
        {
        }

        public override void Update()
        {
            FSLogger.DebugC("CompLifestyle3rdPartyTileElement   InstanceID : %s1", Parent.InstanceID);

            // When the base check fails this returns without touching UIJson, so the element keeps
            // its previous JSON.
            if (!DoubleCheckElementData())
            {
                FSLogger.ErrorC("CompLifestyle3rdPartyTileElement   InstanceID : %s1 NOT EXIST", Parent.InstanceID);
                return;
            }

            string rowId = dataBase.NodeData.RowID;
            // Walks two Parent links up from dataBase. If that ancestor is not a
            // CompLifestyle3rdParty, both NFT values reach Resource3rdParty.Data as null.
            CompLifestyle3rdParty parent = dataBase.Parent?.Parent as CompLifestyle3rdParty;
            string tvnft = parent?.TVNFT;
            string tvnftcp = parent?.TVNFTCP;
            // title, subtitle and focused_icon come from the base element, and top-row status is
            // judged by the tile's row ID.
            UIJson3rdParty resource = Resource3rdParty.Data(title, subtitle, focused_icon, Util.IsTopRow(rowId), tvnft, tvnftcp);

            UIJson = resource.ToString();
        }
    }
    internal class CompLifestyle3rdPartyTile : CompLifestyleBase
    {
        public static readonly string CLASS_ID = "d/art.category.3rdparty.layer.tile";

        public CompLifestyle3rdPartyTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyle3rdPartyTileElement(this, instanceId) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyle3rdPartyTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }
    }
}
