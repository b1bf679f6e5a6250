/*
 * Holds a filter string and a stream for a file-selection command, as two plain settable
 * properties with no checks.
 */
using System;
using System.IO;

namespace ViewMaker.Core
{
    [Serializable]
    public class SelectFileViewCommandInfo
    {
        private string _filter;

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        private Stream _fileStream;

        public Stream FileStream
        {
            get { return _fileStream; }
            set { _fileStream = value; }
        }
    }
}
