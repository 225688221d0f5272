/*
 * Queries terms-service availability on a background task and only logs the result; the call
 * returns immediately.
 */
using System.Threading.Tasks;
using Tizen.TV.Device.Terms;

namespace CSAccount.Common_Util.Views
{
	public class ViewModuleSub
	{
		public static void CheckTermsAvaiable()
		{
			Task.Factory.StartNew(() =>
			{
				bool isAvail = Tizen.TV.Device.Terms.Terms.GetInstance().IsServiceAvailable();
				SSOLogger.Info($"Terms.GetInstance().IsServiceAvailable() : {isAvail}");
			});
		}
	}
}
