/*
 * Code-behind for the HiveStudioView; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class HiveStudioView
    {
        public HiveStudioView()
        {
            InitializeComponent();
        }
    }
}
