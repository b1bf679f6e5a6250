/*
 * Base view model for job screens, sharing the single HdInsightConfig instance for its job and
 * HDFS clients. It polls a submitted job until it completes or fails, publishing each status code
 * through JobStatusCode. It reads a job's stdout and stderr from the folder path held in Status.
 * It also loads and saves JSON through text file dialogs and exposes Save and Load commands whose
 * default implementations do nothing, for derived screens to override.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ViewMaker;
using Microsoft.Win32;
using System.Windows.Input;
using ViewMaker.Core;
using Newtonsoft.Json.Linq;

namespace HDInsightStudio
{
    public class JobViewModelBase : ViewModelBase
    {
        public HdInsightConfig Config { get; private set; }

        public JobViewModelBase(string jobId)
        {
            Config = HdInsightConfig.Instance;
            JobId = jobId;
        }

        private Microsoft.Hadoop.Client.JobStatusCode _jobStatusCode;
        public Microsoft.Hadoop.Client.JobStatusCode JobStatusCode
        {
            get { return _jobStatusCode; }
            set { _jobStatusCode = value; OnPropertyChanged("JobStatusCode"); }
        }

        private string _JobId;
        public string JobId
        {
            get { return _JobId; }
            set { _JobId = value; OnPropertyChanged("JobId"); }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged("Status"); }
        }


        /// <summary>
        /// Blocks the calling thread with Thread.Sleep between polls, every 3000 ms by default. The
        /// callback sees the job after each fetch, including the first. Returning false stops
        /// waiting at once, even before the job finishes, while a null callback waits until the
        /// status is Completed or Failed.
        /// </summary>
        protected void WaitForJobCompletion(Microsoft.Hadoop.Client.JobCreationResults jobDetails, Func<Microsoft.Hadoop.Client.JobDetails, bool> progressCallback = null, int pollingInterval = 3000)
        {
            var jobInProgress = Config.JobClient.GetJob(jobDetails.JobId);
            JobStatusCode = jobInProgress.StatusCode;

            if (progressCallback == null || progressCallback(jobInProgress))
            {
                while (jobInProgress.StatusCode != Microsoft.Hadoop.Client.JobStatusCode.Completed &&
                    jobInProgress.StatusCode != Microsoft.Hadoop.Client.JobStatusCode.Failed)
                {
                    Thread.Sleep(pollingInterval);
                    jobInProgress = Config.JobClient.GetJob(jobInProgress.JobId);
                    JobStatusCode = jobInProgress.StatusCode;
                    if (progressCallback != null && !progressCallback(jobInProgress))
                        return;
                }
            }
        }

        /// <summary>
        /// Shows the error that ended a job's background work.
        /// </summary>
        protected void ShowError(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                this.ShowMessage(e.Error.Message);
        }

        protected string ReadOutput(string encoding = "ASCII")
        {
            // Status is treated as the job's output folder: both "/out" and "/out/" give
            // "/out/stdout". Status must be non-null, since this line runs outside GetHeadText's
            // try.
            string path = Status + (Status.EndsWith("/") ? "" : "/") + "stdout";
            return GetHeadText(path, 2000000, encoding);
        }

        protected string ReadError(string encoding = "ASCII")
        {
            string path = Status + (Status.EndsWith("/") ? "" : "/") + "stderr";
            return GetHeadText(path, 2000000, encoding);
        }

        public string GetHeadText(string path, int readSize, string encoding = "ASCII")
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Requests at most readSize bytes from offset 0 and blocks on both async
                    // results. Any failure here or in decoding, including an unknown encoding
                    // name, is caught below and returns null.
                    using (Stream fs = Config.HdfsClient.OpenFile(path, 0, readSize).Result.Content.ReadAsStreamAsync().Result)
                    {
                        byte[] buf = new byte[1 * 1024 * 1024];
                        while (true)
                        {
                            var length = fs.Read(buf, 0, buf.Length);
                            if (length <= 0)
                                break;

                            ms.Write(buf, 0, length);
                        }

                        var encode = Encoding.GetEncoding(encoding);

                        byte[] data = ms.ToArray();
                        int l;
                        // Text stops at the first zero byte: the bytes 41 42 00 43 decode as "AB".
                        for (l = 0; l < data.Length; ++l)
                            if (data[l] == 0)
                                break;

                        return encode.GetString(data, 0, l);
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        protected JObject LoadData()
        {
            // A null reader means the dialog was cancelled, which gives null. Text that is not a
            // JSON object makes JObject.Parse throw to the caller.
            using (StreamReader reader = this.ShowOpenTextFile("*.txt|*.txt"))
            {
                if (reader == null)
                    return null;

                return JObject.Parse(reader.ReadToEnd());
            }

        }

        protected void SaveData(JObject data)
        {
            using (StreamWriter writer = this.ShowSaveTextFile("*.txt|*.txt"))
            {
                if (writer == null)
                    return;

                writer.Write(data.ToString());
            }
        }

        public ICommand SaveCommand
        {
            get { return CreateCommand(Save); }
        }

        public ICommand LoadCommand
        {
            get { return CreateCommand(Load); }
        }

        /// <summary>
        /// No-op hooks behind SaveCommand and LoadCommand; derived screens override them to give
        /// the commands an effect.
        /// </summary>
        protected virtual void Save()
        {
        }

        protected virtual void Load()
        {
        }

        public ICommand CloseCommand
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }
    }

}
