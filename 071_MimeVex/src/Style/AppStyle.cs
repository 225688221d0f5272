/*
 * Holds fixed grid settings for grouped lists. Each setting has three variants: landscape,
 * portrait and wide landscape. DynamicListGroupStyleParam is a value type that compares by value
 * over all ten of its values. DynamicListGroupStyle bundles one param per orientation. The presets
 * below are static readonly instances of that bundle, built once by their initializers. Across all
 * presets, landscape uses 4 columns, portrait 2 and wide landscape 5, and the item gap is always
 * 2.
 */
using Tizen.TV.FLUX.Component;

namespace MimeVex.Style
{
    public static class AppStyle
    {
        /// <summary>
        /// Public mutable fields on a struct: assigning one instance to another copies all fields,
        /// so changing the copy leaves the source untouched.
        /// </summary>
        public struct DynamicListGroupStyleParam
        {
            /// <summary>
            /// False in every preset in this class.
            /// </summary>
            public bool HasDivider;
            /// <summary>
            /// True only in DeviceTabListLayoutStyle and AutomationTabListLayoutStyle, and both of
            /// those also use GroupGap 7.
            /// </summary>
            public bool HasTitle;
            public int ItemHeight;
            public int ItemGap;
            /// <summary>
            /// Set per orientation in every preset: 4 for landscape, 2 for portrait, 5 for wide
            /// landscape.
            /// </summary>
            public int ColumnCount;
            /// <summary>
            /// Varies by preset: 2 for the favorite and no-item styles, 7 for the titled styles, 0
            /// for LifeTabListLayoutStyle.
            /// </summary>
            public int GroupGap;
            /// <summary>
            /// Equals and GetHashCode read Top, Left, Right and Bottom directly, so equality here
            /// depends only on those four sides and not on how Padding compares itself.
            /// </summary>
            public Padding TablePadding;

            /// <summary>
            /// A boxed value of another type, or null, fails the type test and yields false. A
            /// matching box is unboxed and handed to the typed overload, so both overloads agree.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is DynamicListGroupStyleParam)
                {
                    var p = (DynamicListGroupStyleParam)obj;
                    return Equals(p);
                }
                return false;
            }

            /// <summary>
            /// Two params are equal only when all six scalar fields and all four padding sides
            /// match. For example, FavoriteTabListSummaryLayoutStyle.LandscapeStyleParam equals
            /// FavoriteTabListDeviceLayoutStyle.LandscapeStyleParam, because every value is
            /// identical. It does not equal the portrait param of the same preset, whose
            /// ColumnCount is 2 rather than 4 and whose padding is 7/8 rather than 4/5.
            /// </summary>
            public bool Equals(DynamicListGroupStyleParam p)
            {
                return HasDivider == p.HasDivider &&
                            HasTitle == p.HasTitle &&
                            ItemHeight == p.ItemHeight &&
                            ItemGap == p.ItemGap &&
                            ColumnCount == p.ColumnCount &&
                            GroupGap == p.GroupGap &&
                            TablePadding.Top == p.TablePadding.Top &&
                            TablePadding.Left == p.TablePadding.Left &&
                            TablePadding.Right == p.TablePadding.Right &&
                            TablePadding.Bottom == p.TablePadding.Bottom;
            }

            /// <summary>
            /// Hashes the same ten values that Equals compares, so equal params always hash alike.
            /// The last three padding sides are grouped into an inner tuple, which makes the outer
            /// tuple hold eight elements.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    return (HasDivider, HasTitle, ItemHeight, ItemGap, ColumnCount, GroupGap, TablePadding.Top, (TablePadding.Left,  TablePadding.Right, TablePadding.Bottom)).GetHashCode();
                }
            }

            /// <summary>
            /// Routes to the typed Equals, so == and Equals cannot disagree.
            /// </summary>
            public static bool operator ==(DynamicListGroupStyleParam lhs, DynamicListGroupStyleParam rhs)
            {
                return lhs.Equals(rhs);
            }

            /// <summary>
            /// Defined as the negation of ==, so the two operators always give opposite answers.
            /// </summary>
            public static bool operator !=(DynamicListGroupStyleParam lhs, DynamicListGroupStyleParam rhs)
            {
                return !(lhs == rhs);
            }
        }

        /// <summary>
        /// Holds one param per screen orientation. A default-constructed instance has all fields
        /// zero or false, including ColumnCount 0.
        /// </summary>
        public struct DynamicListGroupStyle
        {
            public DynamicListGroupStyleParam LandscapeStyleParam;
            public DynamicListGroupStyleParam PortraitStyleParam;
            public DynamicListGroupStyleParam WideLandscapeStyleParam;
        }

        /// <summary>
        /// Because this field is static readonly and its type is a struct, code outside the
        /// initializer cannot assign its members. Reading the field yields a copy. Item height is
        /// 28 and group gap is 2. Left/right padding grows with orientation: 4/5 landscape, 7/8
        /// portrait, 15/16 wide landscape.
        /// </summary>
        public static readonly DynamicListGroupStyle FavoriteTabListSummaryLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 4, Bottom = 0, Right = 5 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 2,
                TablePadding = new Padding() { Top = 0, Left = 7, Bottom = 0, Right = 8 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 15, Bottom = 0, Right = 16 }
            }
        };

        /// <summary>
        /// Matches FavoriteTabListSummaryLayoutStyle in every value except ItemHeight, which is 13
        /// instead of 28.
        /// </summary>
        public static readonly DynamicListGroupStyle FavoriteTabListSceneLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 4, Bottom = 0, Right = 5 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 2,
                TablePadding = new Padding() { Top = 0, Left = 7, Bottom = 0, Right = 8 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 15, Bottom = 0, Right = 16 }
            }
        };

        /// <summary>
        /// Has exactly the same values as FavoriteTabListSummaryLayoutStyle in all three
        /// orientations, so instances compare equal with ==.
        /// </summary>
        public static readonly DynamicListGroupStyle FavoriteTabListDeviceLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 4, Bottom = 0, Right = 5 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 2,
                TablePadding = new Padding() { Top = 0, Left = 7, Bottom = 0, Right = 8 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 15, Bottom = 0, Right = 16 }
            }
        };

        /// <summary>
        /// Also identical in every value to FavoriteTabListSummaryLayoutStyle.
        /// </summary>
        public static readonly DynamicListGroupStyle FavoriteTabListRecommendLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 4, Bottom = 0, Right = 5 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 2,
                TablePadding = new Padding() { Top = 0, Left = 7, Bottom = 0, Right = 8 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 2,

                TablePadding = new Padding() { Top = 0, Left = 15, Bottom = 0, Right = 16 }
            }
        };

        /// <summary>
        /// The titled variant: HasTitle is true, GroupGap is 7 and top padding is 1, the only
        /// nonzero top padding in this class. Its wide landscape padding is 4/5, the same as
        /// landscape, not the 15/16 the other presets use for wide landscape.
        /// </summary>
        public static readonly DynamicListGroupStyle DeviceTabListLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 7,

                TablePadding = new Padding() { Top = 1, Left = 4, Bottom = 0, Right = 5 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 7,
                TablePadding = new Padding() { Top = 1, Left = 7, Bottom = 0, Right = 8 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 28,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 7,

                TablePadding = new Padding() { Top = 1, Left = 4, Bottom = 0, Right = 5 }
            }
        };
        /// <summary>
        /// Tallest items (ItemHeight 63), and no gap between groups (GroupGap 0).
        /// </summary>
        public static readonly DynamicListGroupStyle LifeTabListLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 0,

                TablePadding = new Padding() { Left = 4, Top = 0, Right = 5, Bottom = 0 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 0,

                TablePadding = new Padding() { Left = 7, Top = 0, Right = 8, Bottom = 0 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 0,

                TablePadding = new Padding() { Left = 15, Top = 0, Right = 16, Bottom = 0 }
            }
        };

        /// <summary>
        /// Short items (13) with titles and GroupGap 7, but unlike DeviceTabListLayoutStyle it has
        /// zero top padding and 15/16 wide landscape padding.
        /// </summary>
        public static readonly DynamicListGroupStyle AutomationTabListLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 7,

                TablePadding = new Padding() { Left = 4, Top = 0, Right = 5, Bottom = 0 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 7,

                TablePadding = new Padding() { Left = 7, Top = 0, Right = 8, Bottom = 0 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = true,

                ItemHeight = 13,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 7,

                TablePadding = new Padding() { Left = 15, Top = 0, Right = 16, Bottom = 0 }
            }
        };
        /// <summary>
        /// Same as LifeTabListLayoutStyle except GroupGap, which is 2 rather than 0.
        /// </summary>
        public static readonly DynamicListGroupStyle NoItemListLayoutStyle = new DynamicListGroupStyle()
        {
            LandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 4,
                GroupGap = 2,

                TablePadding = new Padding() { Left = 4, Top = 0, Right = 5, Bottom = 0 }
            },
            PortraitStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 2,
                GroupGap = 2,

                TablePadding = new Padding() { Left = 7, Top = 0, Right = 8, Bottom = 0 }
            },
            WideLandscapeStyleParam = new DynamicListGroupStyleParam()
            {
                HasDivider = false,
                HasTitle = false,

                ItemHeight = 63,
                ItemGap = 2,
                ColumnCount = 5,
                GroupGap = 2,

                TablePadding = new Padding() { Left = 15, Top = 0, Right = 16, Bottom = 0 }
            }
        };

    }
}
