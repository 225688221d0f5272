using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Singleton pattern to get the preview data singlton object
    /// </summary>
    /// <since>4</since>
    public sealed class PreviewManager
    {
        private static PreviewManagerDBST singleton = null;

        private static int referenceCount = 0;
        private static readonly object autolock = new object();

        private static List<string> mediaChildList = new List<string> ();

        /// <summary>
        /// Subscribes to additional information using reference count.
        /// If reference count is equal to 0, initializes a singleton instance.
        /// </summary>
        /// <remarks>
        /// Singleton pattern to get the preview data singlton object
        /// </remarks>
        /// <since>4</since>
        public PreviewManager()
        {
            // The count and the store are changed together under one lock, so a constructor and a
            // finalizer running at once cannot both see the same count.
            lock (autolock)
            {
                referenceCount++;
                // Only the first reference creates and initializes the store. Later constructors
                // just share the existing one.
                if (referenceCount == 1)
                {
                    singleton = new PreviewManagerDBST();
                    singleton.Create();
                    // The lock is re-entrant, so this nested constructor call can run inside it.
                    // On the first construction, GetInstance creates the cached instance, which
                    // raises the count again. That cached instance then holds one reference for as
                    // long as the static field keeps it.
                    GetInstance();
                }

                FSLogger.DebugC("PreviewManager Constructor Ref:%d", referenceCount);
            }
        }

        /// <summary>
        /// Unsubscribes from additional information using reference count and a singleton instance.
        /// </summary>
        /// <remarks>
        /// Singleton pattern to get the preview data singlton object
        /// </remarks>
        /// <since>4</since>
        ~PreviewManager()
        {
            // The finalizer runs when the garbage collector reclaims an instance, not when a
            // caller stops using it. So the store is released only after every counted instance
            // has been collected.
            lock (autolock)
            {
                referenceCount--;
                FSLogger.DebugC("PreviewManager Destructor Ref:%d", referenceCount);

                // The last reference destroys the store and clears the field. Instance methods
                // called after this point have no store to forward to.
                if (referenceCount == 0)
                {
                    singleton.Destroy();
                    singleton = null;
                }
            }
        }

        /// <summary>
        /// Gets the current instance if the instance of PreviewManager has been created.<br/>
        /// If not, it creates the instance and get it.
        /// </summary>
        /// <remarks>
        /// Singleton pattern to get the preview data singlton object
        /// </remarks>
        /// <since>4</since>
        public static PreviewManager GetInstance()
        {
            // There is no lock here. When called from the constructor it already runs under the
            // lock; other callers do not.
            if (instance == null)
            {
                instance = new PreviewManager();
            }

            return instance;
        }

        /// <summary>
        /// Clears the preview manager db singleton, if it exists
        /// </summary>
        /// <since>4</since>
        public static void Clear()
        {
            FSLogger.DebugC("Clear");
            // Clear, EnableSync and DisableSync are static and can run before any instance exists.
            // When there is no store they do nothing beyond the flag change.
            if (singleton != null)
            {
                singleton.Clear();
            }
        }

        /// <summary>
        /// Enables the preview sync
        /// </summary>
        /// <remarks>
        /// When start listening, reflect the modified meta-data of the content into the CoBA DB
        /// </remarks>
        /// <since>4</since>
        public static void EnableSync()
        {
            FSLogger.DebugC("EnableSync");

            // The flag is set before listening starts, so change events that arrive at once are
            // already allowed to reach the database. If no store exists yet, the flag is still
            // recorded.
            PreviewManagerDBST.ContentDBSync = true;
            if (singleton != null)
            {
                singleton.StartListen(); //StartListen 호출 처리
            }
        }

        /// <summary>
        /// Disables the preview sync
        /// </summary>
        /// <remarks>
        /// When stop listening, do not reflect the meta-data change of the content into the CoBa DB
        /// </remarks>
        /// <since>4</since>
        public static void DisableSync()
        {
            FSLogger.DebugC("DisableSync");
            // Listening stops before the flag is cleared, so no event is handled while the flag is
            // already false.
            if (singleton != null)
            {
                singleton.StopListen();
            }

            PreviewManagerDBST.ContentDBSync = false;
        }

        /// <summary>
        /// Sets the values of an element in the Preview Manager Db
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="values">The values</param>
        /// <param name="save">If true, save</param>
        /// <since>4</since>
        public void Set(string id, string values, bool save)
        {
            FSLogger.DebugC("id:%s, values:%s", id, values);
            // Every instance method forwards to the shared store without a null check. Callers
            // must hold a live instance so that the store exists.
            singleton.Set(id, values, save);
        }

        /// <summary>
        /// Sets value to the Preview Manager Db by Id.
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        /// <param name="save">If true, save</param>
        /// <since>5</since>
        public void Set(string id, string key, string value, bool save = false)
        {
            FSLogger.DebugC("id:%s, key:%s, value:%s", id, key, value);
            singleton.Set(id, key, value, save);
        }

        /// <summary>
        /// Sets the child
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="childs">The childs</param>
        /// <param name="save">If true, save</param>
        /// <returns>The childs boolean</returns>
        /// <since>4</since>
        public bool SetChilds(string id, List<string> childs, bool save)
        {
            FSLogger.DebugC("SetChlids:%s", id);
            return singleton.SetChilds(id, childs, save);
        }

        /// <summary>
        /// Gets a value of an element from the Preview Manager Db
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        /// <returns>The result of the lookup</returns>
        /// <since>5</since>
        public bool Get(string id, string key, ref string value)
        {
            return singleton.Get(id, key, ref value);
        }

        /// <summary>
        /// Gets the data of the element
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The element data</returns>
        /// <since>4</since>
        public string Data(string id)
        {
            FSLogger.DebugC("Data:%s", id);
            return singleton.Data(id);
        }

        /// <summary>
        /// Gets the data of the element
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The loaded data</returns>
        /// <since>5</since>
        public string DataWithPreloading(string id)
        {
            FSLogger.DebugC("DataWithPreloading:%s", id);
            // This forwards to the same call as Data, so both return the same result for a given
            // id.
            return singleton.Data(id);
        }

        /// <summary>
        /// To retrieve the childs data
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The childs data</returns>
        /// <since>4</since>
        public string[] Childs(string id)
        {
            FSLogger.DebugC("Childs:%s", id);
            return singleton.Childs(id);
        }

        /// <summary>
        /// Forces saving of the preview manager db
        /// </summary>
        /// <since>4</since>
        public void Save()
        {
            FSLogger.DebugC("Save");
            singleton.SaveForce();
        }

        /// <summary>
        /// Removes the element.
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="save">If true, save</param>
        /// <since>4</since>
        public void Remove(string id, bool save)
        {
            singleton.Remove(id, save);
        }

        /// <summary>
        /// Updates the element with the given id.
        /// </summary>
        /// <param name="id">The id</param>
        /// <since>4</since>
        public void Update(string id)
        {
            FSLogger.DebugC("API Update%s", id);
            singleton.Update(id);
        }

        /// <summary>
        /// To subsribe for a callback from content manager by passing the object of the interface which stores functions for the callbacks
        /// </summary>
        /// <param name="handler">Callback handler</param>
        /// <param name="monitor">callback monitor</param>
        /// <since>4</since>
        public void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            singleton.RegisterContentStatusListener(handler, monitor);
        }

        /// <summary>
        /// To unsubscribe from the callback of content manager
        /// </summary>
        /// <param name="handler">Callback handler</param>
        /// <param name="monitor">callback monitor</param>
        /// <since>4</since>
        public void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            singleton.UnregisterContentStatusListener(handler, monitor);
        }

        /// <summary>
        /// Notifies about the element with the given id
        /// </summary>
        /// <param name="id">The id</param>
        /// <since>4</since>
        public void Notify(string id)
        {
            singleton.Notify(id);
        }

        /// <summary>
        /// Prints the tree
        /// </summary>
        /// <since>4</since>
        public void PrintTree()
        {
            singleton.PrintTree();
        }

        /// <summary>
        /// Gets the keys
        /// </summary>
        /// <since>4</since>
        public List<string> Keys()
        {
            return singleton.Keys();
        }

        /// <summary>
        /// Finishes the singleton instance.
        /// </summary>
        /// <since>4</since>
        public void Finish()
        {
            singleton.Finish();
        }

        /// <summary>
        /// Clears the memory.
        /// </summary>
        /// <since>4</since>
        public void ClearMemory()
        {
            singleton.ClearMemory();
        }
        /// <summary>
        /// Removes from memory.
        /// </summary>
        /// <param name="id">The id</param>
        /// <since>4</since>
        public void RemoveFromMemroy(string id)
        {
            singleton.RemoveFromMemory(id);
        }
        /// <summary>
        /// Adds the id to or removes it from the media list
        /// </summary>
        /// <param name="id">The id</param>
        /// <param name="add">If true, add</param>
        /// <since>4</since>
        internal static void UpdateMediaList(string id, bool add)
        {
            FSLogger.DebugC("%s, %s", id, add ? "T" : "F");
            // The list is static and shared by all callers. Every read and write locks on the list
            // itself.
            lock (mediaChildList)
            {
                if (add)
                {
                    // Adding does not check for duplicates, so the same id can appear more than
                    // once.
                    mediaChildList.Add(id);
                }
                else
                {
                    // Remove takes out only the first matching entry and does nothing if the id is
                    // absent. An id added twice stays listed until it has been removed twice.
                    mediaChildList.Remove(id);
                }
            }
        }

        /// <summary>
        /// Checks the media
        /// </summary>
        /// <param name="storeId">The store id</param>
        /// <returns>The media boolean</returns>
        /// <since>4</since>
        internal static bool CheckInMedia(string storeId)
        {
            // The store id is turned into a component id under the "d/webapp.row" parent before
            // the lookup. Entries passed to UpdateMediaList must use that same form to be found.
            string id = Component.ComponentID("d/webapp.row", storeId);
            FSLogger.DebugC(id);

            lock (mediaChildList)
            {
                // The result reflects only what UpdateMediaList has recorded, not the database
                // content.
                if (mediaChildList.Contains(id))
                {
                    FSLogger.DebugC("%s is in media", storeId);
                    return true;
                }
                else
                {
                    FSLogger.DebugC("%s is not in media", storeId);
                    return false;
                }
            }
        }

        /// <summary>
        /// Indicates whether the use cache enabled
        /// </summary>
        /// <since>4</since>
        public static bool UseCache = true;

        private static PreviewManager instance = null;
    }
};
