using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    // IExecute is built from IExecute.cs (the fuller declaration: the context, response and state
    // CommandTask uses).

    /// <summary>
    /// The base <see langword="class">class</see> of the command.
    /// </summary>
    public abstract class CommandBase : IExecute
    {
        /// <summary>
        /// Executes the Command.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Display the current status using an operator.
        /// </summary>
        /// <returns><see cref="string">String</see> of the class can be any information</returns>
        public abstract override string ToString();

        /// <summary>
        /// Original context.
        /// </summary>
        public SynchronizationContext OriginalContext { get; set; }

        /// <summary>
        /// Response method.
        /// </summary>
        public SendOrPostCallback Response { get; set; }

        /// <summary>
        /// Objects.
        /// </summary>
        public object State { get; set; }
    }
}
