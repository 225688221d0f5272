// Replacement for NUnitLite's NUnit.Common.ExtendedTextWrapper: the writer that AutoRun writes its
// report to, handing each write on to the wrapped writer.
using System.IO;
using System.Text;

namespace NUnit.Common
{
    public class ExtendedTextWrapper : TextWriter
    {
        readonly TextWriter writer;

        public ExtendedTextWrapper(TextWriter writer)
        {
            this.writer = writer;
        }

        public override Encoding Encoding => writer.Encoding;

        public override void Write(char value) => writer.Write(value);

        public override void Write(string value) => writer.Write(value);

        public override void WriteLine(string value) => writer.WriteLine(value);

        public override void Flush() => writer.Flush();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                writer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
