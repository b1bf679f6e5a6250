using System.Linq;
using HDInsightStudio;
using Xunit;

namespace Tests.HDInsightStudio
{
    public class HdfsStudioTests
    {
        /// <summary>
        /// Selects a root folder through SelectedItemChangedCommand, as the tree view would; Single
        /// fails if the studio did not list the folder when it was built, or listed it twice.
        /// </summary>
        static FolderItem Open(HdfsStudio studio, string path)
        {
            var folder = studio.Children.Cast<FolderItem>().Single(x => x.Path == path);
            studio.SelectedItemChangedCommand.Execute(folder);
            return folder;
        }

        [Fact]
        public void BrowsingShowsTheFoldersAndFilesOfTheSelectedFolder()
        {
            var path = Cluster.NewFolder();
            Cluster.Hdfs.CreateDirectory(path + "/sub/inner").Wait();
            Cluster.Put(path + "/data.txt", "12345");
            Cluster.Put(path + "/sub/deep.txt", "x");

            var studio = new HdfsStudio();
            var folder = Open(studio, path);

            Assert.Same(folder, studio.CurrentItem);
            Assert.Same(folder.Files, studio.Files);
            Assert.True(folder.IsExpanded);
            var file = Assert.Single(folder.Files);
            // Size is a long, and "12345" is five bytes.
            Assert.Equal(new object[] { "data.txt", path + "/data.txt", 5L }, new object[] { file.Name, file.Path, file.Size });
            // Only sub is a child; sub/inner is not listed until sub itself is selected.
            var sub = (FolderItem)Assert.Single(folder.Children);
            Assert.Equal(new[] { "sub", path + "/sub" }, new[] { sub.Name, sub.Path });
            Assert.Same(folder, sub.Parent);

            // Selecting sub loads its own file and its child folder.
            studio.SelectedItemChangedCommand.Execute(sub);
            Assert.Equal(path + "/sub/deep.txt", Assert.Single(sub.Files).Path);
            Assert.Equal(path + "/sub/inner", ((FolderItem)Assert.Single(sub.Children)).Path);
        }

        [Fact]
        public void DeletesTheSelectedFileAndFolder()
        {
            var path = Cluster.NewFolder();
            Cluster.Hdfs.CreateDirectory(path + "/sub/inner").Wait();
            Cluster.Put(path + "/data.txt", "x");
            var studio = new HdfsStudio();
            var folder = Open(studio, path);

            // The delete finishes in the background, so the test polls the studio's list and then
            // checks the file system.
            studio.DeleteItemCommand.Execute(folder.Files.Single());
            Cluster.WaitFor(() => folder.Files.Count == 0);
            Assert.Empty(Cluster.Hdfs.GetDirectoryStatus(path).Result.Files);

            var sub = folder.Children.Cast<FolderItem>().Single();
            studio.SelectedItemChangedCommand.Execute(sub);
            // DeleteFolderCommand takes no parameter and deletes the selected folder, sub,
            // together with the inner folder under it, so path ends up empty.
            studio.DeleteFolderCommand.Execute(null);
            Cluster.WaitFor(() => folder.Children.Count == 0);
            Assert.Empty(Cluster.Hdfs.GetDirectoryStatus(path).Result.Entries);
        }

        [Fact]
        public void UpdateRereadsTheSelectedFolder()
        {
            var path = Cluster.NewFolder();
            var studio = new HdfsStudio();
            var folder = Open(studio, path);
            Cluster.Put(path + "/late.txt", "x");

            // Selecting an already loaded folder again does not reread it, so late.txt stays
            // hidden until UpdateCommand.
            studio.SelectedItemChangedCommand.Execute(folder);
            Assert.Empty(folder.Files);
            // No wait follows, so the refresh is expected to be visible as soon as Execute
            // returns.
            studio.UpdateCommand.Execute(null);
            Assert.Equal("late.txt", Assert.Single(folder.Files).Name);
        }

        [Fact]
        public void HeadTextStopsAtTheFirstNulByte()
        {
            var path = Cluster.NewFolder();
            Cluster.Put(path + "/text", "head\0tail");
            var job = new HiveStudio("head");

            // Reading stops at the NUL byte; a limit of 2 cuts the text to "he", and a missing
            // file gives null instead of throwing.
            Assert.Equal("head", job.GetHeadText(path + "/text", 100));
            Assert.Equal("he", job.GetHeadText(path + "/text", 2));
            Assert.Null(job.GetHeadText(path + "/missing", 100));
        }
    }
}
