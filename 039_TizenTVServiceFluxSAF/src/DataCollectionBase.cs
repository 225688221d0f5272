/*
 * Holds an ordered list of arbitrary objects and reports changes to it through
 * INotifyCollectionChanged. InsertModel, RemoveModel and MoveModel edit the list and raise
 * CollectionChanged. AddModel, ClearAll, OrderBy and direct edits through DataList or GetDataList
 * change it without an event, so bound listeners only see the first group. Every event goes
 * through RaiseCollectionChanged, which logs handler exceptions and swallows them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Base class for collection class. 
    /// The collection classes should inherit from this class.
    /// </summary>
    public class DataCollectionBase : ModelBase, global::System.Collections.Specialized.INotifyCollectionChanged
    {
        private string classType;

        /// <summary>
        /// OrderBy replaces this reference, so a list obtained earlier from DataList or GetDataList
        /// stops tracking the collection after that call.
        /// </summary>
        private List<object> dataList = new List<object>();

        public DataCollectionBase()
        {
            classType = this.GetType().FullName;
            SAFLogger.Log("###################DatacollectionBase, collectionType = " + classType);
        }

        // The interface INotifyCollectionChanged member .
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public List<object> DataList
        {
            get { return dataList; }
            set
            {
                SetProperty(ref dataList, value);
            }
        }

        // Get data model by index
        public object GetModel(int index)
        {
            object model = null;
            // A negative index passes this check, and the List indexer then throws. An index at or
            // past Count returns null.
            if(index < dataList.Count)
            {
                model = dataList[index];
            }
            return model;
        }

        public void AddModel(object item)
        {
            dataList.Add(item);
        }

        // Get data model count
        public int ModelSize
        {
            get
            {
                return dataList.Count;
            }
        }

        // Insert data model
        public void InsertModel(int index, object item, bool sendEvent = true)
        {
            // List.Insert accepts indices from 0 to Count inclusive and throws for anything else,
            // before any event is raised.
            dataList.Insert(index, item);
            if (sendEvent)
            {
                SAFLogger.Log("RaiseCollectionChanged, Insert");
                NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
                RaiseCollectionChanged(eventArgs);
            }
        }

        // Remove the data model.
        public void RemoveModel(int index, bool sendEvent = true, int needAni = 0)
        {
            if (index < 0 || index >= dataList.Count)
            {
                SAFLogger.Log("Index out of range.");
                return;
            }

            // The event is raised while the item is still in the list, so handlers see the old
            // contents with the removed item still at index.
            if (sendEvent)
            {
                SAFLogger.Log("RaiseCollectionChanged, Remove.");
                object moveModel = dataList[index];
                NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, moveModel, index);

                RaiseCollectionChanged(eventArgs);
            }

            dataList.RemoveAt(index);
        }

        // Move the element
        public void MoveModel(int oldIndex, int newIndex)
        {
            // Both indices are checked against the count before removal, and out-of-range input is
            // ignored without an event.
            if (oldIndex < 0 || oldIndex >= ModelSize || newIndex < 0 || newIndex >= ModelSize)
            {
                return;
            }

            // Example: with [A,B,C], MoveModel(0, 2) removes A to leave [B,C], then inserts at 2
            // to give [B,C,A]. newIndex refers to the list after the removal.
            object model = GetModel(oldIndex);
            dataList.RemoveAt(oldIndex);
            dataList.Insert(newIndex, model);

            NotifyCollectionChangedEventArgs eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, model, newIndex, oldIndex);
            RaiseCollectionChanged(eventArgs);
        }

        // Clear all Data
        public void ClearAll()
        {
            dataList.Clear();
        }

        // Get all data list
        public List<object> GetDataList()
        {
            return dataList;
        }

        public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            SAFLogger.Log("RaiseCollectionChanged, NotifyCollectionChangedEventArgs");
            if (CollectionChanged != null)
            {
                SAFLogger.Log("RaiseCollectionChanged, Invoke callback.");
                try
                {

                    SAFLogger.Log("Invoke callback. this: " + this + ",eventArgs:"+eventArgs.ToString());
                    SAFLogger.Log("collectionChanged: " + CollectionChanged);
                    // Subscribers run synchronously. An exception from one stops the remaining
                    // subscribers of the multicast delegate and is only logged.
                    CollectionChanged(this, eventArgs);

                }
                catch (Exception e)
                {
                    SAFLogger.Log("e = " + e.Message);
                }

            }
        }

        public void OrderBy()
        {
            // Sorts by ModelBase.Type, and items that aren't ModelBase get a null key. OrderBy is
            // stable, so items with equal keys keep their relative order. The result is assigned
            // straight to the field, bypassing SetProperty, and no collection event is raised.
            var tmp = dataList.OrderBy(s => (s as ModelBase)?.Type)?.ToList();
            dataList = tmp;

        }

    }
}
