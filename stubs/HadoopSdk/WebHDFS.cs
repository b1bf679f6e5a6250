// Stand-in for the WebHDFS client of the Microsoft .NET SDK for Hadoop: the file system is kept in a local
// folder, HDINSIGHT_STUDIO_HDFS (default: <temp>/HDInsightStudio/hdfs), that the job client stand-in shares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Hadoop.WebHDFS.Adapters;

namespace Microsoft.Hadoop.WebHDFS.Adapters
{
    public class BlobStorageAdapter
    {
        /// <summary>
        /// Account, key and container are ignored and no storage is contacted, unlike the SDK
        /// adapter, which works against that Azure blob container; here only the local root folder
        /// is created when asked.
        /// </summary>
        public BlobStorageAdapter(string account, string key, string container, bool createContainerIfNotExist)
        {
            if (createContainerIfNotExist) Directory.CreateDirectory(LocalFileSystem.Root);
        }
    }
}

namespace Microsoft.Hadoop.WebHDFS
{
    static class LocalFileSystem
    {
        public static string Root
        {
            get
            {
                return Environment.GetEnvironmentVariable("HDINSIGHT_STUDIO_HDFS") ??
                    Path.Combine(Path.GetTempPath(), "HDInsightStudio", "hdfs");
            }
        }

        public static string LocalPath(string path)
        {
            return Path.Combine(Root, path.Trim('/').Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Does the work at once: a completed task, or a faulted one when the work fails.</summary>
        public static Task<T> Run<T>(Func<T> work)
        {
            try
            {
                // The work runs synchronously, so each returned task is already finished, unlike
                // the SDK client, whose calls go over HTTP.
                return Task.FromResult(work());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        public static void Write(string path, string text)
        {
            var local = LocalPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.WriteAllText(local, text);
        }
    }

    public class DirectoryEntry
    {
        /// <summary>The entry's name within the listed folder.</summary>
        public string PathSuffix { get; set; }
        public long Length { get; set; }
        public string Type { get; set; }
    }

    public class DirectoryListing
    {
        public IEnumerable<DirectoryEntry> Entries { get; set; }
        public IEnumerable<DirectoryEntry> Files { get { return Entries.Where(x => x.Type == "FILE"); } }
        public IEnumerable<DirectoryEntry> Directories { get { return Entries.Where(x => x.Type == "DIRECTORY"); } }
    }

    public class WebHDFSClient
    {
        /// <summary>
        /// The user and the adapter are ignored; every client shares the one local folder.
        /// </summary>
        public WebHDFSClient(string hadoopUser, BlobStorageAdapter adapter)
        {
        }

        public Task<DirectoryListing> GetDirectoryStatus(string path)
        {
            return LocalFileSystem.Run(() =>
            {
                var info = new DirectoryInfo(LocalFileSystem.LocalPath(path));
                if (!info.Exists) throw new FileNotFoundException("File " + path + " does not exist.");
                return new DirectoryListing()
                {
                    Entries = info.EnumerateFileSystemInfos().OrderBy(x => x.Name, StringComparer.Ordinal).Select(x => new DirectoryEntry()
                    {
                        PathSuffix = x.Name,
                        Length = x is FileInfo ? ((FileInfo)x).Length : 0,
                        Type = x is FileInfo ? "FILE" : "DIRECTORY",
                    }).ToList()
                };
            });
        }

        public Task<HttpResponseMessage> OpenFile(string path)
        {
            return OpenFile(path, 0, long.MaxValue);
        }

        public Task<HttpResponseMessage> OpenFile(string path, long offset, long length)
        {
            return LocalFileSystem.Run(() =>
            {
                var local = LocalFileSystem.LocalPath(path);
                if (!File.Exists(local)) throw new FileNotFoundException("File " + path + " does not exist.");
                var data = File.ReadAllBytes(local);
                var start = (int)Math.Min(offset, data.Length);
                var count = (int)Math.Min(length, data.Length - start);
                return new HttpResponseMessage() { Content = new ByteArrayContent(data, start, count) };
            });
        }

        public Task<string> CreateFile(string localFile, string remotePath)
        {
            return LocalFileSystem.Run(() =>
            {
                var local = LocalFileSystem.LocalPath(remotePath);
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.Copy(localFile, local, true);
                return remotePath;
            });
        }

        public Task<bool> CreateDirectory(string path)
        {
            return LocalFileSystem.Run(() =>
            {
                Directory.CreateDirectory(LocalFileSystem.LocalPath(path));
                return true;
            });
        }

        /// <summary>Deletes a folder or a file; false when there is none.</summary>
        public Task<bool> DeleteDirectory(string path, bool recursive)
        {
            return LocalFileSystem.Run(() =>
            {
                var local = LocalFileSystem.LocalPath(path);
                if (File.Exists(local)) File.Delete(local);
                else if (Directory.Exists(local)) Directory.Delete(local, recursive);
                else return false;
                return true;
            });
        }
    }
}
