/*
 * Menu-category home component whose children come from CompMenuCategoryCache. It reports child
 * selections to KPIManager and writes "eden_menu_auto" as the home focus position when BPI reports
 * HOME_SHOW_COMPLETE. Run registers the BPI listener and a watch on the show-status vconf key, and
 * OnExit removes both. When show status becomes "partial", RestoreSource compares the source from
 * before the preview with the current one and switches back through SyncSource. preSource carries
 * a pending source to the callback for the full-screen app key, which is watched only on the
 * OSCARS path and dropped after one decision.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategory : Component, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/menu.category";
        private readonly string VconfEdenShowStatus = "memory/eden/show_status";
        private readonly string VconfCurrentFullScreen = "memory/appfw/current_fullscreen_appid";
        private Source preSource = Source.NONE;

        public CompMenuCategory(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            ForceFullLoad = true;    // cached Full Element load
            m_control = new ComponentControl(this, new CompMenuCategoryCache());
            Elements = new Element[] { new CompMenuCategoryElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompMenuCategory()
        {
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(VconfEdenShowStatus, OnVconfCallBack);
            BPIFactory.GetInstance().UnregisterEvent(this);
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            // Passes 1 as the sync count, whatever the caller gave.
            base.Run(1);
            BPIFactory.GetInstance().RegisterEvent(this);
            Vconf.NotifyKeyChanged(VconfEdenShowStatus, OnVconfCallBack, IntPtr.Zero);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMenuCategory(parent, instanceId);
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.Debug(string.Format("{0}, {1}", type, comp.ID));

            switch (type)
            {
                case ChildEvent.Selected:
                    OnChildSelected(comp);
                    break;
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));

            switch (e)
            {
                case BPIEvent.HOME_SHOW_COMPLETE:
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.HOME_FOCUS_POSITION, "eden_menu_auto");
                    break;
            }
        }

        private void OnChildSelected(Component comp)
        {
            KPIManager.SendSelect(comp);
        }

        /// <summary>
        /// One callback serves both watched keys. The native key node is marshalled to read the key
        /// name and its string value, and the code branches on the name.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
            string keyValue = Marshal.PtrToStringAnsi(keyNode.strValue);

            FSLogger.DebugC("keyNode name: %s1, value: %s2", keyName, keyValue);

            if(keyName == VconfEdenShowStatus && keyValue == "partial")
            {
                RestoreSource();
            }
            else if (keyName == VconfCurrentFullScreen)
            {
                if (preSource != Source.NONE && keyValue.Equals("org.tizen.tv-viewer")) {
                    SyncSource(preSource);
                }
                else{
                    FSLogger.InfoC("[No SyncSource] curFullApp: %s1", keyValue);
                }
                Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                preSource = Source.NONE;
            }

        }

        /// <summary>
        /// Example: the source before preview is A and the current source is B, so SyncSource(A)
        /// runs. If both are A, only the OSCARS chipset checks which app is full screen. If
        /// GetCurrentSource fails it returns NONE, which differs from a valid preSource, so a sync
        /// is attempted.
        /// </summary>
        public void RestoreSource()
        {
            Source curSource = GetCurrentSource();
            preSource = GetBeforePreviewSource();
            FSLogger.InfoC("BeforePreviewSource: %s1, CurrentSource: %s2", FSLogger.GetEnumName(preSource), FSLogger.GetEnumName(curSource));
            if (preSource == Source.NONE)
            {
                return;
            }

            if (curSource != preSource)
            {
                SyncSource(preSource);
            }
            else
            {
                // Subscribes before reading the key so that a change right after the read still
                // reaches OnVconfCallBack. For the csfs app id it returns early, which keeps both
                // the watch and preSource for the callback to finish later.
                if (FSSystemProperty.Chipset=="OSCARS") {
                    Vconf.NotifyKeyChanged(VconfCurrentFullScreen, OnVconfCallBack, IntPtr.Zero);
                    string curFullApp = Vconf.GetString(VconfCurrentFullScreen);
                    if (curFullApp.Equals("org.tizen.tv-viewer")) {
                        SyncSource(preSource);
                    }
                    else if (curFullApp.Equals("com.quavilor.tv.csfs")) {
                        FSLogger.InfoC("[No SyncSource] curFullApp is csfs -> waiting until change other app");
                        return;
                    }
                    else {
                        FSLogger.InfoC("[No SyncSource] curFullApp: %s1", curFullApp);
                    }
                    Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                }
            }
            preSource = Source.NONE;
        }

        /// <summary>
        /// Only a return code of 1 counts as success; any other code or an exception yields
        /// Source.NONE.
        /// </summary>
        private Source GetCurrentSource()
        {
            try
            {
                using (var control = TVServiceAPI.Instance().CreateSourceControl(Profile.TVAPP, 0))
                {
                    Source src = Source.NONE;
                    int ret = control.GetCurrentSourceInfo(ref src);
                    FSLogger.InfoC("GetCurrentSourceInfo[%s1], ret[%d1]", FSLogger.GetEnumName(src), ret);
                    if (ret == 1)
                    {
                        return src;
                    }
                    FSLogger.ErrorC("GetCurrentSourceInfo ret: %d1", ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.NONE;
        }

        /// <summary>
        /// Same pattern as GetCurrentSource. A NONE result makes RestoreSource stop without
        /// changing the source.
        /// </summary>
        private Source GetBeforePreviewSource()
        {
            try
            {
                using (var control = TVServiceAPI.Instance().CreateSourceControl(Profile.TVAPP, 0))
                {
                    Source src = Source.NONE;
                    int ret = control.GetCurrentSourceInfoBeforePreview(ref src);
                    FSLogger.InfoC("GetCurrentSourceInfoBeforePreview[%s1], ret[%d1]", FSLogger.GetEnumName(src), ret);
                    if (ret == 1)
                    {
                        return src;
                    }
                    FSLogger.ErrorC("GetCurrentSourceInfo ret: %d1", ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.NONE;
        }

        /// <summary>
        /// Opens a short-lived source control that the using block disposes. The return code is
        /// only logged, and exceptions are logged and not rethrown.
        /// </summary>
        private void SyncSource(Source source)
        {
            try
            {
                using (var control = TVServiceAPI.Instance().CreateSourceControl(Profile.TVAPP, 0))
                {
                    int ret = control.SetSource(source, "com.quavilor.tv.csfs");
                    FSLogger.InfoC("SetSource[%s1], ret[%d1]", FSLogger.GetEnumName(source), ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
