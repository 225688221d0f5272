using System;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// This class is to supply Piper parameter.
    /// </summary>
    public class PiperParam
    {
        /// <summary>
        /// Get or set Piper category.
        /// </summary>
        public PiperCategory Category
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Piper action.
        /// </summary>
        public PiperAction Action
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Piper description.
        /// </summary>
        public string Description
        {
            // Free text with no defined format.
            get;
            set;
        }

        /// <summary>
        /// Get or set Piper metadata.
        /// </summary>
        public PiperMetadata Metadata
        {
            // Holds a PiperMetadata subclass; the base class is empty, so a consumer has to
            // downcast to read any fields.
            get;
            set;
        }
    }

    /// <summary>
    /// This is base class that receives piper metadata.
    /// Each actual piper metadata is used by inheriting this type.
    /// </summary>
    public class PiperMetadata
    {
    }

    /// <summary>
    /// This class is to supply piper launch metadata.
    /// </summary>
    public class LaunchMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set SourceApp.
        /// </summary>
        public string SourceApp
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Os.
        /// </summary>
        public string Os
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set DeviceType.
        /// </summary>
        public string DeviceType
        {
            get;
            set;
        }

        /// <summary>
        /// Show LaunchMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"SourceApp:{SourceApp}, Os:{Os}, DeviceType:{DeviceType}";
    }

    /// <summary>
    /// This class is to supply piper device control  metadata.
    /// </summary>
    public class DeviceControlMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set ControlPath.
        /// </summary>
        public string ControlPath
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set DeviceId.
        /// </summary>
        public string DeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set DeviceType.
        /// </summary>
        public string DeviceType
        {
            get;
            set;
        }

        /// <summary>
        /// Show DeviceControlMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"ControlPath:{ControlPath}, DeviceId:{DeviceId}, DeviceType:{DeviceType}";
    }

    /// <summary>
    /// This class is to supply piper recommendation metadata.
    /// </summary>
    public class RecommendationMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set CardName.
        /// </summary>
        public string CardName
        {
            // The only field carried by recommendation metadata.
            get;
            set;
        }

        /// <summary>
        /// Show RecommendationMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"CardName:{CardName}";
    }

    /// <summary>
    /// This class is to supply piper preset metadata.
    /// </summary>
    public class PresetMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set preset.
        /// </summary>
        public string Preset
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set SceneId.
        /// </summary>
        public string SceneId
        {
            get;
            set;
        }

        /// <summary>
        /// Show PresetMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"Preset:{Preset}, SceneId:{SceneId}";
    }

    /// <summary>
    /// This class is to supply piper onboarding done metadata.
    /// </summary>
    public class OnboardingDoneMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set OS.
        /// </summary>
        public string Os
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Type.
        /// </summary>
        public string Type
        {
            // Free-form string rather than an enum, so values are not checked here.
            get;
            set;
        }

        /// <summary>
        /// Get or set MnId.
        /// </summary>
        public string MnId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set SetupId.
        /// </summary>
        public string SetupId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Protocol.
        /// </summary>
        public string Protocol
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Result.
        /// </summary>
        public string Result
        {
            // The outcome is a string here, unlike the bool results in Result.cs.
            get;
            set;
        }

        /// <summary>
        /// Get or set DeviceId.
        /// </summary>
        public string DeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// Show OnboardingDoneMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"Os:{Os}, Type:{Type}, MnId:{MnId}, SetupId:{SetupId}, Name:{Name}, Protocol:{Protocol}, Result:{Result}, DeviceId:{DeviceId}";
    }

    /// <summary>
    /// This class is to supply piper device view metadata.
    /// </summary>
    public class DeviceViewMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set InTimeStamp.
        /// </summary>
        public string InTimeStamp
        {
            // Timestamps are kept as strings, with no parsing or format enforced here.
            get;
            set;
        }

        /// <summary>
        /// Get or set OutTimeStamp.
        /// </summary>
        public string OutTimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set View.
        /// </summary>
        public string View
        {
            get;
            set;
        }

        /// <summary>
        /// Show DeviceViewMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"InTimeStamp:{InTimeStamp}, OutTimeStamp:{OutTimeStamp}, View:{View}";
    }

    /// <summary>
    /// This class is to supply piper notification metadata.
    /// </summary>
    public class NotificationMetadata : PiperMetadata
    {
        /// <summary>
        /// Get or set TimeStamp.
        /// </summary>
        public string TimeStamp
        {
            // Stored as a string in whatever format the caller supplies.
            get;
            set;
        }

        /// <summary>
        /// Get or set Type.
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set DeviceId.
        /// </summary>
        public string DeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set Id.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Show NotificationMetadtat information for debug
        /// </summary>
        public override string ToString()
            => $"TimeStamp:{TimeStamp}, Type:{Type}, DeviceId:{DeviceId}, Id:{Id}";
    }
}
