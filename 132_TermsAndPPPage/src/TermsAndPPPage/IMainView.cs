/*
 * View contract: set up the background layout for a button type, and set up the Runstone layout.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using Tizen.TV.FLUX.Component;

namespace TermsAndPPPage
{
    public interface IMainView
    {
        void InitbgLayout(Common_Data.ButtonType buttonMenu);
        void InitRunstoneLayout();
    }
}
