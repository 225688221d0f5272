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
