/*
 * Implements the tile inside the setup-preview layer. It holds one private element that builds its
 * UI data from ResourceMultiScreen's setup-preview tile type. It declines focus through
 * WantToFocus and answers every content and accelerator query with one fixed title. On selection
 * the popup check can end handling early. Otherwise the tile either opens network settings or
 * relaunches the disclaimer, and in both of those branches it records a launch start with
 * ScenarioTracker.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using MSView.Controls.Common.Test;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{  
    internal class CompMultiScreenSetupPreviewTile : Component
    {
        public static readonly string CLASS_ID = "s/multiscreen.setuppreview.layer.tile";
        /// <summary>
        /// Fixed text returned by all five content and accelerator overrides below.
        /// </summary>
        private string title = "MultiView Setup Preview";

        public CompMultiScreenSetupPreviewTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            FSLogger.Debug("[MVP] ");
            base.Elements = new Element[]
            {
                new TileElement(this)
            };

            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMultiScreenSetupPreviewTile(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Error("[MVP] WantToFocus");
            // Reports priority 0 and returns false, so this tile never asks for focus on its own.
            priority = 0;
            return false;
        }

        public override void OnUnfocused(Element element)
        {

            FSLogger.Error("[MVP] OnUnfocused");
            base.OnUnfocused(element);
           
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.Info("[MVP] OnSelected CompMultiScreen Launcher");

            // When the popup check returns true the handler returns here, so neither launch path
            // nor ScenarioTracker runs.
            if (Ziggo.ShowPopup())
            {
                return;
            }

            // Network settings open only when the disclaimer's default-agree check is true and the
            // network is not connected. Any other combination relaunches the disclaimer instead.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && FSNetworkUtil.FlagNetworkConnected() == false)
            {
                Dictionary<string, string> boundle = new Dictionary<string, string>();
                // The launch bundle carries this package's name under the relocate key.
                boundle.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                AppLauncher.LaunchApp("org.tizen.NetworkSetting-Tizen", boundle);
            }
            else
            {
                Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.Relaunch);
            }

            ScenarioTracker.MVLaunchStartCall();
        }

        public override string ContentInfo()
        {
            return title;
        }

        public override string ContentType()
        {
            return title;
        }

        public override string AcceleratorSectionInfo()
        {
            return title;
        }

        public override string AcceleratorInfo()
        {
            return title;
        }

        public override string AcceleratorType()
        {
            return title;
        }
        private class TileElement : Element
        {
            public TileElement(Entity parent) : base(parent)
            {

            }

            public override void Update()
            {
                UIJson = UIData();
            }

            private string UIData()
            {
                ResourceMultiScreen UIResMain = new ResourceMultiScreen();
                return UIResMain.Data(ResourceMultiScreen.UIType.SETUP_PREVIEW_TILE, string.Empty);
            }

        }
    }
}
