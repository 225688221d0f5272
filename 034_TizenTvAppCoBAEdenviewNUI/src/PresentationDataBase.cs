using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// One entity of a category's view database as the home reads it (PresentationData.DB):
    /// its component id ("class" or "class@instance"), its place (UID, parentUID, the ordered
    /// child lists), visibility and its looks (Elements; one of them current).
    /// </summary>
    public class PresentationDataBase
    {
        public string componentID { get; set; }
        public int UID { get; set; }
        public int parentUID { get; set; }
        public string childEntityList { get; set; }
        public string childElementList { get; set; }
        public bool Visible { get; set; } = true;
        public List<PresentationElement> Elements { get; set; } = new List<PresentationElement>();

        /// <summary>The class part of the component id (before '@').</summary>
        public string GetClassID()
        {
            int at = componentID?.IndexOf('@') ?? -1;
            return at < 0 ? componentID : componentID.Substring(0, at);
        }

        /// <summary>The instance part of the component id (after '@'); null without one.</summary>
        public string GetInstanceID()
        {
            int at = componentID?.IndexOf('@') ?? -1;
            return at < 0 ? null : componentID.Substring(at + 1);
        }
    }

    /// <summary>One look of an entity: its UIJson, its menu and whether it is the current one.</summary>
    public class PresentationElement
    {
        public string UIJson { get; set; }
        public List<PresentationMenuItem> Menu { get; set; }
        public bool IsCurrentElement { get; set; }
    }

    /// <summary>A menu entry of a look, made from the database's menu item row.</summary>
    public class PresentationMenuItem : MenuItem
    {
        public PresentationMenuItem(TableMenuItem item)
        {
            ID = item.menuItemID;
            TitleType = item.TitleType;
            Title = item.Title;
            TitleImage = item.TitleImage;
            Enable = item.enable;
            Visible = item.visible;
            VoiceType = item.VoiceType;
        }
    }
}
