/*
 * Shows a checkable coupon list in a popup's custom area, or a centred "no coupon" message when
 * the CustomArea item list is null or empty. The constructor creates just one of the two, and
 * GetTTSString and GetSpecialItem branch on which one exists. List events drive selection and
 * speech: focusing an item reads its title and date, and pressing it checks that item and reads
 * the check state. GetSpecialItem returns the checked item to the caller.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Screen;
using Tizen.TV.Application.Window;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;
    using static ArtAppTextResources.Resources;
    /// <summary>
    /// ListPopupCustomArea
    /// </summary>
    public class ListPopupCustomArea : BasePopupCustomArea
    {
        /// <summary>
        /// Null when the item list was null or empty; the message text box is used instead.
        /// </summary>
        CouponListV list = null;
        private TextBox noCouponTextbox = null;
        public ListPopupCustomArea( CustomArea data ) : base( data )
        {
            // The null-conditional gives null for a missing list, and null > 0 is false, so a null
            // list and an empty list both take the message branch.
            if ( data.ItemList?.Count > 0 )
            {
                // The list height comes from CustomSize, while the width fits the content.
                list = new CouponListV( null, data.ItemList ) { UnitSizeHeight = data.CustomSize.Height };
                list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
                list.ListEventHandler += OnListVEvent;

                this.Add( list );
            }
            else
            {
                // Only the message layout centres this area horizontally; the list layout keeps
                // the base alignment.
                LayoutParam.Align = Aligns.ParentCenterHorizontal;
                noCouponTextbox = new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(90, 12),
                    Text = ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_NO_COUPON_AVAILABLE,
                    TextWeight = "QuavilorOneUI_500",
                    PointSize = Constant.T28,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center
                };
                noCouponTextbox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

                Add(noCouponTextbox);
            }

            ThemeBackgroundColorChip = "CC_BG210";

            this.UpdateLayout();
        }

        public override object GetSpecialItem()
        {
            // Returns null when no list was built, as in the no-coupon case.
            return list?.GetCheckedItem();
        }

        private void OnListVEvent( object sender, ComponentEventArgs args )
        {
            ArtLog.E( "event. " + args.EventType );
            switch (args.EventType)
            {
                case CompEventType.ItemFocused:
                {
                        PlayMoveFocusTTS(args);
                        break;
                    }
                case CompEventType.ItemPressed:
                {
                    ArtLog.I( string.Format( "index : {0}-{1}" , args.CurrentGroupIndex , args.CurrentItemIndex ) );
                    CouponListVItemData itemdata = args.ItemData as CouponListVItemData;

                    // Checks the pressed item in group 0. This runs before PlayChangeStateTTS
                    // reads data.Checked, so the speech follows whatever state SetChecked leaves.
                    list.SetChecked( 0, args.CurrentItemIndex );

                    ArtLog.I( "ItemPressed survey: " + itemdata?.CouponInfo?.Title );

                    PlayChangeStateTTS(args);

                    break;
                }
            }
        }

        protected override void Dispose( DisposeTypes type )
        {
            if ( this.Disposed )
            {
                return;
            }

            if ( type == DisposeTypes.Explicit )
            {
                ArtLog.D( "Dispose ArtListPopupCustomArea" );

                if ( list != null )
                {
                    // Unsubscribing before disposal stops OnListVEvent from running against a list
                    // that is being torn down.
                    list.ListEventHandler -= OnListVEvent;
                    UIUtil.DisposeAndErase(ref list);
                }

                UIUtil.DisposeAndErase( ref noCouponTextbox );
            }

            base.Dispose( type );
        }

        public override string GetTTSString()
        {
            // Only the first item's title and availability date are spoken, not the whole list. In
            // the message case the message text is read instead. The result is empty if item 0 is
            // not coupon data.
            string ttsString = string.Empty;
            if (list != null)
            {
                if (list.GetBridge() is ListBridge bridge)
                {
                    if (bridge.GetItemData(0) is CouponListVItemData data)
                    {
                        ttsString += data.Title() + ", " + data.AvailiableDate() + ",";
                    }
                }
            }
            else if (noCouponTextbox != null)
            {
                ttsString += noCouponTextbox.Text + ", ";
            }

            return ttsString;
        }

        private void PlayMoveFocusTTS(ComponentEventArgs args)
        {
            // Logs and speaks nothing when the focused item carries no coupon data.
            if (!(args.ItemData is CouponListVItemData data))
            {
                ArtLog.E("Fail to get coupon info.");
                return;
            }

            string ttsString = data.Title() + ", " + data.AvailiableDate();
            TTSControl.Instance.Play(ttsString);
        }

        private void PlayChangeStateTTS(ComponentEventArgs args)
        {
            // Looks up the item by index through the bridge instead of using args.ItemData, so the
            // checked state is read from the list's own data.
            if (!(list.GetBridge() is ListBridge bridge) ||
                !(bridge.GetItemData(args.CurrentItemIndex) is CouponListVItemData data))
            {
                ArtLog.E("Fail to get coupon info.");
                return;
            }

            string ttsString = string.Empty;
            // Speaks only the checked or unchecked word, without the coupon title.
            if (data.Checked)
            {
                ttsString += ArtAppTextResources.Resources.COM_TV_SID_CHECKED;
            }
            else
            {
                ttsString += ArtAppTextResources.Resources.COM_TV_SID_UNCHECKED_KR_UN;
            }
            TTSControl.Instance.Play(ttsString);
        }
    }
}
