/*
 * Builds the live TV row component, which has one element that renders the row title and list
 * layout. Its control is backed by an OnNow cache, and the cache's update callback reloads the
 * children and refreshes the whole row.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompLiveTVRow : Component
    {
        public const string CLASS_ID = "s/livetv.row";

        public CompLiveTVRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // OnCacheUpdated is handed to the OnNow cache as its callback, so every cache change
            // runs ReloadChild and then UpdateAll on this row.
            m_control = new ComponentControl(this, new CompCacheLiveTVRow(new OnNow(OnCacheUpdated)));

            Elements = new Element[]
            {
                new LiveTVRowElement(this),
            };
            CurrentElement = Elements[0];
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnShow()
        {
            FSLogger.Debug(ID + " OnShow");
            base.OnShow();

            Singleton<ContentKPIManager>.GetInstance().SetGroup(ID);
        }

        public void OnCacheUpdated(object obj)
        {
            // The CheckTime is disposed when the method ends, so the timing it logs covers both
            // the reload and the full update.
            using var checkTimer = new CheckTime(ID + " OnCacheUpdated");
            ReloadChild();
            UpdateAll();
        }

        public override bool WantToFocus(ref int priority)
        {
            // Sets the focus priority to 10 and always accepts focus.
            priority = 10;
            return true;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveTVRow(parent, instanceId);
        }
    }

    public class LiveTVRowElement : Element
    {
        public LiveTVRowElement(Entity parent) : base(parent)
        {
        }
        public override void Update()
        {
            // The title text comes from the preview layer text resources, and the nested extension
            // object asks the UI to draw the row as a list with the onnow01 style.
            var json = JObject.FromObject(new
            {
                title = ResourcePreviewLayer.Text(ResourcePreviewLayer.TextType.OnNowTitle),
                extension = JObject.FromObject(new{
                    layer_type = "list",
                    layer_style = "onnow01"
                })

            });

            UIJson = json.ToString();
        }
    }
}
