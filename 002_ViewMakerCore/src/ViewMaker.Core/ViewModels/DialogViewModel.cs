/*
 * Wraps any model as dialog content and exposes a ShowCommand. Executing that command calls
 * ShowAction, which passes the content to ViewUtil.ShowDialog with true as the second argument.
 */
using System.Windows;
using System.Windows.Input;
using ViewMaker.Core.Views;

namespace ViewMaker.Core.ViewModels
{
    [View(typeof(DialogView))]
    public class DialogViewModel<T>:ViewModel
    {
        T _content;
        public T Content {
            get { return _content; }
            set { _content = value; }
        }
        ICommand _showCommand;
        public ICommand ShowCommand {
            get { return _showCommand; }
            set { _showCommand = value; }
        }
        public DialogViewModel (T model)
        {
            this.Content = model;
            // The lambda ignores the command parameter and reads Content when it runs, so it shows
            // whatever Content holds at that moment.
            this.ShowCommand = new RelayCommand (x => this.ShowAction());
        }
        public void ShowAction ()
        {
			ViewUtil.ShowDialog (this.Content, true);
         }
    }
}
