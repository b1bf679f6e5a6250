/*
 * View model that runs a Jar-based MapReduce job: JarFile and ClassName are required, and
 * Arguments and Defines are free-text, one entry per line. On execute, a BackgroundWorker parses
 * those texts into the job parameters, submits the job with a per-instance status folder, and
 * waits for it to finish. While it waits, ProgressProc keeps StdErr updated from ReadError, and a
 * final read runs after completion. Busy disables the command during a run and is reset by the
 * completion handler even if the work throws. Save and Load round-trip all four inputs, tagged
 * with the class name.
 */
using Microsoft.Hadoop.Client;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ViewMaker;
using ViewMaker.Core;

namespace HDInsightStudio
{
    /// <summary>
    /// JarMapReduceStudioのためのビューモデルクラス。
    /// </summary>
    [ViewProperty("Window.Width", 600)]
    [ViewProperty("Window.Height", 400)]
    [View(typeof(JarMapReduceStudioView))]
    public class JarMapReduceStudio: JobViewModelBase
    {
        /// <summary>
        /// ホームフォルダの絶対Path。
        /// </summary>
        string HomeFolder = "/JarMapReduceStudio";
        /// <summary>
        /// デフォルトのコンストラクタ。
        /// </summary>
        public JarMapReduceStudio()
            : this(DateTime.Now.ToString("yyyyMMddHHmmss"))
        {
        }
        /// <summary>
        /// 初期化を行うコンストラクタ。
        /// </summary>
        /// <param name="jobId">ジョブのID。</param>
        public JarMapReduceStudio(string jobId)
            : base(jobId)
        {
            // Example: jobId "abc" gives "/JarMapReduceStudio/abc/Status/". The default
            // constructor's timestamp id has seconds resolution, so instances created in the same
            // second get the same folder.
            Status = HomeFolder + "/" + jobId + "/Status/";
        }

        /// <summary>
        /// 実行JarFileを表す文字列。
        /// </summary>
        string _JarFile;
        /// <summary>
        /// 実行JarFileを取得または設定する。
        /// </summary>
        public string JarFile
        {
            get
            {
                return _JarFile;
            }
            set
            {
                _JarFile = value;
                OnPropertyChanged("JarFile");
            }
        }

        /// <summary>
        /// 実行クラスを表す文字列。
        /// </summary>
        string _ClassName;
        public string ClassName
        {
            get
            {
                return _ClassName;
            }
            set
            {
                _ClassName = value;
                OnPropertyChanged("ClassName");
            }
        }

        /// <summary>
        /// 引数を表す文字列。
        /// </summary>
        string _Arguments;
        public string Arguments
        {
            get
            {
                return _Arguments;
            }
            set
            {
                _Arguments = value;
                OnPropertyChanged("Arguments");
            }
        }

        /// <summary>
        /// 定義を表す文字列。
        /// </summary>
        string _Defines;

        /// <summary>
        /// 定義を取得または設定する。
        /// </summary>
        public string Defines
        {
            get
            {
                return _Defines;
            }
            set
            {
                _Defines = value;
                OnPropertyChanged("Defines");
            }
        }

        /// <summary>
        /// ビジーなのかを表す値。
        /// </summary>
        bool _busy;

        /// <summary>
        /// ビジーなのかを取得または設定する。
        /// </summary>
        public bool Busy
        {
            get
            {
                return _busy;
            }
            set
            {
                _busy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// ジョブを実行するためのコマンド。
        /// </summary>
        public ICommand ExecuteMapReduceCommand
        {
            get
            {
                // The command is rebuilt on each get; CanExecute is !Busy, so the command stays
                // disabled until the worker's RunWorkerCompleted handler clears Busy.
                return CreateCommand(() => ExecuteMapReduce(), (x) => { return !Busy; });
            }
        }

        /// <summary>
        /// 標準エラー出力を表す文字列。
        /// </summary>
        string _StdErr;

        /// <summary>
        /// 標準エラー出力を取得または設定する。
        /// </summary>
        public string StdErr
        {
            get
            {
                return _StdErr;
            }
            set
            {
                _StdErr = value;
                OnPropertyChanged("StdErr");
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        void ExecuteMapReduce()
        {
            // StdErr is cleared before validation, so pressing execute with JarFile or ClassName
            // empty still blanks the previous error text even though no job is started.
            StdErr = "";
            if (!string.IsNullOrEmpty(JarFile) && !string.IsNullOrEmpty(ClassName))
            {
                var worker = new BackgroundWorker();
                worker.DoWork += (s, e) =>
                {
                    Busy = true;
                    // JobName is the same constant for every run; only the status folder
                    // distinguishes runs of different instances.
                    var mapReduceJobCreateParameters = new MapReduceJobCreateParameters()
                    {
                        JobName = "MapReduce Studio",
                        StatusFolder = Status,
                        JarFile = JarFile,
                        ClassName = ClassName,
                    };
                    if (!string.IsNullOrEmpty(Arguments))
                    {
                        // Splitting on both '\r' and '\n' turns a CRLF pair into an empty entry:
                        // "a\r\nb" yields "a", "", "b", and the empty check keeps only "a" and
                        // "b". Lines are not trimmed, so surrounding spaces reach the job as part
                        // of the argument.
                        foreach (var line in Arguments.Split('\r', '\n'))
                        {
                            if (!string.IsNullOrEmpty(line))
                            {
                                mapReduceJobCreateParameters.Arguments.Add(line);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(Defines))
                    {
                        foreach (var line in Defines.Split('\r', '\n'))
                        {
                            // Only the first '=' separates key from value; the remaining pieces
                            // are rejoined. For "x = a=b" the split gives "x ", " a", "b", so the
                            // key is "x" (trimmed) and the value is " a=b" (untrimmed). A line
                            // without '=' gets an empty value.
                            var items = line.Split(new char[] { '=' });
                            if (!string.IsNullOrEmpty(line))
                            {
                                // Defines is written through the indexer, so a repeated key keeps
                                // the value from its last line instead of failing.
                                mapReduceJobCreateParameters.Defines[items[0].Trim()] = items.Length > 1 ? (string.Join("=", items.Skip(1))) : "";
                            }
                        }
                    }
                    
                    // CreateMapReduceJob is the synchronous call, so the worker thread blocks here
                    // until submission returns.
                    var results = Config.JobClient.CreateMapReduceJob(mapReduceJobCreateParameters);
                    this.WaitForJobCompletion(results, ProgressProc, 3000);

                    StdErr = ReadError();
                    Busy = false;
                };
                // Exceptions in DoWork end up in RunWorkerCompleted, so this handler is what
                // resets Busy after a failed submission or wait. ShowError, attached next, then
                // runs with the same event arguments.
                worker.RunWorkerCompleted += (s, e) => Busy = false;
                worker.RunWorkerCompleted += ShowError;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Refreshes StdErr from the job's current error output on each progress callback and
        /// returns true unconditionally.
        /// </summary>
        bool ProgressProc(JobDetails job)
        {
            StdErr = ReadError();
            return true;
        }

        protected override void Save()
        {
            // All four inputs are stored verbatim, so multi-line Arguments and Defines round-trip
            // with their line breaks intact.
            var json = new JObject(
                new JProperty("Type", GetType().Name),
                new JProperty("JarFile", JarFile),
                new JProperty("ClassName", ClassName),
                new JProperty("Arguments", Arguments),
                new JProperty("Defines", Defines)
                );
            SaveData(json);
        }

        protected override void Load()
        {
            var json = LoadData();
            if(json == null)
            {
            return;
            }
            // A file with a different Type, such as one saved by HiveStudio, shows a message and
            // leaves all four fields unchanged.
            if ((string)json.Property("Type").Value != GetType().Name)
            {
                this.ShowMessage("Invalid selected file. " + json.Property("Type").Value);
                return;
            }
            JarFile = (string)json.Property("JarFile").Value;
            ClassName = (string)json.Property("ClassName").Value;
            Arguments = (string)json.Property("Arguments").Value;
            Defines = (string)json.Property("Defines").Value;
        }
    }

}
