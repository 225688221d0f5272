/*
 * Subscription list kinds, numbered 0 to 3 in declaration order from All to DefaultOnly.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public partial class ContentDefine
    {
        public enum SubscriptionListType
        {
            All,
            SupportedProduct,
            // names the art UI (067) uses
            BuyContentGroup_PopUp,
            DefaultOnly,
        }
    }
}
