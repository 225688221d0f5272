/*
 * Defines the my-page tile component and its element. For a subscription tile, Run registers a
 * membership-status command and a vconf watch on the current home category. Either trigger then
 * queues UpdateAll through FSEventManager, and OnExit removes both registrations. The element
 * builds its UI JSON from the tile's icon, title and category, and adds free-trial days only for
 * the subscription category.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class CompLifestyleMyPage : CompLifestyleBase, IHandleService
    {
        /// <summary>
        /// Non-null only after Run registered the command. OnExit uses it as the flag for undoing
        /// both the command and the vconf watch.
        /// </summary>
        private object memStatusCommand = null;
        public static readonly string CLASS_ID = "d/art.category.frame.mypage.item";

        public CompLifestyleMyPage(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLifestyleMyPageElement(this, null) };
            CurrentElement = Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // A tile whose data is not a HomeUITile gives a null category here and registers
            // nothing.
            var cat = (NodeData.Data as HomeUITile)?.frame_tile_info?.tile_category_type;
            if (cat == "C_STORE_SUBSCRIBE")
            {
                memStatusCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand("LifestyleMemStatusUpdateCommand", "Lifestyle Membership status Update", this);
                Vconf.NotifyKeyChanged(CommonVconfKeys.HOME_CURRENT_CATEGORY, HomeCurrentPageChangedCallback, IntPtr.Zero);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (memStatusCommand != null)
            {
                var manager = Singleton<ServiceManager>.GetInstance();
                manager.UnregisterCommand(memStatusCommand);
                Vconf.IgnoreKeyChanged(CommonVconfKeys.HOME_CURRENT_CATEGORY, HomeCurrentPageChangedCallback);
            }
        }

        new public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLifestyleMyPage(parent, instanceId);
        }

        /// <summary>
        /// Only the command name registered in Run triggers a refresh. Other commands and the
        /// values and callback arguments are ignored.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            if ("LifestyleMemStatusUpdateCommand" == command)
            {
                // UpdateAll is handed to FSEventManager rather than called directly on the
                // caller's thread.
                FSEventManager.Send((unused) =>
                {
                    UpdateAll();
                });
            }
        }

        /// <summary>
        /// Called through vconf with a native key node pointer. The node is marshalled to a
        /// VconfKeyNode and its string value is compared against the lifestyle category ID.
        /// </summary>
        private void HomeCurrentPageChangedCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                var pNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                if (Vconf.KeynodeGetStr(ref pNode) == "d/art.category")
                {
                    FSEventManager.Send((unused) =>
                    {
                        UpdateAll();
                    });
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }
    }

    class CompLifestyleMyPageElement : CompLifestyleBaseElement
    {
        public CompLifestyleMyPageElement(Entity parent, string childId) : base(parent, childId)
        {

        }
        public override void Update()
        {
            FSLogger.DebugC("CompLifestyleMyPageElement   InstanceID : %s1", Parent.InstanceID);
            // When the data check fails, the method returns early and any earlier UIJson stays
            // unchanged.
            if (!DoubleCheckElementData())
            {
                FSLogger.ErrorC("CompLifestyleMyPageElement   InstanceID : %s1 NOT EXIST", Parent.InstanceID);
                return;
            }

            // Stays empty for every category except subscription, so only that tile shows trial
            // days.
            string freedays = "";
            var cat = (dataBase.NodeData.Data as HomeUITile)?.frame_tile_info?.tile_category_type;
            if (cat == "C_STORE_SUBSCRIBE")
            {
                freedays = Singleton<LifestyleHomeArtExternalDataManager>.GetInstance().GetMembershipFreeTrailDays();
            }

            base.UIJson = ResourceMyPage.Data(focused_icon, title, freedays, cat).ToString();
        }
    }
}
