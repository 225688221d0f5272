namespace SmartView
{
    /// <summary>A search for the SmartView services (TVs) on the network: what a search tells its listener.</summary>
    public class Search
    {
        public interface ISearchListener
        {
            /// <summary>A service was found.</summary>
            void OnFound(Service service);

            /// <summary>A service found before is gone.</summary>
            void OnLost(Service service);
        }
    }
}
