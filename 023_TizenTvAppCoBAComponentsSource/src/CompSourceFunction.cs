using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// A function tile of the universal remote's function layer (CompSourceFuncLayer) under a
    /// source with a device the universal remote controls: its instance id names its Type, whose
    /// value is the device's key in the MBR key map. OK sends that key to the device of the
    /// source's MBR activity whose key map lists the tiles.
    /// </summary>
    public class CompSourceFunction : Component
    {
        public static readonly string CLASS_ID = "s/source.function";

        public enum Type
        {
            UHDBDPlayDisc = MbrKeyIndex.KEY_PLAYDISC,
            UHDBDDiscMenu = MbrKeyIndex.KEY_DISCMENU,
            UHDBDTitleMenu = MbrKeyIndex.KEY_TITLEMENU,
            UHDBDTools = MbrKeyIndex.KEY_BD_TOOLS,
            UHDBDSettings = MbrKeyIndex.KEY_BD_SETTINGS,
            UHDBDConnectedDevice = MbrKeyIndex.KEY_CONNECTED_DEVICES,
            UHDBDOpenCloseTray = MbrKeyIndex.KEY_OPENCLOSETRAY,
            UHDBDPower = MbrKeyIndex.KEY_POWER,
            DiskTray = MbrKeyIndex.KEY_OPENCLOSETRAY,
            Tools = MbrKeyIndex.KEY_BD_TOOLS,
            Source = MbrKeyIndex.Mbr_KEY_SOURCE,
            SoundMode = MbrKeyIndex.Mbr_KEY_SOUND_MODE,
            Record = MbrKeyIndex.KEY_RECORD,
        }

        public CompSourceFunction(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompSourceFunctionElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceFunction(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // The layer's parent is the source tile whose device the key goes to.
            var sourceInfo = (Parent?.Parent as CompSourceBase)?.SourceInfo;
            if (sourceInfo == null || !Enum.TryParse(InstanceID, out Type type))
            {
                FSLogger.ErrorC("[" + ID + "] no source or function");
                return;
            }

            try
            {
                Mbr.GetActivityInfo(out ActivityInfo activityInfo);
                for (int i = 0; i < activityInfo.activityNumber; i++)
                {
                    ActivityInfoUnit unit = activityInfo.activityInfoUnit[i];
                    if ((int)unit.activityIndex == (int)sourceInfo.MbrActivityIndex)
                    {
                        FSLogger.InfoC("[" + ID + "] key " + (int)type + " to " + unit.activityName);
                        // To the device whose key map gave the tiles: the MBR cache (197's MbrCache)
                        // takes the second device's map in these modes, else the first's.
                        bool second = unit.activityMode == MbrActivityMode.InvisibleForGameMonitor || unit.activityMode == MbrActivityMode.InvisibleForSecond || unit.activityMode == MbrActivityMode.VisibleForMiniPlayer;
                        Mbr.SendKeyIndexToActivity((MbrKeyIndex)type, second ? unit.secondDeviceType : unit.firstDeviceType, false, unit.activityIndex);
                        return;
                    }
                }
                FSLogger.ErrorC("[" + ID + "] no MBR activity " + sourceInfo.MbrActivityIndex);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    internal class CompSourceFunctionElement : Element
    {
        public CompSourceFunctionElement(Entity entity) : base(entity)
        {
        }

        public override void Update()
        {
            // Example: the instance "DiskTray" gives the key "FUNC_DiskTray".
            UIJson = ResourceSource.SourceLauncherPreview("FUNC_" + Parent?.InstanceID);
        }
    }
}
