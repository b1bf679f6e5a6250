/*
 * Code-behind for the dialog view; its constructor loads the XAML-defined content.
 */
namespace ViewMaker.Core.Views
{
	public partial class DialogView
    {
        public DialogView ()
        {
            InitializeComponent ();
        }
	}
}
