/*
 * Handles the "what is" settings entry. Selecting it launches the FTE app through DeepLinkUtil,
 * passing "nft" when the instance ID is "NFT" and "none" for any other ID. Its single element
 * builds UI JSON that depends on whether the product's lifestyle type is SLS.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class SettingWhatIs : Core.Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer.whatis";
        public SettingWhatIs(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new BPI.Element[] { new SettingWhatIsElement(this) };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new SettingWhatIs(parent, instanceId);
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
            // The comparison is exact and case-sensitive, so for example "nft" falls through to
            // "none".
            if (!string.IsNullOrEmpty(InstanceID) && InstanceID == "NFT")
            {
                Singleton<DeepLinkUtil>.GetInstance().LaunchFTEApp("nft");
                return;
            }

            Singleton<DeepLinkUtil>.GetInstance().LaunchFTEApp("none");
        }
    }

    internal class SettingWhatIsElement : BPI.Element
    {
        public SettingWhatIsElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            // This true/false lifestyle test is the only input to the resource data.
            UIJson = ResourceSettingWhatIs.Data(Singleton<ProductUtil>.GetInstance().TVLifestyleType == LifeStyleTypes.SLS ? true : false).ToString();
        }
    }
}
