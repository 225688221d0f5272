/*
 * Stack-up container whose body shows a single static background image instead of the animated
 * frame its base class builds. It replaces CreateBody outright, so this body never reads the SOLAR
 * type passed to the base. Its landscape weight is 63, one less than the base's 64.
 */
using System.Reactive.Disposables;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class ContainerViewPreType2 : ContainerViewStackUp
    {
        public ContainerViewPreType2(Template parent) : base(parent, ContainerTypeE.SOLAR)
        {            
        }

        protected override void CreateBody()
        {
            Logger.Info("CreateBody Solar");
            this.mLayoutBody = this.mParent.GetAreaLayout("BODY");
            this.mLayoutBody.LayoutParam.ItemGap = 0;
            this.mLayoutBody.LayoutParam.Align = Aligns.CenterHorizontal;
            // Uses the same name and frame size as the base's box, but sets BackgroundImage
            // instead of JsonFilePath and the loop settings.
            mRemoteGuideBScreen = new FrameImageBox()
            {
                Name = "RemoteGuideB_Screen",
                UnitSize = GUIDefine.SOLAR_FRAME_SIZE,
                BackgroundImage = ImageResources.GetPreEmptiveResource()
            };
            this.mParent.AddItem("BODY", mRemoteGuideBScreen);
        }

        public override void UpdateWeight()
        {
            Logger.Info("Update Layout weight");
            ((LayoutItemParam)this.mParent.GetAreaLayout("BODY").LayoutParam).Weight = Utils.IsPortrait() ? 133 : 63;
        }
    }
}
