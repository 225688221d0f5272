/*
 * Builds a single element whose Update rebuilds its UI data by asking a new ResourceMultiScreen
 * for the setup-preview video view type and storing the string in UIJson.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    internal class CompMultiScreenSetupPreviewElement : Element
    {

        public CompMultiScreenSetupPreviewElement(Entity parent) : base(parent)
        {

        }

        public override void Update()
        {
            UIJson = UIData();
        }

        private string UIData()
        {
            ResourceMultiScreen UIResMain = new ResourceMultiScreen();
            return UIResMain.Data(ResourceMultiScreen.UIType.SETUP_PREVIEW_VIDEO_VIEW);
        }

    }
}
