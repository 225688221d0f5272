/*
 * Records a recently used entry: an id, its Content, an affiliation id and an integer type code.
 * IsSlideShowType and IsRoutineType test that code against the fixed values 4 and 6. Any other
 * value, including the 0 left by the parameterless constructor, matches neither.
 */
using System;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class Recent
    {
        public Recent()
        {
        }

        public Recent(string id, Content content, string affiliationID, int type)
        {
            this.ID = id;
            this.Content = content;
            this.AffiliationID = affiliationID;
            this.Type = type;
        }

        #region Property

        public string ID { get; set; }

        public Content Content { get; set; }

        public string AffiliationID { get; set; }

        public int Type { get; set; }
        #endregion Property

        public bool IsSlideShowType()
        {
            if (this.Type == 4)
                return true;

            return false;
        }

        public bool IsRoutineType()
        {
            if (this.Type == 6)
                return true;

            return false;
        }
    }
}
