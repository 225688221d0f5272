/*
 * Shows a terms-and-conditions message box with two buttons: setup launches the terms setup
 * through AppControlUtil, and cancel carries no action of its own.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Text.PConScreen;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class TermsUtil
    {
        public static void ShowTermsAndCondition()
        {
            MessageBox msgBox;

            // The buttons are passed as a list: the setup button carries a delegate, while cancel
            // passes null as its action.
            msgBox = new MessageBox(Resources.COM_TV_TERMS_AND_CONDITIONS,
                                      Resources.COM_TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW,
                                      new List<MessageBox.Button>(){
                                          new MessageBox.Button(Resources.COM_STR_SETUP,
                                          delegate(){
                                              // Runs only when the user picks setup, after Show
                                              // has displayed the box.
                                              AppControlUtil.LaunchTermsSetup();
                                          }),
                                          new MessageBox.Button(Resources.COM_SID_CANCEL,
                                          null
                                      )}
                                  );
            msgBox.Show();
        }
    }
}
