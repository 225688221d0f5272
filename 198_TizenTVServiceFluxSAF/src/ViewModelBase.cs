using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Base view models provides a base implementation of observable object and implements your application's view-model layer.
    /// </summary>
    public abstract class ViewModelBase : ModelBase
    {
        /// <summary>
        /// Holds the view instance
        /// </summary>
        private readonly IBaseView view;

        /// <summary>
        /// Gets the collection of items
        /// </summary>
        /// <value>List of <see cref="DataCollectionBase"/>.</value>
        public IList<DataCollectionBase> DataCollectionList { get { return dataCollectionList; } }

        /// <summary>
        /// Holds the list of data collections
        /// </summary>
        private IList<DataCollectionBase> dataCollectionList = new List<DataCollectionBase>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase"/> class.
        /// </summary>
        /// <param name="view">View instance.</param>
        protected ViewModelBase(IBaseView view = null)
        {
            // The view may be null; View exposes it as object only.
            this.view = view;
        }
        /// <summary>
        /// Gets the view instance.
        /// </summary>
        /// <value>Instance of the current view.</value>
        public object View { get { return view; } }

        /// <summary>
        /// Adds the collection item to a collection.
        /// </summary>
        /// <param name="dataCollection"><see cref="DataCollectionBase"/> item to add.</param>
        public void AddCollection(DataCollectionBase dataCollection)
        {
            // Nothing is checked here, so null or duplicate entries are accepted into the list.
            SAFLogger.Log("dataCollection:" + dataCollection);

            /// Add the collection list.
            dataCollectionList.Add(dataCollection);
        }

        /// <summary>
        /// Removes the collection item from a list.
        /// </summary>
        /// <param name="collectionItem">Collection item to remove.</param>
        public void RemoveCollection(DataCollectionBase collectionItem)
        {
            dataCollectionList.Remove(collectionItem);
        }

        /// <summary>
        /// Removes the collection item at specified index.
        /// </summary>
        /// <param name="index">Index to remove from.</param>
        public void RemoveCollectionAt(int index)
        {
            // This throws ArgumentOutOfRangeException when index is not within the list.
            dataCollectionList.RemoveAt(index);
        }

        /// <summary>
        /// Clears all the collection items in the collection list.
        /// </summary>
        public void ClearAll()
        {
            dataCollectionList.Clear();
        }
    }
}
