using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HDInsightStudio;
using Microsoft.Hadoop.Client;
using ViewMaker.Core;
using Xunit;

namespace Tests.HDInsightStudio
{
    public class JobStudioTests
    {
        static string NewJobId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The stub finishes its task at once, and a faulted task means a missing path; reading
        /// Status and not Result avoids the exception.
        /// </summary>
        static bool Exists(string hdfsPath)
        {
            return Cluster.Hdfs.GetDirectoryStatus(hdfsPath).Status == System.Threading.Tasks.TaskStatus.RanToCompletion;
        }

        [Fact]
        public void StreamingJobUploadsItsProgramsSubmitsAndShowsStderr()
        {
            // The blank line in Arguments and the trailing line break in Files are expected to be
            // dropped; only two argument lines may appear.
            var studio = new MapReduceStudio(NewJobId())
            {
                MapJob = new MapReduceJobItem(Cluster.LocalFile("map.exe", "mapper")),
                ReduceJob = new MapReduceJobItem(Cluster.LocalFile("reduce.exe", "reducer")),
                Input = "/data/in",
                Files = Cluster.LocalFile("extra.txt", "extra") + "\r\n",
                CopyFiles = true,
                Arguments = "-verbose\r\n\r\nlast",
                Defines = "mapred.reduce.tasks = 2\r\nkey=a=b\r\nflag",
            };

            studio.ExecuteMapReduceCommand.Execute(null);
            Cluster.WaitFor(() => studio.StdErr != null && !studio.Busy);

            Assert.Equal(JobStatusCode.Completed, studio.JobStatusCode);
            Assert.Contains("Streaming MapReduce job", studio.StdErr);
            var lines = studio.StdErr.Split('\n');
            // Each define is split at the first '=' only: the key loses its trailing space, the
            // value keeps its leading one ("mapred.reduce.tasks= 2"), "key=a=b" keeps "a=b", and
            // "flag" gets an empty value. Programs are named by file name only, and with CopyFiles
            // every local file is uploaded to /MapReduceStudio/temp.
            foreach (var line in new[] { "input: /data/in", "output: " + studio.Output, "mapper: map.exe", "combiner: ", "reducer: reduce.exe",
                "argument: -verbose", "argument: last", "define: mapred.reduce.tasks= 2", "define: key=a=b", "define: flag=",
                "file: /MapReduceStudio/temp/map.exe", "file: /MapReduceStudio/temp/reduce.exe", "file: /MapReduceStudio/temp/extra.txt" })
                Assert.Contains(line, lines);
            Assert.Equal(2, lines.Count(x => x.StartsWith("argument: ")));
            Assert.Equal("extra", Cluster.Hdfs.OpenFile("/MapReduceStudio/temp/extra.txt").Result.Content.ReadAsStringAsync().Result);

            // Simulates the result of an earlier run under Output; after the rerun the test
            // expects no Output folder to be left.
            Cluster.Hdfs.CreateDirectory(studio.Output + "part-00000").Wait();
            // Clears StdErr so that the wait below is for the rerun's stderr and not the first
            // run's.
            studio.StdErr = null;
            studio.ExecuteMapReduceCommand.Execute(null);
            Cluster.WaitFor(() => studio.StdErr != null && !studio.Busy);
            Assert.False(Exists(studio.Output));

            // The map program's local path does not exist, so the run must fail and report it.
            var failing = new MapReduceStudio(NewJobId()) { MapJob = new MapReduceJobItem(Cluster.LocalFile("map.exe", "") + ".missing") };
            AssertFailureIsShown(failing, failing.ExecuteMapReduceCommand, () => failing.Busy);
        }

        /// <summary>Runs a job that fails and waits for its error message; the studio is no longer busy.</summary>
        static void AssertFailureIsShown(ViewModel studio, System.Windows.Input.ICommand execute, Func<bool> busy)
        {
            // Subscribes before Execute so that a message raised during the call is not missed.
            var dialogs = new FileDialogs(studio);
            execute.Execute(null);
            Cluster.WaitFor(() => dialogs.Messages.Count > 0 && !busy());
            Assert.Single(dialogs.Messages);
        }

        /// <summary>A file where the job's home folder should be: the job's status folder cannot be made.</summary>
        static string BlockedJobId(string homeFolder)
        {
            // Only a file is put there, so any later attempt to make a folder at that path fails.
            var id = NewJobId();
            Cluster.Put(homeFolder + "/" + id, "x");
            return id;
        }

        [Fact]
        public void JarJobSubmitsItsClassWithArgumentsAndDefines()
        {
            // Arguments are split by line, and the define keeps everything after its first '='.
            var studio = new JarMapReduceStudio(NewJobId())
            {
                JarFile = "/jars/wordcount.jar",
                ClassName = "WordCount",
                Arguments = "/in\r\n/out",
                Defines = "a=1=2",
            };
            studio.ExecuteMapReduceCommand.Execute(null);
            // A run that submits nothing leaves StdErr as "" (see the incomplete case below), so
            // the wait needs actual text.
            Cluster.WaitFor(() => !string.IsNullOrEmpty(studio.StdErr) && !studio.Busy);

            var lines = studio.StdErr.Split('\n');
            foreach (var line in new[] { "jar: /jars/wordcount.jar", "class: WordCount", "argument: /in", "argument: /out", "define: a=1=2" })
                Assert.Contains(line, lines);
            // The jar job's stderr starts with "MapReduce job", not with "Streaming MapReduce
            // job".
            Assert.StartsWith("MapReduce job", studio.StdErr);

            // Without a ClassName nothing is submitted: StdErr is "" at once and no status folder
            // is made.
            var incomplete = new JarMapReduceStudio(NewJobId()) { JarFile = "/jars/wordcount.jar" };
            incomplete.ExecuteMapReduceCommand.Execute(null);
            Assert.Equal("", incomplete.StdErr);
            Assert.False(Exists(incomplete.Status));

            var failing = new JarMapReduceStudio(BlockedJobId("/JarMapReduceStudio")) { JarFile = "/jars/wordcount.jar", ClassName = "WordCount" };
            AssertFailureIsShown(failing, failing.ExecuteMapReduceCommand, () => failing.Busy);
        }

        [Fact]
        public void HiveJobShowsItsOutput()
        {
            var studio = new HiveStudio(NewJobId()) { InputCommand = "select * from logs" };
            studio.ExecuteMapReduceCommand.Execute(null);
            Cluster.WaitFor(() => studio.Output != null && !studio.Busy);
            Assert.Equal("query: select * from logs\n", studio.Output);

            // A command of only whitespace submits nothing; the check runs without waiting, so no
            // status folder may be made at all.
            var empty = new HiveStudio(NewJobId()) { InputCommand = " " };
            empty.ExecuteMapReduceCommand.Execute(null);
            Assert.False(Exists(empty.Status));

            var failing = new HiveStudio(BlockedJobId("/HiveStudio")) { InputCommand = "select * from logs" };
            AssertFailureIsShown(failing, failing.ExecuteMapReduceCommand, () => failing.Busy);
        }

        [Fact]
        public void SqoopJobShowsItsStderr()
        {
            var studio = new SqoopStudio(NewJobId()) { InputCommand = "import --table logs" };
            studio.ExecuteMapReduceCommand.Execute(null);
            Cluster.WaitFor(() => studio.StdErr != null && !studio.Busy);
            Assert.StartsWith("Sqoop job", studio.StdErr);
            Assert.Contains("command: import --table logs", studio.StdErr.Split('\n'));

            // The Sqoop studio's home folder is /SqoopReduceStudio, as named here.
            var failing = new SqoopStudio(BlockedJobId("/SqoopReduceStudio")) { InputCommand = "import --table logs" };
            AssertFailureIsShown(failing, failing.ExecuteMapReduceCommand, () => failing.Busy);
        }

        /// <summary>Answers the file dialogs as the view would, with streams in memory.</summary>
        class FileDialogs
        {
            /// <summary>
            /// Set when the studio disposes the save stream; it must be set before an open, or the
            /// MemoryStream constructor throws on null.
            /// </summary>
            public byte[] Saved;
            public readonly List<string> Messages = new List<string>();

            /// <summary>
            /// One instance can listen to several studios; the event subscription keeps it alive
            /// even when the caller drops it.
            /// </summary>
            public FileDialogs(params ViewModel[] studios)
            {
                foreach (var studio in studios) studio.ViewCommandNotified += Answer;
            }

            void Answer(object sender, ViewCommandEventArgs e)
            {
                if (e.Command == ViewCommands.ShowSaveFile)
                    ((SelectFileViewCommandInfo)e.Parameter).FileStream = new SavedStream(this);
                if (e.Command == ViewCommands.ShowOpenFile)
                    ((SelectFileViewCommandInfo)e.Parameter).FileStream = new MemoryStream(Saved);
                if (e.Command == ViewCommands.ShowMessage)
                    Messages.Add(((ShowMessageViewCommandInfo)e.Parameter).Message);
            }

            class SavedStream : MemoryStream
            {
                readonly FileDialogs owner;
                public SavedStream(FileDialogs owner) { this.owner = owner; }
                /// <summary>
                /// Copies the bytes out before the base Dispose, so Saved holds everything the
                /// studio wrote.
                /// </summary>
                protected override void Dispose(bool disposing) { owner.Saved = ToArray(); base.Dispose(disposing); }
            }
        }

        [Fact]
        public void SettingsSavedAsJsonLoadIntoTheSameStudioOnly()
        {
            var saved = new MapReduceStudio(NewJobId())
            {
                MapJob = new MapReduceJobItem(@"C:\jobs\map.exe"),
                ReduceJob = new MapReduceJobItem(@"C:\jobs\reduce.exe"),
                Input = "/in",
                Arguments = "a\nb",
                Defines = "k=v",
                Files = @"C:\jobs\lib.dll",
                CopyFiles = true,
            };
            var dialogs = new FileDialogs(saved);
            saved.SaveCommand.Execute(null);

            var loaded = new MapReduceStudio(NewJobId());
            // This second FileDialogs hands the bytes saved above to the Load command's open
            // dialog.
            new FileDialogs(loaded) { Saved = dialogs.Saved };
            var changed = new List<string>();
            // Records the order of change notifications: one for each setting, CombinerJob
            // included although it stays null.
            loaded.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            loaded.LoadCommand.Execute(null);
            Assert.Equal(new[] { "MapJob", "ReduceJob", "CombinerJob", "Input", "Arguments", "Defines", "Files", "CopyFiles" }, changed);
            Assert.Equal(new object[] { @"C:\jobs\map.exe", null, @"C:\jobs\reduce.exe", "/in", "a\nb", "k=v", @"C:\jobs\lib.dll", true },
                new object[] { loaded.MapJob.Filename, loaded.CombinerJob, loaded.ReduceJob.Filename, loaded.Input, loaded.Arguments, loaded.Defines, loaded.Files, loaded.CopyFiles });

            // Loading a MapReduceStudio file into a SqoopStudio must be refused: InputCommand
            // stays "keep", and the one message ends with MapReduceStudio, the studio the file
            // came from.
            var sqoop = new SqoopStudio(NewJobId()) { InputCommand = "keep" };
            var sqoopDialogs = new FileDialogs(sqoop) { Saved = dialogs.Saved };
            sqoop.LoadCommand.Execute(null);
            Assert.Equal("keep", sqoop.InputCommand);
            Assert.Equal(new[] { "Invalid selected file. MapReduceStudio" }, sqoopDialogs.Messages);
        }
    }
}
