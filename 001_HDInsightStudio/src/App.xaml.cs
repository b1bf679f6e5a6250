using System.Text;
using System.Windows;
using ViewMaker;

namespace HDInsightStudio
{
    /// <summary>
    /// The start: shows the connection window; its Connect opens HDFS Studio.
    /// </summary>
    public partial class App : Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ViewUtil.Show(HdInsightConfig.Instance);
        }
    }
}
