/*
 * Adapts FSLogger events to the platform InternalLog, using the tag fixed at construction for
 * every line. Print drops unusable events, then PrintLine picks the InternalLog call from the
 * event level and passes the message, file, member and line through.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    class DlogLogger : FSLogger.IInternalLogger
    {
        string tag;
        public DlogLogger(string tag)
        {
            this.tag = tag;
        }

        public void Print(FSLogger.LogEvent ev)
        {
            // A null event, or a message that is null, empty or only whitespace, writes nothing.
            if (string.IsNullOrWhiteSpace(ev?.s))
            {
                return;
            }

            PrintLine(ev.level, tag, ev.s, ev.func, ev.file, ev.line);
        }


        private void PrintLine(LogLevel level, string tag, string message, string member, string file, int line)
        {
            switch (level)
            {
                case LogLevel.DBG:
                    {
                        InternalLog.Debug(tag, message, file, member, line);
                    }
                    break;
                case LogLevel.ERR:
                    {
                        InternalLog.Error(tag, message, file, member, line);
                    }
                    break;
                case LogLevel.WRN:
                    {
                        InternalLog.Warn(tag, message, file, member, line);
                    }
                    break;
                case LogLevel.INF:
                    {
                        InternalLog.Info(tag, message, file, member, line);
                    }
                    break;
                // CKT and EXCEPTION have no output level of their own and are written as errors,
                // the same as ERR.
                case LogLevel.CKT:
                    {
                        InternalLog.Error(tag, message, file, member, line);
                    }
                    break;
                case LogLevel.EXCEPTION:
                    {
                        InternalLog.Error(tag, message, file, member, line);
                    }
                    break;
                // Any level not listed above falls back to debug output.
                default:
                    {
                        InternalLog.Debug(tag, message, file, member, line);
                    }
                    break;
            }
        }
    }
}
