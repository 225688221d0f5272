/*
 * Passes each call straight through to one PreviewManager fetched once into a static field, so
 * every PMWrapper, including ones built with the public constructor, reaches the same manager and
 * adds no checks or state.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
namespace ContentsBrowser
{
    public class PMWrapper
    {
        private static PMWrapper instance = new PMWrapper();
        /// <summary>
        /// Static initializers run in textual order, but the empty constructor never reads PM, so
        /// instance is safe to create first.
        /// </summary>
        private static PreviewManager PM = PreviewManager.GetInstance();

        public static PMWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        public PMWrapper() { }

        public void Set(string id, string values, bool save)
        {
            PM.Set(id, values, save);
        }

        public void SetChilds(string id, List<string> childs, bool save)
        {
            PM.SetChilds(id, childs, save);
        }

        public void Remove(string id, bool save)
        {
            PM.Remove(id, save);
        }

        public void Notify(string id)
        {
            PM.Notify(id);
        }

        public void Update(string id)
        {
            PM.Update(id);
        }

        public string[] Childs(string id)
        {
            return PM.Childs(id);
        }

        public string Data(string id)
        {
            return PM.Data(id);
        }
    }
}
