/*
 * Defines a preview tile that shows one image and renders a content card, plus a selection guard
 * for network-dependent apps. When the network is down, a template app that needs the network
 * shows a network error dialog instead of being selected. Update builds the card JSON, adding a
 * multiview sample image and a subtitle only on ART_MODE_LIFESTYLE_V2 products.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// this class shows a image and do not have media history
    /// </summary>
    class CompLifestyleContentPreview : CompLifestyleBase
    {
        /// <summary>
        /// Class ID used to build this preview's component IDs and allocate instances.
        /// </summary>
        public static readonly string CLASS_ID = @"d/art.category.content.preview";

        public CompLifestyleContentPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleContentPreviewElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContentPreview(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            // With the network connected the tile is looked up no further and selection goes
            // straight to the base.
            if (false == FSNetworkUtil.FlagNetworkConnected())
            {
                var dataBase = LifestyleHomeDataManager.GetInstance().Data(this.InstanceID)?.Data as HomeUITile;
                if(dataBase != null)
                {
                    // A tile with no type ends the selection here without calling the base, so
                    // nothing is opened.
                    if(dataBase.type == null)
                    {
                        return;
                    }
                    // Only tiles whose type is exactly "TEMPLATEAPP" and that need the network are
                    // blocked; other offline tiles still reach the base selection.
                    if(dataBase.type.Equals("TEMPLATEAPP") && dataBase.use_network)
                    {
                        var dicAttributes = MessageBoxGUIUtil.GetNetworkErrorAttribute();
                        MessageBoxWidget.Instance.ShowMessageBox(dicAttributes);
                        return;
                    }
                }
            }
            base.OnSelected(element);
        }
    }

    /// <summary>
    /// this class shows a image and do not have media history
    /// </summary>
    class CompLifestyleContentPreviewElement : CompLifestyleBaseElement
    {
        public CompLifestyleContentPreviewElement(Entity parent, string childId = null) : base(parent, childId)
        {
        }

        /// <summary>
        /// Renders the card from the verified node data; if verification fails the previous UIJson
        /// is kept.
        /// </summary>
        public override void Update()
        {
            FSLogger.DebugC($"CompLifestyleContentPreviewElement   InstanceID : {Parent.InstanceID}");
            if (DoubleCheckElementData() == false)
            {
                FSLogger.ErrorC($"CompLifestyleContentPreviewElement   InstanceID : {Parent.InstanceID} NOT EXIST");
                return;
            }
            string rowId = dataBase.NodeData.RowID;
            var homeData = dataBase.NodeData.Data as HomeUITile;
            string multiViewImage = string.Empty;
            if(Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART_MODE_LIFESTYLE_V2)
            {
                // The multiview image is set only for V2 products whose deep link is a recent
                // command with the MULTI source type; every other case passes an empty path.
                if (homeData?.deep_link_info?.deep_link_command == DeepLinkParam.Command.Recent)
                {
                    if (homeData?.deep_link_info?.deep_link_type == ((int)ArtModeData.Source.MULTI).ToString())
                    {
                        //Multiview Sample Image
                        multiViewImage = ResourceHelper.GetResourcePath("lifestyle_home_i_multiple.svg");
                    }
                }
            }
            UIJson = ResourceContentApp.Data(
                    "VPLifestyleContentCard",
                    Util.IsTopRow(rowId),
                    title,
                    (Singleton<ProductUtil>.GetInstance().LifeStyleType == LifeStyleTypes.ART_MODE_LIFESTYLE_V2) ? subtitle : string.Empty,
                    focused_icon, //Preview image path
                    Util.NeedtoshowTitle(rowId),
                    true, //only focus is enable
                    multiViewImage, // multi view Image path
                    false // multi view Image Orientation
                ).ToString();
        }
    }
}
