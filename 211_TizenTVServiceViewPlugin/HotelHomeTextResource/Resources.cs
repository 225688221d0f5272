namespace HotelHomeText
{
    /// <summary>
    /// The hotel home's texts (HotelHomeTextResource.dll, beside the hotel home plug-in in the
    /// hotel app's shared/res): one neutral resource set whose values are the text ids, as the
    /// other text resource parts are built; the satellite assemblies of the languages are not here.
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
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("HotelHomeText.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
