// Stand-in for the TV UI's XAML resource markup extension (Tizen.TV.UIFW.UIConfig.XamlResourceUtility):
// {XamlResourceUtility FileName=..., IsAppResource=...} gives the path of an image of the app's
// res/ folder or of the common UI resources (ResourceUtility).
using System;
using Tizen.NUI.Xaml;

namespace Tizen.TV.UIFW.UIConfig
{
    public class XamlResourceUtility : IMarkupExtension<string>
    {
        public string FileName { get; set; }

        public bool IsAppResource { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            if (IsAppResource)
            {
                return ResourceUtility.GetResourcePath(StubHost.Host.AppId) + FileName;
            }
            return ResourceUtility.GetCommonResourcePath(FileName);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
