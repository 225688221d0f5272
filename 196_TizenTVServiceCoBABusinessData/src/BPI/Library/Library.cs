using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /// <summary>Services the presentation plug-in provides to the core (BPIBase.GetLibrary()).</summary>
    public abstract class LibraryBase
    {
        /// <summary>A timer that calls its handler every ms milliseconds on the presentation's main loop.</summary>
        public abstract CSTimer GetTimer(uint ms);
    }

    /// <summary>
    /// A timer of the presentation: Start runs it, its ITimer handler is called on each expiry
    /// and keeps it running by returning true.
    /// </summary>
    public abstract class CSTimer
    {
        public abstract void Start([CallerMemberName] string memberName = "",
                                   [CallerFilePath] string sourceFilePath = "",
                                   [CallerLineNumber] int sourceLineNumber = 0);

        public abstract void Stop(bool sync = false);

        /// <summary>Detaches the handler for good.</summary>
        public abstract void Delete();

        public abstract void SetHandler(ITimer timer);
    }

    public interface ITimer
    {
        /// <summary>True keeps the timer running.</summary>
        bool OnTimer();
    }
}
