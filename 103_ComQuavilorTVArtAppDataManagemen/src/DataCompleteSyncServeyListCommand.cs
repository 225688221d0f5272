/*
 * Stores the survey list from the server when IsNeedUpdate finds the stored copy stale. The update
 * date is written only after the raw data write succeeds, so a failed raw write keeps the old date
 * and the next sync tries again.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class DataCompleteSyncServeyListCommand : CommandBase
    {
        private ServerGetSurveyList surveyData;
        private readonly bool isLanguageChanged;

        internal DataCompleteSyncServeyListCommand(ServerGetSurveyList surveyData, bool languageChanged)
        {
            this.surveyData = surveyData;
            this.isLanguageChanged = languageChanged;
        }

        public override void Execute()
        {
            if (IsNeedUpdate())
            {
                ArtLog.E("Update survey data!");
                if (DBControl.Instance.SetRawData(RawDataType.ServeyList, surveyData.RawData, null))
                {
                    DBControl.Instance.SetBasicInfoValue("SurveyUpdateDate", surveyData.UpdateDate);
                }
            }
        }

        /// <summary>
        /// True on a language change, when the stored date is empty or differs from the server's,
        /// or when no raw survey data is stored but the server sent some. For example, a stored
        /// date equal to the server's with stored data present returns false.
        /// </summary>
        public bool IsNeedUpdate()
        {
            if (isLanguageChanged)
            {
                ArtLog.I("isLanguageChanged!");
                return true;
            }

            DBControl.Instance.GetBasicInfoValue(out string dbVersion, "SurveyUpdateDate");
            ArtLog.I(dbVersion + " / " + surveyData.UpdateDate);
            if (dbVersion != surveyData.UpdateDate || string.IsNullOrEmpty(dbVersion))
            {
                return true;
            }

            DBControl.Instance.GetRawData(out string dbRawData, "survey");
            ArtLog.I($"{dbRawData} / " + surveyData.RawData);
            if (string.IsNullOrEmpty(dbRawData) && !string.IsNullOrEmpty(surveyData.RawData))
            {
                return true;
            }

            ArtLog.I("IsNeedUpdate return false");
            return false;
        }

        public override string ToString()
        {
            return "DataCompleteSyncServeyListCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
