/*
 * Defines the "s/firstscreen" component, whose cache lists one child item, "d/art.category", and
 * whose single element publishes a fixed config JSON. The constructor wires the control to the
 * cache, creates the element and makes it current. Run calls the base run first, then creates an
 * empty db_ready marker file at a fixed path if it is absent, and then initialises the download
 * manager with size limits and one category folder. OnExit, OnShow and OnPrepare only call the
 * base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Quavilor.TV.Home.Art;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Home.Art
{
    public class CompFirstScreenCache : ComponentCache
    {
        public CompFirstScreenCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Always returns true with the same one-entry list, and logs each call.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[]{
                "d/art.category"
            };
            FSLogger.InfoC($"[ClassID: {CompFirstScreen.CLASS_ID}] GetItems is called");
            return true;
        }
    }

    public class FirstScreenElement : Element
    {
        public FirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
            FSLogger.InfoC($"[ClassID: {CompFirstScreen.CLASS_ID}] parent={parent?.ID}, json: {json}");
        }

        public override void Update()
        {
            var o = new JObject();
            o.Add("title", "Business Process (Art)");
            o.Add("type", "Config");
            o.Add("hide_priority", "window");

            UIJson = o.ToString();
            FSLogger.InfoC($"[ClassID: {CompFirstScreen.CLASS_ID}] UIJson: {UIJson}");
        }
    }

    public class CompFirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        /// <summary>
        /// Absolute path of the marker file; only whether it exists matters, since CreateReadyFile
        /// writes no content into it.
        /// </summary>
        private static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.art/shared/trusted/db_ready";

        public CompFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompFirstScreenCache(this));
            Elements = new Element[] { new FirstScreenElement(this) };
            CurrentElement = Elements[0];
            FSLogger.InfoC($"[ClassID: {CLASS_ID}] parent={parent?.ID}, instanceId: {instanceId}");
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC($"[ClassID: {CLASS_ID}] parent={parent?.ID}, instanceId: {instanceId}");
            return new CompFirstScreen(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // The base run goes first, then the marker file is created, and only after that is the
            // download manager set up.
            base.Run(syncCount);

            CreateReadyFile(dbReady);

            FSLogger.DebugC("FSDownloadManager INIT-->>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            var info = new FSDownloadManager.FSInit();
            // These are the defaults; the UHD branch below replaces both size limits, raising
            // MaxSize from 20 * 1024 * 1024 = 20,971,520 to 70 * 1024 * 1024 = 73,400,320.
            info.MaxFileSize = 368640;
            info.MaxSize = 20 * 1024 * 1024;
            info.UpdateCheck = false;
            info.CheckValidation = true;
            info.UseEnhance = false;

            if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.UHD)
            {
                info.MaxFileSize = 1024 * 1024;
                info.MaxSize = 70 * 1024 * 1024;
            }
            // The category map is built after the resolution check, so the Lifestyle image folder
            // gets the final MaxSize, e.g. 73,400,320 on UHD rather than 20,971,520.
            info.CategoryList = new Dictionary<string, int>(){
                {DB.PATH_SHARED_TRUSTED + "/data/image/Lifestyle/", info.MaxSize}
            };
            FSDownloadManager.Initialize(info);
            FSLogger.DebugC("FSDownloadManager INIT-->>>>>>>>>>>>>>>>END>>>>>>>>>>>");
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnShow()
        {
            base.OnShow();
        }

        public override void OnPrepare()
        {
            base.OnPrepare();
        }

        /// <summary>
        /// Creates the file only once: if it already exists the method returns without touching it,
        /// and any I/O error is logged and swallowed, so Run still goes on to the download manager
        /// setup.
        /// </summary>
        private void CreateReadyFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    return;
                }

                FSLogger.CheckTimeC(filename);
                // Nothing is written; disposing the writer and stream closes the file.
                // FileMode.Create leaves it at zero length.
                using (Stream stream = File.Open(filename, FileMode.Create))
                using (var writer = new BinaryWriter(stream))
                {
                }
                FSLogger.InfoC($"{filename} is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
