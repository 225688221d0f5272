/*
 * Keeps an ordered list of component ids in the inherited applist and writes it out through the
 * inherited Save after each change that takes effect. Add refuses an id already in the list, but
 * Insert places an id at a given index without that check. Remove and Rename save only when they
 * find their target, and Move shifts one entry and returns the id it moved.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class LauncherLayerCache : LayerCache
    {
        public LauncherLayerCache(string cacheFileName)
        {
            filename = cacheFileName;
        }

        public void Add(string id)
        {
            FSLogger.DebugC("AddComponent : %s1", id);
            // The duplicate check comes before the list is touched, so a refused Add leaves both
            // the list and its saved copy unchanged.
            if (applist.Contains(id))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }
            applist.Add(id);
            Save();
        }

        public void Insert(int index, string id)
        {
            applist.Insert(index, id);
            Save();
        }

        public bool Remove(string id)
        {
            FSLogger.DebugC("RemoveComponent %s1", id);
            // Only the first equal entry is removed; with no match nothing is saved and false is
            // returned.
            bool response = applist.Remove(id);
            if (response)
            {
                Save();
            }
            return response;
        }

        public void Rename(string oldname, string newname)
        {
            // Only the first entry equal to oldname is replaced; later duplicates keep the old
            // name.
            int index = applist.FindIndex(n => n == oldname);
            if (index >= 0)
            {
                applist[index] = newname;
                Save();
            }
            else
            {
                FSLogger.DebugC("Can't find %s1", oldname);
            }
        }

        public string Move(int from, int to)
        {
            // A from at or past Count moves nothing and returns null. A negative from fails at the
            // indexer before removed is set, so the error is logged and null is returned.
            if (applist.Count == 0)
            {
                throw new Exception("No component");
            }
            string id = null;
            bool removed = false;
            try
            {
                if (from < applist.Count)
                {
                    id = applist[from];
                    FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, id);
                    // When Insert fails after RemoveAt, the exception is logged, the id is put back
                    // at its old index, and Save is not called.
                    applist.RemoveAt(from);
                    removed = true;
                    // Example: [a,b,c] with from 0 and to 2 becomes [b,c] after RemoveAt, then
                    // [b,c,a] here, and a is returned.
                    applist.Insert(to, id);
                    removed = false;
                    Save();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                if (removed)
                {
                    applist.Insert(from, id);
                    id = null;
                }
            }
            return id;
        }

        public void Clear()
        {
            applist.Clear();
            Save();
        }

        public void Print()
        {
            foreach (var i in applist)
            {
                FSLogger.DebugC("Print applist id:%s1", i);
            }
        }
    }
}
