/*
 * Element whose dim flag is the inverse of enable. Update renders the UI JSON from the current
 * flag, so a change made by UpdateEnable shows only after the next Update.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BIZArea.ViewCategory;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class ScreenRatioElement : SettingAcceleratorElementBase
    {
        #region Element Member
        public bool flagDim = false;
        #endregion

        #region Public Method
        public ScreenRatioElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }

        public override void Update()
        {
            this.UIJson = ResourceScreenRatio.Data(flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
        #endregion
    }
}
