/*
 * Container view whose body is one animated frame box. The box's animation resource and loop count
 * depend on the container type chosen at construction. CreateBody clears the BODY item gap,
 * centers the area and adds the box, no skin is created, and UpdateWeight picks the BODY weight by
 * orientation. Subclasses reuse mLayoutBody and may replace CreateBody entirely.
 */
using System.Reactive.Disposables;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class ContainerViewStackUp : ContainerView
    {
        public enum ContainerTypeE
        {
            SOLAR, USBC
        }
        /// <summary>
        /// Fixed at construction. CreateBody reads it only to pick the resource and the loop count.
        /// </summary>
        protected ContainerTypeE containerType;
        protected Layout mLayoutBody;
        public ContainerViewStackUp(Template parent, ContainerTypeE type = ContainerTypeE.SOLAR) : base(parent)
        {
            containerType = type;
        }

        public override void Create()
        {
            base.Create();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void Show()
        {
            base.Show();
        }

        protected override void CreateBody()
        {
            Logger.Info("CreateBody Solar");
            this.mLayoutBody = this.mParent.GetAreaLayout("BODY");
            this.mLayoutBody.LayoutParam.ItemGap = 0;
            this.mLayoutBody.LayoutParam.Align = Aligns.CenterHorizontal;
            // USBC takes the USB-C resource with LoopCount 0, and SOLAR takes the solar resource
            // with LoopCount -1.
            mRemoteGuideBScreen = new FrameImageBox()
            {
                Name = "RemoteGuideB_Screen",
                UnitSize = GUIDefine.SOLAR_FRAME_SIZE,
                JsonFilePath = this.containerType == ContainerTypeE.USBC? ImageResources.GetUSBCResource() : ImageResources.GetSolarResource(),
                LoopCount = this.containerType == ContainerTypeE.USBC? 0:-1,
                LiteAnimationOff = false
            };
            this.mParent.AddItem("BODY", mRemoteGuideBScreen);
        }

        protected override void CreateSkin()
        {
            Logger.Info("No CreateSkin for ContainerViewStackUp");
        }

        public override void UpdateWeight()
        {
            Logger.Info("Update Layout weight");
            ((LayoutItemParam)this.mParent.GetAreaLayout("BODY").LayoutParam).Weight = Utils.IsPortrait() ? 133 : 64;
        }
    }
}
