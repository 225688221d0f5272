namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class Recycler
    {
        /// <summary>Lets go of every kept view (a page that made the lists goes; the Edenview page plug-in 036 calls it).</summary>
        public void ClearAll()
        {
            foreach (var views in pool.Values)
            {
                foreach (var view in views)
                {
                    view?.Unparent();
                    view?.Dispose();
                }
                views.Clear();
            }
            pool.Clear();
        }
    }
}
