using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Used to store file name, file data and file size.
    /// </summary>
    public struct TransferFileData
    {
        public string FileName;
        /// <summary>
        /// Holds a single byte, not a buffer; FileSize is stored separately and is not derived from
        /// it.
        /// </summary>
        public byte FileData;
        public int FileSize;
        internal TransferFileData(string fileName, byte fileData, int fileSize)
        {
            FileName = fileName;
            FileData = fileData;
            FileSize = fileSize;
        }

    }

    /// <summary>
    /// Provides the file data.
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        List<TransferFileData> _transferFiles;
        /// Initializes new instance of FileEventArgs class.
        internal FileEventArgs()
        {
            _transferFiles = new List<TransferFileData>();
        }

        /// <summary>
        /// Keeps the caller's list itself without copying, so later changes the caller makes to
        /// that list show through TransferFiles.
        /// </summary>
        internal FileEventArgs(List<TransferFileData> files)
        {
            _transferFiles = files;
        }

        /// <summary>
        /// Gets the list of file data.
        ///
        /// <returns>The list of file data.</returns>
        /// </summary>
        public ReadOnlyCollection<TransferFileData> TransferFiles
        {
            get
            {
                return _transferFiles.AsReadOnly();
            }
        }

        /// <summary>
        /// Clears first and then copies, so passing the list this instance already holds leaves it
        /// empty.
        /// </summary>
        internal void AddTransferFiles(List<TransferFileData> files)
        {
            _transferFiles.Clear();
            foreach(TransferFileData item in files) {
                _transferFiles.Add(item);
            }
        }
    }
}
