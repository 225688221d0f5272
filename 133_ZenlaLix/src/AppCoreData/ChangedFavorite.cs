/*
 * Pairs a favorite with the way it changed, as one item of a change notification, and prints both
 * for logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedFavorite
    {
        public STElementChangeState ChangeState { get; set; }
        public Favorite Favorite { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Favorite:{Favorite}}}";
        }
    }
}
