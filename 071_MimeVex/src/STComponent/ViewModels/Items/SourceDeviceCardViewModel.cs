/*
 * Device card view model for a SourceDevice, which also serves as the base class's Data. Assigning
 * SourceData replaces the stored device. It raises a notice for each of the device id, name, state
 * text and icon that differs from the old value; on the first assignment the old values read as
 * null, so any non-null new value is announced.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;

namespace MimeVex.STComponent.ViewModels.Items
{
    class SourceDeviceCardViewModel : CommonDeviceViewModel
    {
        private SourceDevice sourceData = null;
        public override ICommonDevice Data => sourceData;

        public SourceDevice SourceData
        {
            get
            {
                return sourceData;
            }

            set
            {
                SourceDevice origin = sourceData;
                sourceData = value;

                if (origin?.DeviceId != sourceData.DeviceId)
                {
                    NotifyPropertyChanged(nameof(DeviceId));
                }

                if (origin?.Name != sourceData.Name)
                {
                    NotifyPropertyChanged(nameof(Name));
                }

                if (origin?.StateText != sourceData.StateText)
                {
                    NotifyPropertyChanged(nameof(StateText));
                }

                // icon changed
                if (origin?.IconInfo != sourceData.IconInfo)
                {
                    NotifyPropertyChanged(nameof(Icon));
                }
            }
        }
        public override DeviceIcon Icon
        {
            get => sourceData?.IconInfo;
            set
            {
                // Without a source device the assignment is dropped and no notice is raised.
                if (sourceData != null)
                {
                    sourceData.IconInfo = value;
                    NotifyPropertyChanged(nameof(Icon));
                }
            }
        }

    }
}
