// Stand-in for the TV's billing plug-in (Tizen.TV.Service.Billing.BillingPlugin). The account app
// only creates it (its payment-info call goes by the platform's DLL name, which the host does not
// have), so it holds no payment data and nothing is ever paid for.
namespace Tizen.TV.Service.Billing
{
    public partial class BillingPlugin
    {
    }
}
