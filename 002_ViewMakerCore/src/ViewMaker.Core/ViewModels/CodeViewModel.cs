/*
 * A read-only, multiline code viewer window: 600×300, grid layout titled "Code Viewer", headers
 * hidden, 10 margin. `Code` fills the star-sized row and stretches vertically, and the 20-high
 * button below it closes the window.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [ViewProperty("Window.Height", 300)]
    [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
    [View(ViewControlType.Grid,Title="Code Viewer")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("Window.Width", 600)]
    public class CodeViewModel : ViewModel
    {
        string code;

        [ViewProperty("IsMultiline", true)]
        [View(ViewControlType.TextBox)]
        [ViewProperty("IsReadOnly", true)]
        [ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch)]
        [ViewProperty("GridHeight", "*")]
        public string Code
        {
            get { return code; }
            set
            {
                code = value;

            }
        }




        [ViewProperty("Height", 20)]
        [Display(Name="Close")]
        public ICommand CloseCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }

    }
}
