namespace Tizen.Tv.App.CoBA.Text.CSFS
{
	/// <summary>
	/// The home's text resource class (the first commit holds no part for Tizen.Tv.App.CoBA.Text.CSFS,
	/// cf. 181's Tizen.Tv.App.CoBA.Text.PConScreen.Resources). Its texts are not in the project:
	/// the manager names the resources of that namespace; a lookup without them throws, which
	/// ResourceTts.Text logs and answers with null, as for any missing text.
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
					resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.CSFS.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}
	}
}
