// Written for home.work (143), which holds no CompFirstScreen of its own: modelled on the game home's
// (140) CompFirstScreen, with the work category and package in place of the game's.
using System;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.Home.Work
{
    /// <summary>
    /// s/firstscreen
    /// </summary>
    public class CompFirstScreenCache : ComponentCache
    {
        /// <summary>
        /// Construction
        /// </summary>
        public CompFirstScreenCache(Component component)
            : base(component)
        {

        }

        /// <summary>
        /// Work category
        /// </summary>
        /// <returns>true success</returns>
        public override bool GetItems(out string[] items)
        {
            // The only item this component lists is the work category, so it is always one entry.
            items = new string[] { "d/work.category" };
            FSLogger.InfoC("[ClassID: %s1] GetItems is called", CompFirstScreen.CLASS_ID);
            return true;
        }
    }


    /// <summary>
    /// First Screen Element
    /// </summary>
    public class FirstScreenElement : Element
    {
        public FirstScreenElement(Entity parent, string json=null)
            : base(parent, json)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, json: %s3", CompFirstScreen.CLASS_ID, parent?.ID, json);
        }

        /// <summary>
        /// Update UIJson
        /// </summary>
        public override void Update()
        {
            JObject jo = new JObject();
            jo.Add("title", "HomeWork Business");
            jo.Add("type",  "Config");
            jo.Add("hide_priority", "window");

            // UIJson holds a fixed title, type and hide priority, the same as the layer elements.
            this.UIJson = jo.ToString();
            FSLogger.InfoC("[ClassID: %s1] UIJson: %s2", CompFirstScreen.CLASS_ID, this.UIJson);
        }
    }

    /// <summary>
    /// First Screen Component:
    /// This component used to contribute HomeWork app and create the ready file
    /// </summary>
    public class CompFirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";
        /// <summary>
        /// Marker file whose presence tells other readers the data is ready; only its existence
        /// matters, not its contents.
        /// </summary>
        private static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.work/shared/trusted/" + "db_ready";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="instanceId">Unique ID</param>
        public CompFirstScreen(Component parent,  string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache takes this component, unlike the layer caches, which are built without
            // one.
            m_control = new ComponentControl(this, new CompFirstScreenCache(this));
            this.Elements = new Element[]{
                new FirstScreenElement(this),
            };
            this.CurrentElement = this.Elements[0];
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", CLASS_ID, parent?.ID, instanceId);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.InfoC("[ClassID: %s1] parent=%s2, instanceId: %s3", CLASS_ID, parent?.ID, instanceId);
            return new CompFirstScreen(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Runs after the base Run, so the marker appears only once the component has started.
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
                // Leaves an existing marker untouched, so repeated Run calls do not recreate the
                // file.
                if(File.Exists(filename))
                {
                    return;
                }
                FSLogger.CheckTimeC(filename);
                // FileMode.Create makes an empty file; the writer's using block writes nothing and
                // closes the stream.
                System.IO.Stream s = File.Open(filename, System.IO.FileMode.Create);
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(s))
                {
                }
                FSLogger.InfoC("%s1 is generated", filename);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
