/*
 * Builds the content rows of the lifestyle home. CompLifestyleContent and
 * CompLifestyleLocalContent share one cache and one element type. The cache maps a row's section
 * children from LifestyleHomeDataManager to ids of layer components, and the element writes the
 * row's UIJson: focus priority, title, subtitle and layer style. The local variant also registers
 * for the favorite update command and reloads its children when a command reaches it.
 * CompLifestyleArtPreview is a tile whose data can mark a custom background. In that case it
 * registers for rotation updates, refreshes itself when they arrive, and in portrait shows a
 * rotate-to-landscape toast instead of running the normal selection.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class CompLifestyleContent : Component
    {
        public static readonly string CLASS_ID = "d/art.category.content";

        public CompLifestyleContent(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleContentCache(this));
            Elements = new Element[] { new CompLifestyleContentElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleContent(parent, instanceId);
        }
    }

    // this component for getting section content in local app only
    internal class CompLifestyleLocalContent : Component,IHandleService
    {
        public static readonly string CLASS_ID = "d/art.category.localcontent";

        public CompLifestyleLocalContent(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLifestyleContentCache(this));
            Elements = new Element[] { new CompLifestyleContentElement(this) };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleFavoriteUpdateCommand", "Lifestyle Fav Row Component", this);
        }

        public override void OnExit()
        {
            base.OnExit();
            Singleton<ServiceManager>.GetInstance().UnregisterServiceReady("LifestyleFavoriteUpdateCommand", this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleLocalContent(parent, instanceId);
        }
        /// <summary>
        /// The command name is not checked, so every delivered command triggers ReloadChild on the
        /// event thread. Unlike the banner layer, no UpdateAll follows.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSEventManager.Send(o =>
            {
                FSLogger.Error("CompLifestyleLocalContent  DataUpdate : " + command);
                base.ReloadChild();
            }, 
            null);
        }
    }
    internal class CompLifestyleContentCache : ComponentCache
    {
        public CompLifestyleContentCache(Component component) : base(component)
        {
        }
        /// <summary>
        /// Always returns true, including when the resulting array is empty.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            // [1.] Get
            List<string> result = new List<string>();

            string[] data = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(m_component.InstanceID);

            foreach (string id in data)
            {
                FSLogger.Error("CompLifestyleContentCache GetItems " + m_component.InstanceID + " " + "SectionId : " + id);
                // This product check runs for every section. For any other lifestyle type, each
                // section maps only to a content layer.
                if (Singleton<ProductUtil>.GetInstance().TVLifestyleType == LifeStyleTypes.LifestyleStories)  //only for LifestyleStories
                {
                    // New type filters
                    HomeUISection section = Singleton<LifestyleHomeDataManager>.GetInstance().Data(id)?.Data as HomeUISection;
                    if (section != null)
                    {
                        string category_type = section?.section_category_type;
                        FSLogger.Error("CompLifestyleContentCache SectionId : " + id +"  categoryType : "+ category_type);
                        // A SEC_RECENT_ALL section becomes only a recent-all layer, because
                        // continue skips the content layer added below.
                        if (!string.IsNullOrEmpty(category_type) && category_type == "SEC_RECENT_ALL")//SEC_RECENT_ALL
                        {
                            result.Add(Component.ComponentID(CompLifestyleRecentAllContentLayer.CLASS_ID, id));
                            continue;
                        }
                        else if (category_type == "SEC_ART_STORE_CONTENT_SLIDESHOW" || 
                                 category_type == "SEC_ART_STORE_FEATURED_SLIDESHOW" || 
                                 category_type == "SEC_ART_ARTIST_CONTENT_SLIDESHOW")//SEC_ART_STORE_CONTENT_SLIDESHOW
                        {
                            // A slideshow section gets the display-all layer only when it is the
                            // sole child, and it still gets a content layer afterwards. For
                            // example, data=[S] gives [frameAll(S), content(S)], while data=[S, T]
                            // gives [content(S), content(T)].
                            if(data.Length == 1)
                            {
                                FSLogger.Error("CompLifestyleContentCache SectionId : " + id + "  ADD CompLifestyleFrameDisplayAllLayer");
                                result.Add(Component.ComponentID(CompLifestyleFrameDisplayAllLayer.CLASS_ID, id));
                            }
                        }
                    }
                }
                // Reached for every section not handled above, including one whose data is missing
                // or is not a HomeUISection.
                result.Add(Component.ComponentID(CompLifestyleContentLayer.CLASS_ID, id));
            }

            items = result.ToArray();
            return true;
        }
    }
    internal class CompLifestyleContentElement : Element
    {
        public CompLifestyleContentElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            // [1.] Set Resource
            UIJsonRow uiJson = ResourceRow.Data();
            // Focus priority is derived from whether this row is the top row.
            uiJson.priority = CommonUtil.GetFocusPriority(Util.IsTopRow(Parent.InstanceID));

            string sectionId = "";
            HomeUIRow homeUIRow = Singleton<LifestyleHomeDataManager>.GetInstance().Data(Parent.InstanceID)?.Data as HomeUIRow;
            // [2.] Empty Element Check
            if (homeUIRow == null)
            {
                FSLogger.Error("CompLifestyleContentElement  SectionId : " + Parent.InstanceID + " is not exist now!");
                Parent.Visible = false;
                return;
            }
            else
            {
                if (!Parent.Visible)
                {
                    Parent.Visible = true;
                }
            }
            string rowId = homeUIRow.row_id;
            // [3.] Section text divide group data
            string[] sectionChilds = Singleton<LifestyleHomeDataManager>.GetInstance().Childs(Parent.InstanceID);
            // Only the first child section supplies the title, subtitle and sectionId. With no
            // children, sectionId stays empty and title and subtitle are not set.
            if (sectionChilds.Length > 0)
            {
                FSLogger.Error("CompLifestyleContentElement  SectionId : " + sectionChilds[0]);

                sectionId = sectionChilds[0];
                string title = ResourceLifestyleLayer.Title(sectionChilds[0]);
                // The resource title takes precedence; the section's own title is used only when
                // the resource gives null or empty.
                if (string.IsNullOrEmpty(title))
                {
                    title = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(sectionChilds[0])?.Data as HomeUISection)?.title;
                }
                uiJson.title = title;

                string subtitle = (Singleton<LifestyleHomeDataManager>.GetInstance().Data(sectionChilds[0])?.Data as HomeUISection)?.section_description;
                // The section description takes precedence; AmbientSubtitle is the fallback when
                // the description is empty.
                if (!string.IsNullOrEmpty(subtitle))
                {
                    uiJson.subtitle = subtitle;
                }
                else
                {
                    uiJson.subtitle = ResourceLifestyleLayer.AmbientSubtitle(sectionChilds[0]);
                }
                FSLogger.Error("CompLifestyleContentElement  Title : " + title + "  Subtile : " + uiJson.subtitle);
            }

            FSLogger.Error("CompLifestyleContentElement  RowId : " + rowId);
            // The last argument is true only when the row holds more than one section.
            Util.SetCommonLayerStyleData(uiJson.@extension, rowId, sectionId, uiJson.subtitle, (sectionChilds.Length > 1) );

            // For products other than LifestyleStories, a top row with a subtitle has its layer
            // height and top padding replaced with the ambient first-row values, after
            // SetCommonLayerStyleData has run.
            if (Singleton<ProductUtil>.GetInstance().LifeStyleType != LifeStyleTypes.LifestyleStories && !string.IsNullOrEmpty(uiJson.subtitle)) {
                if (Util.IsTopRow(rowId)) {
                    uiJson.@extension.layer_height = VPGUIConfig.AMBIENT_1ST_ROW_DEFAULT_HEIGHT;
                    uiJson.@extension.list_top_padding = VPGUIConfig.AMBIENT_1ST_ROW_DEFAULT_TOP_PANDDING;
                }
            }

            UIJson = uiJson.ToString();
        }
    }

    internal class CompLifestyleArtPreview : CompLifestyleBase, IHandleService
    {
        public static readonly string CLASS_ID = "d/art.category.content.artpreview";
        /// <summary>
        /// Starts false and is copied from the tile's custom_bg_tag at construction. A null or
        /// false value means no rotation registration and normal selection.
        /// </summary>
        private bool? customBGTag = false;
        public CompLifestyleArtPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleArtPreviewElement(this, null) };
            CurrentElement = Elements[0];
            HomeUITile tile = Singleton<LifestyleHomeDataManager>.GetInstance().Data(InstanceID)?.Data as HomeUITile;
            if (tile != null)
            {
                customBGTag = tile.custom_bg_tag;
            }
        }

        public override void Run(int syncCount = 0)
        {
            // Here registration happens before base.Run, and only for custom background tiles.
            if (customBGTag != null && customBGTag.Value)
                Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleUIRotationUpdateCommand", "Lifestyle Custom BG Component", this);
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            if (customBGTag != null && customBGTag.Value)
                Singleton<ServiceManager>.GetInstance().UnregisterServiceReady("LifestyleUIRotationUpdateCommand", this);
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleArtPreview(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            // In portrait, a custom background tile shows the toast on the event thread and never
            // calls base.OnSelected.
            if (Util.IsPortrait() && customBGTag != null && customBGTag.Value)
            {
                FSEventManager.Send(o =>
                {
                    ToastPopupWidget.Instance.ShowToastpopup(ToastPopupWidget.EToastPopupID.OPTIMIZED_LANDSCAPE_ROTATE);
                }, null);
            }
            else
            {
                base.OnSelected(element);
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Error("command " + command);
            // Calls UpdateAll without ReloadChild, so only this tile's own UI is refreshed.
            if ("LifestyleUIRotationUpdateCommand".Equals(command))
            {
                FSEventManager.Send(o =>
                {
                    base.UpdateAll();
                },
                null);
            }
        }
    }
}
