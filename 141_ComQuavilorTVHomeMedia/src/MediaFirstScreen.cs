/*
 * Defines the "s/firstscreen" component, whose cache names the child items to load and whose
 * single element supplies a fixed JSON config. When the component runs, it first lets the base Run
 * proceed and then drops an empty db_ready marker file in the app's shared trusted folder. The
 * marker is written at most once while the file exists: if it is already there nothing happens,
 * and any I/O error is logged rather than thrown. OnExit, OnShow and OnPrepare only forward to the
 * base class.
 */
namespace Com.Quavilor.TV.Home.Media {
    using System;
    using System.IO;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    [Serializable]
    public class MediaFirstscreenCache : ComponentCache
    {
        public MediaFirstscreenCache(Component component) : base(component)
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<string> pkgs = new List<string>();

            pkgs.Add("d/media.category");
            pkgs.Add("d/mobilebff");

            // Two items are always listed, and the third is added only when this system property
            // is set, giving three items in that case.
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                pkgs.Add("s/htv.media.service");
            }

            items = pkgs.ToArray();

            FSLogger.InfoC("[ClassID: %s1] GetItems is called", MediaFirstscreen.CLASS_ID);

            return true;
        }
    }

    [Serializable]
    public class FirstScreenElement : Element
    {
        public FirstScreenElement(Entity parent, String json = null) : base(parent, json)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, json: %s3", MediaFirstscreen.CLASS_ID, parent?.ID, json);
        }

        public override void Update()
        {
            JObject appInfo = new JObject
            {
                { "title", "Media Home Business" },
                { "type", "Config" },
                { "hide_priority", "window"}
            };

            this.UIJson = appInfo.ToString();

            FSLogger.InfoC("[ClassID: %s1] UIJson: %s2", MediaFirstscreen.CLASS_ID, this.UIJson);
        }
    }

    [Serializable]
    public class MediaFirstscreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        private static readonly string dbReady
            = "/home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted/db_ready";

        public MediaFirstscreen (Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new MediaFirstscreenCache(this));
            Elements = new Element[1] { new FirstScreenElement(this) };
            CurrentElement = Elements[0];

            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", CLASS_ID,
                           (parent as Entity)?.ID, instanceId);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", CLASS_ID,
                           (parent as Entity)?.ID, instanceId);

            return new MediaFirstscreen(parent, instanceId);
        }

        /// <summary>
        /// The marker is created after base.Run returns, so it appears only once that call has
        /// completed without throwing.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            CreateReadyFile(dbReady);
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

        private void CreateReadyFile(string filename)
        {
            try
            {
                // An existing marker is left untouched, so repeated runs neither truncate nor
                // rewrite it.
                if (File.Exists(filename)) return;

                FSLogger.CheckTimeC("%s1", filename);

                // FileMode.Create creates or truncates the file, and disposing the BinaryWriter
                // below closes this stream, leaving a zero-length file.
                Stream file = File.Open(filename, FileMode.Create);

                using (BinaryWriter writer = new BinaryWriter(file))
                {
                }

                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so Run does not fail because the marker could
                // not be written.
                FSLogger.Error(e);
            }
        }
    }
}
