/*
 * Abstract category node that adds identifiers, naming, ordering, tag, link and logo fields to
 * ContentBase. It leaves GetContents, GetContent and Clone to the concrete category classes, which
 * must implement them.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public abstract class ContentCategory : ContentBase
    {
        public string ParentID { get; set; }

        public string CategoryID { get; set; }

        public string CategoryName { get; set; }

        public string CategoryType { get; set; }

        public string CategoryVersion { get; set; }

        public string LogoPath { get; set; }

        public string LogoURL { get; set; }

        public string EnglishName { get; set; }

        /// <summary>
        /// A stored count, set by whoever fills the category and not derived from ChildContents
        /// here.
        /// </summary>
        public int NumOfContent { get; set; }

        public string RepresentativeContentID { get; set; }

        public string SubCategoryType { get; set; }

        public string DynamicType { get; set; }

        public List<string> Tag { get; set; }

        public int CategoryOrder { get; set; }

        public string LinkID { get; set; }

        public string LanguageCode { get; set; }

        public string NameType { get; set; }

        public string UserRawData { get; set; }

        public string URL { get; set; }
    }
}
