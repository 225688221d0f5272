/*
 * Base row type with an auto-incrementing integer primary key, UID.
 */
using System;
using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    [Serializable]
    public class TableBase
    {
        [PrimaryKey, AutoIncrement]
        public int UID { get; set; }
    }
}
