/*
 * Settings layer container. Its element is a "Layer" section with an empty title and item
 * separators. SettingLayerList decides which setting components appear from the lifestyle type,
 * device capabilities and whether photo reset is enabled.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    class SettingLayer : Component
    {
        public static readonly string CLASS_ID = "d/art.category.setting.layer";

        public SettingLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new SettingLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new SettingLayerList());
        }

        ~SettingLayer()
        {
            //Do nothing.
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("Alloc");
            return new SettingLayer(parent, instanceId);
        }
    }

    class SettingLayerElement : Element
    {
        public SettingLayerElement(Entity parent) : base(parent)
        {
            //Default does nothing
        }
        public override void Update()
        {
            // The section defaults from ResourceSection are overridden with the layer type, an
            // empty title and separators.
            UIJsonSection data = ResourceSection.Data(false, null);
            data.type = "Layer";
            data.title = "";
            data.item_separator = true;

            UIJson = data.ToString();
        }
    }

    class SettingLayerList : ComponentCache
    {
        /// <summary>
        /// Items are added in a fixed order. A Standalone TV with ambient light warp and photo
        /// reset enabled gets SleepOption, ArtEffect, deleteproject, Reset and WhatIs. A
        /// non-Standalone TV with auto brightness and photo reset but no warp gets AutoBright,
        /// OffTimer, ResetPhotos and WhatIs.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> itemList = new List<string>();
            // Auto brightness is only offered outside Standalone.
            if (ProductUtil.GetInstance().TVLifestyleType != LifeStyleTypes.Standalone && ProductUtil.GetInstance().IsAutoBrightnessSupport)
            {
                itemList.Add(SettingAutoBright.CLASS_ID);
            }
            if (ProductUtil.GetInstance().TVLifestyleType == LifeStyleTypes.Standalone)
            {
                itemList.Add(SettingSleepOption.CLASS_ID);
                itemList.Add(SettingArtEffect.CLASS_ID);
            }
            else
            {
                itemList.Add(SettingOffTimer.CLASS_ID);
            }

            if (ProductUtil.GetInstance().IsAmbientLightWarp)
            {
                itemList.Add("d/art.category.setting.layer.deleteproject");
            }

            // Warp support picks SettingReset over SettingResetPhotos; at most one of the two is
            // added, and neither when photo reset is disabled.
            if (LifestyleHomeDataManager.GetInstance().IsResetPhotoEnable() && ProductUtil.GetInstance().IsAmbientLightWarp)
            {
                itemList.Add(SettingReset.CLASS_ID);
            }
            else if (LifestyleHomeDataManager.GetInstance().IsResetPhotoEnable())
            {
                itemList.Add(SettingResetPhotos.CLASS_ID);
            }
            // WhatIs is added last on every path.
            itemList.Add(SettingWhatIs.CLASS_ID);
            items = itemList.ToArray();
            return true;
        }
    }
}
