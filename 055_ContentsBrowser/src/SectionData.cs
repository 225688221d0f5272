using System.Collections.Generic;

namespace ContentsBrowser
{
    /**
       * A class to represent section data
       */
    public class SectionBase
    {
        public string PM_ID { get; set; }


        /**
         * A class to represent section data
         */
        public class SectionData
        {
            public string type { get; set; }
            public string title { get; set; }
            public string additionalData { get; set; }
            public SectionData()
            {
                this.type = "ContentLayer";
                this.title = "";
                this.additionalData = "";
            }
        }


        private SectionData sectionData;
        public SectionData Data
        {
            get { return sectionData; }
            set
            {
                sectionData = value;
            }
        }

        private List<TileBase> tileList;
        public List<TileBase> TileList
        {
            get { return tileList; }
            set
            {
                tileList = value;
            }
        }
        /// <summary>
        /// Both members start non-null, so a fresh section has empty title and data and an empty
        /// tile list, and type defaults to "ContentLayer".
        /// </summary>
        public SectionBase()
        {
            sectionData = new SectionData();
            tileList = new List<TileBase>();
        }
        /// <summary>
        /// Finalizer runs only on the finalizer thread; it drops the references and leaves the list
        /// itself alone, since the setter stores the caller's list without copying.
        /// </summary>
        ~SectionBase()
        {
            sectionData = null;
            tileList = null;
        }
    }
}
