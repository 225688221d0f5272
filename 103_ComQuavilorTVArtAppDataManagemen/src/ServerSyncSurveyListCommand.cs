/*
 * Fetches the survey list from the server on a background task and blocks until it finishes. On
 * success, the list and the language-changed flag go to the data side through a completion
 * command; failures are only logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
	internal class ServerSyncSurveyListCommand : CommandBase
	{
		public override void Execute()
		{
			ArtLog.E("ServerSyncSurveyListCommand Execute+");

			try
			{
				// Wait wraps a fault from the task in an AggregateException, so the logged message
				// is the wrapper's message.
				Task.Run(async () =>
				{
					ArtLog.I("++");
					ServerGetSurveyList surveyData = new ServerGetSurveyList();
					if (await surveyData.RequestSyncServerDataAsync())
					{
						// Nothing is sent when the request reports failure.
						DataManager.Instance.RequestCommand(new DataCompleteSyncServeyListCommand(surveyData, isLanguageChanged));
					}
					ArtLog.I("--");
				}).Wait();
			}
			catch(Exception e)
			{
				ArtLog.E(e.Message);
			}

			ArtLog.E("ServerSyncSurveyListCommand Execute-");
		}

		internal ServerSyncSurveyListCommand(bool languageChanged)
		{
			isLanguageChanged = languageChanged;
		}

		public override string ToString()
		{
			return "ServerSyncSurveyListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
		}

		private readonly bool isLanguageChanged = false;
	}
}
