/*
 * Backs the HDFS browser window: a folder tree rooted at "/", the file list of the selected
 * folder, and commands that download, view, upload, create and delete items through the shared
 * HdInsightConfig client. Selecting a tree node makes it CurrentItem and loads its status, and
 * most later commands act on that folder or on a file passed as the command argument. Network work
 * runs either in async methods called from commands or in BackgroundWorker jobs whose completion
 * handlers update the tree or file list. Other studio windows and the config dialog are opened
 * from here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.IO;
using System.Net.Http;
using ViewMaker;
using ViewMaker.Core;
using System.Windows.Input;

namespace HDInsightStudio
{
    [ViewProperty("Window.Height", 600)]
    [ViewProperty("Window.Width", 800)]
    [View(typeof(HdfsStudioView))]
    public class HdfsStudio : ViewModelBase
    {
        public HdInsightConfig Config { get; private set; }

        /// <summary>
        /// Hidden root folder; only its Children are shown, so the "/" node itself never appears in
        /// the tree.
        /// </summary>
        FolderItem _root;

        public HdfsStudio()
        {
            this.Config = HdInsightConfig.Instance;
            // The root has no parent and uses the client from the singleton config, so it reflects
            // whatever HdfsClient the config holds at construction time.
            _root = new FolderItem(null, "/", Config.HdfsClient);
            if (_root != null)
            {
                _root.GetFolderStatus();
                // The tree binds to the root's own collection rather than a copy, so later changes
                // to it reach the view.
                this.Children = _root.Children;
            }
        }

        [ViewProperty("DisplayMember", "Name")]
        [ViewProperty("IsSelected", "IsSelected")]
        [View(ViewControlType.TreeView)]
        [ViewProperty("ItemsSource", "Children")]
        [ViewProperty("SelectedItemChangedCommand", "SelectedItemChangedCommand")]
        [ViewProperty("IsExpanded", "IsExpanded")]
        public ObservableCollection<TreeItem> Children { get; private set; }

        public FolderItem CurrentItem { get; set; }

        ObservableCollection<FileItem> _files;

        public ObservableCollection<FileItem> Files
        {
            get { return _files; }
            set { _files = value; OnPropertyChanged("Files"); }
        }

        [Browsable(false)]
        public ICommand SelectedItemChangedCommand
        {
            get { return CreateCommand(GenerateContent); }
        }

        /// <summary>
        /// A selection that is not a FolderItem still clears CurrentItem, which disables the folder
        /// commands, but leaves the previous Files list on screen.
        /// </summary>
        void GenerateContent(object arg)
        {
            FolderItem folderItem = arg as FolderItem;
            if (folderItem != null)
            {
                // Status is loaded before IsExpanded is set and before Files is read, so the
                // expanded node and the file list show the loaded state.
                folderItem.GetFolderStatus();
                folderItem.IsExpanded = true;
                this.Files = folderItem.Files;
            }
            CurrentItem = folderItem;
        }

        public ICommand ConnectCommand
        {
            get
            {
                return CreateCommand(delegate
                {
                    HdInsightConfig.Instance.Setup();
                });
            }
        }

        public ICommand DownloadCommand
        {
            get { return CreateCommand(Download); }
        }

        async void Download(object targetObject)
        {
            // A direct cast: a null argument is skipped, and any argument that is not a FileItem
            // throws here.
            FileItem fileItem = (FileItem)targetObject;
            if (fileItem != null)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "*.*|*.*";
                dlg.FileName = fileItem.Name;
                // ShowDialog returns a nullable bool, and a null result is treated like Cancel.
                if (dlg.ShowDialog() ?? false)
                {
                    await DownloadItem(dlg.FileName, fileItem.Path);
                }
            }
        }

        /// <summary>
        /// Streams the HDFS file to the chosen local path in 1 MiB chunks, so large files are never
        /// held in memory whole; the local file is created or truncated before the request is sent.
        /// </summary>
        async Task DownloadItem(string filename, string itemPath)
        {
            using (var fileStream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                using (HttpResponseMessage responseMsg = await Config.HdfsClient.OpenFile(itemPath))
                {
                    using (Stream responseStream = await responseMsg.Content.ReadAsStreamAsync())
                    {
                        byte[] buffer = new byte[1048576];
                        while (true)
                        {
                            int readLength = await responseStream.ReadAsync(buffer, 0, buffer.Length);
                            // ReadAsync returns 0 at end of stream, which ends the copy loop.
                            if (readLength <= 0)
                                break;
                            await fileStream.WriteAsync(buffer, 0, readLength);
                        }
                    }
                }
            }
            return;
        }

        public ICommand UploadCommand
        {
            get { return CreateCommand(Upload); }
        }

        async void Upload()
        {
            if (CurrentItem != null)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "*.*|*.*";
                dlg.Multiselect = true;
                if (dlg.ShowDialog() ?? false)
                {
                    // Files are uploaded one after another, each awaited before the next, and each
                    // lands in the current folder under its local file name.
                    foreach (string filename in dlg.FileNames)
                    {
                        using (var fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                        {
                            string path = CurrentItem.Path + "/" + System.IO.Path.GetFileName(filename);
                            await Config.HdfsClient.CreateFile(filename, path);
                        }
                    }
                    // The forced refresh runs once, after all selected files have been sent.
                    CurrentItem.GetFolderStatus(true);
                }
            }
        }

        public ICommand DeleteFolderCommand
        {
            get { return CreateCommand(DeleteFolderItem); }
        }

        public ICommand DeleteItemCommand
        {
            get { return CreateCommand(DeleteFileItem); }
        }

        void DeleteFolderItem()
        {
            // CurrentItem is captured now so that a selection change while the worker runs does
            // not change which node is removed afterwards.
            var folderItem = CurrentItem;
            BackgroundWorker bw = new BackgroundWorker();
            if (CurrentItem != null)
            {
                bw.DoWork += delegate(object sender, DoWorkEventArgs e)
                {
                    // DoWork runs on a worker thread, so the task is waited on synchronously; an
                    // exception from it becomes e.Error in the completion handler, wrapped in an
                    // AggregateException.
                    Config.HdfsClient.DeleteDirectory(folderItem.Path, true).Wait();
                };
                bw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    // On failure only the message is shown and the tree is left unchanged.
                    if (e.Error != null)
                    {
                        this.ShowMessage(e.Error.Message);
                        return;
                    }
                    // The node is removed from its parent's Children locally instead of reloading
                    // the parent folder.
                    folderItem.Parent.Children.Remove(folderItem);
                }; 
                bw.RunWorkerAsync();
            }
        }

        void DeleteFileItem(object targetObject)
        {
            FileItem fileItem = (FileItem)targetObject;
            BackgroundWorker bw = new BackgroundWorker();
            if (CurrentItem != null)
            {
                bw.DoWork += delegate(object sender, DoWorkEventArgs e)
                {
                    Config.HdfsClient.DeleteDirectory(fileItem.Path, true).Wait();
                };
                bw.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
                {
                    if (e.Error != null)
                    {
                        this.ShowMessage(e.Error.Message);
                        return;
                    }
                    // The file's parent is cast to FolderItem so that the removal happens in the
                    // list the file view is bound to.
                    FolderItem folderItem = (FolderItem)fileItem.Parent;
                    folderItem.Files.Remove(fileItem);
                };
                bw.RunWorkerAsync();
            }
        }

        public ICommand CreateDirectoryCommand
        {
            get { return CreateCommand(async delegate { await CreateDirectory(); }); }
        }

        /// <summary>
        /// Input is cleared before the dialog opens, so a Cancel or empty entry leaves it null or
        /// empty and no directory is created; the folder is refreshed in either case.
        /// </summary>
        async Task CreateDirectory()
        {
            if (CurrentItem != null)
            {
                Input = null;
                ViewUtil.ShowDialog(new HdfsStudioInput(this));
                if (!string.IsNullOrEmpty(Input))
                {
                    await Config.HdfsClient.CreateDirectory(CurrentItem.Path + "/" + Input);
                }
                CurrentItem.GetFolderStatus(true);
            }
        }

        public ICommand ViewCommand
        {
            get { return CreateCommand(async delegate { await View(); }); }
        }

        async Task View()
        {
            // Both the selected folder and that folder's own selected file must be set.
            if (CurrentItem!=null&&CurrentItem.CurrentItem != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Unlike Download, this call passes 0 and 2000000 to OpenFile, and the whole
                    // response is buffered in memory before decoding.
                    using (HttpResponseMessage responseMsg = await Config.HdfsClient.OpenFile(CurrentItem.CurrentItem.Path,0,2000000))
                    {
                        using (Stream responseStream = await responseMsg.Content.ReadAsStreamAsync())
                        {
                            byte[] buffer = new byte[1048576];
                            while (true)
                            {
                                int readLength = await responseStream.ReadAsync(buffer, 0, buffer.Length);
                                if (readLength <= 0)
                                    break;
                                memoryStream.Write(buffer, 0, readLength);
                            }
                            // With no ContentEncoding set, bytes are decoded as ASCII; an unknown
                            // encoding name throws here.
                            Encoding encoding = Encoding.GetEncoding(ContentEncoding ?? "ASCII");
                            byte[] content = memoryStream.ToArray();
                            int i = 0;
                            // Text stops at the first zero byte: for the bytes 'a','b',0,'c' the
                            // loop ends with i = 2 and only "ab" is shown.
                            for (; i < content.Length; i++)
                            {
                                if (content[i] == 0)
                                    break;
                            }
                            string filetext = encoding.GetString(content, 0, i);
                            TextViewModel textViewModel = new TextViewModel();
                            textViewModel.Text = filetext;
                            ViewUtil.Show(textViewModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the name typed into HdfsStudioInput, written back only when that dialog's OK
        /// command runs.
        /// </summary>
        public string Input { get; set; }
        public string ContentEncoding { get; set; }

        /// <summary>
        /// Dialog model for entering a new directory name; it edits its own copy of Input so that
        /// Cancel leaves the parent's value untouched.
        /// </summary>
        public class HdfsStudioInput : ViewModelBase
        {
            HdfsStudio parent;
            public HdfsStudioInput(HdfsStudio parent)
            {
                this.parent = parent;
                this.Input = parent.Input;
            }

            public string Input { get; set; }

            public ICommand OKCommand
            {
                get
                {
                    return CreateCommand(delegate
                    {
                        // Copies the entered text back before closing, because CreateDirectory
                        // reads parent.Input as soon as ShowDialog returns.
                        parent.Input = Input;
                        ExecuteViewCommand(ViewMaker.Core.ViewCommands.Close);
                    });
                }
            }

            public ICommand CancelCommand
            {
                get { return CreateCommand(delegate { ExecuteViewCommand(ViewMaker.Core.ViewCommands.Close); }); }
            }
        }

        public ICommand UpdateCommand
        {
            get
            {
                return CreateCommand(Update);
            }
        }

        /// <summary>
        /// Forces the selected folder to reload from the server; without a selection nothing
        /// happens.
        /// </summary>
        void Update()
        {
            if (CurrentItem != null)
            {
                if (CurrentItem != null)
                {
                    CurrentItem.GetFolderStatus(true);
                }
            }
        }


        public ICommand ModifyConfigCommand
        {
            // The config singleton is shown as its own dialog; the tree root keeps the client it
            // was built with.
            get { return CreateCommand(delegate { ViewUtil.ShowDialog(Config); }); }
        }

        public ICommand MapReduceCommand
        {
            get { return CreateCommand(delegate { ViewUtil.Show(new MapReduceStudio()); }); }
        }

        public ICommand JarMapReduceCommand
        {
            get { return CreateCommand(delegate { ViewUtil.Show(new JarMapReduceStudio()); }); }
        }

        public ICommand HiveCommand
        {
            get { return CreateCommand(delegate { ViewUtil.Show(new HiveStudio()); }); }
        }

        public ICommand SqoopCommand
        {
            get { return CreateCommand(delegate { ViewUtil.Show(new SqoopStudio()); }); }
        }

        public ICommand CloseCommand
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }
    }
}
