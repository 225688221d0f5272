namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Indicates the general component event type.
    /// </summary>
    public enum CompEventType
    {
        /// <summary>
        /// Event type will be ItemPressed.
        /// </summary>
        ItemPressed,

        /// <summary>
        /// Event type will be ItemFocused.
        /// </summary>
        ItemFocused,

        /// <summary>
        /// Event type will be CompFocusGained.
        /// </summary>
        CompFocusGained,

        /// <summary>
        /// Event type will be CompFocusLost.
        /// </summary>
        CompFocusLost,
        // names the art UI (067) uses
        CompFocusMoved,
        CompSelected,
    }

    /// <summary>
    /// Indicates the option action type.
    /// On select the item in Option, FLUX sends event to specify the way what the View has to do.
    /// If your option has new OptionAction, add it in this sheet.
    /// </summary>
    public enum OptionAction
    {
        /// <summary>
        /// Option type will be None.
        /// </summary>
        None,

        /// <summary>
        /// Option type will be GridStartSlideShow.
        /// </summary>
        GridStartSlideShow,

        /// <summary>
        /// Option type will be GridResumeSlideShow.
        /// </summary>
        GridResumeSlideShow,

        /// <summary>
        /// Option type will be GridShowDeleteOption.
        /// </summary>
        GridShowDeleteOption,

        /// <summary>
        /// Option type will be GridMoreInfo.
        /// </summary>
        GridMoreInfo,

        /// <summary>
        /// Option type will be GridDelete.
        /// </summary>
        GridDelete,

        /// <summary>
        /// Option type will be GridCancel.
        /// </summary>
        GridCancel,

        /// <summary>
        /// Option type will be GridSelectAll.
        /// </summary>
        GridSelectAll,

        /// <summary>
        /// Option type will be GridDeselectAll.
        /// </summary>
        GridDeselectAll,

        /// <summary>
        /// Option type will be GridImportFromUSB.
        /// </summary>
        GridImportFromUSB,

        /// <summary>
        /// Option type will be CancelMembershipContinue.
        /// </summary>
        CancelMembershipContinue,

        /// <summary>
        /// Option type will be CancelMembershipClose.
        /// </summary>
        CancelMembershipClose,

        /// <summary>
        /// Option type will be SurveyKeepMembership.
        /// </summary>
        SurveyKeepMembership,

        /// <summary>
        /// Option type will be SurveyCancelMembership.
        /// </summary>
        SurveyCancelMembership
    }

#pragma warning restore SA1203 // Constants should appear before fields

#pragma warning restore SA1203 // Constants should appear before fields

    /// <summary>
    /// Types of Option.
    /// </summary>
    public enum OptionType
    {
        /// <summary>
        /// Option is none (Dummy).
        /// </summary>
        None,

        /// <summary>
        /// Option will handle image resource.
        /// </summary>
        Image,

        /// <summary>
        /// Option will handle textes.
        /// </summary>
        Text,

        /// <summary>
        /// Option will handle layout and icon resource.
        /// </summary>
        Layout,

        /// <summary>
        /// Option will handle all parameters that can be added.
        /// </summary>
        All
    }

    /// <summary>
    /// Types of Option button.
    /// </summary>
    public enum OptionButtonType
    {
        // Text refer to text style button.
        Text1,

        /// <summary>
        /// Second text style. Text1 and Text2 are both text buttons, distinguished only by style,
        /// while Icon is the icon-style button. The values are implicit and follow declaration
        /// order, so Text1 is 0, Text2 is 1 and Icon is 2. Inserting a member before Icon changes
        /// Icon's number.
        /// </summary>
        Text2,

        // Icon refer to icon style button.
        Icon
    }

    /// <summary>
    /// Styles of Popup.
    /// </summary>
    public enum PopupStyle
    {
        /// <summary>
        /// Popup will be shown at the bottom.
        /// </summary>
        Bottom,

        /// <summary>
        /// Popup will be shown at the right.
        /// </summary>
        Right
    }

    /// <summary>
    /// Types of Popup.
    /// </summary>
    public enum PopupType
    {
        /// <summary>
        /// Popup will be CustomImage.
        /// </summary>
        CustomImage,

        /// <summary>
        /// Popup will be CustomList.
        /// </summary>
        CustomList,

        /// <summary>
        /// Popup will be CustomDetail.
        /// </summary>
        CustomDetail,

        /// <summary>
        /// Popup will be CustomProgress.
        /// </summary>
        CustomProgress,

        /// <summary>
        /// Popup will be CustomBasic.
        /// </summary>
        CustomBasic,

        /// <summary>
        /// Popup will be CustomScroll.
        /// </summary>
        CustomScroll,

        /// <summary>
        /// Popup will be ImportFromUSB.
        /// </summary>
        ImportFromUSB,

        /// <summary>
        /// Popup will be FreeTrial.
        /// </summary>
        FreeTrial
    }

    /// <summary>
    /// Survival durations of background.
    /// </summary>
    public enum BgServivalDuration
    {
        /// <summary>
        /// Background will survive always.
        /// </summary>
        Always,

        /// <summary>
        /// Background will survive until server sync.
        /// </summary>
        ServerSync,

        /// <summary>
        /// Background will survive until posting to mobile.
        /// </summary>
        PostingToMobile
    }

    /// <summary>
    /// Types of LoadingBackground.
    /// </summary>
    public enum LoadingBackgroundTypes
    {
        /// <summary>
        /// LoadingBackground will be Dim.
        /// </summary>
        Dim,

        /// <summary>
        /// LoadingBackground will be LifestyleBG.
        /// </summary>
        LifestyleBG,

        /// <summary>
        /// LoadingBackground will be Transparent.
        /// </summary>
        Transparent
    }

    /// <summary>
    /// Types of MembershipCard.
    /// </summary>
    public enum MembershipCardType
    {
        /// <summary>
        /// MembershipCard will be None.
        /// </summary>
        None,

        /// <summary>
        /// MembershipCard will be Member.
        /// </summary>
        Member,

        /// <summary>
        /// MembershipCard will be Nonmember.
        /// </summary>
        NonMember,

        /// <summary>
        /// MembershipCard will be Nonmember Discount.
        /// </summary>
        NonMemberDiscount,

        /// <summary>
        /// MembershipCate will be Renew Member.
        /// </summary>
        RenewMember,

        /// <summary>
        /// MembershipCate will be Coupon.
        /// </summary>
        Coupon
    }

    /// <summary>
    /// Types of Loading.
    /// </summary>
#pragma warning restore SA1201 // Elements should appear in the correct order
    public enum LoadingTypes
#pragma warning restore SA1201 // Elements should appear in the correct order
    {
        /// <summary>
        /// Loading type will be Loading.
        /// </summary>
        Loading,

        /// <summary>
        /// Loading type will be Downloading.
        /// </summary>
        Downloading,

        /// <summary>
        /// Loading type will be ApplyingCoupon.
        /// </summary>
        ApplyingCoupon,

        /// <summary>
        /// Loading type will be AmbientDownloading.
        /// </summary>
        AmbientDownloading,

        /// <summary>
        /// Loading type will be Booting.
        /// </summary>
        Booting,

        /// <summary>
        /// Loading type will be Migration.
        /// </summary>
        Migration,
        // names the art UI (067) uses
        ContentSync,
    }

    /// <summary>
    /// Types of FontColor.
    /// </summary>
    public enum FontColorTypes
    {
        /// <summary>
        /// FontColor will be black.
        /// </summary>
        Black,

        /// <summary>
        /// FontColor will be white.
        /// </summary>
        White,
        // names the art UI (067) uses
        Light,
    }
}
