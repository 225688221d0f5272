using System.IO;
using SQLite;
using StubHost;
using Tizen.TV.Service.CoBA.Common;
using Xunit;
using IntKey = Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey;

namespace Tests
{
    public class CoBACommonTests
    {
        // The home programs (139-143) wipe their data when the TV's reset counts differ from their
        // .resetflag; each reads the counts through FSConfigAdapter under a name of its own.
        [Fact]
        public void EachHomeProgramsResetCountNamesReadTheTVsResetCounts()
        {
            lock (Host.Settings)
            {
                Host.Settings["db/factory/factory_reset_count"] = "7";
                Host.Settings["db/factory/service_reset_count"] = "2";
            }
            var config = FSConfigAdapter.GetInstance();

            foreach (var (factory, service) in new[]
            {
                (IntKey._FACTORY_RESET_COUNT, IntKey._SERVICE_RESET_COUNT),
                (IntKey.FACTORY_RESET_COUNTER, IntKey.SERVICE_RESET_COUNTER),
                (IntKey.FACTORY_RESET_COUNT, IntKey.SERVICE_RESET_COUNT),
            })
            {
                Assert.True(config.GetConfigInt(factory, out int f));
                Assert.True(config.GetConfigInt(service, out int s));
                Assert.Equal((7, 2), (f, s));
            }
        }

        // A handler made with its own timeout rolls back a write that failed before any status
        // was reported, as the default handler does.
        [Fact]
        public void AHandlerWithATimeoutRollsBackAWriteThatFailed()
        {
            string path = Path.Combine(Run.NewRoot(), "sqlite.db");
            CCDB.PATH = path;
            try
            {
                using (var handler = new ControlDBHandler(1.0))
                {
                    handler.Handle().Execute("CREATE TABLE t (v INTEGER)");
                    handler.Handle().Execute("INSERT INTO t VALUES (1)");
                    handler.Handle().Execute("INSERT INTO missing VALUES (2)");
                }
            }
            catch (SQLiteException)
            {
            }
            finally
            {
                CCDB.PATH = null;
            }

            using var db = new SQLiteConnection(path);
            Assert.Empty(db.GetTableInfo("t"));
        }
    }
}
