/*
 * Holds one coupon row's state: the coupon, whether it is checked and whether it is disabled, plus
 * two helpers that format its title and its validity range from text resources.
 */
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class CouponListVItemData
    {
        public DataManagement.Coupon CouponInfo { get; set; }
        public bool Checked { get; set; }
        public bool Disabled { get; set; }

        public CouponListVItemData(DataManagement.Coupon couponInfo, bool checkStatus, bool disabled)
        {
            CouponInfo = couponInfo;
            Checked = checkStatus;
            Disabled = disabled;
        }

        public string Title()
        {
            return string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_COUPON, CouponInfo?.Title);
        }

        public string AvailiableDate()
        {
            // Each date string is cut at its first space and only the leading part is shown; when
            // CouponInfo is null the null-conditional chain passes null for both values.
            return string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_AVAILABLE_FOR_DATE, CouponInfo?.ValidationStartDate.Split(" ")[0], CouponInfo?.ValidationEndDate.Split(" ")[0]);
        }
    }
}
