/*
 * Contract for handling app-control requests. Initialize and Terminate bracket its use, and each
 * launch or relaunch request is passed in plainly or with one extra key and value pair.
 */
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen.MVLaunchData;

namespace MSView.Controls.ExternalRequest.Interface
{
    interface IExternalRequestControl
    {
        void Initialize();

        void Terminate();

        void ProcessAppControl(
                AppControlReceivedEventArgs e,
                bool isLaunchCase,
                bool isRelaunch,
                MVLaunchBy launchBy);

        void ProcessAppControlWithExtraData(
                AppControlReceivedEventArgs e,
                string key,
                string value,
                bool isLaunchCase,
                bool isRelaunch,
                MVLaunchBy launchBy);
    }
}
