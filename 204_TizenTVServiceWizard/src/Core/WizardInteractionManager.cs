/*
 * Sends launch requests and runtime commands from this service to the "org.tizen.wizard" app.
 * RequestLaunch builds a string map and starts the app through WizardLauncherUtil. The other
 * methods forward commands over the shared WizardMessageConnectionStub port. Both paths read
 * WizardContext, so its SetupTypeList and JsonUri must be filled before a launch.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardInteractionManager : Singleton<WizardInteractionManager>
    {
        public void RequestLaunch(SetupTypes wizardType, string pageName)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            // Reverse lookup: the first key in SetupTypeList whose value equals wizardType. If no
            // entry matches, FirstOrDefault gives a default pair whose Key is null, so "type" is
            // left out of the launch data.
            var wizard_type_kvp = Singleton<WizardContext>.GetInstance().SetupTypeList.Where(kvp => kvp.Value == wizardType).FirstOrDefault();
            var wizard_type = wizard_type_kvp.Key;

            FSLogger.Info("RequestLaunch type:" + wizard_type + ", start pageName:" + pageName + ", uri:" + Singleton<WizardContext>.GetInstance().JsonUri);

            // Empty or missing values are left out rather than sent as blank entries. Only
            // "launcher" is always present.
            if (!string.IsNullOrEmpty(wizard_type))
            {
                data.Add("type", wizard_type);
            }

            if (!string.IsNullOrEmpty(pageName))
            {
                data.Add("start_page", pageName);
            }

            if (!string.IsNullOrEmpty(Singleton<WizardContext>.GetInstance().JsonUri))
            {
                data.Add("uri", Singleton<WizardContext>.GetInstance().JsonUri);
            }

            data.Add("launcher", "wizard");

            // The map goes out as launch extra data. For example, a matching type "oobe" with page
            // "Welcome" and no uri gives type, start_page and launcher.
            WizardLauncherUtil.LaunchApp("org.tizen.wizard", data);
        }

        public void NotifyPageChange(string pageName, PageMovingDirections direction)
        {

            FSLogger.Info(string.Format("pagename:{0}, direction:{1}", pageName, direction));

            // A direction other than Next, Previous or Jump is only logged, and no message is
            // sent.
            if (direction == PageMovingDirections.Next)
            {
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyNextPage", pageName);
                return;
            }

            if (direction == PageMovingDirections.Previous)
            {
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyPrevPage", pageName);
                return;
            }

            if (direction == PageMovingDirections.Jump)
            {
                WizardMessageConnectionStub.GetInstance().SendMessage("notifyJumpPage", pageName);
                return;
            }
        }

        public void NofityFinishLoading(string data)
        {
            FSLogger.Info("data:" + data);
            WizardMessageConnectionStub.GetInstance().SendMessage("finishLoading", data);
        }

        public void RequestExit()
        {
            // Sends an empty data string. The wizard side decides how to exit.
            WizardMessageConnectionStub.GetInstance().SendMessage("exitApp", "");
        }
    }
}
