/*
 * Column names shared by the tables and the Id-based queries.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public class FieldNameBase
    {
        public static readonly string Id = "Id";
        public static readonly string Parent = "Parent";
    }
}
