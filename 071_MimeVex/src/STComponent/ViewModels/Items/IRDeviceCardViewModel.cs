/*
 * Exposes an infrared device record to the card UI as a common device view model. When a new
 * record is assigned, it raises change notifications only for the displayed fields whose values
 * differ. The icon comes from the record, while the badge overlays are a fixed pair shared by
 * every card.
 */
using System.Collections.Generic;
using MimeVex.Utility;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;
using ZenlaLix.AppCoreData;
using MimeVex.Settings.Utility;
using Tizen.TV.FLUX;

namespace MimeVex.STComponent.ViewModels.Items
{
    class IRDeviceCardViewModel : CommonDeviceViewModel
    {
        /// <summary>
        /// This list is shared by all instances: an IR badge in the bottom-right corner sized 4 by
        /// 4 units and a notification badge in the top-right corner sized 3 by 3 units. Both image
        /// paths are resolved once, when the class is first initialized.
        /// </summary>
        private static List<IconDecoration> decorations = new List<IconDecoration>()
        {
            new IconDecoration
            {
                Path = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg"),
                Aligns = Aligns.RIGHT | Aligns.BOTTOM,
                UnitSizeWidth = 4,
                UnitSizeHeight = 4
            },
            new IconDecoration
            {
                Path = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_noti.svg"),
                Aligns = Aligns.TOP | Aligns.RIGHT,
                UnitSizeWidth = 3,
                UnitSizeHeight = 3
            },
        };
        private IRDevice irData;
        /// <summary>
        /// Data and IRData return the same backing field, so the base class always sees the record
        /// that IRData last stored.
        /// </summary>
        public override ICommonDevice Data
        {
            get
            {
                return irData;
            }
        }
        public IRDevice IRData
        {
            get
            {
                return irData;
            }
            set
            {
                var oldData = irData;
                irData = value;

                // When there was no previous record, oldData?.DeviceId is null, so any non-null
                // value in the new record raises the notification.
                if (oldData?.DeviceId != irData.DeviceId)
                {
                    NotifyPropertyChanged(nameof(DeviceId));
                }
                if (oldData?.Name != irData.Name)
                {
                    NotifyPropertyChanged(nameof(Name));
                }
                if (oldData?.StateText != irData.StateText)
                {
                    NotifyPropertyChanged(nameof(StateText));
                }
                // An icon change also refreshes IconDecorations, even though the decorations list
                // itself never depends on the record.
                if (oldData?.IconInfo != irData.IconInfo)
                {
                    NotifyPropertyChanged(nameof(Icon));
                    NotifyPropertyChanged(nameof(IconDecorations));
                }
            }
        }

        public override DeviceIcon Icon
        {
            get
            {
                if (irData != null)
                {
                    return irData.IconInfo;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Without a record there is nowhere to store the icon, so the assignment is
                // dropped and no notification is raised.
                if (irData != null)
                {
                    irData.IconInfo = value;
                    NotifyPropertyChanged(nameof(Icon));
                }
            }
        }

        public override IEnumerable<IconDecoration> IconDecorations
        {
            get
            {
                return decorations;
            }
        }
    }
}
