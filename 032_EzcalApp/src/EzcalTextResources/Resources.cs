// The calibration app's text resources (in no part of the first commit): the strongly typed class
// that the app's views read, over the neutral Resources.resx beside it. The resx holds each id the
// app reads (here, and through TranslatableText) with the id as its value; no text is invented.
namespace EzcalTextResources.EzcalTextResources
{
    /// <summary>
    /// Static gateway to the calibration app's strings. Each property returns one id's text from
    /// the resource that ResourceManager names, in the culture set through Culture.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Built on the first read of ResourceManager and kept for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null unless Culture is set; a null culture makes GetString use the current UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so no code outside the assembly creates instances; every member is static.
        /// </summary>
        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation without a lock: a race can at most build a second manager over the
                // same resource, and the last one assigned is kept.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name joins the namespace and the class name, and it must equal the
                    // embedded resource's name in this assembly, or every lookup throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("EzcalTextResources.EzcalTextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Affects every later property read in the process, since the field is static.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property passes its own name verbatim as the resource key, so a property and its
        /// resx entry must be renamed together.
        /// </summary>
        public static string COM_SID_IC_CBOCT_ALIGN_RECTAGLE_DEVICE_START
        {
            get
            {
                // GetString returns null if the id is missing from this culture's resources and
                // from all their fallbacks.
                return ResourceManager.GetString("COM_SID_IC_CBOCT_ALIGN_RECTAGLE_DEVICE_START", resourceCulture);
            }
        }

        public static string COM_SID_IC_CBOCT_MORE_ACCURATE_RESULTS_NOT_MOVE_MOBILE
        {
            get
            {
                return ResourceManager.GetString("COM_SID_IC_CBOCT_MORE_ACCURATE_RESULTS_NOT_MOVE_MOBILE", resourceCulture);
            }
        }

        public static string COM_SID_IC_CBOCT_MORE_ACCURATE_RESULT_HOLD_MOBILE
        {
            get
            {
                return ResourceManager.GetString("COM_SID_IC_CBOCT_MORE_ACCURATE_RESULT_HOLD_MOBILE", resourceCulture);
            }
        }

        public static string COM_SID_IC_CBOCT_PLACE_REAR_CAMEAR_MOBILE_START
        {
            get
            {
                return ResourceManager.GetString("COM_SID_IC_CBOCT_PLACE_REAR_CAMEAR_MOBILE_START", resourceCulture);
            }
        }

        public static string COM_SID_IC_CBOCT_POINT_REAR_CAMERA_MOBILE_METER
        {
            get
            {
                return ResourceManager.GetString("COM_SID_IC_CBOCT_POINT_REAR_CAMERA_MOBILE_METER", resourceCulture);
            }
        }

        public static string COM_SID_SIGNAGE_SC_CCJUN_CAMEAR_DISPLAY_DEVICE_MSG
        {
            get
            {
                return ResourceManager.GetString("COM_SID_SIGNAGE_SC_CCJUN_CAMEAR_DISPLAY_DEVICE_MSG", resourceCulture);
            }
        }

        public static string COM_SID_SIGNAGE_SC_CCJUN_MORE_ACCURATE_RESULT_MOBILE_COMPLETE
        {
            get
            {
                return ResourceManager.GetString("COM_SID_SIGNAGE_SC_CCJUN_MORE_ACCURATE_RESULT_MOBILE_COMPLETE", resourceCulture);
            }
        }

        public static string COM_SID_SIGNAGE_SC_CCJUN_START_MOBILE_READY
        {
            get
            {
                return ResourceManager.GetString("COM_SID_SIGNAGE_SC_CCJUN_START_MOBILE_READY", resourceCulture);
            }
        }

        public static string COM_SID_SIGNAGE_SC_CCJUN_USE_REAR_CAMERA_ON_MOBILE_DEVICE
        {
            get
            {
                return ResourceManager.GetString("COM_SID_SIGNAGE_SC_CCJUN_USE_REAR_CAMERA_ON_MOBILE_DEVICE", resourceCulture);
            }
        }
    }
}
