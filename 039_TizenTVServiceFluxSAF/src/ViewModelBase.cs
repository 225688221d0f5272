/*
 * Keeps an optional view given at construction and a list of data collections that callers add to,
 * remove from by reference or index, or clear.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.Service.Flux.SAF
{
	public abstract class ViewModelBase : ModelBase
	{
		readonly IBaseView view;

		public IList<DataCollectionBase> DataCollectionList => dataCollectionList;

		IList<DataCollectionBase> dataCollectionList = new List<DataCollectionBase>();

		protected ViewModelBase(IBaseView view = null)
		{
			this.view = view;
		}

		/// <summary>
		/// Exposed as object, so callers lose the IBaseView type.
		/// </summary>
		public object View => view;

		public void AddCollection(DataCollectionBase dataCollection)
		{
			SAFLogger.Log("dataCollection:" + dataCollection);
			dataCollectionList.Add(dataCollection);
		}

		public void RemoveCollection(DataCollectionBase collectionItem)
		{
			// Removes only the first matching entry, and duplicates can be added.
			dataCollectionList.Remove(collectionItem);
		}

		public void RemoveCollectionAt(int index)
		{
			// Throws when index is outside the list's current range.
			dataCollectionList.RemoveAt(index);
		}
		public void ClearAll()
		{
			dataCollectionList.Clear();
		}
	}
}
