/*
 * Single, lazily created holder of the terms root layout and the last focused terms view, with
 * helpers to empty both.
 */
using System.Collections.Generic;
using CSAccount.Common_Util;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSAccount.Terms.Refactoring.Common
{
    public class TermsNavigator
    {
        private static TermsNavigator _Instance;

        public static TermsNavigator Instance
        {
            get
            {
                if(_Instance == null)
                {
                    _Instance = new TermsNavigator();
                }

                return _Instance;
            }
        }

        public RootLayout rootLayout
        { get; set; }

        public ComponentBase termsViewLastFocus
        { get; set; }

        public void ClearRootLayoutChild()
        {
            SSOLogger.Start();

            if (rootLayout != null)
            {
                // Removes children from the last index down, so the remaining indices stay valid
                // during removal.
                for (int i = (int)rootLayout.ChildCount - 1; i >= 0; i--)
                {
                    rootLayout.Remove(rootLayout.GetChildAt((uint)i));
                }
            }

            SSOLogger.End();
        }

        /// <summary>
        /// Clearing termsViewLastFocus also makes the invalid-request popup exit the app on back
        /// unless isLauncherInner is set.
        /// </summary>
        public void ClearNavigator()
        {
            SSOLogger.Start();

            ClearRootLayoutChild();
            termsViewLastFocus = null;

            SSOLogger.End();
        }
    }
}
