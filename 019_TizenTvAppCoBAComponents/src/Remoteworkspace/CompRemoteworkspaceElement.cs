/*
 * Builds the UI element for a remote workspace component: an optional add-to-home menu, a JSON
 * layout and a title taken from that layout. When the element sits under the "s/source"
 * grandparent, it creates a CurrentSourceMonitor for a fixed set of app IDs. It passes itself to
 * the monitor as the ICurrentSource target. OnCurrentSourceChanged, the ICurrentSource entry
 * point, feeds a state into Update, which stores it in currentSourceState, picks a layout and
 * re-extracts the title. When Update reports a change, the parent's item is refreshed. OnExit
 * disposes the monitor so that a later CreateCurrentSourceMonitor call can build a new one.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace
{
    /// <summary>
    /// Delegation of addToHome
    /// </summary>
    public delegate void DelegateAddToHome();
    internal class CompRemoteworkspaceElement : Element, ICurrentSource
    {
        /// <summary>
        /// Holds the entity cast to CompRemoteworkspace; it is null for any other entity type, and
        /// then no menu is built.
        /// </summary>
        private CompRemoteworkspace parent;
        private CurrentSourceMonitor currentSourceMonitor;
        /// <summary>
        /// Stays None until the first Update call, and afterwards holds only Current or NotCurrent.
        /// </summary>
        private CurrentSourceState currentSourceState = CurrentSourceState.None;
        /// <summary>
        /// Set from the "title" key of UIJson by ExtractTitle, and left unchanged when parsing
        /// fails.
        /// </summary>
        public string title;
        /// <summary>
        /// Decides whether the add-to-home menu exists and which layout Update chooses.
        /// </summary>
        private bool isOriginalComp;

        /// <summary>
        /// The constructor of Element.
        /// Build menu using the entity.
        /// </summary>
        /// <param name="entity">Entity. Generally CompHome</param>
        public CompRemoteworkspaceElement(Entity entity, bool isOriginalComponent) : base(entity, null)
        {
            parent = entity as CompRemoteworkspace;
            isOriginalComp = isOriginalComponent;
            if (parent != null && isOriginalComp)
            {
                Menu = new List<MenuItem>()
                {
                    new AddToHomMenuItem(new DelegateAddToHome(parent.DelegateAddToHome))
                };
                // On The Wall or Android-on-Tizen devices the menu item is still created but
                // hidden.
                if (FSSystemProperty.IsTheWall || ResourceRemoteworkspace.IsAndroidOnTizen)
                {
                    if (Menu != null)
                    {
                        foreach (MenuItem menu in Menu)
                        {
                            menu.Visible = false;
                        }
                    }
                }
            }
            CreateCurrentSourceMonitor();
        }

        /// <summary>
        /// When destroyed
        /// </summary>
        public virtual void OnExit()
        {
            FSLogger.Info($"[{parent.ID}]");
            // Clearing the field matters because CreateCurrentSourceMonitor only builds a monitor
            // while the field is null.
            currentSourceMonitor?.Dispose();
            currentSourceMonitor = null;
        }

        protected void CreateCurrentSourceMonitor(string sourceID = null)
        {
            // The null-conditional chain treats a missing parent or grandparent as not being a
            // source component.
            bool isSourceComp = parent?.Parent?.Parent?.ID == "s/source";
            if (currentSourceMonitor == null && isSourceComp)
            {
                FSLogger.Info("create CurrentSourceMonitor");
                // The interest IDs go to the constructor and the additional IDs are set
                // afterwards, both before Refresh is called.
                currentSourceMonitor = new CurrentSourceMonitor("REMOTEWORKSPACE", GetInterestAPPIDs(), this);
                currentSourceMonitor.SetAdditionalAppIDs(GetAdditionalAPPIDs());
                currentSourceMonitor.Refresh();
            }
        }

        public List<string> GetInterestAPPIDs()
        {
            return new List<string>() { "com.quavilor.tv.coba.pconscreen",
                                        "com.quavilor.tv.knox-browser" ,
                                        "org.tizen.remotepc" };
        }

        public List<string> GetAdditionalAPPIDs()
        {
            return new List<string>() { "org.tizen.ScreenMirroring-app-tv",
                                        "org.tizen.sso" };
        }

        /// <summary>
        /// Called when current source is changed
        /// </summary>
        /// <param name="changed">Changed or not</param>
        public void OnCurrentSourceChanged(bool changed)
        {
            bool oldValue = currentSourceState == CurrentSourceState.Current;
            // Example: with the state still None and changed=false, oldValue is false and equals
            // changed, so "No Change" is logged. needUpdate is already true, though, so
            // Update(NotCurrent) stores the state and the parent is refreshed. A second false
            // notification is then skipped.
            bool needUpdate = currentSourceState == CurrentSourceState.None;
            if (oldValue == changed)
            {
                FSLogger.Info($"[{parent.ID}] No Change: {changed}");
            }
            else
            {
                FSLogger.Info($"[{parent.ID}] Changed: {changed}");
                needUpdate = true;
            }
            // Update returns false when the stored state already matches, so UpdateItem runs only
            // on real transitions.
            if (needUpdate && Update(changed ? CurrentSourceState.Current : CurrentSourceState.NotCurrent))
            {
                FSLogger.Info($"[{parent.ID}] Update");
                parent.UpdateItem();
            }
        }

        private bool IsMovableState()
        {
            // Only a non-original copy whose parent reports MayClose counts as movable.
            bool isMovableState = (!isOriginalComp && parent.GetStatus() == Component.Status.MayClose);
            if (isMovableState)
            {
                FSLogger.Debug($"{parent.ID} is MovableState.");
                return true;
            }
            else return false;
        }

        public bool Update(CurrentSourceState currentSourceState)
        {
            bool isCurrent = false;
            FSLogger.Debug($"Update currentSourceState!! : {currentSourceState}");
            if (currentSourceState == CurrentSourceState.None)// Current source compare
            {
                // None means re-read the state from the monitor; with no monitor the element is
                // treated as NotCurrent.
                isCurrent = currentSourceMonitor?.IsCurrent ?? false;
                this.currentSourceState = isCurrent ? CurrentSourceState.Current : CurrentSourceState.NotCurrent;
                FSLogger.Info($"[{parent.ID}] currentSourceState : {this.currentSourceState}");
            }
            else
            {
                if (this.currentSourceState == currentSourceState)
                {
                    FSLogger.Debug($"No change on currentSourceState : {currentSourceState}");
                    return false;
                }
                this.currentSourceState = currentSourceState;
                isCurrent = currentSourceState == CurrentSourceState.Current;
            }

            bool isMovable = IsMovableState();
            // Because movable requires a non-original copy, an original always gets
            // SourcePreview(isCurrent). A movable copy gets SourceLauncherMovable, and any other
            // copy gets SourceLauncher.
            if (isOriginalComp|| isMovable)
            {
                UIJson = isMovable ? ResourceRemoteworkspace.SourceLauncherMovable() : ResourceRemoteworkspace.SourcePreview(isCurrent);
            }
            else
            {
                UIJson = ResourceRemoteworkspace.SourceLauncher();
            }
            FSLogger.Debug($"{UIJson}");
            ExtractTitle();
            return true;
        }

        /// <summary>
        /// Returns whether the menu was created, shown, hidden or removed; a non-original element
        /// is left untouched and always returns false.
        /// </summary>
        public bool UpdateMenu(bool visible, bool isDuplicated)
        {
            bool isUpdated = false;
            if (isOriginalComp)
            {
                if (!isDuplicated)
                {
                    if (Menu == null)
                    {
                        Menu = new List<MenuItem>()
                        {
                            new AddToHomMenuItem(new DelegateAddToHome(parent.DelegateAddToHome))
                        };
                        isUpdated = true;
                    }
                    // The condition reduces to IsTheWall or IsAndroidOnTizen or not visible, so
                    // the else branch is reached only when visible is true.
                    if (!(!FSSystemProperty.IsTheWall && !ResourceRemoteworkspace.IsAndroidOnTizen) || !visible)
                    {
                        if (Menu != null) {
                            foreach (MenuItem menu in Menu)
                            {
                                menu.Visible = false;
                            }
                            isUpdated = true;
                        }
                    }
                    else if (visible)
                    {
                        if (Menu != null)
                        {
                            foreach (MenuItem menu in Menu)
                            {
                                menu.Visible = true;
                            }
                            isUpdated = true;
                        }
                    }
                }
                else
                {
                    // A duplicated original loses its menu, and this counts as a change only if
                    // the menu had items.
                    if(Menu != null && Menu.Count != 0)
                    {
                        isUpdated = true;
                    }
                    Menu = null;
                }
            }
            return isUpdated;
        }

        private void ExtractTitle()
        {
            try
            {
                JObject UIJsonObject = JObject.Parse(UIJson);
                // A missing "title" key makes the indexer return null, so ToString throws. The
                // catch then leaves the previous title in place.
                title = UIJsonObject["title"].ToString();
                FSLogger.Debug("Extracted Tile : " +title);
            }
            catch (Exception e)
            {
                FSLogger.Debug($"No Title : {e}");
            }
        }

        override public void Update()
        {
            // Passing None makes Update re-read the state from the monitor and always rebuild
            // UIJson and the title.
            Update(CurrentSourceState.None);
        }
    }
}
