/*
 * Keeps a cached list of category strings plus a home-recommendation flag, stored in a line-based
 * file and refreshed from a server request. The constructor loads the file, subscribes to token
 * changes and starts a timer. The timer firing or a new non-empty token runs ServerCheck, which
 * calls makeNH on a background task with this object as its listener. When OnComplete finds that
 * the fetched list or the Vdb recommendation value differs from what is held, it replaces both,
 * rewrites the file and posts OnCategoryChanged to each listener still alive.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Linq;
using System.Globalization;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    class CategoryListManager : Singleton<CategoryListManager>,
        ITimer,
        IConfigStrListener,
        MakeYourSmarthub.ISmartHubListener
    {
        public interface ICategoryChanged
        {
            void OnCategoryChanged();
        }

        internal enum ItemType
        {
            Section = 0,
            Tile = 1
        }

        internal static readonly string CATEGORY_DB_PATH = DB.PATH_DATA + ".categoryCache";
        private static readonly uint TIMER_DELAY = 15000u;

        private List<string> itemList = null;
        /// <summary>
        /// Listeners are held weakly, so registering does not keep them alive. The list itself is
        /// the lock used around every access.
        /// </summary>
        private List<WeakReference<ICategoryChanged>> listListener = new List<WeakReference<ICategoryChanged>>();
        private CSTimer timer = null;
        private MakeNextHome makeNH = new MakeNextHome();
        /// <summary>
        /// Last token seen, so a repeated notification with the same value does not start a second
        /// server check.
        /// </summary>
        private string atoken = "";
        /// <summary>
        /// Stays "true" until LoadFile or OnComplete replaces it. It is written as the first line
        /// of the cache file.
        /// </summary>
        public string HomeRec { get; private set; } = "true";

        /// <summary>
        /// The list must exist before LoadFile fills it. The timer is started last, so a server
        /// check can only run after the cached state is loaded.
        /// </summary>
        public CategoryListManager()
        {
            itemList = new List<string>();
            LoadFile();

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SmarthubAtoken, this);
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
            timer.Start();
        }

        public void RegisterCategoryChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                listListener?.Add(new WeakReference<ICategoryChanged>(listener));
            }
        }

        /// <summary>
        /// Only acts if some entry still resolves to this listener. It then also prunes every entry
        /// whose target has been collected.
        /// </summary>
        public void UnregisterCategoryListChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                if (listListener?.Exists((WeakReference<ICategoryChanged> item) =>
                    {
                        item.TryGetTarget(out ICategoryChanged e);
                        return (e == listener);
                    }) == true)
                {
                    listListener.RemoveAll((WeakReference<ICategoryChanged> item) =>
                    {
                        item.TryGetTarget(out ICategoryChanged e);
                        return (e == listener);
                    });
                    listListener.RemoveAll((WeakReference<ICategoryChanged> item) =>
                    {
                        item.TryGetTarget(out ICategoryChanged e);
                        return (e == null);
                    });
                }
            }
        }

        /// <summary>
        /// Any failure is logged and swallowed. Items read before the failure stay in the list, and
        /// a missing file leaves the list empty and HomeRec unchanged.
        /// </summary>
        private void LoadFile()
        {
            itemList.Clear();
            try
            {
                if (FSFile.Exists(CATEGORY_DB_PATH) == false)
                {
                    return;
                }
                using (FSStreamReader reader = new FSStreamReader(CATEGORY_DB_PATH))
                {
                    HomeRec = reader.ReadLine();
                    Singleton<Vdb>.GetInstance().SetCustomKey("homeRecommendation", HomeRec);
                    // Parsed with the invariant culture. For example, a second line of "3" makes
                    // the loop read the next three lines as items.
                    int listCount = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                    for (int listIndex = 0; listIndex < listCount; listIndex++)
                    {
                        itemList.Add(reader.ReadLine());
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug($"Exception : {e}");
            }
        }

        /// <summary>
        /// Overwrites the whole cache with the current HomeRec and the given list, so HomeRec must
        /// be updated before this is called.
        /// </summary>
        internal void SaveItems(List<string> list)
        {
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(CATEGORY_DB_PATH))
                {
                    writer.WriteLine(HomeRec.ToString());
                    int listCount = list.Count;
                    writer.WriteLine(listCount.ToString());
                    FSLogger.Debug(listCount.ToString());
                    foreach (string item in list)
                    {
                        writer.WriteLine(item);
                        FSLogger.Debug(item);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug($"Exception :{e}");
            }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the held list.
        /// </summary>
        internal List<string> GetCategories()
        {
            return new List<string>(this.itemList);
        }

        public bool OnTimer()
        {
            ServerCheck();
            return false;
        }

        /// <summary>
        /// The pending timer is stopped on every token change. An empty value only clears the
        /// stored token. A different non-empty value triggers an immediate check.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            using (CheckTime checkTime = new CheckTime("Atoken changed"))
            {
                if (timer != null)
                {
                    timer.Stop(true);
                }

                if (String.IsNullOrEmpty(changedValue))
                {
                    atoken = "";
                }
                else if (changedValue != atoken)
                {
                    atoken = changedValue;
                    ServerCheck();
                }
            }
            return;
        }

        /// <summary>
        /// Runs the request off the calling thread. The result arrives later through OnComplete,
        /// because this object is passed as the listener.
        /// </summary>
        private void ServerCheck()
        {
            FSParallelThread.Task((object o) => {
                makeNH.RequestMakeYourSmartHub(this);
                return null;
            }, null, false, 5000);
        }

        public void OnComplete(bool success)
        {
            List<String> list = makeNH.GetCategoryCache();

            foreach (String item in list)
            {
                FSLogger.Error(item);
            }
            bool dbEqual = true;

            FSLogger.Error(Singleton<Vdb>.GetInstance().DataCustomKey("homeRecommendation")?.ToString());
            String dbRecommendation = Singleton<Vdb>.GetInstance().DataCustomKey("homeRecommendation")?.ToString();
            // A change in either the recommendation value or the list, compared in order and item
            // by item, counts as a difference.
            if (HomeRec != dbRecommendation || !Enumerable.SequenceEqual(itemList, list))
            {
                HomeRec = dbRecommendation;
                dbEqual = false;
            }

            if (dbEqual == false)
            {
                // The list is replaced rather than modified, so copies already returned by
                // GetCategories are not affected.
                itemList = list;
                SaveItems(itemList);

                lock (listListener)
                {
                    foreach (WeakReference<ICategoryChanged> item in listListener)
                    {
                        item.TryGetTarget(out ICategoryChanged listener);
                        if (listener != null)
                        {
                            // Each live listener gets its own posted event. The lambda captures
                            // the loop-local listener, so every event calls its own target.
                            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
                               {
                                   listener.OnCategoryChanged();
                               }, null, FSEventManager.Priority.Normal);
                        }
                    }
                }
            }
            else
            {
                FSLogger.Debug("SAME");
            }
        }
    }
}
