/*
 * Deletes one user photo content item by ID and reports the outcome through a callback carrying
 * MyContentRemoveEventArgs. The args hold the ID, a success flag and the parsed file size. Execute
 * takes a DataManager lock first, and this method releases it itself only when an exception is
 * caught.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Result starts as the constructor's success value, and FileSize stays 0 unless assigned
    /// afterwards.
    /// </summary>
    public class MyContentRemoveEventArgs : EventArgs
    {
        public string ContentID { get; set; }
        public bool Result { get; set; }
        public long FileSize { get; set; }

        public MyContentRemoveEventArgs(string contentID, bool success)
        {
            ContentID = contentID;
            Result = success;
        }
    }

    public class DataRemoveMyContentContentsCommand : CommandBase
    {
        private readonly EventHandler handler;
        private readonly string contentID;

        public DataRemoveMyContentContentsCommand(string contentID, EventHandler handler)
        {
            this.contentID = contentID;
            this.handler = handler;
        }

        public override void Execute()
        {
            try
            {
                //Wait until local data updated
                DataManager.Instance.LockToCallHandler(this);

                // A null or empty ID returns before the handler is reached, so the caller gets no
                // callback in that case.
                if (string.IsNullOrEmpty(contentID))
                {
                    ArtLog.E("contentis null");
                    return;
                }
                MyContentRemoveEventArgs ret = new MyContentRemoveEventArgs(contentID, false);
                ret.Result = false;

                Content content;
                // If the item is not found, Result stays false, FileSize stays 0, and the handler
                // is still invoked.
                if (DataContent.Instance.GetContentItem(out content, contentID, null))
                {
                    List<Content> removeContents = new List<Content>();
                    removeContents.Add(content);

                    long fileSize;
                    // FileSize is held as a string on Content and parsed here into the long that
                    // is reported to the handler.
                    NumericUtil.TryParse(content.FileSize, out fileSize);
                    ret.FileSize = fileSize;
                    ret.Result = DataContent.Instance.DeleteMyPhotoContentList(removeContents);
                }

                // The sender is null, so receivers must cast the EventArgs to
                // MyContentRemoveEventArgs to read the outcome.
                handler?.Invoke(null, ret);
            }
            catch(Exception e)
            {
                ArtLog.E(e.ToString());
                // On an exception the lock is released and State is set to false, and the handler
                // is not called.
                DataManager.Instance.UnlockToCallHandler(this);
                State = false;
            }
        }

        public override string ToString()
        {
            return "DataRemoveMyContentContentsCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
