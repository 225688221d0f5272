/*
 * Sends a survey answer, made of the survey ID and the chosen option IDs, to the server, but only
 * when logged in. The request is started without awaiting, and its result is not checked.
 */
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ServerSendSurveyResultCommand : CommandBase
    {
        private readonly string surveyID;
        private List<string> optionIDList;

        public ServerSendSurveyResultCommand(string surveyID, List<string> optionIDList)
        {
            this.surveyID = surveyID;
            this.optionIDList = optionIDList;
        }

        public override void Execute()
        {
            // List.ToString gives the list's type name, so the chosen option IDs do not appear in
            // this log.
            ArtLog.I($"surveyID : {surveyID}, optionID : {optionIDList.ToString()}");

            if (SSOControl.Instance.IsSSOLoginStatus())
            {
                ServerPutSurvey surveyResult = new ServerPutSurvey(surveyID, optionIDList);
                // The returned task is not awaited, so Execute returns at once.
                surveyResult.RequestSyncServerDataAsync(false);
            }
        }
        public override string ToString()
        {
            return "ServerSendSurveyResultCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
