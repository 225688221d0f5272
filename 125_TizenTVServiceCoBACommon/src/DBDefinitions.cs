namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This enum is DB Push Integration Type
    /// </summary>
    public enum DBBPIType
    {
        /// <summary>
        /// None is 0 and so the default value. The other members count up from 1 in declared order.
        /// </summary>
        None,
        AddItem,
        InsertItem,
        UpdateItem,
        RemoveItem,
        MoveItem,
        UpdateChild,
        Invalid = None,
        ADD = AddItem,
        INSERT = InsertItem,
        UPDATE = UpdateItem,
        REMOVE = RemoveItem,
        MOVE = MoveItem,
        InsertItems = 7,
        RemoveItemTree = 8,
        DeleteAndInsertItemTree = 9,
        // Names the Edenview home (034) reads (the view DB sends UpdateItem and DeleteAndInsertItemTree).
        UPDATE_ITEM = UpdateItem,
        UPDATE_MULTIPLE_ITEM = DeleteAndInsertItemTree,
        REQUEST_LOAD_PAGE = 10,
        REQUEST_MOVE = 11,
        REQUEST_MENU = 12,
        SET_FOCUS = 13,
    }

    /// <summary>
    /// DBRetry class
    /// </summary>
    public static class DBRetry
    {
        /// <summary>
        /// number of trial
        /// </summary>
        public const int COUNT = 5;
        /// <summary>
        /// Sleep time
        /// </summary>
        public const int SLEEP_TIME = 500;
        /// <summary>
        /// Max DB Size of develop binary
        /// </summary>
        public const int DEVELOP_MAX_DB_SIZE = 5 * 1024 * 1024; // 5MB
        /// <summary>
        /// Max DB Size of AOT(completed) binary
        /// </summary>
        public const int DEVELOP_AOT_MAX_DB_SIZE = 20 * 1024 * 1024; // 20MB
        /// <summary>
        /// Max DB Size of AOT(completed) binary
        /// </summary>
        public const int MAX_DB_SIZE = 20 * 1024 * 1024; // 20MB
    }
}
