/*
 * Code-behind for the HdfsStudioView; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class HdfsStudioView
    {
        public HdfsStudioView()
        {
            InitializeComponent();
        }
    }
}
