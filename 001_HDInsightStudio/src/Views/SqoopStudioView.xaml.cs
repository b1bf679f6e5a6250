/*
 * Code-behind for the SqoopStudioView; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class SqoopStudioView
    {
        public SqoopStudioView()
        {
            InitializeComponent();
        }
    }
}
