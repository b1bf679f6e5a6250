/*
 * Code-behind for a status footer that clears the view model's message whenever the user presses a
 * mouse button or a key anywhere in the containing window.
 */
using ViewMaker.Core.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewMaker.Core.Views {
	public partial class StatusFooterView : UserControl {
		public StatusFooterView() {
            InitializeComponent();
            this.Loaded += StatusFooterView_Loaded;
        }

        /// <summary>
        /// Loaded can fire again, for example when the control is re-added, so handlers are removed
        /// before being added to keep one subscription per window.
        /// </summary>
        void StatusFooterView_Loaded(object sender, RoutedEventArgs e) {
            Window.GetWindow(this).MouseDown -= new MouseButtonEventHandler(StatusFooterView_MouseDown);
            Window.GetWindow(this).KeyDown -= new KeyEventHandler(StatusFooterView_KeyDown);
            Window.GetWindow(this).MouseDown += new MouseButtonEventHandler(StatusFooterView_MouseDown);
            Window.GetWindow(this).KeyDown += new KeyEventHandler(StatusFooterView_KeyDown);
        }

        void StatusFooterView_KeyDown(object sender, KeyEventArgs e) {
            ((ViewModels.StatusFooterViewModel)DataContext).Message = "";
        }

        void StatusFooterView_MouseDown(object sender, MouseButtonEventArgs e) {
            ((ViewMaker.Core.ViewModels.StatusFooterViewModel)DataContext).Message = "";
        }
	}
}
