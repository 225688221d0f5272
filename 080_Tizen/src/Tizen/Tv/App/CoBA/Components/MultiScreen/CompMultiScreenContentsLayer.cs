/*
 * Implements a contents layer in the multiscreen view: a group header element, a child list of
 * content tiles, and a listener that reloads that list when preview content for its package
 * changes. Run resolves the package name from the instance ID through WebAppCommon and, when one
 * is found, registers with PreviewManager; OnExit unregisters using the same name. OnUpdate
 * reloads the child list through m_control. The nested element takes the header title from a fixed
 * "Ambient" group for the graphic-only layer, and otherwise from preview data, falling back to
 * FSWebApp when preview data has no usable title.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class CompMultiScreenContentsLayer : Component, IContentStatusListener
    {
        public static readonly string CLASS_ID = "s/multiscreen.contents.layer";

        private PreviewManager pm = null;
        /// <summary>
        /// Set in Run. If Run resolves no name, neither registration nor unregistration happens.
        /// </summary>
        private string packageName = null;

        public CompMultiScreenContentsLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("[MVP] ");

            pm = PreviewManager.GetInstance();

            Elements = new Element[] {new ContentLayerElement(this)};
            CurrentElement = Elements[0];                      
            // Child items come from CompMultiScreenContentsLayerList, which chooses graphic tiles
            // or content tiles by this layer's instance ID.
            m_control = new ComponentControl(this, new CompMultiScreenContentsLayerList(this)); 
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenContentsLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();

            // Unregisters by the same package name that Run registered with.
            if (!string.IsNullOrEmpty(packageName))
            {
                pm.UnregisterContentStatusListener(this, packageName);
            }
            pm = null;
        }

        public override void Run(int syncCount=0)
        {
            base.Run(syncCount);

            Singleton<WebAppCommon>.GetInstance().GetPackageName2(InstanceID, ref packageName);

            FSLogger.Debug("[MVP] storeid:" + InstanceID + " packageName:" + packageName);
            if (!string.IsNullOrEmpty(packageName))
            {
                pm.RegisterContentStatusListener(this, packageName);
            }
        }

        public void OnUpdate(string id)
        {
            FSLogger.Error("[MVP] updated: " + id);

            // Any update notification reloads the child list from 0, whatever ID is reported. The
            // ID is only logged.
            m_control.Load(0);
        }      

        class ContentLayerElement : Element
        {
            /// <summary>
            /// Not reset between builds: once a title is set, a later Update whose preview data
            /// lacks a title keeps the earlier value and skips the FSWebApp fallback.
            /// </summary>
            private string title = null;

            public ContentLayerElement(Entity parent): base(parent)
            {
                // The title is built in the constructor so that UIJson exists before the first
                // Update.
                BuildUIJson();
            }

            void BuildUIJson()
            {
                if (Parent == null)
                {
                    FSLogger.Debug("[MVP] Parent is null.");
                    return;
                }

                // The graphic-only layer ignores preview data and always gets the group title for
                // "Ambient".
                if (Parent.InstanceID.Equals(Globals.META_MULTIVIEW_GRAPHIC_ONLY_LAYER) == true)
                {
                    title = ResourceMultiScreen.GetContentsLayerGroupTitle("Ambient");
                }
                else
                {
                    var data = PreviewManager.GetInstance().Data(Parent.InstanceID);
                    if (!string.IsNullOrEmpty(data))
                    {
                        try
                        {
                            var previewJson = Newtonsoft.Json.Linq.JObject.Parse(data);
                            // Only the title key of the parsed preview JSON is used. A parse error
                            // is logged and leaves the title unset, so the fallback below runs.
                            if (previewJson.TryGetValue("title", out Newtonsoft.Json.Linq.JToken jsonTitleValue))
                            {
                                title = ResourceMultiScreen.GetContentsLayerGroupTitle(jsonTitleValue.ToString());
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error("[MVP] Exception: " + e.Message);
                        }
                    }

                    // if preview data is no ready(webapp creation timing), get title from FSWebApp
                    if (string.IsNullOrEmpty(title))
                    {
                        FSLogger.Error("[" + Parent.InstanceID + "] No title -> update from FSWebApp!!!");
                        // AddToHome's first output overwrites title, and that raw value is then
                        // mapped through GetContentsLayerGroupTitle, just like the preview title.
                        FSWebApp.AddToHome(Parent.InstanceID, out title, out string imgPath, out string tileImgPath, out string appTitle);
                        title = ResourceMultiScreen.GetContentsLayerGroupTitle(title);
                    }
                }

                FSLogger.Debug("[MVP] title: " + title);

                var json = new Newtonsoft.Json.Linq.JObject();

                json.Add("title", title);
                // The header JSON always carries group_gap 2 alongside the title.
                json.Add("group_gap", 2);

                UIJson = json.ToString();
            }

            public override void Update()
            {
                FSLogger.Debug("[MVP] Update");
                BuildUIJson();
            }
        };
    };
}
