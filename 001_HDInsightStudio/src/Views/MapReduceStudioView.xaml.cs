/*
 * Code-behind for the MapReduceStudioView; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class MapReduceStudioView
    {
        public MapReduceStudioView()
        {
            InitializeComponent();
        }
    }
}
