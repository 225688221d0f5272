/*
 * Makes a category tile whose deep link opens payment info, with a default image when there is no
 * logo URL.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class MyPaymentInfoBrowserItem : BrowserItem
    {
        public MyPaymentInfoBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = DeepLinkDefine.CommandPaymentInfo;

            SetThumbPathIfNeeded(category);
        }
    }
}
