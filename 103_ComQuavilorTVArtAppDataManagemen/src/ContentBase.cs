/*
 * Abstract base shared by single content items and categories. It declares the list lookup and
 * cloning operations that each subclass supplies, and holds the identity, attribute lists, parent
 * link, status and display flags common to both.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public abstract class ContentBase
    {
        public abstract bool GetContents(List<ContentBase> list);
        public abstract bool GetContent(ref ContentBase contentBase, string id);
        
        public abstract object Clone();

        public string AppID { get; set; }

        /// <summary>
        /// Entries are matched as exact strings; Content checks this list for CustomBG and NoMatte
        /// and treats a null list as having neither.
        /// </summary>
        public List<string> Attribute { get; set; }

        public List<ContentBase> ChildContents { get; }

        public string ContentID { get; set; }

        public string ContentName { get; set; }

        public string Description { get; set; }

        public string Order { get; set; }

        public ContentBase ParentContent { get; set; }

        public List<string> RootAttribute { get; set; }

        public ContentStatus Status { get; set; }

        public string Thumbnail { get; set; }

        public bool UseFrame { get; set; }

        public bool UseWallPaper { get; set; }

        public int ID { get; set; }
        public bool ServerUpdated { get; set; }
    }
}
