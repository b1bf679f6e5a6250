/*
 * Models an HDFS browser tree. TreeItem gives every node a parent link, lazily created children,
 * selection and expansion flags, and a text search across the tree. FolderItem lists its directory
 * through the WebHDFS client on demand, adding a FileItem per file to Files and a FolderItem per
 * subdirectory to Children. It passes its client on, so the whole tree shares one. Each node's
 * name is the last segment of its path.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ViewMaker;
using ViewMaker.Core;
using System.Collections.ObjectModel;

namespace HDInsightStudio
{
    public abstract class TreeItem : ViewModelBase
    {
        private bool _isSelected;
        private bool _isExpanded;

        public abstract string Name { get; }

        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged("IsSelected"); } }
        public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; OnPropertyChanged("IsExpanded"); } }

        private ObservableCollection<TreeItem> _children;

        [Browsable(false)]
        public virtual ObservableCollection<TreeItem> Children
        { get { if (_children == null) _children = new ObservableCollection<TreeItem>(); return _children; } }

        public TreeItem Parent { get; private set; }

        public TreeItem(TreeItem parent) { Parent = parent; }


        /// <summary>
        /// Case-insensitive substring search that continues from this node. It tries the names of
        /// later siblings first, then this node's children, then its descendants depth first, then
        /// the descendants of later siblings. A hit is marked IsSelected and the node that found it
        /// is expanded. With siblings [a, b, c] and this = a, b and c are tried before a's own
        /// children. childOnly limits a call to the subtree, as the recursive calls use.
        /// </summary>
        public TreeItem FindNode(string findStr, bool childOnly = false)
        {
            // True only when this node has a later sibling; if the node is not in its parent's
            // list, IndexOf gives -1 and SkipWhile then yields nothing.
            if (!childOnly && Parent != null && Parent.Children.IndexOf(this) < Parent.Children.Count - 1)
            {
                foreach (TreeItem item in Parent.Children.SkipWhile(x => x != this).Skip(1))
                {
                    if (item.Name.ToLower().Contains(findStr.ToLower()))
                    {
                        item.IsSelected = true;
                        return item;
                    }
                }
            }

            foreach (TreeItem item in Children)
            {
                if (item.Name.ToLower().Contains(findStr.ToLower()))
                {
                    item.IsSelected = true;
                    IsExpanded = true;

                    return item;
                }
            }

            foreach (TreeItem item in Children)
            {
                TreeItem ret = item.FindNode(findStr, true);
                if (ret != null)
                {
                    IsExpanded = true;
                    return ret;
                }
            }

            if (!childOnly && Parent != null && Parent.Children.IndexOf(this) < Parent.Children.Count - 1)
            {
                foreach (TreeItem item in Parent.Children.SkipWhile(x => x != this).Skip(1))
                {
                    TreeItem ret = item.FindNode(findStr, true);
                    if (ret != null)
                    {
                        IsExpanded = true;
                        return ret;
                    }
                }
            }
            return null;
        }
    }


    public class FileItem : TreeItem
    {
        private Microsoft.Hadoop.WebHDFS.WebHDFSClient hdfs;

        public string Path { get; private set; }
        public long Size { get; private set; }

        public FileItem(TreeItem parent, string path, long size, Microsoft.Hadoop.WebHDFS.WebHDFSClient hdfs) : base(parent) { this.Path = path; this.Size = size; this.hdfs = hdfs; }

        /// <summary>
        /// For "/data/logs/a.txt" this gives "a.txt"; a path ending in '/' gives an empty name.
        /// </summary>
        public override string Name { get { return Path == null ? null : Path.Split('/').Last(); } }
    }

    public class FolderItem : TreeItem
    {
        private Microsoft.Hadoop.WebHDFS.WebHDFSClient hdfs;

        [Browsable(false)]
        public string Path { get; private set; }

        public FolderItem(TreeItem parent, string path, Microsoft.Hadoop.WebHDFS.WebHDFSClient hdfs)
            : base(parent)
        {
            this.Path = path;
            this.hdfs = hdfs;
        }

        [Browsable(false)]
        public override string Name { get { return Path == null ? null : Path.Split('/').Last(); } }

        private ObservableCollection<FileItem> _files;

        [ViewProperty("SelectedItem", "CurrentItem")]
        [Browsable(true)]
        [View(ViewControlType.DataGrid)]
        public ObservableCollection<FileItem> Files
        { get { if (_files == null) _files = new ObservableCollection<FileItem>(); return _files; } }

        private FileItem _currentItem;
        public FileItem CurrentItem { get { return _currentItem; } set { _currentItem = value; OnPropertyChanged("CurrentItem"); } }

        private bool _folderStatusRead;

        public async void GetFolderStatus(bool force = false)
        {
            // Lists the directory once; later calls return at once unless force is set. The flag
            // is set before the await, so a second call made while the listing is pending does
            // nothing.
            if (_folderStatusRead && !force) return;
            Files.Clear();
            Children.Clear();
            _folderStatusRead = true;

            // Builds child paths with one separator: "/" stays "/" and "/data" becomes "/data/",
            // so a file suffix x.csv gives "/data/x.csv".
            string path = Path == "/" ? "/" : Path + "/";
            Microsoft.Hadoop.WebHDFS.DirectoryListing list = await hdfs.GetDirectoryStatus(path);
            foreach (var info in list.Files)
            {
                FileItem item = new FileItem(this, path + info.PathSuffix, info.Length, this.hdfs);
                Files.Add(item);
            }
            foreach (var info in list.Directories)
            {
                Children.Add(new FolderItem(this, path + info.PathSuffix, this.hdfs));
            }

        }

    }


}
