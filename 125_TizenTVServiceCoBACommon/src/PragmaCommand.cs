using System;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>PRAGMA commands on the DB at CCDB.PATH.</summary>
    public interface IPragmaCommand
    {
        /// <summary>Whether the DB passes SQLite's integrity check.</summary>
        bool IsIntegrityCheckOK();
    }

    /// <summary>The PRAGMA commands of an SQLite DB (the one CCDB.PATH names when the command runs), through ControlDBPragma.</summary>
    public class SQLitePragmaCommand : IPragmaCommand
    {
        public bool IsIntegrityCheckOK()
        {
            return string.Equals(ControlDBPragma.ExecutePragmaCommand<string>("PRAGMA integrity_check"), "ok", StringComparison.OrdinalIgnoreCase);
        }
    }
}
