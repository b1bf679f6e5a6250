/*
 * Hive query view model: the user types a query into InputCommand and the command runs it on a
 * BackgroundWorker. The worker submits a Hive job whose status folder is fixed per instance, waits
 * for completion, and streams ReadOutput into Output through ProgressProc while it runs. Busy
 * gates the command and is cleared when the worker finishes, whether the run succeeds or throws.
 * Save and Load persist only the query, tagged with the class name so that a file saved by another
 * studio type is rejected.
 */
using Microsoft.Hadoop.Client;
using Microsoft.Hadoop.WebClient.WebHCatClient;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Windows.Input;
using ViewMaker;
using ViewMaker.Core;

namespace HDInsightStudio
{
    /// <summary>
    /// HiveStudioのためのビューモデルクラス。
    /// </summary>
    [View(typeof(HiveStudioView))]
    [ViewProperty("Window.Width", 600)]
    [ViewProperty("Window.Height", 400)]
    public class HiveStudio : JobViewModelBase
    {
        /// <summary>
        /// ホームフォルダの絶対Path。
        /// </summary>
        string HomeFolder = "/HiveStudio";

        /// <summary>
        /// デフォルトのコンストラクタ。
        /// </summary>
        public HiveStudio()
            : this(DateTime.Now.ToString("yyyyMMddHHmmss"))
        {
        }

        /// <summary>
        /// 初期化を行うコンストラクタ。
        /// </summary>
        /// <param name="jobId">ジョブのID。</param>
        public HiveStudio(string jobId)
            : base(jobId)
        {
            // The status folder is derived from the job id: jobId "abc" gives
            // "/HiveStudio/abc/Status/". Because the default constructor uses a seconds-resolution
            // timestamp, two instances created within the same second share this folder.
            Status = HomeFolder + "/" + jobId + "/Status/";
        }

        /// <summary>
        /// 入力コマンドを表す文字列。
        /// </summary>
        private string _inputCommand;
        public string InputCommand
        {
            get
            {
                return _inputCommand;
            }
            set
            {
                _inputCommand = value;
                OnPropertyChanged("InputCommand");
            }
        }

        /// <summary>
        /// 出力メッセージを表す文字列。
        /// </summary>
        private string _output;

        /// <summary>
        /// 出力メッセージ。
        /// </summary>
        [View(ViewControlType.TextBox)]
        [ViewProperty("GridHeight", "*")]
        [ViewProperty("IsMultiline", true)]
        [ViewProperty("IsReadOnly", true)]
        [ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch)]
        public string Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
                OnPropertyChanged("Output");
            }
        }

        /// <summary>
        /// 実行結果を表すクラス。
        /// </summary>
        private MapReduceResult _result;

        public MapReduceResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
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
                // A new command object is built on every get. CanExecute reports false while Busy
                // is true, so a second run cannot be started until the worker's completion handler
                // resets Busy.
                return CreateCommand(() => ExecuteHive(), (x) => { return !Busy; });
            }
        }

        /// <summary>
        /// ジョブを行う。
        /// </summary>
        void ExecuteHive()
        {
            // A null, empty or whitespace-only query does nothing: no worker starts and Output
            // keeps its previous text.
            if (!string.IsNullOrWhiteSpace(InputCommand))
            {
                var worker = new BackgroundWorker();
                worker.DoWork += (s, e) =>
                {
                    // This runs on the worker thread, so Busy and Output change notifications are
                    // raised from a background thread.
                    Busy = true;
                    var hiveJobCreateParameters = new HiveJobCreateParameters()
                    {
                        Query = InputCommand,
                        StatusFolder = Status,
                    };
                    // WaitForResult blocks the worker thread until the job submission returns, so
                    // the results handed to the wait below are already available.
                    var results = Config.JobClient.CreateHiveJobAsync(hiveJobCreateParameters).WaitForResult();

                    // ProgressProc is called back while the job runs so that partial output
                    // appears before completion; the final read below picks up whatever was
                    // written after the last callback.
                    this.WaitForJobCompletion(results, ProgressProc, 3000);

                    Output = ReadOutput();
                    Busy = false;
                };
                // BackgroundWorker catches exceptions thrown in DoWork and still raises
                // RunWorkerCompleted. This handler is therefore what clears Busy when submission
                // or the wait fails, because the Busy = false inside DoWork is skipped by the
                // exception.
                worker.RunWorkerCompleted += (s, e) => Busy = false;
                worker.RunWorkerCompleted += ShowError;
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Refreshes Output from the job's current output on each progress callback. It returns
        /// true unconditionally, whatever the job state.
        /// </summary>
        bool ProgressProc(JobDetails job)
        {
            Output = ReadOutput();
            return true;
        }

        protected override void Save()
        {
            // "Type" records the concrete class name so that Load can refuse files written by
            // another studio view model.
            var json = new JObject(
                new JProperty("Type", GetType().Name),
                new JProperty("InputCommand", InputCommand)
                );
            SaveData(json);
        }

        protected override void Load()
        {
            var json = LoadData();
            if (json == null)
            {
                return;
            }
            // A file whose Type differs, for example one saved by JarMapReduceStudio, only shows a
            // message and leaves InputCommand unchanged.
            if ((string)json.Property("Type").Value != GetType().Name)
            {
                this.ShowMessage("Invalid selected file. " + json.Property("Type").Value);
                return;
            }
            InputCommand = (string)json.Property("InputCommand").Value;
        }
    }
}
