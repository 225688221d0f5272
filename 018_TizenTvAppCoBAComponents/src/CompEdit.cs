/*
 * Button-like component that, when selected in work mode, opens the menu of a child of a sibling
 * device layer. Selection logs a KPI event and finds the device layer among its grandparent's
 * children. It reads the last entry of that layer's cache list and matches it against the layer's
 * children by ID. For the first match it sets two shared edit flags on ResourcePConScreen and
 * requests that child's menu through the BPI factory.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompEdit : Component
    {
        /// <summary>
        /// Class identifier passed to the base constructor along with the instance ID.
        /// </summary>
        public static readonly string CLASS_ID = "d/pconscreen.edit";
        public CompEdit(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, null);
            // Holds a single element, and CurrentElement points to it, so the component has a
            // current element from construction on.
            Elements = new Element[] { new CompEditElement(this)};
            CurrentElement = Elements[0];
            FSLogger.Debug("CompEdit");
        }
        ~CompEdit()
        {
        }

        /// <summary>
        /// Factory with the constructor's signature that returns the base Component type.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompEdit(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("CompEdit OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("CompEdit OnPrepare");
            base.OnPrepare();
        }

        /// <summary>
        /// The null-conditional chain yields null instead of throwing when the parent or
        /// grandparent is missing. The method returns the first grandparent child whose ID is
        /// exactly "d/pconscreen.layer@device", or null if none matches.
        /// </summary>
        private Component FindDeivceLayer()
        {
            var parentChilds = this?.Parent?.Parent?.ChildAll();

            if (parentChilds != null)
            {
                foreach (var item in parentChilds)
                {
                    FSLogger.Debug("FindDeivceLayer foreach " + item.ID);
                    if (item.ID.Equals("d/pconscreen.layer@device"))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // Outside work mode, selection does nothing beyond the base handling.
            if (ResourcePConScreen.workMode)
            {
                // This check runs before the KPI call, so no KPI event is logged when the
                // grandparent is missing.
                if (Parent == null || Parent?.Parent == null)
                {
                    FSLogger.Error("Parent is null");
                    return;
                }

                FSLogger.Debug(ID + " Selected p-parent " + Parent.Parent.ID);
                PconTvKPIManager.Instance.CollectKPILogEV002("Edit_Btn");

                var deviceLayer = FindDeivceLayer();
                var lastCacheItem = "";
                if (deviceLayer == null)
                {
                    FSLogger.Error("deviceLayer is null");
                    return;
                }

                var deviceCacheList = deviceLayer.CacheList();
                // lastCacheItem is replaced only when the cache list exists and holds at least one
                // entry.
                if (deviceCacheList != null)
                {
                    if (!(deviceCacheList.Count < 1))
                    {
                        // Takes the last entry: with Count 3, this reads index 2.
                        lastCacheItem = deviceCacheList[deviceCacheList.Count - 1];
                        FSLogger.Debug($"lastItem {lastCacheItem}, deviceCacheList.Count{deviceCacheList.Count}");
                    }
                }

                var deviceChilds = deviceLayer.ChildAll();
                if (deviceChilds != null)
                {
                    foreach (var item in deviceChilds)
                    {
                        FSLogger.Debug("foreach " + item.ID);
                        // The target is the first child whose ID equals the last cached entry. The
                        // break below means at most one menu request per selection.
                        if (item.ID.Equals(lastCacheItem))
                        {
                            FSLogger.Debug("OnSelected " + ID + " RequestMenu " + item.ID);
                            // A matching child with this ID is skipped, and the scan goes on
                            // through the remaining children.
                            if (item.ID.Equals("d/pconscreen.edit"))
                            {
                                continue;
                            }
                            // These shared flags are set only when a target child was found, just
                            // before its menu is requested.
                            ResourcePConScreen.isStartedEdit = true;
                            ResourcePConScreen.isFirstVoiceGuideForEdit = true;

                            if (ResourcePConScreen.workMode)
                            {
                                // Passes the child's Node, and the null-conditional call sends no
                                // request if no extension instance is returned.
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
