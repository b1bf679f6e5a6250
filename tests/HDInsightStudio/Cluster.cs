using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HDInsightStudio;
using Microsoft.Hadoop.Client.Authentication;
using Microsoft.Hadoop.WebHDFS;
using Microsoft.Hadoop.WebHDFS.Adapters;
using Microsoft.WindowsAzure.Management.HDInsight;

namespace Tests.HDInsightStudio
{
    /// <summary>
    /// Connects HdInsightConfig.Instance to the stand-in cluster as Setup does (Setup itself needs a certificate
    /// from the store), over a file system of this test run.
    /// </summary>
    static class Cluster
    {
        static Cluster()
        {
            // Set before any client is built, since LocalFileSystem.Root reads the variable on
            // every call. A new GUID folder keeps each test run's files apart.
            Environment.SetEnvironmentVariable("HDINSIGHT_STUDIO_HDFS", Path.Combine(Path.GetTempPath(), "HDInsightStudio.Tests", Guid.NewGuid().ToString("N")));
            var config = HdInsightConfig.Instance;
            config.JobClient = JobSubmissionClientFactory.Connect(new JobSubmissionCertificateCredential(Guid.NewGuid(), null, "cluster"));
            // true makes the adapter create the root folder.
            config.HdfsClient = new WebHDFSClient("hadoop", new BlobStorageAdapter("account", "key", "container", true));
        }

        public static WebHDFSClient Hdfs
        {
            get { return HdInsightConfig.Instance.HdfsClient; }
        }

        /// <summary>A folder of its own for a test.</summary>
        public static string NewFolder()
        {
            // "N" gives 32 hex digits with no dashes, so each test gets an unused folder directly
            // under the root.
            var folder = "/t" + Guid.NewGuid().ToString("N");
            // Wait rethrows a faulted task's error wrapped in an AggregateException.
            Hdfs.CreateDirectory(folder).Wait();
            return folder;
        }

        public static string LocalFile(string name, string text)
        {
            // Each local file gets its own GUID folder, so files with the same name never collide.
            var path = Path.Combine(Path.GetTempPath(), "HDInsightStudio.Tests", Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public static void Put(string hdfsPath, string text)
        {
            Hdfs.CreateFile(LocalFile(Path.GetFileName(hdfsPath), text), hdfsPath).Wait();
        }

        /// <summary>Waits for the work the studios do in the background.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Polls every 20 ms and throws TimeoutException after 20 seconds.
                if (watch.Elapsed > TimeSpan.FromSeconds(20)) throw new TimeoutException();
                Thread.Sleep(20);
            }
        }
    }
}
