/*
 * Lifestyle view plugins built on this base read icon URLs from an entity's UIJson, register those
 * images with the shared LifestyleDownloadManager, and redraw when a download succeeds. Create and
 * Update first rebuild the icons, then swap the tracked URL set: the old URLs are hidden and
 * unregistered, and the new ones are registered, listened to and shown. Visibility changes send
 * show or hide notices for each tracked URL, and Destroy hides and unregisters them all. Download
 * callbacks arrive through IImageStateListener and become state-change args. A success queues a
 * redraw through FSEventManager, which is skipped once the plugin is destroyed.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX;
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.ViewPlugin.Lifestyle.LifestyleDownloadManager;
using static Tizen.TV.Service.LifestyleHome.Util.CommonFunction;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Lifestyle
{
    internal abstract class LifestyleViewPluginBase : ViewPluginBase, IImageStateListener
    {
        protected bool isDummy = false;
        /// <summary>
        /// Create clears this and Destroy sets it; the queued redraw checks it so that a download
        /// finishing after Destroy does not touch the view.
        /// </summary>
        protected bool isDestoried = false;
        protected string focusedIcon = string.Empty;
        protected string unfocusedIcon = string.Empty;
        protected JObject UIJson;
        /// <summary>
        /// URLs now registered with the download manager under this listener; ResetRequiredImages
        /// keeps null and empty entries out of it.
        /// </summary>
        private List<string> requiredUrlsList = new List<string>();

        protected LifestyleViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
: base(parent, classId, instanceId)
        {
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            isDestoried = false;
            // Must run before ResetRequiredImages, because the default GetRequiredImageUrls reads
            // focusedIcon and unfocusedIcon.
            UpdateIcons(entity);
            ResetRequiredImages(entity);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateIcons(entity);
            // Unlike Create, an update also asks the subclass to recompute its size before the
            // image set is swapped.
            UpdateSize();
            ResetRequiredImages(entity);
        }

        private void UpdateIcons(Entity entity)
        {
            // Null, empty or malformed UIJson text leaves UIJson empty, so the tile gets no icons.
            string uiJsonText = entity?.CurrentElement?.UIJson;
            try
            {
                UIJson = string.IsNullOrEmpty(uiJsonText) ? new JObject() : JObject.Parse(uiJsonText);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                UIJson = new JObject();
            }
            // Value<string> yields null when the key is absent, so a missing icon reads as null
            // rather than throwing.
            focusedIcon = UIJson?.Value<string>("lf_focused_icon");
            unfocusedIcon = UIJson?.Value<string>("lf_unfocused_icon");

            if (string.IsNullOrEmpty(focusedIcon) && !string.IsNullOrEmpty(unfocusedIcon))
            {
                focusedIcon = unfocusedIcon;
            }

            if (string.IsNullOrEmpty(unfocusedIcon) && !string.IsNullOrEmpty(focusedIcon))
            {
                unfocusedIcon = focusedIcon;
            }
        }

        public override void UpdateDummyResource(bool isDummy)
        {
            base.UpdateDummyResource(isDummy);
            this.isDummy = isDummy;
            // Runs after the flag is stored, so the subclass redraws with the new dummy state.
            UpdateImageBasedOnDummy();
        }

        public abstract void UpdateImageBasedOnDummy();
        public abstract void UpdateSize();

        public override void Destroy()
        {
            base.Destroy();
            isDestoried = true;

            if (this.requiredUrlsList == null)
            {
                return;
            }

            foreach (var uri in requiredUrlsList)
            {
                // Each URL gets a hide notice before its listener is removed, so the manager no
                // longer counts it as on screen.
                Singleton<LifestyleDownloadManager>.GetInstance().NotifyImageOnHide(uri);
                Singleton<LifestyleDownloadManager>.GetInstance().UnregisterListener(uri, this);
            }

            this.requiredUrlsList.Clear();
        }
        
        /// <summary>
        /// Notify when the visibility of the ViewPlugin is changed.
        /// </summary>
        /// <param name="isVisible">Whether the user can see the ViewPlugin.</param>
        /// <param name="isEntirely">Whether the ViewPlugin is visible entirely or not.</param>
        public override void VisibilityChanged(bool isVisible, bool isEntirely)
        {
            base.VisibilityChanged(isVisible, isEntirely);
            FSLogger.ErrorC("VisibilityChanged %s1@%s2  isVisible : %s3 isEntirely : %s4", ClassID, InstanceID, isVisible ? "True" : "False", isEntirely ? "True" : "False");
            // Only isVisible drives the notices; isEntirely goes only to the base class.
            if (isVisible)
            {
                foreach (var uri in requiredUrlsList)
                {
                    Singleton<LifestyleDownloadManager>.GetInstance().NotifyImageOnShow(uri);
                }
            }
            else
            {
                foreach (var uri in requiredUrlsList)
                {
                    Singleton<LifestyleDownloadManager>.GetInstance().NotifyImageOnHide(uri);
                }
            }
        }

        public void OnImageDownload(bool success, string uri, string localPath)
        {
            // The success flag picks LoadSuccess or LoadFailure, and localPath is passed through
            // unchanged.
            RequiredImageStateChangedType type = success ? RequiredImageStateChangedType.LoadSuccess : RequiredImageStateChangedType.LoadFailure;

            RequiredImageStateChangedArg param = new RequiredImageStateChangedArg() { type = type, URI = uri, LocalPath = localPath };
            this.OnRequiredImageStateChange(param);
        }

        public void OnImageRemoved(string uri)
        {
            // A removal carries no local path, only the URI.
            RequiredImageStateChangedArg param = new RequiredImageStateChangedArg() { type = RequiredImageStateChangedType.Removed, URI = uri };
            this.OnRequiredImageStateChange(param);
        }

        private void ResetRequiredImages(Entity entity)
        {
            // All old registrations are released first, so URLs the new entity no longer needs are
            // dropped. A URL that appears in both sets is unregistered and then registered again.
            foreach (var uri in requiredUrlsList)
            {
                Singleton<LifestyleDownloadManager>.GetInstance().UnregisterListener(uri, this);
                Singleton<LifestyleDownloadManager>.GetInstance().NotifyImageOnHide(uri);
            }

            requiredUrlsList.Clear();

            var imageUrls = GetRequiredImageUrls(entity);
            if (imageUrls != null && imageUrls.Count > 0)
            {
                foreach (var tuple in imageUrls)
                {
                    string uri = tuple.Item1;
                    LifeStyleIconTypes type = tuple.Item2;
                    // Empty entries are logged and skipped, so they never reach the manager or the
                    // tracked list.
                    if (string.IsNullOrEmpty(uri))
                    {
                        FSLogger.ErrorC("{%s1}@{%s2} have empty or null in requiredUrls", ClassID, InstanceID);
                        continue;
                    }

                    requiredUrlsList.Add(uri);
                    Singleton<LifestyleDownloadManager>.GetInstance().RegisterImage(uri, type, 0);
                    Singleton<LifestyleDownloadManager>.GetInstance().RegisterListener(uri, this);
                    // Each newly registered image is reported as shown straight away, whatever the
                    // current visibility.
                    Singleton<LifestyleDownloadManager>.GetInstance().NotifyImageOnShow(uri);
                }
            }
        }

        public virtual void OnRequiredImageStateChange(RequiredImageStateChangedArg e)
        {
            // Only a successful load triggers work here; failures and removals are ignored unless
            // a subclass overrides this.
            if (e.type == RequiredImageStateChangedType.LoadSuccess)
            {
                FSEventManager.Send(delegate (bool unused)
                {
                    // The delegate runs later, so the destroyed check happens at run time and not
                    // when the event is queued.
                    if (!isDestoried)
                    {
                        UpdateImageBasedOnDummy();
                    }
                }, false); // need to move main thread because flux internal management.
            }
        }

        /// <summary>
        /// Required Image Urls must be overwritten in each view plugin.
        /// If there is a url in the urls list, the url is kept and managed.
        /// </summary>
        /// <returns>Required Urls list.</returns>
        public virtual List<ValueTuple<string, LifeStyleIconTypes>> GetRequiredImageUrls(Entity entity)
        {
            List<ValueTuple<string, LifeStyleIconTypes>> urlList = new List<ValueTuple<string, LifeStyleIconTypes>>();

            // Only icons accepted by StringStartWithHttp are tracked for download; other values
            // are left to the subclass.
            if (StringStartWithHttp(focusedIcon))
            {
                urlList.Add(new ValueTuple<string, LifeStyleIconTypes>(focusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }

            // When one icon was mirrored into both fields, the inequality keeps the URL from being
            // listed twice.
            if (unfocusedIcon != focusedIcon && StringStartWithHttp(unfocusedIcon))
            {
                urlList.Add(new ValueTuple<string, LifeStyleIconTypes>(unfocusedIcon, LifeStyleIconTypes.ThumbsIcon));
            }

            return urlList;
        }
    }
}
