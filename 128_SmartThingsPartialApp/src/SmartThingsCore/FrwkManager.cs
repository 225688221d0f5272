/*
 * Keeps one shared manager that creates a set of Rx subjects for IR device requests plus a
 * replayed stream of IR registration changes. It hands each subject to the framework controller
 * singleton and exposes the same objects publicly, so values pushed by either side reach the
 * other's subscribers. The constructor runs Init and then Bind, so the subjects exist before any
 * property can be read. Run and Close forward to the controller. Dispose releases the controller
 * and subjects once, after which GetInstance builds a fresh manager.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using Tizen.Applications;

using SmartThingsPartialApp.SmartThingsCore.Event;
using SmartThingsPartialApp.SmartThingsCore.Data;
using SmartThingsPartialApp.Common;
using IrDeviceParam = Tizen.TV.GarvaVel.IrDeviceParam;
using IrCommand = Tizen.TV.GarvaVel.IrCommand;

namespace SmartThingsPartialApp.SmartThingsCore
{    
    public class FrwkManager : IDisposable
    {
        /// <summary>
        /// A replay buffer of one means a subscriber that arrives late receives only the most
        /// recent registration change, not the whole history.
        /// </summary>
        private static readonly int BufferSize = 1;
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Lazy defers building the manager and wiring the controller until the first GetInstance
        /// call; GetInstance replaces it after disposal.
        /// </summary>
        private static Lazy<FrwkManager> instance = new Lazy<FrwkManager>(() => new FrwkManager());

        private FrameworkController frmkController;

        /// <summary>
        /// Set only by Dispose(bool); GetInstance reads it through IsDisposed to decide whether to
        /// rebuild.
        /// </summary>
        private bool disposedValue;
        public bool IsDisposed => this.disposedValue;

        private FrwkManager()
        {
            disposedValue = false;            
            Init();
            Bind();
        }
        private void Init()
        {
            "".Start();
        }

        private void Bind()
        {
            "".Start();

            // The subjects are created before they are assigned to the controller below, which
            // otherwise would receive null references.
            irRegistrationStateChanged = new ReplaySubject<Event<ChangedIRDevice>>(BufferSize);
            addIRDeviceRequested = new Subject<Interaction<IrDeviceParam>>();
            removeIRDeviceRequested = new Subject<Interaction<string>>();
            irDeviceVisibilityRequested = new Subject<Interaction<(string, bool)>>();
            blastIRRequested = new Subject<Interaction<(string, IrCommand)>>();
            irDeviceStateRequested = new Subject<Interaction<string>>();

            frmkController = FrameworkController.GetInstance();
            // Adding the controller to the bag ties its disposal to this manager's Dispose.
            this.disposeBag.Add(frmkController);

            // Assigning the instances themselves, not copies, lets the controller and the public
            // properties share each subject.
            frmkController.IRRegistrationStateChanged = irRegistrationStateChanged;
            frmkController.AddIRDeviceRequested = addIRDeviceRequested;
            frmkController.RemoveIRDeviceRequested = removeIRDeviceRequested;
            frmkController.IRDeviceVisibilityRequested = irDeviceVisibilityRequested;
            frmkController.BlastIRRequested = blastIRRequested;
            frmkController.IRDeviceStateRequested = irDeviceStateRequested;

            // Registered so that Dispose releases the subjects together with the controller.
            this.disposeBag.Add(irRegistrationStateChanged);
            this.disposeBag.Add(addIRDeviceRequested);
            this.disposeBag.Add(removeIRDeviceRequested);
            this.disposeBag.Add(irDeviceVisibilityRequested);
            this.disposeBag.Add(blastIRRequested);
            this.disposeBag.Add(irDeviceStateRequested);
        }
        public static FrwkManager GetInstance()
        {
            // Reading Value builds the first instance if none exists. If that instance was
            // disposed, a new Lazy is swapped in, and its Value creates new subjects and rewires
            // the controller. Subscribers of the old subjects are not moved over.
            if (instance.Value.IsDisposed)
            {
                "FrwkManager is disposed. Create new View Model..".Info();
                instance = new Lazy<FrwkManager>(() => new FrwkManager());
            }
            return instance.Value;
        }

        public void Run(TizenSynchronizationContext context)
        {
            "".Start();

            this.frmkController.Run();
        }

        public void Close()
        {
            "".Start();

            this.frmkController.Close();
        }


        #region ISubject
        private Subject<Interaction<IrDeviceParam>> addIRDeviceRequested;
        public ISubject<Interaction<IrDeviceParam>> AddIRDeviceRequested => addIRDeviceRequested;

        private Subject<Interaction<string>> removeIRDeviceRequested;
        public ISubject<Interaction<string>> RemoveIRDeviceRequested => removeIRDeviceRequested;

        private Subject<Interaction<(string, bool)>> irDeviceVisibilityRequested;
        public ISubject<Interaction<(string, bool)>> IRDeviceVisibilityRequested => irDeviceVisibilityRequested;

        private Subject<Interaction<(string, IrCommand)>> blastIRRequested;
        public ISubject<Interaction<(string, IrCommand)>> BlastIRRequested => blastIRRequested;

        private Subject<Interaction<string>> irDeviceStateRequested;
        public ISubject<Interaction<string>> IRDeviceStateRequested => irDeviceStateRequested;
        #endregion

        #region IObservable
        private ReplaySubject<Event<ChangedIRDevice>> irRegistrationStateChanged;                
        /// <summary>
        /// Map projects each Event to its Args, so subscribers see only ChangedIRDevice payloads.
        /// Because this wraps the ReplaySubject, each new subscriber first receives the last
        /// buffered change.
        /// </summary>
        public IObservable<ChangedIRDevice> IRRegistrationStateChanged => irRegistrationStateChanged.Map(e => e.Args);
        #endregion
        #region Dispose
        public void Dispose()
        {
            "".Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls no-ops. When disposing is false, only the
            // flag is set and the bag is left untouched.
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
