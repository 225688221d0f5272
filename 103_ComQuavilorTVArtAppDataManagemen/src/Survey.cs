/*
 * Plain holder for one survey and an option: ids, title, option name, and start and update dates,
 * all strings with no JSON attributes.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class Survey
    {
        public Survey()
        {

        }

        public string SurveyID { get; set; }

        public string Title { get; set; }

        public string UpdateDate { get; set; }

        public string StartDate { get; set; }

        public string OptionID { get; set; }

        public string OptionName { get; set; }
    }
}
