namespace VirtualRemoteTextResources
{
    /// <summary>
    /// The virtual remote's texts (VirtualRemoteTextResources.dll on the TV, built into VRView
    /// here): each text id's string from Resources.resx, in the culture set.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("VirtualRemoteTextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }
    }
}
