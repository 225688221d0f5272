using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// Selects services of the channel list: the columns to fetch into each ServiceData, and the
    /// conditions a service must meet (all of them). Columns are numbered as in ServiceData.Tag.
    /// </summary>
    public class CriteriaHelper
    {
        public enum Tag
        {
            Fetch,
            Where,
            OrderBy,
            Column,
            Comparison,
            Value
        }

        /// <summary>
        /// Columns of the channel list; the numbers are those of ServiceData.Tag.
        /// </summary>
        public enum Column
        {
            CHANNEL_TYPE = 1,
            SERVICE_ID = 12,
            MAJOR_NUMBER = 13,
            MINOR_NUMBER = 14,
            ONETOUCH_ORIGIN_NETWORK_ID = 60,
            ONETOUCH_TRANSPORT_STREAM_ID = 61,
            ONETOUCH_SERVICE_ID = 62
        }

        /// <summary>
        /// How a condition compares a column with its value.
        /// </summary>
        internal enum Comparison
        {
            Equal,
            NotEqual,
            In
        }

        internal class Condition
        {
            [Tag(Tag.Column)]
            internal int column;
            [Tag(Tag.Comparison)]
            internal Comparison comparison;
            [Tag(Tag.Value)]
            internal object value;
        }

        [Tag(Tag.Fetch)]
        private List<int> fetch = new List<int>();
        [Tag(Tag.Where)]
        private List<Condition> where = new List<Condition>();
        [Tag(Tag.OrderBy)]
        private List<int> orderBy = new List<int>();

        public void Fetch(Column column)
        {
            Fetch((int)column);
        }

        public void Fetch(ServiceProperty property)
        {
            Fetch((int)property);
        }

        /// <summary>
        /// A column fetched twice is fetched once.
        /// </summary>
        public void Fetch(int column)
        {
            if (!fetch.Contains(column))
            {
                fetch.Add(column);
            }
        }

        /// <summary>
        /// The column must equal value.
        /// </summary>
        public void Where(Column column, int value)
        {
            Where((int)column, value);
        }

        public void Where(int column, object value)
        {
            where.Add(new Condition { column = column, comparison = Comparison.Equal, value = value });
        }

        /// <summary>
        /// The column must not equal value; a service without the column meets this.
        /// </summary>
        public void WhereNot(int column, object value)
        {
            where.Add(new Condition { column = column, comparison = Comparison.NotEqual, value = value });
        }

        /// <summary>
        /// The column must equal one of the values.
        /// </summary>
        public void WhereIn(int column, List<int> values)
        {
            where.Add(new Condition { column = column, comparison = Comparison.In, value = new List<int>(values) });
        }

        /// <summary>
        /// A packed condition (the contents browser's, 055): its value in the low 16 bits, its
        /// column in the third byte, its comparison and extras in the high byte.
        /// </summary>
        public const int ConditionColumnShift = 16;

        /// <summary>How packed conditions join the others (all must be met).</summary>
        public enum COMPOSITION : uint
        {
            AND = 0,
        }

        /// <summary>The comparison of a packed condition.</summary>
        public enum COMPARISON : uint
        {
            EQUAL = 0x01000000,
        }

        /// <summary>COMPARE_WITH_RAW: the value is compared as it stands (the low 16 bits).</summary>
        public enum EXTRAS : uint
        {
            COMPARE_WITH_RAW = 0x10000000,
        }

        /// <summary>A column by a data tag that names it in the third byte (ServiceDataTag.SERVICE_DATA_*).</summary>
        public void Fetch(uint tag)
        {
            Fetch((int)((tag >> ConditionColumnShift) & 0xFF));
        }

        /// <summary>
        /// A packed condition: the column (third byte) must equal the value (low 16 bits).
        /// </summary>
        public void Where(uint composition, uint condition)
        {
            Where((int)((condition >> ConditionColumnShift) & 0xFF), (int)(condition & 0xFFFF));
        }

        public void Fetch(RetrievedField field)
        {
            foreach (Column column in global::System.Enum.GetValues(typeof(Column)))
            {
                Fetch(column);
            }
        }

        public void Where(TvsDbField column, object value)
        {
            Where((int)column, value);
        }

        public void WhereNot(TvsDbField column, object value)
        {
            WhereNot((int)column, value);
        }

        public void WhereIn(TvsDbField column, List<int> values)
        {
            WhereIn((int)column, values);
        }

        /// <summary>
        /// Services come in the order of this column, then of the columns ordered by after it.
        /// </summary>
        public void OrderBy(int column)
        {
            orderBy.Add(column);
        }
    }
}
