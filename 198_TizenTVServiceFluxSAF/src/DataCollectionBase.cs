/*
 * Holds an ordered list of model objects and lets views follow changes to it through
 * INotifyCollectionChanged. InsertModel, RemoveModel and MoveModel edit the list and raise
 * CollectionChanged with matching Add, Remove or Move arguments. AddModel, ClearAll and OrderBy
 * change the list without raising that event. RaiseCollectionChanged invokes the handlers and logs
 * any exception instead of passing it on.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System;
using System.Linq;


namespace Tizen.TV.Service.Flux.SAF
{
    public class DataCollectionBase : ModelBase, INotifyCollectionChanged
    {
        string classType;

        NotifyCollectionChangedEventHandler collectionChanged;

        /// <summary>
        /// The explicit accessors keep handlers in the private delegate so that
        /// RaiseCollectionChanged can test and invoke it directly.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                collectionChanged += value;
            }
            remove
            {
                collectionChanged -= value;
            }
        }

        List<Object> dataList = new List<Object>();

        public DataCollectionBase()
        {
            classType = GetType().FullName;
            SAFLogger.Log("###################DatacollectionBase, collectionType = " + classType);
        }

        public List<Object> DataList
        {
            get
            {
                return dataList;
            }
            set
            {
                SetProperty(ref dataList, value);
            }
        }

        public Object GetModel(int index)
        {
            var item = (Object)null;

            // An index at or past the end returns null instead of throwing.
            if (index < dataList.Count)
            {
                item = dataList[index];
            }

            return item;
        }

        public void AddModel(Object item)
        {
            dataList.Add(item);
        }

        public int ModelSize
        {
            get
            {
                return dataList.Count;
            }
        }

        public void InsertModel(int index, Object item, bool sendEvent = true)
        {
            dataList.Insert(index, item);
            if (sendEvent)
            {
                SAFLogger.Log("RaiseCollectionChanged, Insert");
                var eventArg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
                RaiseCollectionChanged(eventArg);
            }
        }

        public void RemoveModel(int index, bool sendEvent = true, int needAni = 0)
        {
            if (index < 0 || index >= dataList.Count)
            {
                SAFLogger.Log("Index out of range.");
            }
            else
            {
                // The event is raised before RemoveAt, so handlers still find the item at its
                // index in DataList. With sendEvent set to false the item is removed without
                // notice.
                if (sendEvent)
                {
                    SAFLogger.Log("RaiseCollectionChanged, Remove.");
                    var item = dataList[index];
                    var eventArg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index);
                    RaiseCollectionChanged(eventArg);
                }

                dataList.RemoveAt(index);
            }
        }

        public void MoveModel(int oldIndex, int newIndex)
        {
            // Both indexes must be valid for the current size, or nothing moves and no event is
            // raised. For example, moving 0 to 2 in [a,b,c] gives [b,c,a].
            if ((oldIndex >= 0 &&oldIndex < ModelSize)
                && (newIndex >= 0 && newIndex < ModelSize))
            {
                var item = GetModel(oldIndex);
                dataList.RemoveAt(oldIndex);
                dataList.Insert(newIndex, item);

                var eventArg = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
                RaiseCollectionChanged(eventArg);
            }
        }

        /// <summary>
        /// Raises no Reset event, so listeners are not told that the list was emptied.
        /// </summary>
        public void ClearAll()
        {
            dataList.Clear();
        }

        public List<Object> GetDataList()
        {
            return dataList;
        }

        public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            SAFLogger.Log("RaiseCollectionChanged, NotifyCollectionChangedEventArgs");
            if (collectionChanged != null)
            {
                SAFLogger.Log("RaiseCollectionChanged, Invoke callback.");
                // A handler exception is caught and logged, so it does not reach the caller's
                // edit. After a throw, the remaining handlers in the chain are skipped.
                try
                {
                    SAFLogger.Log("Invoke callback. this: " + this + ",eventArgs:" + eventArgs.ToString());
                    SAFLogger.Log("collectionChanged: " + collectionChanged);
                    collectionChanged(this, eventArgs);
                }
                catch (Exception e)
                {
                    SAFLogger.Log("e = " + e.Message);
                }
            }
        }

        public void OrderBy()
        {
            // Sorts by ModelBase.Type with LINQ's stable OrderBy, which puts null keys first,
            // including those of items that aren't ModelBase. The field then points to a new list,
            // so lists taken earlier from GetDataList keep the old order.
            var sortedData = dataList.OrderBy(s => (s as ModelBase)?.Type).ToList();
            dataList = sortedData;
        }
    }

}
