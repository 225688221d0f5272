using System;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    ///  Focus Type
    /// </summary>
    public enum FocusType
    {
        /// <summary>
        /// FocusType has two values: SleepOption and OptionList.
        /// </summary>
        SleepOption,
        OptionList
    }

    /// <summary>
    ///  SleepOptionUIData
    /// </summary>
    public class SleepOptionUIData
    {
        //popup size
        public static readonly int PopupWidth = 134;        //304dp

        /// <summary>
        /// The width matches the other popup's 134 units, but the height is 71 units instead of 93.
        /// </summary>
        public static readonly int PopupHeight = 71;

        /// <summary>
        /// The two inner layouts, 70 wide and 48 wide, together fill this 122-unit width.
        /// </summary>
        public static readonly int CUSTOM_LAYOUT_W = 122;   //122: 278dp

        public static readonly int CUSTOM_LAYOUT_H = 34;    //34: 96.8dp

        public static readonly int CUSTOM_LAYOUT_1_W = 70;  //70: 159dp
        
        public static readonly int CUSTOM_LAYOUT_1_H = 34;

        public static readonly int CUSTOM_LAYOUT_2_W = 48;  //48: 108dp
        
        public static readonly int CUSTOM_LAYOUT_2_H = 34;

        public static readonly int LISTV_W = 70;    //70: 159dp

        public static readonly int LISTV_H = 34;   //34: 96.8dp

        //list size
        public static readonly int OPTION_LIST_W = 31;  //31: 70.5dp

        /// <summary>
        /// The list height of 39 units is more than the 34-unit custom area, so the list extends
        /// past that area.
        /// </summary>
        public static readonly int OPTION_LIST_H = 39;   //39: 111dp

        //expanded item size
        public static readonly int OPTION_LIST_ITEM_H = 10; //10: 28.8dp

        //item container of list view
        public static readonly int LISTV_ITEM_LAYOUT_W = 62;   //62 : 140.9dp

        public static readonly int LISTV_ITEM_LAYOUT_H = 10;   //10: 28.8dp

        //size of text box in item
        public static readonly int LISTV_ITEM_TITLE_W = 33; //33: 74dp

        public static readonly int LISTV_ITEM_TITLE_H = 6; //6: 17.28dp

        //size of switch in item
        public static readonly int LISTV_ITEM_STATE_W = 20; //20: 45.5dp

        public static readonly int LISTV_ITEM_STATE_H = 6; //6: 17.28dp

        //switch size
        public static readonly int LISTV_ITEM_SWITCH = 5;   //5: 24.086dp
    }
}
