using System;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// One service (channel) of the channel list, as far as its columns were fetched; a column
    /// that was not fetched keeps its default.
    /// </summary>
    public class ServiceData : IDisposable
    {
        /// <summary>
        /// The tags are the column numbers of the channel list (CriteriaHelper.Column).
        /// </summary>
        public enum Tag
        {
            ChannelType = 1,
            ServiceId = 12,
            Major = 13,
            Minor = 14,
            OriginalNetworkId = 60,
            TransportStreamId = 61,
            ProgramNumber = 62,
            LockedMode = 34,
            ServiceName = 87,
            // Whether the service is hidden from the list, and its raw descriptors (a JSON text:
            // service_id, provider_id, srv_major of a TV Plus service); the contents browser (055)
            // reads them.
            IsHidden = 35,
            DescriptorsRaw = 89
        }

        [Tag(Tag.ChannelType)]
        private ChannelType channelType;
        [Tag(Tag.ServiceId)]
        private ulong serviceId;
        [Tag(Tag.Major)]
        private int major;
        [Tag(Tag.Minor)]
        private int minor;
        [Tag(Tag.ServiceName)]
        private string serviceName;
        [Tag(Tag.LockedMode)]
        private LockedMode lockedMode;
        [Tag(Tag.IsHidden)]
        private int isHidden;
        [Tag(Tag.DescriptorsRaw)]
        private string descriptorsRaw;

        public ServiceData()
        {
        }

        /// <summary>
        /// A copy of that; null gives an empty service.
        /// </summary>
        public ServiceData(ServiceData that)
        {
            if (that != null)
            {
                channelType = that.channelType;
                serviceId = that.serviceId;
                major = that.major;
                minor = that.minor;
                serviceName = that.serviceName;
                lockedMode = that.lockedMode;
            }
        }

        public ChannelType GetChannelType()
        {
            return channelType;
        }

        public ulong GetServiceId()
        {
            return serviceId;
        }

        public int GetMajor()
        {
            return major;
        }

        public int GetMinor()
        {
            return minor;
        }

        public string GetServiceName()
        {
            return serviceName;
        }

        /// <summary>Whether the channel is locked (by the user or by parental rating).</summary>
        public LockedMode GetLockedMode()
        {
            return lockedMode;
        }

        public void SetChannelType(ChannelType value)
        {
            channelType = value;
        }

        public void SetServiceId(ulong value)
        {
            serviceId = value;
        }

        public void SetMajor(int value)
        {
            major = value;
        }

        public void SetMinor(int value)
        {
            minor = value;
        }

        public void SetServiceName(string value)
        {
            serviceName = value;
        }

        /// <summary>
        /// The column of that tag (the field marked with it), boxed; null when this class keeps no
        /// such column.
        /// </summary>
        public object Get(ServiceDataTag tag)
        {
            // A tag that names its column in the third byte (the contents browser's) reads that column.
            int column = (int)tag >= 1 << CriteriaHelper.ConditionColumnShift ? ((int)tag >> CriteriaHelper.ConditionColumnShift) & 0xFF : (int)tag;
            foreach (var field in GetType().GetFields(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic))
            {
                var attribute = (TagAttribute)global::System.Attribute.GetCustomAttribute(field, typeof(TagAttribute));
                if (attribute != null && attribute.Tag == column)
                {
                    return field.GetValue(this);
                }
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
