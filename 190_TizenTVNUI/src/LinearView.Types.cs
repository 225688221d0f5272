/*
 * Holds the data types of LinearView, a list of items arranged in groups. These are its states and
 * animation kinds, bit flags that name animations to stop together, plain rectangle and range
 * records, the Attributes that configure the list, and the Item and Group records. Item and Group
 * carry each entry's layout rect, view, divider and animations. They hold no layout logic: the
 * list fills their rects and views. Item runs its own scale motion, using durations and curves
 * read from its owner list, and reports the end of a focus-in through the owner's list event.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class LinearView
    {
        /// <summary>Where the list stands: unfocused, focused, moving its focused item, or showing its selection.</summary>
        public enum States
        {
            Normal,
            Focused,
            Moving,
            Select,
        }

        /// <summary>How the list's items come in when it is first shown.</summary>
        public enum AppearAnimationType
        {
            None,
            FirstScreen,
            Fade,
            Ambient,
        }

        /// <summary>How a group title moves when the focus reaches or leaves the group's first item.</summary>
        public enum TitleAnimationType
        {
            None,
            Move,
        }

        /// <summary>The motion of an item taking or losing the focus.</summary>
        public enum FocusAnimationType
        {
            Basic,
            Elastic,
        }

        /// <summary>The list's animations as bits, to stop several at once.</summary>
        public static class ListAniType
        {
            /// <summary>
            /// Each constant is its own bit, so kinds combine with |: Scroll | Item is 3. One kind
            /// is tested by a bitwise and with its constant.
            /// </summary>
            public const int Scroll = 1;
            public const int Item = 2;
            public const int Floating = 4;
            public const int Remind = 8;
            public const int JumpFocus = 16;
            public const int ScrollBar = 32;
            public const int CancelMoving = 64;
            public const int PressFeedback = 128;
            public const int Bounce = 256;
            /// <summary>
            /// All covers every bit from Scroll through Bounce, since 1 + 2 + ... + 256 = 511.
            /// AllWithoutChildren is the next bit, 512, and lies outside All.
            /// </summary>
            public const int All = 511;
            public const int AllWithoutChildren = 512;
        }

        /// <summary>A rectangle in the list's pixels.</summary>
        public class Rect
        {
            /// <summary>
            /// Plain position and size; nothing here keeps W or H non-negative.
            /// </summary>
            public float X;
            public float Y;
            public float W;
            public float H;

            public Rect()
            {
            }

            public Rect(float x, float y, float w, float h)
            {
                X = x;
                Y = y;
                W = w;
                H = h;
            }
        }

        /// <summary>A run of items, from a first (group, item) to a last.</summary>
        public class Range
        {
            /// <summary>
            /// Each end is a group index plus an item index within that group. The constructor
            /// stores them as passed, without putting them in order.
            /// </summary>
            public int StartGroup;
            public int StartItem;
            public int EndGroup;
            public int EndItem;

            public Range(int startGroup, int startItem, int endGroup, int endItem)
            {
                StartGroup = startGroup;
                StartItem = startItem;
                EndGroup = endGroup;
                EndItem = endItem;
            }
        }

        /// <summary>How a list looks and moves; applied once, when the list is made.</summary>
        public class Attributes
        {
            public float GroupSpacing { get; set; }
            public float ItemSpacing { get; set; }
            public float FixAreaItemSpace { get; set; }
            public float ItemTopPad { get; set; }
            public float ListLeftPadding { get; set; }
            public float ListRightPadding { get; set; }

            public string GroupDividerURL { get; set; }
            public string HighContrastGroupDividerURL { get; set; }
            /// <summary>
            /// Defaults to 2 wide and 100 high with zero depth; the item divider below has the same
            /// default.
            /// </summary>
            public Size GroupDividerSize { get; set; } = new Size(2, 100, 0);
            public float GroupDividerPosY { get; set; }

            public string ItemDividerURL { get; set; }
            public string HighContrastItemDividerURL { get; set; }
            public Size ItemDividerSize { get; set; } = new Size(2, 100, 0);
            public float ItemDividerPosY { get; set; }

            public int ScrollAniDuration { get; set; } = 334;
            public int ItemPosXAniDuration { get; set; } = 334;
            public int BounceBackAniDelay { get; set; } = 30;
            public int BounceBackAniDuration { get; set; } = 400;
            public int FloatingAniDuration { get; set; } = 1000;

            public uint RemindTimerInterval { get; set; } = 5000;
            public int RemindBreathOutDuration { get; set; } = 500;
            public int RemindBreathInDuration { get; set; } = 500;
            public int RemindIntervalDuration { get; set; } = 300;

            public bool StateLastItemDividerEnable { get; set; }
            public string LeftArrowURL { get; set; }
            public string RightArrowURL { get; set; }
            public string HighContrastLeftArrowURL { get; set; }
            public string HighContrastRightArrowURL { get; set; }

            public float FocusOffset { get; set; }
            public int ScrollBarOpacityAniDuration { get; set; } = 334;
            public uint ScrollBarTimerInterval { get; set; } = 1000;
            public int JumpFocusAniDuration { get; set; } = 334;
            public int CancelMovingAniDuration { get; set; } = 334;
            public int PreloadFrontItemSize { get; set; } = 2;
            public int PreloadBackItemSize { get; set; } = 2;
            public float BounceBackOffset { get; set; } = 20;
            public float MoveOffset { get; set; } = 10;
            public float FloatingOffset { get; set; } = 10;

            public bool HasFixArea { get; set; }
            public bool FlagShoveItemEnable { get; set; }
            public bool FlagFocusInScrollBarEnable { get; set; }

            /// <summary>
            /// These three animation switches default to on, so they must be cleared explicitly to
            /// turn the motions off.
            /// </summary>
            public bool BreathAniEnable { get; set; } = true;
            public bool BounceAniEnable { get; set; } = true;
            public bool AnimationEnable { get; set; } = true;

            public float ClipOffset { get; set; }
            public bool FakeFocusEnable { get; set; }
            public TitleAnimationType TitleAnimationType { get; set; } = TitleAnimationType.None;
            public float AppearOffset { get; set; }
            public FocusAnimationType FocusAnimationType { get; set; } = FocusAnimationType.Basic;
        }

        /// <summary>One item of the list: its place (rect, in its group's run), its view while loaded, its divider and motions.</summary>
        public class Item
        {
            /// <summary>
            /// The owning list supplies the item-move duration, the focus-in and focus-out
            /// durations and alpha functions, and the list event sink.
            /// </summary>
            readonly LinearView owner;
            /// <summary>
            /// Replaced on every PlayScaleAni call, so only the latest scale animation can still be
            /// stopped.
            /// </summary>
            Animation scaleAni;

            /// <summary>
            /// The item's place in the list. PlayScaleAni reads both indices at the moment it
            /// starts.
            /// </summary>
            public int groupIndex;
            public int index;
            public Rect rect = new Rect();
            /// <summary>
            /// Null while the item is not loaded; PlayScaleAni does nothing then.
            /// </summary>
            public View itemView;
            public View divider;
            public Animation itemPosXAni;

            internal Item(LinearView owner)
            {
                this.owner = owner;
                // Made once per item with the owner's item animation duration and the basic curve,
                // then kept for reuse.
                itemPosXAni = new Animation(owner.itemAniDuration)
                {
                    DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2)
                };
            }

            public bool IsScaled { get; set; }

            /// <summary>Scales the view to <paramref name="scale"/>: the focus-in motion growing, the focus-out one shrinking.</summary>
            public void PlayScaleAni(bool scaleUp, Vector3 scale)
            {
                if (itemView == null)
                {
                    return;
                }
                // Any running scale animation is stopped first, so a focus-out that starts during
                // a focus-in does not compete with it for the Scale property.
                StopScaleAni();
                scaleAni = new Animation(scaleUp ? owner.focusInDuration : owner.focusOutDuration)
                {
                    DefaultAlphaFunction = scaleUp ? owner.focusInAlphaFunction : owner.focusOutAlphaFunction
                };
                scaleAni.AnimateTo(itemView, "Scale", scale);
                if (scaleUp)
                {
                    // The indices are copied now, so the event names the item's place at the start
                    // even if the item is renumbered before the animation ends. Only the growing
                    // motion reports ItemFocusInEnd.
                    int g = groupIndex, i = index;
                    scaleAni.Finished += (s, e) => owner.SendListEvent(ListEventType.ItemFocusInEnd, g, i);
                }
                scaleAni.Play();
            }

            public void StopScaleAni()
            {
                StopAnimation(scaleAni);
            }

            public void StopAllAni(Animation.EndActions action)
            {
                // Applies the given end action to both of the item's animations, unlike
                // StopScaleAni, which calls the one-argument StopAnimation.
                StopAnimation(scaleAni, action);
                StopAnimation(itemPosXAni, action);
            }
        }

        /// <summary>A group of items: where its run starts (rect), its items, its title and the divider after it.</summary>
        public class Group
        {
            public int index;
            /// <summary>
            /// X and W give the extent of the group's run: with X 100 and W 300, EndPos is 400.
            /// </summary>
            public Rect rect = new Rect();
            public View divider;

            public View Title { get; set; }

            public List<Item> ItemList { get; } = new List<Item>();

            public int ItemCount => ItemList.Count;

            /// <summary>
            /// This is -1 for an empty group, and FirstItem and LastItem are then null.
            /// </summary>
            public int LastItemIndex => ItemList.Count - 1;

            public Item FirstItem => ItemList.Count > 0 ? ItemList[0] : null;

            public Item LastItem => ItemList.Count > 0 ? ItemList[ItemList.Count - 1] : null;

            /// <summary>The x where the group's run ends.</summary>
            public float EndPos => rect.X + rect.W;

            /// <summary>
            /// Out-of-range indices give null instead of throwing: with three items, GetItem(3) and
            /// GetItem(-1) are both null.
            /// </summary>
            public Item GetItem(int itemIndex) => itemIndex >= 0 && itemIndex < ItemList.Count ? ItemList[itemIndex] : null;

            public void StopAllAni(Animation.EndActions action)
            {
                // Stops every item's scale and position animations with the same end action; the
                // group's title and divider are left untouched.
                foreach (var item in ItemList)
                {
                    item.StopAllAni(action);
                }
            }
        }
    }
}
