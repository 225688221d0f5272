/*
 * Attribute that marks a marshalled field with a short tag number. Each overload takes one type's
 * nested Tag enum and casts the member to short, so a tag equals the enum member's numeric value.
 * The parameterless constructor leaves Tag at 0, which matches each enum's first member. The
 * overloads exist only so that each enum can be passed directly.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Tag class for Marshal and UnMarshal function in SpecialMarshalUtils
    /// </summary>
    public class TagAttribute : global::System.Attribute
    {
        public short Tag { get; set; }

        public TagAttribute()
        {
        }

        /// <summary>
        /// Takes a raw number for cases without an enum; it is not checked against any enum.
        /// </summary>
        public TagAttribute(short tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// The cast keeps the numeric value. For example, RectangleInformation.Tag.Width becomes 3
        /// in the same way.
        /// </summary>
        public TagAttribute(CommonTag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(ProgramData.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(MarshalableStringUTF8.StringTag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(MarshalableStringUTF16.StringTag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(CriteriaHelper.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(ServiceData.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(TvMode.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(EventItem.Tag tag)
        {
            Tag = (short)tag;
        }

        internal TagAttribute(Component.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(ProgramComponentData.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(RectangleInformation.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(AudioInformation.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(VideoInformation.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(ResolutionInformation.Tag tag)
        {
            Tag = (short)tag;
        }

        public TagAttribute(HybridSBT.Tag tag)
        {
            Tag = (short)tag;
        }
    }
}
