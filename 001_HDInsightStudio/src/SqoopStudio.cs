/*
 * A WPF view model that runs a single Sqoop command on the cluster. The user enters the command
 * text, and a background worker submits it through Config.JobClient with a per-job status folder
 * under HomeFolder. It waits for completion while copying the job's error text into StdErr. Save
 * and Load store only the command, in a JSON object tagged with the class name.
 */
using System;
using ViewMaker;

namespace HDInsightStudio
{
    [ViewMaker.Core.View(typeof(SqoopStudioView)),
 ViewMaker.Core.ViewProperty("Window.Width", 600),
 ViewMaker.Core.ViewProperty("Window.Height", 400)]
    public class SqoopStudio : HDInsightStudio.JobViewModelBase
    {


        string _inputCommand;
        public string InputCommand
        {
            get { return _inputCommand; }
            set
            {
                _inputCommand = value;
                this.OnPropertyChanged("InputCommand");
            }
        }

        bool _busy;
        public bool Busy
        {
            get { return _busy; }
            set
            {
                _busy = value;
                // Passing null as the property name signals that every property changed, so all
                // bindings on this object refresh.
                this.OnPropertyChanged(null);
            }
        }

        string _StdErr;
        public string StdErr
        {
            get { return _StdErr; }
            set
            {
                _StdErr = value;
                this.OnPropertyChanged("StdErr");
            }
        }

        public SqoopStudio()
            : this(DateTime.Now.ToString("yyyyMMddHHmmss"))
        {

        }
        /// <summary>
        /// No output folder is derived here; only Status is built from this folder and the job id.
        /// </summary>
        string HomeFolder = "/SqoopReduceStudio";
        public SqoopStudio(string jobId)
            : base(jobId)
        {            
            // With jobId "abc" this gives Status "/SqoopReduceStudio/abc/Status/".
            this.Status = this.HomeFolder + "/" + jobId + "/Status/";

        }
        
        public System.Windows.Input.ICommand ExecuteMapReduceCommand
        {
            get
            {
                return CreateCommand(() => ExecuteMapReduce(), x => Busy == false);
            }
        }
        void ExecuteMapReduce()
        {
            // Blank or whitespace-only command text means no job is submitted.
            if (!string.IsNullOrWhiteSpace(this.InputCommand))
            {
                // Submitting and waiting block, so they run on a worker thread; Busy stays true
                // until the finally block, and errors reach ShowError.
                System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
                worker.DoWork += (s, e) =>
                {
                    try
                    {
                        this.Busy = true;
                        var jobParameters = new Microsoft.Hadoop.Client.SqoopJobCreateParameters()
                        {
                            Command = this.InputCommand,
                            StatusFolder = this.Status
                        };
                       
                        // The submission result is obtained with WaitForResult on the worker
                        // thread, and the wait for the job starts only after that.
                        var jobResults = Config.JobClient.CreateSqoopJobAsync(jobParameters).WaitForResult();                        
                        
                        this.WaitForJobCompletion(jobResults, ProgressProc, 3000);

                        this.StdErr = this.ReadError("ASCII");
                    }
                    finally
                    {
                        this.Busy = false;
                    }
                };
                worker.RunWorkerCompleted += ShowError;
                worker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Re-reads the job's error text into StdErr on each progress callback and always returns
        /// true.
        /// </summary>
        bool ProgressProc(Microsoft.Hadoop.Client.JobDetails job)
        {
            this.StdErr = this.ReadError("ASCII");
            return true;
        }
        protected override void Save()
        {
            var json =
                new Newtonsoft.Json.Linq.JObject(
                    new Newtonsoft.Json.Linq.JProperty("Type", this.GetType().Name),                    
                    new Newtonsoft.Json.Linq.JProperty("InputCommand", this.InputCommand));
            this.SaveData(json);
        }

        protected override void Load()
        {
            var json = this.LoadData();
            if (json == null)
                return;
            // If the saved Type differs from this class name, a message is shown and InputCommand
            // is left unchanged.
            if ((string)json.Property("Type").Value != this.GetType().Name)
            {
                this.ShowMessage("Invalid selected file. " + json.Property("Type").Value, "Message");
                return;
            }
            this.InputCommand = (string)json.Property("InputCommand").Value;            
        }
    }

}
