/*
 * Code-behind for the connection window; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class HdInsightConfigView
    {
        public HdInsightConfigView()
        {
            InitializeComponent();
        }
    }
}
