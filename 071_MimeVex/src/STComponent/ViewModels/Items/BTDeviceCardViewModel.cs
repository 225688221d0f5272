/*
 * Wraps a BTDevice for a device card: the BTData setter swaps the backing object and raises
 * PropertyChanged only for the displayed values that differ from the previous object, so bindings
 * refresh selectively.
 */
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;

namespace MimeVex.STComponent.ViewModels.Items
{
    internal class BTDeviceCardViewModel : CommonDeviceViewModel
    {
        private BTDevice btData;
        public override ICommonDevice Data => btData;
        public BTDevice BTData
        {
            get => btData;
            set
            {
                var oldValue = btData;
                btData = value;

                // On the first assignment the old value is null, so each property whose new value
                // is not null is notified; the new value itself must not be null, since its fields
                // are read directly.
                if (oldValue?.DeviceId != btData.DeviceId)
                {
                    NotifyPropertyChanged(nameof(DeviceId));
                }

                if (oldValue?.Name != btData.Name)
                {
                    NotifyPropertyChanged(nameof(Name));
                }

                if (oldValue?.StateText != btData.StateText)
                {
                    NotifyPropertyChanged(nameof(StateText));
                }

                if (oldValue?.IconInfo != btData.IconInfo)
                {
                    NotifyPropertyChanged(nameof(Icon));
                }
            }
        }

        public override DeviceIcon Icon => btData.IconInfo;
    }
}
