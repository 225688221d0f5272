/*
 * Implements the edit entry of the app launcher. When selected, it finds the launcher layer among
 * its grandparent's children, takes that layer's last child and asks a menu service to open a menu
 * for it, using reflection to reach an extension instance when one exists. A counter kept in a
 * file limits how often an edit guide toast appears. The counter is read at construction,
 * decremented on each selection while positive, and written back on a background task.
 */
using System;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SmartTip;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleAppLauncherEdit : Component
    {
        public static readonly string CLASS_ID = "d/art.apps.launcher.edit";

        /// <summary>
        /// File holding the remaining toast count; ReadCount parses only its first line as an
        /// integer.
        /// </summary>
        private readonly string COUNT_PATH = DB.PATH_DATA + ".countCache";
        /// <summary>
        /// Remaining number of times the edit guide toast may be shown; set to 5 when the file
        /// cannot be read or parsed.
        /// </summary>
        int popupCount;

        public CompLifestyleAppLauncherEdit(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            this.LaunchAppOnSelect = false;

            m_control = new ComponentControl(this, null);
            Elements = new Element[] { new CompLifestyleAppLauncherEditElement(this) };
            CurrentElement = Elements[0];

            // Loads the counter in the constructor so it is set before any selection uses it.
            ReadCount();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleAppLauncherEdit(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.DebugC("CompLifestyleAppLauncherEdit OnShow");
            base.OnShow();

        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.ErrorC("%s1 Selected", ID);
            // Walks up to the parent's parent and searches its children by class id; a null
            // anywhere in the chain yields null.
            var layerComponent = this?.Parent
                ?.Parent?.ChildAll()
                ?.Find(x => x.ClassID == CompLifestyleAppLauncherLayer.CLASS_ID);
            if (layerComponent == null)
            {
                FSLogger.ErrorC("Can not find CompLifestyleAppLauncherLayer!");
                return;
            }
            // A null child list counts as zero, so Last() below is reached only when the layer has
            // at least one child.
            if ((layerComponent.ChildAll()?.Count ?? 0) == 0)
            {
                FSLogger.ErrorC("There is no app launcher item in the layer!");
                return;
            }

            var lastComponent = layerComponent.ChildAll()?.Last();
            FSLogger.ErrorC("%s1 , popupCount : %d1", lastComponent.ID, popupCount);

            // Example: starting at 5, the first five selections show the toast and save 4, 3, 2, 1
            // and 0; later selections skip it.
            if (popupCount > 0)
            {
                popupCount--;
                // The save runs off the calling thread and writes whatever popupCount holds when
                // the task executes.
                FSParallelThread.Task(o =>
                {
                    SaveCount();
                    return null;
                }, null, false, 5000);

                ToastPopupWidget.Instance.ShowToastpopup(ToastPopupWidget.EToastPopupID.EDIT_GUIDE_MSG);
            }

            try
            {
                // Probes BPIFactory by reflection for GetExtInstance. If that method exists,
                // RequestMenu(object) on the returned instance receives the last child's node;
                // otherwise BPIFactory2 receives the component itself.
                var inst = typeof(BPIFactory).GetMethod ("GetExtInstance");
                if (inst != null)
                {
                    object extInst = inst.Invoke (null, null);
                    if (extInst != null)
                        extInst.GetType ().GetMethod ("RequestMenu", new Type[] { typeof(object) })
                            ?.Invoke (extInst, new object[] { lastComponent.Node });
                }
                else
                {
                    CoBA2.BPI.BPIFactory2.GetInstance ()?.RequestMenu (lastComponent);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the menu request are logged and not rethrown.
                FSLogger.ErrorC (e.Message);
            }
        }

        private void ReadCount()
        {
            try
            {
                using (FSStreamReader reader = new FSStreamReader(COUNT_PATH))
                {
                    // A missing file, an empty first line or a non-numeric line throws and falls
                    // through to the catch below.
                    popupCount = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                // Default used whenever the stored count cannot be read.
                popupCount = 5;
                FSLogger.ErrorC("Exception : %s1", e.Message);
            }
        }

        private void SaveCount()
        {
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(COUNT_PATH))
                {
                    // Writes the count as a single line, the format ReadCount parses.
                    writer.WriteLine(popupCount.ToString());
                }
            }
            catch (Exception e)
            {
                // A failed write is only logged; the in-memory count keeps its decremented value.
                FSLogger.ErrorC("Exception : %s1", e.Message);
            }
        }

    }
}
