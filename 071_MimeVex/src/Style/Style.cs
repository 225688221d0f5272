/*
 * Holds fixed layout measurements for card, popup, scene recommendation and option list views as
 * static fields, which callers read by class name without creating instances. Sizes are UnitSize
 * pairs, spacing is Padding, and the overlay tint is an NUI Color. Card subclasses inherit Card's
 * icon sizes through static member lookup, so MiniCard.IconSize reads the same field as
 * Card.IconSize. Most fields are static readonly, but the RecommendedCard and SummaryCard paddings
 * and SummaryCard.ProviderIconSize are plain statics, so assigning one anywhere changes it for
 * every later reader.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Style
{
    /// <summary>
    /// Base of every card style class; its three icon sizes are reachable through each subclass
    /// name unless a subclass declares a field of the same name.
    /// </summary>
    public class Card
    {
        public static readonly UnitSize IconSize = new UnitSize(9, 9);
        public static readonly UnitSize DisconnectedIconSize = new UnitSize(9, 5);
        public static readonly UnitSize BadgeNotiIconSize = new UnitSize(3, 3);
    }

    public class MiniCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(34, 21);
    }

    public class SmallCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(51, 13);
        public static readonly UnitSize TextBox = new UnitSize(25, 5);
        public static readonly UnitSize IconAreaSize = new UnitSize(13, 9);
    }

    public class NormalCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(53, 28);

        /// <summary>
        /// The Min variant keeps the same second value, 9, and narrows the first from 40 to 30.
        /// </summary>
        public static readonly UnitSize Layout_1_2_1_Size = new UnitSize(49, 9);
        public static readonly UnitSize Layout_1_2_1_1_Size = new UnitSize(40, 9);
        public static readonly UnitSize Layout_1_2_1_1_Min_Size = new UnitSize(30, 9);
        public static readonly UnitSize TextBox = new UnitSize(40, 5);
        public static readonly UnitSize ValueTextBox = new UnitSize(18, 9);
    }

    public class BigCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(108, 63);
        public static readonly UnitSize TextBox = new UnitSize(100, 5);
        /// <summary>
        /// Hides Card.IconSize for code that names BigCard, so BigCard.IconSize gives (15, 15)
        /// while Card.IconSize still gives (9, 9).
        /// </summary>
        public static readonly UnitSize IconSize = new UnitSize(15, 15);
        public static readonly UnitSize LoadingSize = new UnitSize(13, 13);
        public static readonly UnitSize ThumbnailSize = new UnitSize(13, 13);
        public static readonly UnitSize ErrorIconSize = new UnitSize(10, 10);
        public static readonly int IconAreaHeight = 15;

        /// <summary>
        /// Together with the Min and Max fields below, this gives a range of 68 to 100 for the
        /// first value, with 88 as the default; the Max of 100 equals the TextBox width.
        /// </summary>
        public static readonly UnitSize Layout_1_2_1_2_1_1_Size = new UnitSize(88, 15);
        public static readonly UnitSize Layout_1_2_1_2_1_1_Min_Size = new UnitSize(68, 15);
        public static readonly UnitSize Layout_1_2_1_2_1_1_Max_Size = new UnitSize(100, 15);

        public static readonly int TextAreaHeight = 40;
    }

    public class ServiceCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(100, 58);

        /// <summary>
        /// Same value as Size, so the outer layout fills the whole card.
        /// </summary>
        public static readonly UnitSize Layout_1_2_Size = new UnitSize(100, 58);
        public static readonly UnitSize Layout_1_2_3_Size = new UnitSize(92, 34);
        public static readonly UnitSize Layout_HomeCareDevice = new UnitSize(22, 26);
        public static readonly UnitSize ImageBox_HomeCareDevice = new UnitSize(14, 14);
        public static readonly UnitSize TextBox_Big = new UnitSize(22, 6);
        public static readonly UnitSize TextBox_Small = new UnitSize(22, 5);
        public static readonly UnitSize Layout_Graph = new UnitSize(92, 10);
        public static readonly UnitSize Layout_GraphCostAndCost = new UnitSize(92, 5);
        public static readonly UnitSize GraphText = new UnitSize(92, 5);
        /// <summary>
        /// The bar and cost widths add to 65 + 22 = 87, which fits inside the 92-wide graph layout.
        /// </summary>
        public static readonly UnitSize GraphBar = new UnitSize(65, 3);
        public static readonly UnitSize GraphCost = new UnitSize(22, 5);
    }

    public class NoItemCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(104, 63);

        /// <summary>
        /// The vertical padding leaves 63 - 2 - 3 = 58, which the three child layouts below fill
        /// exactly as 32 + 17 + 9.
        /// </summary>
        public static readonly Padding Layout_1_2_Padding = new Padding() { Top = 2, Bottom = 3, Left = 4, Right = 4 };
        public static readonly UnitSize Layout_1_2_1_Size = new UnitSize(100, 32);
        public static readonly Padding Layout_1_2_1_Padding = new Padding();
        public static readonly UnitSize Layout_1_2_2_Size = new UnitSize(100, 17);
        public static readonly Padding Layout_1_2_2_Padding = new Padding() { Bottom = 2 };
        public static readonly UnitSize Layout_1_2_3_Size = new UnitSize(100, 9);
        public static readonly Padding Layout_1_2_3_Padding = new Padding();

        /// <summary>
        /// Reads Size on each call instead of storing its own value, so it always matches Size.
        /// </summary>
        public static int Height { get { return Size.Height; } }
    }

    public class RoutineCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(100, 28);

        /// <summary>
        /// The three child sizes below stack to this second value: 6 + 5 + 8 = 19, each keeping the
        /// width of 73.
        /// </summary>
        public static readonly UnitSize Layout_1_2_1_Size = new UnitSize(73, 19);
        public static readonly UnitSize Layout_1_2_1_1_Size = new UnitSize(73, 6);
        public static readonly UnitSize Layout_1_2_1_2_Size = new UnitSize(73, 5);
        public static readonly UnitSize Layout_1_2_1_3_Size = new UnitSize(73, 8);

        public static readonly UnitSize Layout_1_2_2_Size = new UnitSize(12, 19);

        public static readonly UnitSize routineNameSize = new UnitSize(29, 6);
        public static readonly UnitSize Switch_Size = new UnitSize(11, 6);
    }

    public class RecommendedCard : Card
    {
        public static readonly UnitSize Size = new UnitSize(108, 28);
        /// <summary>
        /// Not readonly. The 2 units of padding on each side leave 28 - 2 - 2 = 24, the second
        /// value shared by both child layouts.
        /// </summary>
        public static Padding Layout_1_2_Padding = new Padding() { Top = 2, Bottom = 2, Left = 2, Right = 2 };

        public static readonly UnitSize Layout_1_2_1_Size = new UnitSize(67, 24);
        /// <summary>
        /// Not readonly. The left padding of 2 leaves 67 - 2 = 65, the width of both child sizes
        /// below; the vertical padding leaves 24 - 4 - 3 = 17 for their 6 + 10 = 16.
        /// </summary>
        public static Padding Layout_1_2_1_Padding = new Padding() { Top = 4, Bottom = 3, Left = 2, Right = 0 };

        public static readonly UnitSize Layout_1_2_1_1_Size = new UnitSize(65, 6);
        public static readonly UnitSize Layout_1_2_1_2_Size = new UnitSize(65, 10);

        public static readonly UnitSize Layout_1_2_2_Size = new UnitSize(36, 24);
        public static Padding Layout_1_2_2_Padding = new Padding() { Top = 0, Bottom = 0, Left = 0, Right = 0 };
        public static readonly UnitSize Image_Size = new UnitSize(36, 24);
    }

    public class SummaryCard : Card
    {
        /// <summary>
        /// These paddings and ProviderIconSize are not readonly, unlike most fields in this file,
        /// so any code can replace them at run time.
        /// </summary>
        public static Padding Layout_1_2_Padding = new Padding() { Top = 2, Bottom = 2, Left = 2, Right = 2 };
        public static Padding Layout_1_2_1_Padding = new Padding();
        public static Padding Layout_1_2_1_1_Padding = new Padding();
        public static Padding Layout_1_2_1_2_Padding = new Padding() { Right = 2 };

        public static Padding Layout_1_2_4_Padding = new Padding();

        public static UnitSize ProviderIconSize = new UnitSize(5, 5);
    }

    public class Popup
    {
        /// <summary>
        /// RGBA components in the 0 to 1 range: black at half opacity, so content behind a popup
        /// stays partly visible.
        /// </summary>
        public static readonly Color BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
    }

    public class EditPopup : Popup
    {
        public static readonly UnitSize TextboxSize = new UnitSize(69, 6);
        public static readonly UnitSize InputfieldSize = new UnitSize(69, 10);
        /// <summary>
        /// The D2D and D2S groups each pair a popup size with inner layout sizes. Both popups are
        /// 121 wide with 109-wide layouts, leaving 12; the D2S popup is 20 taller.
        /// </summary>
        public static readonly UnitSize D2DPopupSize = new UnitSize(121, 77);
        public static readonly UnitSize D2DLayoutSize1 = new UnitSize(109, 26);
        public static readonly UnitSize D2SPopupSize = new UnitSize(121, 97);
        public static readonly UnitSize D2SLayoutSize1 = new UnitSize(109, 19);
        public static readonly UnitSize D2SLayoutSize2 = new UnitSize(109, 17);
        public static readonly UnitSize D2SButtonDropDownSize = new UnitSize(69, 9);
    }

    public class SceneRecommendation
    {
        public static readonly UnitSize TitleBoxSize = new UnitSize(185, 9);
        /// <summary>
        /// Each Minimum field pairs with a full-size field of the same name, keeping the second
        /// value and shrinking the first, for example 175 down to 110 here.
        /// </summary>
        public static readonly UnitSize ActionTitleLayoutSizeMinimum = new UnitSize(110, 7);
        public static readonly UnitSize ActionTitleLayoutSize = new UnitSize(175, 7);
        public static readonly UnitSize ActionTextLayoutSizeMinimum = new UnitSize(110, 6);
        public static readonly UnitSize ActionTextLayoutSize = new UnitSize(175, 6);
        public static readonly UnitSize ActionIconSize = new UnitSize(5, 5);
        public static readonly UnitSize ActionTextSize = new UnitSize(100, 6);
        public static readonly UnitSize ActionTextSizeMaximum = new UnitSize(150, 6);
        public static readonly UnitSize DescriptionBoxSizeMinimum = new UnitSize(160, 12);
        public static readonly UnitSize DescriptionBoxSize = new UnitSize(185, 12);
        public static readonly UnitSize IconAreaSize = new UnitSize(219, 22);
        /// <summary>
        /// Unlike the text layouts, scene cards and device icons shrink in both values, from (28,
        /// 17) to (18, 10) and from (17, 17) to (10, 10).
        /// </summary>
        public static readonly UnitSize SceneCardSizeMinimum = new UnitSize(18, 10);
        public static readonly UnitSize SceneCardSize = new UnitSize(28, 17);
        public static readonly UnitSize FlowIconSize = new UnitSize(4, 4);
        public static readonly UnitSize DeviceIconSizeMinimum = new UnitSize(10, 10);
        public static readonly UnitSize DeviceIconSize = new UnitSize(17, 17);
        public static readonly UnitSize ActionLIstSizeMinimum = new UnitSize(127, 37);
        public static readonly UnitSize ActionLIstSize = new UnitSize(185, 37);
        public static readonly UnitSize WillBeActivatedSizeMinimum = new UnitSize(127, 12);
        public static readonly UnitSize WillBeActivatedSize = new UnitSize(185, 12);
        /// <summary>
        /// The box and its text take 5 + 25 = 30 of the area's first value of 50.
        /// </summary>
        public static readonly UnitSize CheckBoxAreaSize = new UnitSize(50, 10);
        public static readonly UnitSize CheckBoxSize = new UnitSize(5, 5);
        public static readonly UnitSize CheckBoxTextSize = new UnitSize(25, 6);
        public static readonly UnitSize ButtonSize = new UnitSize(45, 9);
    }

    public class OptionList
    {
        public static readonly int Margin1 = 1;

        /// <summary>
        /// The second value, 50, is exactly five times OptionListItemHeight.
        /// </summary>
        public static readonly UnitSize OptionListSize = new UnitSize(49, 50);
        public static readonly int OptionListItemHeight = 10;
    }

    public class SideBarOptionList
    {
        /// <summary>
        /// Same item height as OptionList, but the second value is 66, which is not a whole
        /// multiple of 10.
        /// </summary>
        public static readonly UnitSize OptionListSize = new UnitSize(49, 66);
        public static readonly int OptionListItemHeight = 10;
    }
}
