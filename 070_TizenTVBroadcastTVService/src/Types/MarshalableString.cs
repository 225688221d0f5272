/*
 * Wraps strings so the tag-driven marshalling can send them as a tagged length field plus a tagged
 * string field. The UTF-8 form stores its text directly, and the UTF-16 form stores it in a
 * StringUTF16Wrapper. In both forms only the Str setter updates the length. The two plain wrapper
 * classes hold a bare string with no length.
 */
namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Character string marshal class in UTF8 format
    /// </summary>
    public class MarshalableStringUTF8
    {
        /// <summary>
        /// Length is set only through the Str setter, so the parameterless constructor leaves it at
        /// 0 with a null string.
        /// </summary>
        [Tag(StringTag.Length)]
        private int length;

        public int Length
        {
            get { return length; }
        }

        [Tag(StringTag.String)]
        private string str;

        public string Str
        {
            get { return str; }
            set
            {
                str = value;
                // This counts UTF-16 chars, not encoded UTF-8 bytes: "é" gives 1. A null value
                // cannot be set, because its Length is read here.
                length = str.Length;
            }
        }

        public MarshalableStringUTF8(string str)
        {
            Str = str;
        }

        public MarshalableStringUTF8()
        {
        }

        /// <summary>
        /// TagAttribute casts these members to short, so Length is tag 0 and String is tag 1.
        /// </summary>
        public enum StringTag
        {
            Length,
            String
        }
    }

    /// <summary>
    /// Character string marshal class in UTF16 format
    /// </summary>
    public class MarshalableStringUTF16
    {
        [Tag(StringTag.Length)]
        private int length;

        public int Length { get { return length; } }

        public string Str
        {
            get { return str.Str; }
            set
            {
                str = new StringUTF16Wrapper(value);
                // This is a byte count of two per char: "abc" gives 6.
                length = (value.Length) * 2;
            }
        }

        [Tag(StringTag.String)]
        private StringUTF16Wrapper str = new StringUTF16Wrapper();

        public MarshalableStringUTF16(string str)
        {
            Str = str;
        }

        public MarshalableStringUTF16()
        {
        }

        public enum StringTag
        {
            Length,
            String
        }
    }

    /// <summary>
    /// Character string marshal class to use SpecialMarshalUtils
    /// </summary>
    public class StringUTF8Wrapper
    {
        /// <summary>
        /// Carries no length and does no conversion; it only holds the reference.
        /// </summary>
        private string str;

        public string Str
        {
            get { return str; }
            set { str = value; }
        }
        public StringUTF8Wrapper(string str)
        {
            Str = str;
        }

        public StringUTF8Wrapper()
        {
        }
    }

    /// <summary>
    /// Character string marshal class in a UTF16 format to use SpecialMarshalUtils
    /// </summary>
    public class StringUTF16Wrapper
    {
        private string str;

        public string Str
        {
            get { return str; }
            set { str = value; }
        }
        public StringUTF16Wrapper(string str)
        {
            Str = str;
        }

        public StringUTF16Wrapper()
        {
        }
    }
}
