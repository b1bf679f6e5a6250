/*
 * Declares a read-only code viewer window whose layout comes from attributes alone, with a
 * multiline text box and a command labelled Close on a 600 by 300 grid.
 */
namespace HDInsightStudio
{
    [ViewMaker.Core.ViewProperty("Window.Width", 600)]
    [ViewMaker.Core.ViewProperty("HeaderPosition",ViewMaker.Core.LayoutHeaderPosition.Hidden)]
    [ViewMaker.Core.ViewProperty("Margin","10")]
    [ViewMaker.Core.ViewProperty("Window.Height", 300)]
    [ViewMaker.Core.View(ViewMaker.Core.ViewControlType.Grid, Title = "Code Viewer")]
    public class TextViewModel : ViewMaker.ViewModelBase
    {
        /// <summary>
        /// GridHeight "*" lets the text box take the remaining row height; being read-only, its
        /// content is set only through Text.
        /// </summary>
        [ViewMaker.Core.ViewProperty("GridHeight", "*")]
        [ViewMaker.Core.ViewProperty("IsReadOnly", true)]
        [ViewMaker.Core.ViewProperty("VerticalAlignment", ViewMaker.Core.LayoutVerticalAlignment.Stretch)]
        [ViewMaker.Core.ViewProperty("IsMultiline", true)]
        [ViewMaker.Core.View(ViewMaker.Core.ViewControlType.TextBox)]
        public string Text { get; set; }

        [ViewMaker.Core.ViewProperty("Height", 20)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Close")]
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                // Each read of the property creates a new command, which asks the framework to
                // close this view.
                return this.CreateViewCommand(ViewMaker.Core.ViewCommands.Close);
            }
        }
    }
}
