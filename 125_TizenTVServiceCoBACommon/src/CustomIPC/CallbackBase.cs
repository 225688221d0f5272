namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    /// <summary>
    /// Base class which every callback class must inherit.
    /// </summary>
    public abstract class CallbackBase
    {
        /// <summary>
        /// delegateId identifies the registered callback, and once marks it to be used for a single
        /// event.
        /// </summary>
        internal CallbackBase(int delegateId, bool once)
        {
            this.delegateId = delegateId;
            this.once = once;
        }

        public string ListenerId { get; set; }

        internal int delegateId;
        internal bool once;

        /// <summary>
        /// The default does nothing; derived classes override it to read the event bundle.
        /// </summary>
        internal virtual void OnReceivedEvent(Tizen.Applications.Bundle bundle) { }
    }
}
