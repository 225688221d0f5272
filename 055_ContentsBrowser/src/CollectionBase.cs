/*
 * Base types for models and collections: each keeps a string dictionary and optional key lists,
 * and ParseData is a hook that derived classes override.
 */
using ContentsBrowser.Common;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class ModelBase
    {
        private SafeJsonElement jsonData;
        private Dictionary<string, string> dictionary;
        private List<string> modelParam = new List<string>();

        /// <summary>
        /// The field initializer is overwritten by itemParam, so modelParam is null when no list is
        /// passed.
        /// </summary>
        public ModelBase(List<string> itemParam = null)
        {
            this.jsonData = new SafeJsonElement();
            this.dictionary = new Dictionary<string, string>();
            this.modelParam = itemParam;
        }

        public virtual void Clear()
        {
            this.jsonData = null;
            this.dictionary.Clear();
            this.modelParam?.Clear();
        }

        public virtual void ParseData(SafeJsonElement data)
        {
            FSLogger.Info($"[CBHome] ModelBase ParseData");
        }
    }
    public class CollectionBase
    {
        private List<ModelBase> collection;
        private Dictionary<string, string> dictionary;
        private SafeJsonElement jsonData;
        private List<string> collectionParam = new List<string>();
        private List<string> modelParam = new List<string>();

        public CollectionBase(List<string> dataParam = null, List<string> itemParam = null)
        {
            this.collectionParam = dataParam;
            this.modelParam = itemParam;
            this.collection = new List<ModelBase>();
            this.dictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Clears the passed-in key lists in place, so a caller sharing those lists sees them
        /// emptied. Null lists are skipped.
        /// </summary>
        public virtual void Clear()
        {
            this.jsonData = null;
            this.dictionary.Clear();
            this.collection.Clear();
            this.collectionParam?.Clear();
            this.modelParam?.Clear();
        }

        /// <summary>
        /// Returns "" for any key the dictionary lacks.
        /// </summary>
        public virtual string GetValue(string str)
        {
            if (this.dictionary.ContainsKey(str))
            {
                return this.dictionary[str];
            }
            return "";
        }

        /// <summary>
        /// Reports that nothing was parsed unless a derived class overrides it.
        /// </summary>
        public virtual bool ParseData(SafeJsonElement data, SafeJsonElement Items)
        {
            return false;
        }
    }
}
