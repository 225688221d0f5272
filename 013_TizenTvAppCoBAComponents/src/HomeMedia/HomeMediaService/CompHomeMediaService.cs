/*
 * Hidden service component that watches one string config key and, when the new value names a
 * downloadable app whose run title is a fixed literal, publishes that app's launcher metadata to
 * PreviewManager and places its web-app component in the app list. The constructor builds the
 * single element and the child-list control, initializes AutoIntializeManager and starts the clone
 * message port. Run registers the config listener and OnExit undoes each setup step. OnChange
 * chains NetflixAppCheck, CompIDDetails and NetflixSetPosition, logging rather than propagating
 * any exception they raise.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia;
using Tizen.TV.System;
using CRes = Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using Tizen.Tv.App.CoBA.Components.HomeMedia.AutoIntialize;

using Tizen.Tv.App.CoBA.Components.HomeSideBar.CloneService;

namespace Tizen.Tv.App.CoBA.Components.HomeMedia.HomeMediaService
{
    public class CompHomeMediaService : Component, IConfigStrListener
    {
        /* CLASS ID of COMPONENT    "Home Media Service". */
        public static readonly string CLASS_ID = "s/htv.media.service";

        /// <summary>
        /// Created and started in the constructor, stopped in OnExit, so its lifetime spans the
        /// component's.
        /// </summary>
        private CloneMessagePortHandler messagePortHandler = null;
        const string WEBAPP = "d/webapp";

        public CompHomeMediaService(Component parent, string instanceId)
            : base(parent, CompHomeMediaService.CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompHomeMediaService");
            // The component is a background service and is never shown.
            Visible = false;
            Elements = new Element[]
            {
                new HomeMediaServiceElement(this)
            };

            // The child items come from CompHomeMediaServiceList, which returns one fixed service
            // id.
            m_control = new ComponentControl(this, new CompHomeMediaServiceList(this));

            //Get Instance of Auto Intialize Manager
            AutoIntializeManager autoIntialize = Singleton<AutoIntializeManager>.GetInstance();
            //Invoke Initialize
            autoIntialize.Initialize();

            // Elements holds exactly one element, so index 0 is the only choice.
            CurrentElement = Elements[0];

            //For cloning
            messagePortHandler = new CloneMessagePortHandler();
            messagePortHandler.StartCloneMessagePort();
        }

        /// <summary>
        /// The listener is registered only after the base Run completes, so config changes are
        /// delivered only to a running component.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterUpdateHandler();
        }

        /// <summary>
        /// Teardown runs in this order: base exit, stop the message port, deinitialize
        /// auto-initialization, then unregister the config listener.
        /// </summary>
        public override void OnExit()
        {
            FSLogger.DebugC("OnExit");

            base.OnExit();

            messagePortHandler.StopCloneMessagePort();

            //Get Instance of Auto Intialize Manager
            AutoIntializeManager autoIntialize = Singleton<AutoIntializeManager>.GetInstance();
            //Invoke Deinitialize
            autoIntialize.Deinitialize();

            UnregisterUpdateHandler();
        }

        /// <summary>
        /// This static factory takes the same arguments as the constructor and forwards them
        /// unchanged.
        /// </summary>
        static public Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("Alloc");
            return new CompHomeMediaService(parent, instanceId);
        }

        private void RegisterUpdateHandler()
        {
            FSLogger.DebugC("RegisterUpdateHandler");
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.NetflixCompId, this);
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.DebugC("UnregisterUpdateHandler");
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.NetflixCompId, this);
        }

        /// <summary>
        /// Returns 1 only when AppDB finds a downloadable app with this id and its Runtitle equals
        /// the literal exactly, using String.Equals, which is case-sensitive and ordinal. It
        /// returns 0 when no app is found or the title differs.
        /// </summary>
        private int NetflixAppCheck(string changedValue)
        {
            AppDB appDB = new AppDB();
            DownloadableApp netflixApp = appDB.GetDownloadableApp(changedValue);
            if(netflixApp == null)
                return 0;

            FSLogger.DebugC("StoreId: %s1 , AppId: %s2 , Runtitle: %s3", netflixApp.StoreId, netflixApp.AppId, netflixApp.Runtitle);
            
            if(netflixApp.Runtitle.Equals("Netflix"))
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// The returned id is always "d/webapp@" plus the app id, for example "abc" gives
        /// "d/webapp@abc". This happens even when AddToHome fails, in which case no preview
        /// metadata is written.
        /// </summary>
        private string CompIDDetails(string changedValue)
        {
            string label, focusIcon, unFocusIcon, focusBGColor;
            if(FSWebApp.AddToHome(changedValue, out label, out focusIcon, out unFocusIcon, out focusBGColor))
            {
                PreviewManager previewManager = PreviewManager.GetInstance();
                // Each entry is keyed by the app id. The stored_id entry repeats that same id.
                previewManager.Set(changedValue, "focused_icon", focusIcon);
                previewManager.Set(changedValue, "unfocused_icon", unFocusIcon);
                previewManager.Set(changedValue, "stored_id", changedValue);
                previewManager.Set(changedValue, "title", label);
                previewManager.Set(changedValue, "type", "WebAppLauncher");
            }
            else
            {
                FSLogger.DebugC("Unanble to get NETFLIX webapp's WAS related details");
            }
            return "d/webapp" + "@" + changedValue;
        }

        /// <summary>
        /// If the id is already listed, nothing changes. If there is no list or it has fewer than 4
        /// entries, the id is appended. Otherwise it is inserted relative to the third entry; for
        /// example, with [a,b,c,d], InsertComponent("c", id) is called.
        /// </summary>
        private void NetflixSetPosition(string strNetflixCompId)
        {
            AppListManager applistManager = new AppListManager(null);
            if(applistManager.CheckComponent(strNetflixCompId))
            {
                FSLogger.DebugC("NETFLIX already there in AppListManager");
                return;
            }

            global::System.Collections.Generic.List<string> components = null;
            components = applistManager.Components();
            
            if (components == null)
                applistManager.AddComponent(strNetflixCompId);
            else if (components.Count < 4)
            {
                FSLogger.DebugC("Less than 4 tile, Add netflix at end");
                applistManager.AddComponent(strNetflixCompId);
            }
            else
            {
                FSLogger.DebugC("Add netflix...more than 4 %s1", components[2]);
                applistManager.InsertComponent(components[2], strNetflixCompId);
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.NetflixCompId:
                    {
                        FSLogger.DebugC("Key: %s1 , Changed Value: %s2", key.ToString(), changedValue);
                        // Failures from the app database, the web-app lookup or the app list are
                        // logged here, so a bad value never escapes the config callback.
                        try
                        {
                            int isNetflixApp = NetflixAppCheck(changedValue);
                            if(isNetflixApp == 1)
                            {
                                string strNetflixCompId = CompIDDetails(changedValue);
                                NetflixSetPosition(strNetflixCompId);
                            }
                        }
                        catch (Exception exc)
                        {
                            FSLogger.Exception(exc);
                        }
                        break;
                    }
                default:
                    // Only NetflixCompId is registered, so any other key reaching this callback
                    // raises an exception.
                    throw new Exception($"Unknown key:{key}");
            }
        }
    }
}
