/*
 * A WPF view model for setting up and running a Hadoop streaming MapReduce job. The user picks
 * local mapper, combiner and reducer executables plus extra files, and enters input, arguments and
 * defines. On execute, a background worker clears the job's old output folder in HDFS and uploads
 * the executables and, if asked, the extra files under HomeFolder/temp. It then submits the job
 * through Config.JobClient and refreshes StdErr while waiting. Save and Load round-trip these
 * settings as a JSON object tagged with the class name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ViewMaker;

namespace HDInsightStudio
{
#region MapReduceJobItem

/// <summary>
/// Wraps the local path of a chosen executable; Filename keeps the full path and is what gets
/// uploaded, saved and loaded.
/// </summary>
public  class MapReduceJobItem
{
    public MapReduceJobItem(string filename) { Filename = filename; }

    /// <summary>
    /// Derived on each read, so it follows later changes to Filename; for "C:\bin\wc.exe" it
    /// returns "wc".
    /// </summary>
    public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(Filename); } }

    public string Filename { get; set; }
}

#endregion 

#region MapReduceStudio

/// <summary>
/// The attributes tie this view model to MapReduceStudioView and give the window a 600 by 400
/// starting size.
/// </summary>
[ViewMaker.Core.View(typeof(MapReduceStudioView)), 
 ViewMaker.Core.ViewProperty("Window.Width", 600),
 ViewMaker.Core.ViewProperty("Window.Height", 400)]
public class MapReduceStudio : HDInsightStudio.JobViewModelBase
{
    MapReduceJobItem _MapJob;
    public MapReduceJobItem MapJob
    {
        get { return _MapJob; }
        set
        {
            _MapJob = value;
            this.OnPropertyChanged("MapJob");
        }
    }

    MapReduceJobItem _ReduceJob;
    public MapReduceJobItem ReduceJob
    {
        get { return _ReduceJob; }
        set
        {
            _ReduceJob = value;
            this.OnPropertyChanged("ReduceJob");
        }
    }

    MapReduceJobItem _CombinerJob;
    public MapReduceJobItem CombinerJob
    {
        get { return _CombinerJob; }
        set
        {
            _CombinerJob = value;
            this.OnPropertyChanged("CombinerJob");
        }
    }

    /// <summary>
    /// Set only from the constructor; unlike the other settings it raises no change notification
    /// and is not saved or loaded.
    /// </summary>
    string _output;
    public string Output
    {
        get { return _output; }
        set
        {
            _output = value;          
        }
    }

    string _input;
    public string Input
    {
        get { return _input; }
        set
        {
            _input = value;
            this.OnPropertyChanged("Input");
        }
    }

    string _Arguments;
    public string Arguments
    {
        get { return _Arguments; }
        set
        {
            _Arguments = value;
            this.OnPropertyChanged("Arguments");
        }
    }

    string _Defines;
    public string Defines
    {
        get { return _Defines; }
        set
        {
            _Defines = value;
            this.OnPropertyChanged("Defines");
        }
    }

    string _Files;
    public string Files
    {
        get { return _Files; }
        set
        {
            _Files = value;
            this.OnPropertyChanged("Files");
        }
    }

    bool _CopyFiles;
    public bool CopyFiles
    {
        get { return _CopyFiles; }
        set
        {
            _CopyFiles = value;
            this.OnPropertyChanged("CopyFiles");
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
            // bindings on this object refresh, not just Busy.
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

    /// <summary>
    /// The job id is the current local time as 14 digits (year down to second), so each new
    /// instance gets its own HDFS folders.
    /// </summary>
    public MapReduceStudio()
        : this(DateTime.Now.ToString("yyyyMMddHHmmss"))
    {

    }
    string HomeFolder = "/MapReduceStudio";
    public MapReduceStudio(string jobId)
        : base(jobId)
    {
        // With jobId "abc" this gives Output "/MapReduceStudio/abc/Output/" and Status
        // "/MapReduceStudio/abc/Status/", both ending in a slash.
        this.Output = this.HomeFolder + "/" + jobId + "/Output/"; 
        this.Status = this.HomeFolder + "/" + jobId + "/Status/"; 
        
    }
    public System.Windows.Input.ICommand SelectMapCommand
    {
        get
        {
            // Each read of the property builds a new command; like the other commands here, it can
            // run only while Busy is false.
            return CreateCommand(() => SelectMap(), x => Busy == false);
        }
    }
    void SelectMap()
    {
        Microsoft.Win32.OpenFileDialog openfiledialog = new Microsoft.Win32.OpenFileDialog();
        // Only .exe files can be picked as the mapper; the combiner and reducer pickers below use
        // the same filter.
        openfiledialog.Filter = "*.exe|*.exe";
        if (openfiledialog.ShowDialog() == true)
        {
            this.MapJob = new MapReduceJobItem(openfiledialog.FileName);  
        }
    }
    public System.Windows.Input.ICommand SelectCombinerCommand
    {
        get
        {
            return CreateCommand(() => SelectCombiner(), x => Busy == false);
        }
    }
    void SelectCombiner()
    {
        Microsoft.Win32.OpenFileDialog openfiledialog = new Microsoft.Win32.OpenFileDialog();
        openfiledialog.Filter = "*.exe|*.exe";
        if (openfiledialog.ShowDialog() == true)
        {
            this.CombinerJob = new MapReduceJobItem(openfiledialog.FileName);  
        }
    }
    public System.Windows.Input.ICommand SelectReduceCommand
    {
        get
        {
            return CreateCommand(() => SelectReduce(), x => Busy == false);
        }
    }
    void SelectReduce()
    {
        Microsoft.Win32.OpenFileDialog openfiledialog = new Microsoft.Win32.OpenFileDialog();
        openfiledialog.Filter = "*.exe|*.exe";
        if (openfiledialog.ShowDialog() == true)
        {
            this.ReduceJob = new MapReduceJobItem(openfiledialog.FileName);

        }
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
        // The job starts only if a mapper or a reducer is chosen; a combiner alone does nothing,
        // and the click is silently ignored.
        if (this.MapJob != null || this.ReduceJob != null)
        {
            // The upload, submit and wait steps block, so they run on a worker thread; an
            // exception thrown in DoWork reaches ShowError through RunWorkerCompleted.
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                try
                {
                    // Busy is set on the worker thread, which disables every command; the finally
                    // block clears it even when a step throws.
                    this.Busy = true;
                    string mapper = null;
                    string combiner = null;
                    string reducer = null;
                    string mapperPath = null;                    
                    string combinerPath = null;                    
                    string reducerPath = null;

                    // The job names each program by its bare file name, while the full
                    // HomeFolder/temp path is what gets shipped in the job's Files list.
                    if (this.MapJob != null)
                    {
                        mapperPath = this.HomeFolder + "/temp/" + System.IO.Path.GetFileName(this.MapJob.Filename);
                        mapper = System.IO.Path.GetFileName(this.MapJob.Filename);
                    }
                    if (this.CombinerJob != null)
                    {
                       combinerPath = this.HomeFolder + "/temp/" + System.IO.Path.GetFileName(this.CombinerJob.Filename);
                       combiner = System.IO.Path.GetFileName(this.CombinerJob.Filename);
                    }
                    if (this.ReduceJob != null)
                    {
                        reducerPath = this.HomeFolder + "/temp/" + System.IO.Path.GetFileName(this.ReduceJob.Filename);
                        reducer = System.IO.Path.GetFileName(this.ReduceJob.Filename);
                    }
                    // a missing output folder (the job's first run) has nothing to delete
                    var dir = Config.HdfsClient.GetDirectoryStatus(this.Output).ContinueWith(t => t.IsFaulted ? null : t.Result).WaitForResult();
                    // Hadoop refuses to write into an existing output folder, so a non-empty one
                    // from an earlier run is deleted recursively first.
                    if (dir != null && dir.Entries.Count() > 0)
                    {
                        var outputFolder = this.Output;
                        // The trailing slash is cut before deletion:
                        // "/MapReduceStudio/abc/Output/" becomes "/MapReduceStudio/abc/Output".
                        if (outputFolder.EndsWith("/"))
                            outputFolder = outputFolder.Substring(0, outputFolder.Length - 1);

                        Config.HdfsClient.DeleteDirectory(outputFolder, true).Wait();
                    }
                    var jobParameters = new Microsoft.Hadoop.Client.StreamingMapReduceJobCreateParameters()
                    {
                        JobName = "MapReduce Studio",
                        StatusFolder = this.Status,  
                        Input = this.Input,
                        Output = this.Output,
                        Reducer = reducer,
                        Mapper = mapper,
                        Combiner = combiner
                    };

                    // Each chosen executable is copied from its local path to its temp path in
                    // HDFS, and each copy finishes before the next step starts.
                    if (mapperPath != null)
                    {
                        jobParameters.Files.Add(mapperPath);                        
                        Config.HdfsClient.CreateFile(this.MapJob.Filename, mapperPath).Wait();                        
                    }
                    if (combinerPath != null)
                    {
                        jobParameters.Files.Add(combinerPath);
                        Config.HdfsClient.CreateFile(this.CombinerJob.Filename, combinerPath).Wait();
                    }
                    if(reducerPath != null)
                    {
                        jobParameters.Files.Add(reducerPath);                       
                        Config.HdfsClient.CreateFile(this.ReduceJob.Filename, reducerPath).Wait();                       
                    }
                    if (!string.IsNullOrEmpty(this.Files))
                    {
                        // Splitting on both characters turns "a\r\nb" into "a", "" and "b"; the
                        // empty pieces are skipped.
                        foreach (var item in this.Files.Split('\r', '\n'))
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                string fileName = System.IO.Path.GetFileName(item);
                                string output = this.HomeFolder + "/temp/" + fileName;
                                // When CopyFiles is false, nothing is uploaded; only the temp path
                                // built from the file name is added to the job.
                                if (this.CopyFiles)
                                    Config.HdfsClient.CreateFile(item, output).Wait();                                
                                                                
                                jobParameters.Files.Add(output);  
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(this.Arguments))
                    {
                        foreach (var item in this.Arguments.Split('\r', '\n'))
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                jobParameters.Arguments.Add(item);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(this.Defines))
                    { 
                        // Each line is KEY=VALUE. The key is trimmed, and any further '=' stays in
                        // the value: "a=b=c" gives key "a" and value "b=c". "x" gives key "x" and
                        // an empty value. Empty lines are skipped, and a repeated key keeps the
                        // last line's value.
                        foreach (var item in this.Defines.Split('\r', '\n'))
                        {
                            string[] val = item.Split('=');
                            if (!string.IsNullOrEmpty(item))
                            {
                                jobParameters.Defines[val[0].Trim()] = val.Length > 1 ? string.Join("=", val.Skip(1)) : "";
                            }
                        }
                    }
                    // The job is submitted only after every upload has finished, so the files it
                    // lists are already in place.
                    var jobResults = Config.JobClient.CreateStreamingJob(jobParameters);

                    // ProgressProc is passed in as the callback, and 3000 goes along unchanged to
                    // WaitForJobCompletion.
                    this.WaitForJobCompletion(jobResults, ProgressProc, 3000);

                     // The error text is read one last time after the wait, so StdErr shows the
                     // job's final output.
                     this.StdErr =  this.ReadError("ASCII");                    
                }
                finally
                {
                    this.Busy = false;
                }
            };
            // ShowError is attached before RunWorkerAsync so that completion is always handled.
            worker.RunWorkerCompleted += ShowError;
            worker.RunWorkerAsync();
        }
    }
    /// <summary>
    /// Re-reads the job's error text into StdErr on each progress callback and always returns true.
    /// </summary>
    bool ProgressProc(Microsoft.Hadoop.Client.JobDetails job)
    {
        this.StdErr = this.ReadError("ASCII");
        return true;
    }

    public System.Windows.Input.ICommand AddFilesCommand
    {
        get
        {
            return CreateCommand(() => AddFiles(), x => Busy == false);
        }
    }
    void AddFiles()
    {
        Microsoft.Win32.OpenFileDialog openfiledialog = new Microsoft.Win32.OpenFileDialog();
        openfiledialog.Filter = "*.*|*.*";
        openfiledialog.Multiselect = true;
        if (openfiledialog.ShowDialog() == true)
        {
            // Merges the current Files lines with the new picks into one list, keeping the order
            // they were added in.
            var items = new List<string>();

            if(!string.IsNullOrWhiteSpace(this.Files))      
            foreach (var item in this.Files.Split('\r', '\n').Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                items.Add(item);
            }

            foreach (var item in openfiledialog.FileNames)
            {
                // A picked path already in the list is skipped; paths that differ only in letter
                // case count as the same.
                if(!items.Any(x => string.Compare(x,item, true)==0 ))
                    items.Add(item);
            }
            // The list is stored back joined with "\n", one path per line, which the execute step
            // splits again.
            this.Files = string.Join("\n", items); 
        }
    }
    /// <summary>
    /// Stores the job definition plus a Type entry holding the class name, so Load can reject files
    /// saved by another studio. Executables are saved as their full local paths, or null when none
    /// is chosen.
    /// </summary>
    protected override void Save()
    {
        var json = 
            new Newtonsoft.Json.Linq.JObject(
                new Newtonsoft.Json.Linq.JProperty("Type", this.GetType().Name),  
                new Newtonsoft.Json.Linq.JProperty("MapJob", this.MapJob != null ? this.MapJob.Filename : null),
                new Newtonsoft.Json.Linq.JProperty("ReduceJob", this.ReduceJob != null ? this.ReduceJob.Filename : null),
                new Newtonsoft.Json.Linq.JProperty("CombinerJob", this.CombinerJob != null ? this.CombinerJob.Filename : null),
                new Newtonsoft.Json.Linq.JProperty("Input", this.Input),
                new Newtonsoft.Json.Linq.JProperty("Arguments", this.Arguments),
                new Newtonsoft.Json.Linq.JProperty("Defines", this.Defines),                
                new Newtonsoft.Json.Linq.JProperty("Files", this.Files),
                new Newtonsoft.Json.Linq.JProperty("CopyFiles", this.CopyFiles));
        this.SaveData(json);
    }

    protected override void Load()
    {
        var json = this.LoadData();
        // A null result from LoadData ends the load and leaves the current settings unchanged.
        if (json == null)
            return;
        // If the saved Type differs from this class name, a message is shown and no settings are
        // changed.
        if ((string)json.Property("Type").Value != this.GetType().Name)
        {
            this.ShowMessage("Invalid selected file. " + json.Property("Type").Value, "Message");
            return;
        }
        var mapJob = (string)json.Property("MapJob").Value;
        var reduceJob = (string)json.Property("ReduceJob").Value;
        var combinerJob = (string)json.Property("CombinerJob").Value;
        // A null saved path clears the matching executable rather than keeping the current one.
        this.MapJob = mapJob != null ? new MapReduceJobItem(mapJob) : null;
        this.ReduceJob = reduceJob != null ? new MapReduceJobItem(reduceJob) : null;
        this.CombinerJob = combinerJob != null ? new MapReduceJobItem(combinerJob) : null;
        this.Input = (string)json.Property("Input").Value;
        this.Arguments = (string)json.Property("Arguments").Value;
        this.Defines = (string)json.Property("Defines").Value;        
        this.Files = (string)json.Property("Files").Value;
        // The settings are applied in this order, each through its own property setter.
        this.CopyFiles = (bool)json.Property("CopyFiles").Value;
    }
    
}
#endregion MapReduceStudio

}
