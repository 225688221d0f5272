/*
 * Defines the edit button component of the PConScreen TV view. It holds one CompTVEditElement as
 * its only and current element. When selected while ResourcePConScreen.workMode is false, it logs
 * a KPI event and takes the second-to-last entry of the parent's cache list. It then requests the
 * menu for the parent's child whose ID equals that entry, after setting the shared edit-start
 * flags. Alloc is a static factory taking the same arguments as the constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompTVEdit : Component
    {
        public static readonly string CLASS_ID = "d/pconscreen.tv.edit";

        /// <summary>
        /// CurrentElement is pointed at the single element so that focus and selection have a
        /// target from construction on.
        /// </summary>
        public CompTVEdit(Component parent, string instanceId) : base(parent , CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, null);
            Elements = new Element[] { new CompTVEditElement(this) };
            CurrentElement = Elements[0];
            FSLogger.Debug("CompTVEdit --yh99");
        }

        ~CompTVEdit()
        {
        }

        /// <summary>
        /// parent.ID is read for the log before construction, so a null parent throws here rather
        /// than reaching the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug("CompTVEdit alloc - parent : " + parent.ID + ", insid : " + instanceId + " --yh99");
            return new CompTVEdit(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("CompTVEdit OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("CompTVEdit OnPrepare");
            base.OnPrepare();
        }

        /// <summary>
        /// base.OnSelected always runs first; the menu request below happens only when workMode is
        /// false and a parent exists.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if(ResourcePConScreen.workMode == false)
            {
                if (this.Parent == null)
                {
                    FSLogger.Error(string.Format("this.Parent : {0}", this.Parent));
                    return;
                }

                FSLogger.Debug(this.ID + " Selected " + this.Parent.ID);

                PconTvKPIManager.Instance.CollectKPILogEV002("Edit_Btn");

                string successRequestMenu = "";

                // Example: a cache list of ["A", "B", "C"] yields "B"; with fewer than two
                // entries, successRequestMenu stays empty.
                List<string> cacheList = Parent.CacheList();
                if (cacheList != null && cacheList.Count >= 2)
                    successRequestMenu = cacheList[cacheList.Count - 2];

                List<Component> list = this.Parent.ChildAll();
                if (list != null)
                {
                    // Only the first child with a matching ID is used because of the break, and
                    // the two edit flags are set only when such a match is found.
                    foreach (var item in list)
                    {
                        if (item.ID.Equals(successRequestMenu))
                        {
                            FSLogger.Debug("OnSelected " + this.ID + " RequestMenu " + item.ID);
                            ResourcePConScreen.isStartedEdit = true;
                            ResourcePConScreen.isFirstVoiceGuideForEdit = true;

                            if(ResourcePConScreen.workMode)
                            {
                                BPIFactory.GetExtInstance()?.RequestMenu(item.Node);
                            }
                            else
                            {
                                BPIFactory2.GetInstance().RequestMenu(item);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }
}
