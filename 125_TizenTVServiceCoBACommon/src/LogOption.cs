using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// An option given to an FSLogger call among its values (the home resources, 164, pass
    /// LogOption.LineInfo() first): the caller's place. FSLogger's formatting takes it out of the
    /// values, so the format's %s1, %d1 ... number the values after it.
    /// </summary>
    public sealed class LogOption
    {
        public string Function { get; }
        public string File { get; }
        public int Line { get; }

        private LogOption(string function, string file, int line)
        {
            Function = function;
            File = file;
            Line = line;
        }

        public static LogOption LineInfo([CallerMemberName] string func = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            return new LogOption(func, file, line);
        }

        public override string ToString()
        {
            return Function + ":" + Line;
        }
    }
}
