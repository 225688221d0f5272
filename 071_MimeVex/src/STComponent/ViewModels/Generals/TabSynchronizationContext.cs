/*
 * Bundles the scheduling handles a tab uses: the Tizen synchronization context, a new-thread
 * scheduler for Rx work, and a SubroutineScheduler that the constructor builds on that same Tizen
 * context.
 */
using MimeVex.Utility.Subroutine;
using System.Reactive.Concurrency;

namespace MimeVex.STComponent.ViewModels.Generals
{
    internal class TabSynchronizationContext
    {
        private Tizen.Applications.TizenSynchronizationContext tizenContext;
        NewThreadScheduler scheduler;
        private SubroutineScheduler subroutineScheduler;

        public Tizen.Applications.TizenSynchronizationContext TizenContext => tizenContext;
        public NewThreadScheduler Scheduler => scheduler;
        public SubroutineScheduler Subroutine => subroutineScheduler;

        public TabSynchronizationContext(Tizen.Applications.TizenSynchronizationContext tizenContext, NewThreadScheduler scheduler)
        {
            this.tizenContext = tizenContext;
            this.scheduler = scheduler;
            // Built here rather than passed in, so it always shares the given Tizen context.
            subroutineScheduler = new SubroutineScheduler(tizenContext);
        }
    }
}
