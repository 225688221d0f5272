using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Common;
using TextResources = Tizen.Tv.App.CoBA.Components.MVContents.Text.TextResources;
using Tizen.Tv.App.CoBA.Components.Controls;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Components.MVContents
{
    /// <summary>
    /// MVContents class.
    /// Specify the component's class
    /// </summary>
    internal class CompMVContents : Component, IConfigStrListener
    {
        /// <summary>
        /// Component ID should be unique in the system.
        /// </summary>
        public static readonly string CLASS_ID = "s/mvcontents";
    
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private bool isLoad = false;
        
        /// <summary>
        /// Constructor
        /// You can have some initialization process.
        /// </summary>
        /// <param name="parent">A component who create this component.</param>
        /// <param name="instanceId">a string which specify the component itself, if it is not identified, use super's instanceId.</param>
        public CompMVContents(Component parent, string instanceId) : base (parent, CLASS_ID, instanceId)
        {
            FSLogger.CheckTime($"Init CompMVContents");
            m_control = new ComponentControl(this, new CompMVContentsList(this));
    
            // Elements : It has only one element UIJson
            Elements = new Element[] { new CompMVContentsElement(this) };
            CurrentElement = Elements[0];
        }
        
        /// <summary>
        /// Run function will be called after all initial configuration files load.
        /// If there are any components depends on one specific component, it can be initiated after its parent load it.
        /// That why the function named run.
        /// </summary>
        /// <param name="syncCount">To decide boot-up sequence, it is used, conventional component number is 0.</param>
        public override void Run(int syncCount = 0)
        {
            // Base setup runs first, and only then are listeners registered for the two feature
            // keys. Changes to these keys rebuild the children through OnChange.
            base.Run(syncCount);
            var configAdapter = FSConfigAdapter.GetInstance();
            configAdapter.RegisterConfigStrChanged(FSConfigAdapter.StrKey.FMS_MULTIVIEW_APPS_SUPPORT, this);
            configAdapter.RegisterConfigStrChanged(FSConfigAdapter.StrKey.FMS_FEATURE_FREESAT, this);
        }

        /// <summary>
        /// Called when shutting down the UI framework, it should be exit all resource to remove memory leak
        /// </summary>
        public override void OnExit()
        {
            // Unregisters the same two keys registered in Run, so the adapter no longer calls back
            // into this component. This happens before the base teardown.
            var configAdapter = FSConfigAdapter.GetInstance();
            configAdapter.UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FMS_MULTIVIEW_APPS_SUPPORT, this);
            configAdapter.UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FMS_FEATURE_FREESAT, this);
            base.OnExit();
        }
        
        /// <summary>
        /// Alloc method should be generated component's instance
        /// </summary>
        /// <param name="parent">A component who create this component.</param>
        /// <param name="instanceId">a string which specify the component itself, if it is not identified, use super's instanceId.</param>
        /// <returns></returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.CheckTime("Alloc");
            return new CompMVContents(parent, instanceId);
        }

        /// <summary>
        /// Both watched keys rebuild the child list. Any other key is ignored.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Info($"OnChange key: {key.ToString()}, value : {changedValue}");
            switch (key)
            {
                case FSConfigAdapter.StrKey.FMS_MULTIVIEW_APPS_SUPPORT:
                case FSConfigAdapter.StrKey.FMS_FEATURE_FREESAT:
                    ReloadChild();
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// This component could have one or more elements.
    /// Element has identified UIJson.
    /// This element is for update self UIJson.
    /// </summary>
    internal class CompMVContentsElement : Element
    {
        public CompMVContentsElement(Entity parent, string json = null) : base (parent, json)
        {
            FSLogger.Info($"Construct CompMVContentsElement");
            Update();
        }

        public override void Update()
        {
            // Setting the culture first makes the texts below resolve in the current UI language
            // each time Update runs.
            TextResources.Resources.Culture = CultureInfo.CurrentCulture;
            
            JObject jStateData = new JObject();
            jStateData.Add("title", TextResources.Resources.COM_TEXT_SELECT_CONTENT_P);

            JObject jExtData = new JObject();
            // The format string receives the localized multi-view name as its first argument.
            jExtData.Add("tooltip_msg", string.Format(TextResources.Resources.TV_SID_MULTIVIEW_MIX_CONTENT_ABOVE_SHOWB_CONTETN, TextResources.Resources.TV_SID_MULTI_VIEW_NAME));
            
            jStateData.Add("extension", jExtData);

            // Set UIJson, it will be sent to UI
            this.UIJson = jStateData.ToString();
        }
    }
}
