/*
 * Code-behind for the JarMapReduceStudioView; its constructor only loads the markup.
 */
namespace HDInsightStudio
{
    public partial class JarMapReduceStudioView
    {
        public JarMapReduceStudioView()
        {
            InitializeComponent();
        }
    }
}
